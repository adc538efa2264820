/*
 * Holds terminal and dealer data. CUSTOM_BAYI_YUKLEME_ANALIZ maps the TERMINAL fields, BAYI_KODU
 * and UNVAN through CreaColumn attributes, while its ENLEM, BOYLAM and RENK carry no attribute.
 * CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER is a plain holder with no mapping at all.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_BAYI_YUKLEME_ANALIZ", "CUSTOM_ENTITY", @"")]
    public class CUSTOM_BAYI_YUKLEME_ANALIZ
    {
        public CUSTOM_BAYI_YUKLEME_ANALIZ() { }

        [CreaColumn("TERMINAL_ID", "int?", true, 0, 1)]
        public Int32? TERMINAL_ID { get; set; }

        [CreaColumn("TERMINAL_KODU", "string", true, 0, 2)]
        public string TERMINAL_KODU { get; set; }

        [CreaColumn("TERMINAL_ADI", "string", true, 0, 3)]
        public string TERMINAL_ADI { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 4)]
        public Int32? BAYI_KODU { get; set; }

        [CreaColumn("UNVAN", "string", true, 0, 5)]
        public string UNVAN { get; set; }

        public double ENLEM { get; set; }

        public double BOYLAM { get; set; }

        public string RENK { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }

    /// <summary>
    /// Unlike the entity above, ENLEM and BOYLAM are strings here, so a double coordinate copied
    /// from CUSTOM_BAYI_YUKLEME_ANALIZ must be converted to text.
    /// </summary>
    public class CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER
    {
        public string KODU { get; set; }
        public string ADI { get; set; }
        public string ENLEM { get; set; }
        public string BOYLAM { get; set; }
        public string RENK { get; set; }
    }
}

/*
 * Maps a row of the TERMINALLER table in PO_DB: a code and a name, an integration text, two
 * nullable double coordinates, an operation id, a firm id and a cancellation date.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("TERMINALLER", "ENTITY", "PO_DB")]
    public class TERMINALLER
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("KODU", "string", true, 50, 2)]
        public string KODU { get; set; }

        [CreaColumn("ADI", "string", true, 50, 3)]
        public string ADI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 4)]
        public int? LS_FIRMA_ID { get; set; }

        /// <summary>
        /// At most 10 characters, shorter than the 50 allowed for KODU and ADI.
        /// </summary>
        [CreaColumn("ENTEGRASYON", "string", true, 10, 5)]
        public string ENTEGRASYON { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 6)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// ENLEM and BOYLAM are separately nullable, so a row may hold one without the other.
        /// </summary>
        [CreaColumn("ENLEM", "double?", true, 0, 7)]
        public double? ENLEM { get; set; }

        [CreaColumn("BOYLAM", "double?", true, 0, 8)]
        public double? BOYLAM { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, 0, 9)]
        public int? OPERASYON_ID { get; set; }

        /// <summary>
        /// Not mapped by any column attribute.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps a row of the SURUCULER table in PO_DB through the framework's entity and column attributes,
 * with one column attribute per stored property and a message property left unmapped.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SURUCULER", "ENTITY", "PO_DB")]
    public class SURUCULER
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("ADI", "string", true, 50, 2)]
        public string ADI { get; set; }

        [CreaColumn("SOYADI", "string", true, 50, 3)]
        public string SOYADI { get; set; }

        [CreaColumn("OPERATOR_FIRMA", "int?", true, 0, 4)]
        public int? OPERATOR_FIRMA { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 5)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 6)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// The attribute names the column TCKN while the property is TC_KIMLIK_NO, with a length of
        /// 11.
        /// </summary>
        [CreaColumn("TCKN", "string", true, 11, 7)]
        public string TC_KIMLIK_NO { get; set; }

        /// <summary>
        /// Carries no column attribute, unlike every property above it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps a row of the TANK_HACMI table in PO_DB, holding HACIM and MAX_YUKLEME as nullable doubles
 * beside a firm id and a cancellation date.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("TANK_HACMI", "ENTITY", "PO_DB")]
    public class TANK_HACMI
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("HACIM", "double?", true, 0, 2)]
        public double? HACIM { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 3)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// No unit is given for this value or for HACIM; both are plain nullable doubles.
        /// </summary>
        [CreaColumn("MAX_YUKLEME", "double?", true, 0, 5)]
        public double? MAX_YUKLEME { get; set; }

        /// <summary>
        /// Left without a column attribute.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

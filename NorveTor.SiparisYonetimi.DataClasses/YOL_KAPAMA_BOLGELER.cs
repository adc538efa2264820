/*
 * Maps a row of the YOL_KAPAMA_BOLGELER table in PO_DB: a name of up to 250 characters, four
 * coordinate strings, a BOLGE_ID, a firm id and a cancellation date.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("YOL_KAPAMA_BOLGELER", "ENTITY", "PO_DB")]
    public class YOL_KAPAMA_BOLGELER
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("ADI", "string", true, 250, 2)]
        public string ADI { get; set; }

        /// <summary>
        /// Coordinates are stored as strings of up to 50 characters, so numeric use needs parsing.
        /// </summary>
        [CreaColumn("KOORDINAT1", "string", true, 50, 3)]
        public string KOORDINAT1 { get; set; }

        [CreaColumn("KOORDINAT2", "string", true, 50, 4)]
        public string KOORDINAT2 { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 5)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 6)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// Nullable, so a row need not point to any BOLGE_ID value.
        /// </summary>
        [CreaColumn("BOLGE_ID", "int?", true, 0, 7)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("KOORDINAT3", "string", true, 50, 3)]
        public string KOORDINAT3 { get; set; }

        [CreaColumn("KOORDINAT4", "string", true, 50, 3)]
        public string KOORDINAT4 { get; set; }

        /// <summary>
        /// Has no column attribute, unlike the nine mapped properties above.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

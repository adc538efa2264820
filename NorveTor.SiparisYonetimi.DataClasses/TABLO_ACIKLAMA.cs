/*
 * Maps a row of the TABLO_ACIKLAMA table in PO_DB, pairing a table name with a code and a
 * description and carrying a firm id plus nullable cancellation and creation dates.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("TABLO_ACIKLAMA", "ENTITY", "PO_DB")]
    public class TABLO_ACIKLAMA
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("TABLO", "string", true, 50, 2)]
        public string TABLO { get; set; }

        [CreaColumn("ACIKLAMA", "string", true, 50, 3)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 5)]
        public int? LS_FIRMA_ID { get; set; }

        /// <summary>
        /// Same 50-character length as TABLO and ACIKLAMA.
        /// </summary>
        [CreaColumn("KODU", "string", true, 50, 6)]
        public string KODU { get; set; }

        [CreaColumn("OLUSTURMA_TARIHI", "DateTime?", true, 0, 7)]
        public DateTime? OLUSTURMA_TARIHI { get; set; }

        /// <summary>
        /// Has no column attribute, so it sits outside the declared column list.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps a row of the URUNLER table in PO_DB: a name of up to 50 characters with a firm id and a
 * cancellation date.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("URUNLER", "ENTITY", "PO_DB")]
    public class URUNLER
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("ADI", "string", true, 50, 2)]
        public string ADI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 3)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// Unlike the four properties above, it carries no column attribute.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Declares a small data class that CreaEntity binds to "SEFER_BAYI_TALEPLERI_EXCEL" in "PO_DB",
 * with CreaColumn-tagged properties and one attribute-free VALIDATION_MESSAGE string.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_BAYI_TALEPLERI_EXCEL", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER_BAYI_TALEPLERI_EXCEL
    {
        public SEFER_BAYI_TALEPLERI_EXCEL()
        { }

        /// <summary>
        /// ID is the only non-nullable column and reads 0 until set, while the other columns read
        /// null.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("TARIH", "DateTime?", true, 0, 2)]
        public DateTime? TARIH { get; set; }

        [CreaColumn("KULLANICI_ID", "int?", true, 0, 3)]
        public int? KULLANICI_ID { get; set; }

        [CreaColumn("SIPARIS_ADET", "int?", true, 0, 4)]
        public int? SIPARIS_ADET { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 5)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 6)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// This property has no CreaColumn, so it is not among the described columns.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

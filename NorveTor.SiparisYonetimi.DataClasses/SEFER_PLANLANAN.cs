/*
 * Declares a data class that CreaEntity binds to "SEFER_PLANLANAN" in "PO_DB", with
 * CreaColumn-tagged columns plus two attribute-free members: a child array of
 * SEFER_PLANLANAN_SIPARISLER and a VALIDATION_MESSAGE string.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_PLANLANAN", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER_PLANLANAN
    {
        public SEFER_PLANLANAN()
        { }

        /// <summary>
        /// ID is the only non-nullable column, so a new instance holds 0 while the others hold
        /// null.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("TARIH", "DateTime?", true, 0, 2)]
        public DateTime? TARIH { get; set; }

        [CreaColumn("KULLANICI_ID", "int?", true, 0, 3)]
        public int? KULLANICI_ID { get; set; }

        /// <summary>
        /// A string column with length argument 50, and the only name-like text stored beside
        /// KULLANICI_ID.
        /// </summary>
        [CreaColumn("KULLANICI_ADI_SOYADI", "string", true, 50, 4)]
        public string KULLANICI_ADI_SOYADI { get; set; }

        [CreaColumn("BOLGE_ID", "int?", true, 0, 5)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("BOLGE_ADI", "string", true, 50, 6)]
        public string BOLGE_ADI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 7)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 8)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, 0, 9)]
        public int? OPERASYON_ID { get; set; }

        /// <summary>
        /// ARAC_ID and CEKICI_ARAC_ID are separate int? columns, and nothing here ties one to the
        /// other.
        /// </summary>
        [CreaColumn("ARAC_ID", "int?", true, 0, 10)]
        public int? ARAC_ID { get; set; }

        [CreaColumn("CEKICI_ARAC_ID", "int?", true, 0, 10)]
        public int? CEKICI_ARAC_ID { get; set; }

        [CreaColumn("ONAY", "int?", true, 0, 10)]
        public int? ONAY { get; set; }

        /// <summary>
        /// The array has no CreaColumn and starts as null, so code that walks it must check for
        /// null first.
        /// </summary>
        public SEFER_PLANLANAN_SIPARISLER[] PLANLANAN_SIPARISLER { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

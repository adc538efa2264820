/*
 * Maps one row of the ROTALAMA table in PO_DB onto properties. Most of the payload sits in text
 * columns, next to a few numeric totals and a cancellation timestamp, IPTAL_TARIHI. The vehicles
 * attached to the row are carried in the ROTALAMA_ARACLAR array, whose element type links back
 * through its ROTALAMA_ID column.
 */
using System;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Declared as a plain ENTITY with a table name and PO_DB only, unlike the CUSTOM_ENTITY
    /// classes in this namespace, which carry their own SELECT text.
    /// </summary>
    [CreaEntity("ROTALAMA", "ENTITY", "PO_DB", 0)]
    public class ROTALAMA
    {
        public ROTALAMA()
        {

        }
        /// <summary>
        /// ID is the only column here whose third attribute argument is false and whose type is not
        /// nullable; every other mapped column is nullable.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("MASTER", "int?", true, 0, 2)]
        public int? MASTER { get; set; }
        [CreaColumn("MASTER_COZUM_ID", "int?", true, 0, 2)]
        public int? MASTER_COZUM_ID { get; set; }
        /// <summary>
        /// The text columns from MATRIX on pass -1 as the length argument, while TALEP_TARIHI and
        /// COZUM_TARIHI pass 50.
        /// </summary>
        [CreaColumn("MATRIX", "string", true, -1, 3)]
        public string MATRIX { get; set; }
        [CreaColumn("SIPARIS_ZAMANLARI", "string", true, -1, 4)]
        public string SIPARIS_ZAMANLARI { get; set; }
        [CreaColumn("ARAC_BILGILERI", "string", true, -1, 5)]
        public string ARAC_BILGILERI { get; set; }
        [CreaColumn("SIPARIS_MIKTARLARI", "string", true, -1, 6)]
        public string SIPARIS_MIKTARLARI { get; set; }
        [CreaColumn("BAYILER", "string", true, -1, 7)]
        public string BAYILER { get; set; }
        [CreaColumn("ARACLAR", "string", true, -1, 8)]
        public string ARACLAR { get; set; }
        [CreaColumn("SIPARISLER", "string", true, -1, 8)]
        public string SIPARISLER { get; set; }
        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 9)]
        public DateTime? YUKLEME_TARIHI { get; set; }
        [CreaColumn("BOLGE_ID", "int?", true, 0, 10)]
        public int? BOLGE_ID { get; set; }
        [CreaColumn("SONUC", "int?", true, 0, 11)]
        public int? SONUC { get; set; }
        [CreaColumn("COZUM", "string", true, -1, 12)]
        public string COZUM { get; set; }
        [CreaColumn("HATA", "string", true, -1, 13)]
        public string HATA { get; set; }
        [CreaColumn("TOPLAM_KM", "int?", true, 0, 14)]
        public int? TOPLAM_KM { get; set; }
        /// <summary>
        /// TALEP_TARIHI and COZUM_TARIHI are strings, not DateTime? like YUKLEME_TARIHI and
        /// IPTAL_TARIHI, so any ordering or comparison on them is done on text.
        /// </summary>
        [CreaColumn("TALEP_TARIHI", "string", true, 50, 15)]
        public string TALEP_TARIHI { get; set; }
        [CreaColumn("COZUM_TARIHI", "string", true, 50, 16)]
        public string COZUM_TARIHI { get; set; }
        [CreaColumn("SIPARIS_SAYISI", "int?", true, 0, 17)]
        public int? SIPARIS_SAYISI { get; set; }
        [CreaColumn("TOPLAM_MIKTAR", "double?", true, 0, 17)]
        public double? TOPLAM_MIKTAR { get; set; }
        [CreaColumn("TOPLAM_ARAC_MIKTAR", "double?", true, 0, 17)]
        public double? TOPLAM_ARAC_MIKTAR { get; set; }
        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 17)]
        public int? LS_FIRMA_ID { get; set; }
        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 18)]
        public DateTime? IPTAL_TARIHI { get; set; }
        [CreaColumn("IZINLI_ARACLAR", "string", true, -1, 19)]
        public string IZINLI_ARACLAR { get; set; }
        [CreaColumn("SIPARIS_MIKTAR_KISITLAMA", "string", true, -1, 20)]
        public string SIPARIS_MIKTAR_KISITLAMA { get; set; }



        /// <summary>
        /// Has no CreaColumn attribute, so mapping does not fill it; its elements relate to this
        /// row through their ROTALAMA_ID matching ID.
        /// </summary>
        public ROTALAMA_ARACLAR[] ROTALAMA_ARACLAR { get; set; }
        /// <summary>
        /// Not a mapped column; it stays null unless other code sets it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

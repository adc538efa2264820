/*
 * Declares a data class that CreaEntity binds to "SEFER_BAYI_TALEPLERI" in "PO_DB", with each
 * column property tagged by a CreaColumn that repeats its name and C# type, its nullability flag,
 * a length and a trailing number. One extra property, ISLEM, carries no attribute and travels with
 * each instance.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_BAYI_TALEPLERI", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER_BAYI_TALEPLERI
    {
        /// <summary>
        /// The parameterless constructor is empty, so every member starts as null.
        /// </summary>
        public SEFER_BAYI_TALEPLERI()
        { }

        /// <summary>
        /// ID here is int? with flag true, unlike the non-nullable ID in the other entities, so a
        /// new instance holds null rather than 0.
        /// </summary>
        [CreaColumn("ID", "int?", true, 0, 2)]
        public int? ID { get; set; }

        [CreaColumn("MUSTERI_NO", "int?", true, 0, 2)]
        public int? MUSTERI_NO { get; set; }

        /// <summary>
        /// String lengths vary: 250 here, 500 for ACIKLAMA and SEVK_YERI_KODU, and 50 for the other
        /// string columns.
        /// </summary>
        [CreaColumn("ISTASYON_ADI", "string", true, 250, 3)]
        public string ISTASYON_ADI { get; set; }

        [CreaColumn("SEVKIYAT_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? SEVKIYAT_TARIHI { get; set; }

        [CreaColumn("ACIKLAMA", "string", true, 500, 5)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("E_ORDER_SIPARIS_NO", "string", true, 50, 6)]
        public string E_ORDER_SIPARIS_NO { get; set; }

        [CreaColumn("ODEME_KOSULU", "string", true, 50, 7)]
        public string ODEME_KOSULU { get; set; }

        [CreaColumn("URUN_KODU", "string", true, 50, 8)]
        public string URUN_KODU { get; set; }

        /// <summary>
        /// MIKTAR and URUN_KESAFET are double?, so values may be fractional and read null when
        /// unset.
        /// </summary>
        [CreaColumn("MIKTAR", "double?", true, 0, 9)]
        public double? MIKTAR { get; set; }

        [CreaColumn("SIPARIS_TARIHI", "DateTime?", true, 0, 10)]
        public DateTime? SIPARIS_TARIHI { get; set; }

        [CreaColumn("DOLUM_TERMINALI", "string", true, 50, 11)]
        public string DOLUM_TERMINALI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 12)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 13)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("URUN_KESAFET", "double?", true, 0, 9)]
        public double? URUN_KESAFET { get; set; }

        [CreaColumn("ORACLE", "int?", true, 0, 12)]
        public int? ORACLE { get; set; }

        [CreaColumn("SEVK_YERI_KODU", "string", true, 500, 12)]
        public string SEVK_YERI_KODU { get; set; }

        [CreaColumn("MUKERRER", "int?", true, 0, 12)]
        public int? MUKERRER { get; set; }

        [CreaColumn("ORDER_NUMBER", "int?", true, 0, 12)]
        public int? ORDER_NUMBER { get; set; }

        [CreaColumn("PLAKA", "string", true, 0, 12)]
        public string PLAKA { get; set; }

        /// <summary>
        /// ISLEM is the only member without CreaColumn, and this class has no VALIDATION_MESSAGE
        /// property, unlike its neighbours.
        /// </summary>
        public int? ISLEM { get; set; }
    }
}

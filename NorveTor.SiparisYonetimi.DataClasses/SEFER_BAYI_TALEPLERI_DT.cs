/*
 * Puts CreaColumn attributes on every property except ISLEM but has no CreaEntity attribute, so,
 * unlike the entity classes here, it names no table or query. It shares nine field names with
 * COMLEX_DAT_EXCEL_TALEPLER but types them as int?, DateTime? or double? instead of string. It
 * also adds DOLUM_TERMINALI, LS_FIRMA_ID, IPTAL_TARIHI, URUN_KESAFET, ORACLE, SEVK_YERI_KODU,
 * MUKERRER, ORDER_NUMBER and ISLEM.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class SEFER_BAYI_TALEPLERI_DT
    {
        /// <summary>
        /// MUSTERI_NO is an int? here but a string in COMLEX_DAT_EXCEL_TALEPLER, so a text value
        /// such as "A12" there has no int form here. MIKTAR is the same case, as a string there and
        /// a double? here.
        /// </summary>
        [CreaColumn("MUSTERI_NO", true, 0, 2, "int?", false)]
        public Nullable<int> MUSTERI_NO { get; set; }

        [CreaColumn("ISTASYON_ADI", true, 250, 3, "string", false)]
        public string ISTASYON_ADI { get; set; }

        [CreaColumn("SEVKIYAT_TARIHI", true, 0, 4, "DateTime?", false)]
        public Nullable<DateTime> SEVKIYAT_TARIHI { get; set; }

        [CreaColumn("ACIKLAMA", true, 500, 5, "string", false)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("E_ORDER_SIPARIS_NO", true, 50, 6, "string", false)]
        public string E_ORDER_SIPARIS_NO { get; set; }

        [CreaColumn("ODEME_KOSULU", true, 50, 7, "string", false)]
        public string ODEME_KOSULU { get; set; }

        [CreaColumn("URUN_KODU", true, 50, 8, "string", false)]
        public string URUN_KODU { get; set; }

        [CreaColumn("MIKTAR", true, 0, 9, "double?", false)]
        public Nullable<Double> MIKTAR { get; set; }

        [CreaColumn("SIPARIS_TARIHI", true, 0, 10, "DateTime?", false)]
        public Nullable<DateTime> SIPARIS_TARIHI { get; set; }

        [CreaColumn("DOLUM_TERMINALI", true, 50, 11, "string", false)]
        public string DOLUM_TERMINALI { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 12, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 13, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        [CreaColumn("URUN_KESAFET", true, 0, 9, "double?", false)]
        public Nullable<Double> URUN_KESAFET { get; set; }

        [CreaColumn("ORACLE", true, 0, 12, "int?", false)]
        public Nullable<Int32> ORACLE { get; set; }

        /// <summary>
        /// SEVK_YERI_KODU passes 500 as its third argument, while the other short strings in this
        /// class pass 50 and ISTASYON_ADI passes 250.
        /// </summary>
        [CreaColumn("SEVK_YERI_KODU", true, 500, 12, "string", false)]
        public string SEVK_YERI_KODU { get; set; }

        [CreaColumn("MUKERRER", true, 0, 12, "int?", false)]
        public Nullable<Int32> MUKERRER { get; set; }
        [CreaColumn("ORDER_NUMBER", true, 0, 12, "int?", false)]
        public Nullable<Int32> ORDER_NUMBER { get; set; }

        /// <summary>
        /// ISLEM is the only property in this class without a CreaColumn attribute.
        /// </summary>
        public Nullable<Int32> ISLEM { get; set; }
    }

}

/*
 * Describes one row of the SEFER_PLANLANAN_SIPARISLER table in the PO_DB database as a plain
 * property bag with no logic of its own. Each mapped property carries a CreaColumn attribute
 * giving a column name, a type text, a flag that is false only for ID, a size and an ordinal. The
 * last three properties have no attribute and so are not described as columns of the table.
 * Instances start empty, and code outside this class fills and reads them.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The attribute ties the class to the table of the same name in PO_DB, which it shares with
    /// the other SEFER_ classes, while SIPARIS and SIPARIS_EYLEMLER name IXDETEC_LYS instead.
    /// </summary>
    [CreaEntity("SEFER_PLANLANAN_SIPARISLER", "ENTITY", "PO_DB", 0)]
    public class SEFER_PLANLANAN_SIPARISLER
    {
        /// <summary>
        /// Sets nothing, so a new instance has ID 0, SECIM false and every other property null
        /// until a loader or caller fills it.
        /// </summary>
        public SEFER_PLANLANAN_SIPARISLER()
        {
        }

        /// <summary>
        /// ID is the one column here whose flag is false and whose type is non-nullable, and
        /// ordinal 1 puts it first.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }


        [CreaColumn("DOLUM_TESIS", "string", true, 50, 2)]
        public string DOLUM_TESIS
        {
            get; set;
        }


        [CreaColumn("ISTASYON_NO", "int?", true, 0, 3)]
        public int? ISTASYON_NO
        {
            get; set;
        }


        [CreaColumn("ISTASYONUN_ADI", "string", true, 250, 4)]
        public string ISTASYONUN_ADI
        {
            get; set;
        }


        [CreaColumn("SEVK_ADRESI", "string", true, 250, 5)]
        public string SEVK_ADRESI
        {
            get; set;
        }


        [CreaColumn("ISTASYON_SEHIR", "string", true, 50, 6)]
        public string ISTASYON_SEHIR
        {
            get; set;
        }


        [CreaColumn("ISTASYON_ILCE", "string", true, 50, 7)]
        public string ISTASYON_ILCE
        {
            get; set;
        }


        /// <summary>
        /// MIKTAR is a nullable double, so an absent quantity stays null rather than reading as 0.
        /// </summary>
        [CreaColumn("MIKTAR", "double?", true, 0, 8)]
        public double? MIKTAR
        {
            get; set;
        }


        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 9)]
        public DateTime? YUKLEME_TARIHI
        {
            get; set;
        }


        [CreaColumn("ACIKLAMA", "string", true, 500, 10)]
        public string ACIKLAMA
        {
            get; set;
        }


        [CreaColumn("DURUMU", "int?", true, 0, 11)]
        public int? DURUMU
        {
            get; set;
        }


        [CreaColumn("SEFER_SIPARIS_ID", "int?", true, 0, 12)]
        public int? SEFER_SIPARIS_ID
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 13)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        /// <summary>
        /// IPTAL_TARIHI, IPTAL, IPTAL_ACIKLAMA and IPTAL_ACIKLAMA_SECIM are independent columns,
        /// and nothing in this class keeps the date and the int? flag consistent with each other.
        /// </summary>
        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 14)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }


        [CreaColumn("SEFER_PLANLANAN_ID", "int?", true, 0, 15)]
        public int? SEFER_PLANLANAN_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL", "int?", true, 0, 16)]
        public int? IPTAL
        {
            get; set;
        }


        [CreaColumn("IPTAL_ACIKLAMA", "string", true, 500, 17)]
        public string IPTAL_ACIKLAMA
        {
            get; set;
        }


        [CreaColumn("IPTAL_ACIKLAMA_SECIM", "string", true, 50, 18)]
        public string IPTAL_ACIKLAMA_SECIM
        {
            get; set;
        }


        [CreaColumn("EKLEME", "int?", true, 0, 19)]
        public int? EKLEME
        {
            get; set;
        }


        [CreaColumn("ODEME_KOSULU", "string", true, 50, 20)]
        public string ODEME_KOSULU
        {
            get; set;
        }


        [CreaColumn("ARAC_GOZ_NO", "int?", true, 0, 21)]
        public int? ARAC_GOZ_NO
        {
            get; set;
        }


        [CreaColumn("URUN_CINSI", "string", true, 50, 22)]
        public string URUN_CINSI
        {
            get; set;
        }


        [CreaColumn("E_ORDER_TALEP_ID", "int?", true, 0, 23)]
        public int? E_ORDER_TALEP_ID
        {
            get; set;
        }


        [CreaColumn("TALEP_ID", "int?", true, 0, 24)]
        public int? TALEP_ID
        {
            get; set;
        }


        [CreaColumn("BOLGE_ID", "int?", true, 0, 25)]
        public int? BOLGE_ID
        {
            get; set;
        }


        [CreaColumn("ARAC_ID", "int?", true, 0, 26)]
        public int? ARAC_ID
        {
            get; set;
        }


        [CreaColumn("OPERASYON_ID", "int?", true, 0, 27)]
        public int? OPERASYON_ID
        {
            get; set;
        }


        [CreaColumn("URUN_KESAFET", "double?", true, 0, 27)]
        public double? URUN_KESAFET
        {
            get; set;
        }


        /// <summary>
        /// SEVK_YERI_KODU is held as text of up to 500 characters, whereas SEFER_SIPARISLER stores
        /// MUSTERI_SEVK_YERI_KODU as int?, so values passed between the two need conversion.
        /// </summary>
        [CreaColumn("SEVK_YERI_KODU", "string", true, 500, 28)]
        public string SEVK_YERI_KODU
        {
            get; set;
        }

        /// <summary>
        /// SECIM, BOLGE_ADI and VALIDATION_MESSAGE have no CreaColumn attribute, so they are not
        /// described as columns, and SECIM is a plain bool that defaults to false.
        /// </summary>
        public bool SECIM { get; set; }

        public string BOLGE_ADI { get; set; }

        /// <summary>
        /// A free string with no column attribute; every class in this set has the same member, and
        /// nothing here sets it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

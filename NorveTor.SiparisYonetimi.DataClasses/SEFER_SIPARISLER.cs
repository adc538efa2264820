/*
 * Describes one row of SEFER_SIPARISLER in PO_DB, keyed by a long ID and linked through a long?
 * SEFER_ID. It also serves as a carrier object, since many of its properties have no CreaColumn
 * attribute and only hold extra values for whoever fills them. It nests child data as arrays of
 * SEFER_RESIMLER, SEFER_SIPARISLER_URUNLER and COSTUM_SIPARIS_URUNLER, all null until a caller
 * assigns them. The unmapped int, double and bool members start at 0 or false, so their defaults
 * cannot be told apart from real zeros.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_SIPARISLER", "ENTITY", "PO_DB", 0)]
    public class SEFER_SIPARISLER
    {
        /// <summary>
        /// Sets nothing, so ID, the unmapped ints and doubles, and the bools start at 0 or false,
        /// and everything else starts at null.
        /// </summary>
        public SEFER_SIPARISLER()
        {
        }

        [CreaColumn("ID", "long", false, 0, 1)]
        public long ID { get; set; }


        [CreaColumn("SEFER_ID", "long?", true, 0, 2)]
        public long? SEFER_ID
        {
            get; set;
        }


        [CreaColumn("OPERATOR_IRSALIYE_NO", "string", true, 50, 3)]
        public string OPERATOR_IRSALIYE_NO
        {
            get; set;
        }


        [CreaColumn("MUSTERI_ID", "int?", true, 0, 4)]
        public int? MUSTERI_ID
        {
            get; set;
        }

        /// <summary>
        /// Its select text is a SQL CONVERT that turns BAYI_KODU into NVARCHAR(50) under the same
        /// alias, so the value it describes is text. The unmapped BAYI_KODU property below is an
        /// int that defaults to 0. It shares ordinal 4 with MUSTERI_ID.
        /// </summary>
        [CreaColumn("MUSTERI_ID_REF_ADI", "int?", true, 0, 4, true, "MUSTERILER", "CONVERT(NVARCHAR(50), BAYI_KODU) AS BAYI_KODU", "MUSTERI_ID", "ID")]
        public string MUSTERI_ID_REF_ADI
        {
            get; set;
        }


        [CreaColumn("MUSTERI_UNVAN", "string", true, 250, 5)]
        public string MUSTERI_UNVAN
        {
            get; set;
        }

        [CreaColumn("MUSTERI_SEVK_YERI_KODU", "int?", true, 0, 6)]
        public int? MUSTERI_SEVK_YERI_KODU
        {
            get; set;
        }

        [CreaColumn("MUSTERI_SEVK_YERI_BOLGE_ID", "int?", true, 0, 7)]
        public int? MUSTERI_SEVK_YERI_BOLGE_ID
        {
            get; set;
        }

        /// <summary>
        /// ADRES, EPDK_LISANS_NO, VERGI_DAIRESI and VERGI_KODU carry no column attribute, so they
        /// are not part of the described row and stay null unless a caller fills them.
        /// </summary>
        public string ADRES { get; set; }

        public string EPDK_LISANS_NO { get; set; }

        public string VERGI_DAIRESI { get; set; }

        public string VERGI_KODU { get; set; }

        /// <summary>
        /// Four quantities are kept apart: PLANLANAN_YUKLEME_MIKTAR and YUKLEME_MIKTAR here,
        /// TAHLIYE_MIKTAR next, and PLANLANAN_TAHLIYE_MIKTAR further down. Callers must compute any
        /// difference themselves; for example, YUKLEME_MIKTAR 20000 against TAHLIYE_MIKTAR 19950
        /// gives 50, and the result becomes null if either side is null.
        /// </summary>
        [CreaColumn("PLANLANAN_YUKLEME_MIKTAR", "double?", true, 0, 8)]
        public double? PLANLANAN_YUKLEME_MIKTAR
        {
            get; set;
        }


        [CreaColumn("YUKLEME_MIKTAR", "double?", true, 0, 9)]
        public double? YUKLEME_MIKTAR
        {
            get; set;
        }


        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, 0, 10)]
        public double? TAHLIYE_MIKTAR
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 11)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 12)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }


        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 13)]
        public DateTime? YUKLEME_TARIHI
        {
            get; set;
        }


        [CreaColumn("TAHLIYE_TARIHI", "DateTime?", true, 0, 14)]
        public DateTime? TAHLIYE_TARIHI
        {
            get; set;
        }


        /// <summary>
        /// ISLEM_ENLEM and ISLEM_BOYLAM are nullable mapped doubles. ENLEM and BOYLAM further down
        /// are unmapped non-nullable doubles that read 0 when unset, so a zero there cannot be told
        /// apart from a missing value.
        /// </summary>
        [CreaColumn("ISLEM_ENLEM", "double?", true, 0, 15)]
        public double? ISLEM_ENLEM
        {
            get; set;
        }


        [CreaColumn("ISLEM_BOYLAM", "double?", true, 0, 16)]
        public double? ISLEM_BOYLAM
        {
            get; set;
        }


        [CreaColumn("ONCELIK", "int?", true, 0, 17)]
        public int? ONCELIK
        {
            get; set;
        }


        [CreaColumn("ONCELIK_ACIKLAMA", "string", true, 50, 18)]
        public string ONCELIK_ACIKLAMA
        {
            get; set;
        }


        /// <summary>
        /// ISTASYON_VARIS_MAS and ISTASYON_CIKIS_MAS are long? columns, while
        /// ISTASYON_VARIS_MAS_HAM below is a separate unmapped string, and nothing here converts
        /// between them.
        /// </summary>
        [CreaColumn("ISTASYON_VARIS_MAS", "long?", true, 0, 19)]
        public long? ISTASYON_VARIS_MAS
        {
            get; set;
        }


        [CreaColumn("ISTASYON_CIKIS_MAS", "long?", true, 0, 20)]
        public long? ISTASYON_CIKIS_MAS
        {
            get; set;
        }


        [CreaColumn("PLANLANAN_TAHLIYE_MIKTAR", "double?", true, 0, 21)]
        public double? PLANLANAN_TAHLIYE_MIKTAR
        {
            get; set;
        }


        /// <summary>
        /// ONCELIK, ONCELIK_GERCEKLESEN, ONCELIK_BOLGE and ONCELIK_NAKLIYECI are independent int?
        /// columns, and the class does not derive one from another.
        /// </summary>
        [CreaColumn("ONCELIK_GERCEKLESEN", "int?", true, 0, 22)]
        public int? ONCELIK_GERCEKLESEN
        {
            get; set;
        }


        [CreaColumn("TAHLIYE_IPTAL", "int?", true, 0, 23)]
        public int? TAHLIYE_IPTAL
        {
            get; set;
        }

        /// <summary>
        /// This is an unmapped bool standing beside the int? TAHLIYE_IPTAL column. Nothing in this
        /// class keeps the two in step, so code that sets one must set the other.
        /// </summary>
        public bool TAHLIYE_IPTAL_ { set; get; }

        [CreaColumn("TAHLIYE_IPTAL_ACIKLAMA", "string", true, 50, 24)]
        public string TAHLIYE_IPTAL_ACIKLAMA
        {
            get; set;
        }

        /// <summary>
        /// PLANLANAN_SIPARIS_ID is unmapped and non-nullable, so it reads 0 when unset. Its int
        /// type matches SEFER_PLANLANAN_SIPARISLER.ID.
        /// </summary>
        public int PLANLANAN_SIPARIS_ID { get; set; }


        [CreaColumn("DOLUM_ONCESI_SEVIYE", "double?", true, 0, 25)]
        public double? DOLUM_ONCESI_SEVIYE
        {
            get; set;
        }


        [CreaColumn("DOLUM_SONRASI_SEVIYE", "double?", true, 0, 26)]
        public double? DOLUM_SONRASI_SEVIYE
        {
            get; set;
        }


        [CreaColumn("VARIS_KM", "int?", true, 0, 27)]
        public int? VARIS_KM
        {
            get; set;
        }


        [CreaColumn("ONCELIK_BOLGE", "int?", true, 0, 28)]
        public int? ONCELIK_BOLGE
        {
            get; set;
        }


        [CreaColumn("ONCELIK_NAKLIYECI", "int?", true, 0, 29)]
        public int? ONCELIK_NAKLIYECI
        {
            get; set;
        }

        /// <summary>
        /// SIRA is unmapped and nullable, unlike the neighbouring IKMAL and INDEX, which are plain
        /// ints that default to 0.
        /// </summary>
        public int? SIRA { get; set; }

        public int BAYI_KODU { get; set; }


        [CreaColumn("URUN_CINSI_ID", "int?", true, 0, 29)]
        public int? URUN_CINSI_ID
        {
            get; set;
        }

        public int IKMAL { get; set; }

        public int INDEX { get; set; }


        [CreaColumn("ILAVE_FATURA", "int?", true, 0, 30)]
        public int? ILAVE_FATURA
        {
            get; set;
        }

        /// <summary>
        /// This follows the same pairing as TAHLIYE_IPTAL_: an unmapped bool next to the int?
        /// ILAVE_FATURA column, kept in step only by callers.
        /// </summary>
        public bool ILAVE_FATURA_ { get; set; }


        [CreaColumn("TAHLIYE_IPTAL_STATU", "string", true, 50, 31)]
        public string TAHLIYE_IPTAL_STATU
        {
            get; set;
        }

        public double ENLEM { get; set; }

        public double BOYLAM { get; set; }

        public string ISTASYON_VARIS_MAS_HAM { get; set; }

        public string VALIDATION_MESSAGE { get; set; }

        /// <summary>
        /// YOGUNLUK, SICAKLIK and BASINC are unmapped strings, so any numeric use needs parsing by
        /// the caller and must cope with null or empty text.
        /// </summary>
        public string YOGUNLUK { get; set; }

        public string SICAKLIK { get; set; }

        public string BASINC { get; set; }

        /// <summary>
        /// These child collections are plain arrays with no column attribute, and they stay null
        /// until assigned, so callers must check before iterating. This property shares its name
        /// with its element type.
        /// </summary>
        public SEFER_RESIMLER[] SEFER_RESIMLER { get; set; }
        public SEFER_SIPARISLER_URUNLER[] URUNLER { get; set; }

        [CreaColumn("OTOMASYON", "int?", true, 50, 32)]
        public int? OTOMASYON
        {
            get; set;
        }

        /// <summary>
        /// MANUEL_BARKOD, K_YAZDIR and M_YAZDIR are unmapped ints that start at 0.
        /// </summary>
        public int MANUEL_BARKOD { get; set; }

        public COSTUM_SIPARIS_URUNLER[] SEFER_SIPARIS_URUNLER { get; set; }

        public string URUN_ADI { get; set; }

        public int K_YAZDIR { get; set; }

        public int M_YAZDIR { get; set; }

        /// <summary>
        /// E_IRSALIYE_TARIHI is held as a string rather than a DateTime, so its format is whatever
        /// the caller writes into it.
        /// </summary>
        public string E_IRSALIYE_FATURA_NO { get; set; }

        public string E_IRSALIYE_TARIHI { get; set; }
    }
}

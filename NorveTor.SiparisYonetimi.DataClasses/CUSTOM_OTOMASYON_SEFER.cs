/*
 * Two plain data holders with no query attributes. CUSTOM_OTOMASYON_SEFER holds one SEFER record:
 * names, plate, coordinates, weighings, dates, e-waybill fields and integer status counters. It
 * also nests arrays of CUSTOM_OTOMASYON_SIPARIS, TABLO_ACIKLAMA and CUSTOM_CIHAZ_DONANIM.
 * CUSTOM_OTOMASYON_SIPARIS holds one order of that SEFER. All values start at the type default:
 * null for strings and arrays, 0 for numbers, false for bools.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_OTOMASYON_SEFER
    {
        public CUSTOM_OTOMASYON_SEFER () { }
        public long ID { get; set; } /* 0 */
        public string SURUCU_1_ISIM { get; set; } /* 1 */
        public string SURUCU_2_ISIM { get; set; } /* 2 */
        public string PLAKA { get; set; } /* 3 */
        /// <summary>
        /// The SEFER-level coordinates are strings, while the order-level ISLEM_ and ISTASYON_
        /// coordinates are doubles, so comparing them needs a parse.
        /// </summary>
        public string YUKLEME_BOYLAM { get; set; } /* 4 */
        public string YUKLEME_ENLEM { get; set; } /* 5 */
        public string DONUS_BOYLAM { get; set; } /* 6 */
        public string DONUS_ENLEM { get; set; } /* 7 */
        public string TERMINAL_IRSALIYE_NO { get; set; } /* 8 */
        public int YUKLEME_KM { get; set; } /* 9 */
        /// <summary>
        /// Date values at this level, such as YUKLEME_TARIHI, DONUS_TARIHI, GUNCELLEME_TARIHI and
        /// SUNUCU_TARIH, are plain text. The type enforces no format, so parsing depends on what
        /// the producer writes.
        /// </summary>
        public string YUKLEME_TARIHI { get; set; } /* 10 */
        /// <summary>
        /// ARAC_DARA, KANTAR_DOLU_KG and KANTAR_BOS_KG share names with the SEFER columns in the
        /// DGAZ formula of CUSTOM_HARITA_SEVKIYATLAR. That formula reduces to KANTAR_DOLU_KG minus
        /// ARAC_DARA.
        /// </summary>
        public double ARAC_DARA { get; set; } /* 11 */
        public double KANTAR_DOLU_KG { get; set; } /* 12 */
        public double KANTAR_BOS_KG { get; set; } /* 13 */
        public double TOPLAM_YUKLEME_MIKTARI { get; set; } /* 14 */
        public string TERMINAL_CIKIS_ISLEM_BOYLAM { get; set; } /* 15 */
        public string TERMINAL_CIKIS_ISLEM_ENLEM { get; set; } /* 16 */
        public string TERMINAL_VARIS_ISLEM_BOYLAM { get; set; } /* 17 */
        public string TERMINAL_VARIS_ISLEM_ENLEM { get; set; } /* 18 */
        public string DONUS_TARIHI { get; set; } /* 19 */
        public int DONUS_KM { get; set; } /* 20 */
        public double MUHTELIF_SEVK_IRSALIYE_MIKTARI { get; set; } /* 21 */
        public int YUKLEME { get; set; } /* 22 */
        public int DONUS { get; set; } /* 23 */
        public string CIHAZ_ID { get; set; } /* 24 */
        public int E_IRSALIYE { get; set; } /* 25 */
        public int TERMINAL_KONTROL_KOD { get; set; } /* 26 */
        public string BARKOD { get; set; } /* 27 */
        public string TERMINAL_ADI { get; set; } /* 28 */
        public string UUID { get; set; } /* 29 */
        public string IRSALIYE_DOSYA_ADI { get; set; } /* 30 */
        /// <summary>
        /// The nested arrays have no initializer and are null until assigned, so code that iterates
        /// them must handle null.
        /// </summary>
        public CUSTOM_OTOMASYON_SIPARIS[] SIPARISLER { get; set; } /* 31 */
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; } /* 32 */
        public CUSTOM_CIHAZ_DONANIM[] CIHAZ_DONANIM { get; set; } /* 33 */
        public string GUNCELLEME_TARIHI { get; set; } /* 34 */
        public int TABLET { get; set; } /* 35 */
        public string HATA { get; set; } /* 36 */
        public string MSJ { get; set; } /* 37 */
        public int MSJ_TIPI { get; set; } /* 38 */
        public int MUHTELIF_IRSALIYE_OKUT { get; set; } /* 39 */
        public int ERP_STATU { get; set; } /* 40 */
        public int E_IRSALIYE_HATA_SAYISI { get; set; } /* 41 */
        public int E_IRSALIYE_HATA { get; set; } /* 42 */
        public int SIPARIS_MIKTAR_KONTROL { get; set; } /* 43 */
        public int TERMINAL_CINSI { get; set; } /* 44 */
        public int BAYI_BULMA { get; set; } /* 45 */
        public string SUNUCU_TARIH { get; set; } /* 46 */
        /// <summary>
        /// This is the only bool on the class, so it defaults to false. The other flag-like fields
        /// are ints that start at 0.
        /// </summary>
        public bool IKMAL_ONAY { get; set; } /* 47 */
    }

    /// <summary>
    /// Plain holder for one order within a CUSTOM_OTOMASYON_SEFER. It keeps quantities and
    /// coordinates as doubles, and most dates, numbers and codes as strings.
    /// </summary>
    public class CUSTOM_OTOMASYON_SIPARIS
    {
        public CUSTOM_OTOMASYON_SIPARIS () { }
        public long ID { get; set; } /* 0 */
        public int BAYI_KODU { get; set; } /* 1 */
        public double PLANLANAN_TAHLIYE_MIKTAR { get; set; } /* 2 */
        public string BAYI_UNVANI { get; set; } /* 3 */
        public int VARIS_KM { get; set; } /* 4 */
        public double TAHLIYE_MIKTAR { get; set; } /* 5 */
        /// <summary>
        /// Held as text, while TAHLIYE_TARIHI2 holds a nullable DateTime. The two are separate
        /// properties, so setting one leaves the other unchanged.
        /// </summary>
        public string TAHLIYE_TARIHI { get; set; } /* 6 */
        public string ISTASYON_CIKIS_MAS { get; set; } /* 7 */
        public string OPERATOR_IRSALIYE_NO { get; set; } /* 8 */
        /// <summary>
        /// Non-nullable doubles, so an unset coordinate reads as 0 and cannot be told apart from a
        /// real 0.
        /// </summary>
        public double ISLEM_BOYLAM { get; set; } /* 9 */
        public double ISLEM_ENLEM { get; set; } /* 10 */
        public int TAHLIYE_IPTAL { get; set; } /* 11 */
        public string TAHLIYE_IPTAL_ACIKLAMA { get; set; } /* 12 */
        public string TAHLIYE_IPTAL_STATU { get; set; } /* 13 */
        public int IKMAL { get; set; } /* 14 */
        public int OTOMASYON { get; set; } /* 15 */
        public string YOGUNLUK { get; set; } /* 16 */
        public string SICAKLIK { get; set; } /* 17 */
        public string BASINC { get; set; } /* 18 */
        public string ADRES { get; set; } /* 19 */
        public string LPG_LISANS_NO { get; set; } /* 20 */
        public string VERGI_DAIRESI { get; set; } /* 21 */
        public string VERGI_KODU { get; set; } /* 22 */
        public string BARKOD { get; set; } /* 23 */
        public string EPDK_LISANS_NO { get; set; } /* 24 */
        public string UUID { get; set; } /* 25 */
        public string IRSALIYE_DOSYA_ADI { get; set; } /* 26 */
        public string TESLIM_FIS_NO { get; set; } /* 27 */
        /// <summary>
        /// Nullable, so a missing value stays null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> TAHLIYE_TARIHI2 { get; set; } /* 28 */
        public double ISTASYON_ENLEM { get; set; } /* 29 */
        public double ISTASYON_BOYLAM { get; set; } /* 30 */
        public int ERP_STATU { get; set; } /* 31 */
        public int E_IRSALIYE_DENEME_SAYISI { get; set; } /* 32 */
        public int E_IRSALIYE_DENEME { get; set; } /* 33 */
        public string MUSTERI_UNVAN { get; set; } /* 34 */
        public int YAZDIR { get; set; } /* 35 */
        public int YAZDIR_POPUP { get; set; } /* 36 */
        /// <summary>
        /// This property and _TESLIM_FIS_NO are independent of OPERATOR_IRSALIYE_NO and
        /// TESLIM_FIS_NO. Nothing here keeps each pair in step.
        /// </summary>
        public string _OPERATOR_IRSALIYE_NO { get; set; } /* 37 */
        public string _TESLIM_FIS_NO { get; set; } /* 38 */
        public string E_IRSALIYE_FATURA_NO { get; set; } /* 39 */
        public string E_IRSALIYE_TARIHI { get; set; } /* 40 */
        public int MATBU { get; set; } /* 41 */
        public string SEHIR { get; set; } /* 42 */
        public string ILCE { get; set; } /* 43 */
        public bool SATIS_SIPARIS { get; set; } /* 44 */
        /// <summary>
        /// Shares its name with SEFER_SIPARISLER.ONCELIK, which orders the rows of
        /// CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER.
        /// </summary>
        public int ONCELIK { get; set; } /* 45 */
        public int ISTASYON_UZAKLIK { get; set; } /* 46 */
    }
}

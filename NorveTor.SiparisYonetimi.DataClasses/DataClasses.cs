/*
 * Holds DAT_SIPARIS_ARACLAR, a flat property bag that SiparisBL.GetDatSiparisAracListesi fills
 * once per query row and then extends with computed totals. The ten-slot data is spread over
 * parallel properties named BIRINCI through ONUNCU, one group per kind of value, rather than an
 * array. Code that handles the slots therefore lists each of the ten properties by name.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Has no behaviour of its own; every property is a public auto-property without validation, so
    /// any value, including null, can be set directly.
    /// </summary>
    public class DAT_SIPARIS_ARACLAR
    {

        /// <summary>
        /// Declared nullable, but the mapping in SiparisBL replaces DBNull with a non-null default,
        /// so values coming from that path are never null.
        /// </summary>
        public int? ID { get; set; }
        public int? PLAN_ID { get; set; }
        public int? ONAY { get; set; }
        public string PLAKA { get; set; }
        public string PLAKA2 { get; set; }
        public string TERMINAL { get; set; }
        /// <summary>
        /// KALAN_YUKLEME_KG is computed as ISTIHAP_HADDI minus TOPLAM_YUKLEME_KG.
        /// </summary>
        public double? ISTIHAP_HADDI { get; set; }
        /// <summary>
        /// A KAPASITE of -1 is counted as 0 when ISTIHAP_HADDI_LT is summed.
        /// </summary>
        public double? BIRINCI_GOZ_KAPASITE { get; set; }
        public double? IKINCI_GOZ_KAPASITE { get; set; }
        public double? UCUNCU_GOZ_KAPASITE { get; set; }
        public double? DORDUNCU_GOZ_KAPASITE { get; set; }
        public double? BESINCI_GOZ_KAPASITE { get; set; }
        public double? ALTINCI_GOZ_KAPASITE { get; set; }
        public double? YEDINCI_GOZ_KAPASITE { get; set; }
        public double? SEKIZINCI_GOZ_KAPASITE { get; set; }
        public double? DOKUZUNCU_GOZ_KAPASITE { get; set; }
        public double? ONUNCU_GOZ_KAPASITE { get; set; }

        public string TUR { get; set; }

        /// <summary>
        /// Summed directly for TOPLAM_YUKLEME_LT, and multiplied by the matching URUN_KESAFET slot
        /// for TOPLAM_YUKLEME_KG.
        /// </summary>
        public double? BIRINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? IKINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? UCUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? DORDUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? BESINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? ALTINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? YEDINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? SEKIZINCI_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? DOKUZUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }
        public double? ONUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }

        public string BIRINCI_GOZ_URUN { get; set; }
        public string IKINCI_GOZ_URUN { get; set; }
        public string UCUNCU_GOZ_URUN { get; set; }
        public string DORDUNCU_GOZ_URUN { get; set; }
        public string BESINCI_GOZ_URUN { get; set; }
        public string ALTINCI_GOZ_URUN { get; set; }
        public string YEDINCI_GOZ_URUN { get; set; }
        public string SEKIZINCI_GOZ_URUN { get; set; }
        public string DOKUZUNCU_GOZ_URUN { get; set; }
        public string ONUNCU_GOZ_URUN { get; set; }

        public string BIRINCI_GOZ_BAYI_KODU { get; set; }
        public string IKINCI_GOZ_BAYI_KODU { get; set; }
        public string UCUNCU_GOZ_BAYI_KODU { get; set; }
        public string DORDUNCU_GOZ_BAYI_KODU { get; set; }
        public string BESINCI_GOZ_BAYI_KODU { get; set; }
        public string ALTINCI_GOZ_BAYI_KODU { get; set; }
        public string YEDINCI_GOZ_BAYI_KODU { get; set; }
        public string SEKIZINCI_GOZ_BAYI_KODU { get; set; }
        public string DOKUZUNCU_GOZ_BAYI_KODU { get; set; }
        public string ONUNCU_GOZ_BAYI_KODU { get; set; }
        public int? BIRINCI_GOZ_MUSTERI_NO { get; set; }
        public int? IKINCI_GOZ_MUSTERI_NO { get; set; }
        public int? UCUNCU_GOZ_MUSTERI_NO { get; set; }
        public int? DORDUNCU_GOZ_MUSTERI_NO { get; set; }
        public int? BESINCI_GOZ_MUSTERI_NO { get; set; }
        public int? ALTINCI_GOZ_MUSTERI_NO { get; set; }
        public int? YEDINCI_GOZ_MUSTERI_NO { get; set; }
        public int? SEKIZINCI_GOZ_MUSTERI_NO { get; set; }
        public int? DOKUZUNCU_GOZ_MUSTERI_NO { get; set; }
        public int? ONUNCU_GOZ_MUSTERI_NO { get; set; }

        /// <summary>
        /// Per-slot multiplier, paired with the YUKLENEN_MIKTAR of the same ordinal.
        /// </summary>
        public double? BIRINCI_GOZ_URUN_KESAFET { get; set; }
        public double? IKINCI_GOZ_URUN_KESAFET { get; set; }
        public double? UCUNCU_GOZ_URUN_KESAFET { get; set; }
        public double? DORDUNCU_GOZ_URUN_KESAFET { get; set; }
        public double? BESINCI_GOZ_URUN_KESAFET { get; set; }
        public double? ALTINCI_GOZ_URUN_KESAFET { get; set; }
        public double? YEDINCI_GOZ_URUN_KESAFET { get; set; }
        public double? SEKIZINCI_GOZ_URUN_KESAFET { get; set; }
        public double? DOKUZUNCU_GOZ_URUN_KESAFET { get; set; }
        public double? ONUNCU_GOZ_URUN_KESAFET { get; set; }

        public string BIRINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string IKINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string UCUNCU_GOZ_SEVK_YERI_KODU { get; set; }
        public string DORDUNCU_GOZ_SEVK_YERI_KODU { get; set; }
        public string BESINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string ALTINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string YEDINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string SEKIZINCI_GOZ_SEVK_YERI_KODU { get; set; }
        public string DOKUZUNCU_GOZ_SEVK_YERI_KODU { get; set; }
        public string ONUNCU_GOZ_SEVK_YERI_KODU { get; set; }

        /// <summary>
        /// Not read from the database; the second pass of GetDatSiparisAracListesi sets both, each
        /// rounded to 0 decimals.
        /// </summary>
        public double? TOPLAM_YUKLEME_KG { get; set; }
        public double? TOPLAM_YUKLEME_LT { get; set; }

        /// <summary>
        /// Remainders: KG is ISTIHAP_HADDI minus TOPLAM_YUKLEME_KG without rounding, and LT is
        /// ISTIHAP_HADDI_LT minus TOPLAM_YUKLEME_LT. Either can be negative.
        /// </summary>
        public double? KALAN_YUKLEME_KG { get; set; }
        public double? KALAN_YUKLEME_LT { get; set; }

        /// <summary>
        /// Rounded sum of the ten KAPASITE values, with -1 counted as 0.
        /// </summary>
        public double? ISTIHAP_HADDI_LT { get; set; }

        /// <summary>
        /// Starts false and is set true once the row's PLAKA has received its ' - n' suffix, so the
        /// numbering pass handles each row only once.
        /// </summary>
        public bool SIRA_NO_ISLEM { get; set; }





    }




}

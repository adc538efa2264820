/*
 * Carries planning figures for one BAYI_KODU: tank level values, recent amounts and dates,
 * counters, region and ordering numbers, and an ODEME_KOSULLARI string list.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_MUSTERI_SIPARIS_PLANLAMA
    {
        /// <summary>
        /// This date and SON_TAHLIYE_TARIHI are kept as strings; all numeric fields are
        /// non-nullable and default to 0 when not set.
        /// </summary>
        public string SEVIYE_GUNCELLEME_TARIHI { get; set; }
        public double ORTALAMA_TANK_SEVIYE { get; set; }
        public double TANIMLI_SEVIYE { get; set; }
        public double SON_5_MAX_MIKTAR { get; set; }
        public int SIPARIS_ADET { get; set; }
        public int SIRA_NO { get; set; }
        public int DBS { get; set; }
        public int DTS { get; set; }
        public int BOLGE_ID { get; set; }
        public double MIKTAR { get; set; }
        public double SON_TAHLIYE_MIKTARI { get; set; }
        public string SON_TAHLIYE_TARIHI { get; set; }
        public int BAYI_KODU { get; set; }
        public string BAYI_UNVAN { get; set; }
        public double TANK_1_SEVIYE { get; set; }
        public double TANK_2_SEVIYE { get; set; }
        /// <summary>
        /// Stays null unless assigned, so readers must handle a missing array as well as an empty
        /// one.
        /// </summary>
        public string[] ODEME_KOSULLARI { get; set; }
    }
}

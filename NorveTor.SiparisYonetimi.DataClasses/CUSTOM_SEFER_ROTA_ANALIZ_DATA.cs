/*
 * Carries one trip's route comparison: start and end coordinates, three integer kilometre totals,
 * the tracked points as ARAC_ROTA entries and the matrix route as a single string.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_SEFER_ROTA_ANALIZ_DATA </summary>
    public class CUSTOM_SEFER_ROTA_ANALIZ_DATA
    {
        public double BASLANGIC_ENLEM { get; set; }
        public double BASLANGIC_BOYLAM { get; set; }
        public double BITIS_ENLEM { get; set; }
        public double BITIS_BOYLAM { get; set; }
        public int ARAC_KM { get; set; }
        public int MATRIS_KM { get; set; }
        public int GPS_KM { get; set; }
        public CUSTOM_SEFER_ROTA_ANALIZ_DATA_ARAC_ROTA[] ARAC_ROTA { get; set; }
        public string MATRIS_ROTA { get; set; }
    }
}

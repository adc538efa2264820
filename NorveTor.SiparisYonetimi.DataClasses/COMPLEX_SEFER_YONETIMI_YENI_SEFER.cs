/*
 * Holds the reference lists for setting up a new trip. These are regions, terminals, operator
 * firms, drivers, vehicles, descriptions, optimisation start and end regions, and operations. It
 * holds arrays only and has no logic.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_YONETIMI_YENI_SEFER
    {
        public CUSTOM_SEFER_BOLGELER[] BOLGELER { get; set; }
        public CUSTOM_MAP_BOLGE_TERMINALLER[] TERMINALLER { get; set; }
        public CUSTOM_SEFER_NAKLIYECILER[] OPERATOR_FIRMALAR { get; set; }
        public SURUCULER[] SURUCULER { get; set; }
        public ARACLAR[] ARACLAR { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
        public CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE[] OPTIMIZASYON_BASLANGIC_BITIS { get; set; }
        public CUSTOM_OPERASYONLAR[] OPERASYONLAR { get; set; }

    }
}

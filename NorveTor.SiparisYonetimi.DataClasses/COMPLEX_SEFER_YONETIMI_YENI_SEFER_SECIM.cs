/*
 * Holds the lists for the new-trip selection step: customers, drivers, vehicles, descriptions and
 * optimisation start/end regions, as arrays with no behaviour.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_YONETIMI_YENI_SEFER_SECIM
    {
        public MUSTERILER[] MUSTERILER { get; set; }
        public SURUCULER[] SURUCULER { get; set; }
        public ARACLAR[] ARACLAR { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
        public CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE[] OPTIMIZASYON_BASLANGIC_BITIS { get; set; }
    }
}

/*
 * Describes one optimisation run as a start region, an array of unloading regions and an end
 * region.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COPLEX_OPTIMIZASYON_YUK_TAH

       

    {
        public COMPLEX_OPTIMIZASYON_BOLGE BASLANGIC { get; set; }
        public COMPLEX_OPTIMIZASYON_BOLGE[] TAHLIYELER { get; set; }
        public COMPLEX_OPTIMIZASYON_BOLGE BITIS { get; set; }
    }
}

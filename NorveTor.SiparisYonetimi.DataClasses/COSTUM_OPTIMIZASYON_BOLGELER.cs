/*
 * Describes one region on an optimisation route: its ID, name, order SIRA and type, longitude and
 * latitude kept as strings, and its route legs.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COSTUM_OPTIMIZASYON_BOLGELER

    {
        public int BOLGE_ID { get; set; }
        public string BOLGE_ADI { get; set; }
        public int SIRA { get; set; }
        public string TUR { get; set; }
        public string BOYLAM { get; set; }
        public string ENLEM { get; set; }
        public COSTUM_OPTIMIZASYON_BOLGELER_ROTALAR[] ROTALAR { get; set; }
    }
}

/*
 * One route leg: a distance in KM, its LINE text and a region id.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COSTUM_OPTIMIZASYON_BOLGELER_ROTALAR

    {
        public int KM { get; set; }
        public string LINE { get; set; }
        public int BOLGE_ID { get; set; }
    }
}

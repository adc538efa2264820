/*
 * Plain record pairing a BOLGE_ID and SIPARIS_ID with integer ONCELIK and MESAFE values.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OPTIMIZASYON_BOLGE
    {
        public int BOLGE_ID { get; set; }
        public int ONCELIK { get; set; }
        public int MESAFE { get; set; }
        public int SIPARIS_ID { get; set; }
    }
}

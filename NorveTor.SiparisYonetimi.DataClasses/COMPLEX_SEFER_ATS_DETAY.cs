/*
 * Holds TAKIP_VERI rows plus two arrays, COMPLEX_DURAKLAMA and TESISLER, that share the
 * COMPLEX_DURAKLAMA element type.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_ATS_DETAY
    {
        public TAKIP_VERI[] TAKIP_VERI { get; set; }
        public COMPLEX_DURAKLAMA[] COMPLEX_DURAKLAMA { get; set; }
        public COMPLEX_DURAKLAMA[] TESISLER { get; set; }
    }
}

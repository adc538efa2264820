/*
 * Named point with an ASAMA number, whose ENLEM and BOYLAM are strings here instead of doubles.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OPTIMIZASYON_BOLGE_KOORDINAT
    {
        public string ADI { get; set; }
        public string ENLEM { get; set; }
        public string BOYLAM { get; set; }
        public int ASAMA { get; set; }
    }
}

/*
 * Wraps a BOS flag, an array of COMPLEX_OTOMASYON_SEFER records, an ENLEM/BOYLAM pair, KILOMETRE,
 * DEPO_SEVIYE and an array of TABLO_ACIKLAMA items in one result.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OTOMASYON_SEFERLER_SONUC
    {
        public bool BOS { get; set; }
        public COMPLEX_OTOMASYON_SEFER[] SEFERLER { get; set; }
        public double ENLEM { get; set; }
        public double BOYLAM { get; set; }
        public int KILOMETRE { get; set; }
        public int DEPO_SEVIYE { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
    }
}

/*
 * Bundles a COMPLEX_OTOMASYON_SEFER array with one SESSION string and a single ARAC_ID that covers
 * the whole array.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMLEX_OTOMASYON_SEFERLER_SONUC
    {
        public COMPLEX_OTOMASYON_SEFER[] COMPLEX_OTOMASYON_SEFER {get;set;}
        public string SESSION { get; set; }
        public int ARAC_ID { get; set; }
    }
}

/*
 * Bundles customers, active planned orders, cancelled planned orders (same element type) and
 * description rows into one container.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_SIPARIS_SABITLER
    {
        public MUSTERILER[] MUSTERILER { get; set; }
        public SEFER_PLANLANAN_SIPARISLER[] PLANLANAN_SIPARISLER { get; set; }
        public SEFER_PLANLANAN_SIPARISLER[] PLANLANAN_SIPARISLER_IPTAL { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
    }
}

/*
 * Bundles five arrays of SEFER_SIPARISLER, SEFER_SEVKIYATLAR, CUSTOM_OPTIMIZASYON_BOLGE,
 * COMPLEX_SEFERLER_RESIMLER and OTOMASYON_SEFER_LOG rows into one object with no logic; each array
 * is null until assigned.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER
    {
        public SEFER_SIPARISLER[] SIPARISLER { get; set; }
        public SEFER_SEVKIYATLAR[] SEVKIYATLAR { get; set; }
        public CUSTOM_OPTIMIZASYON_BOLGE[] SIPARIS_BOLGELER { get; set; }
        public COMPLEX_SEFERLER_RESIMLER[] RESIMLER { get; set; }
        public OTOMASYON_SEFER_LOG[] SEFER_LOG { get; set; }
    }
}

/*
 * Pairs an array of OTOMASYON_SEFER_LOG entries with a SESSION string.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OTOMASYON_SEFER_LOG
    {
        public OTOMASYON_SEFER_LOG[] SEFER_LOG { get; set; }
        public string SESSION { get; set; }
    }
}

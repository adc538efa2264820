/*
 * Groups SEFER_NO, TERMINAL, PLAKA and SURUCU with a SIPARISLER array whose elements each carry
 * their own SEFER_NO.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_DAT_HASILAT_IMPORT_SEFERLER
    {
        public string SEFER_NO { get; set; }
        public string TERMINAL { get; set; }
        public string PLAKA { get; set; }
        public string SURUCU { get; set; }
        public COMPLEX_DAT_HASILAT_IMPORT_SIPARISLER[] SIPARISLER { get; set; }
    }
}

/*
 * Describes one element of COMPLEX_DAT_HASILAT_IMPORT_SEFERLER.SIPARISLER. YUKLEME_TARIHI is a
 * non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
 */
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_DAT_HASILAT_IMPORT_SIPARISLER
    {
        public string SEFER_NO { get; set; }
        public DateTime YUKLEME_TARIHI { get; set; }
        public int BAYI_KODU { get; set; }
        public int SEVK_YERI_ID { get; set; }
        public string BAYI_UNVAN { get; set; }
        public string URUN_CINSI { get; set; }
        public double MIKTAR { get; set; }
    }
}

/*
 * Holds the result of an import as a SONUC string plus an array of entries, each giving a SEFER_NO
 * with HATA_TURU and HATA strings.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_DAT_HASILAT_IMPORT_SONUC
    {
        public String SEFER_NO { get; set; }
        public String HATA_TURU { get; set; }
        public String HATA { get; set; }
    }
    public class COMPLEX_DAT_HASILAT_SONUC
    {
        public String SONUC { get; set; }
        public COMPLEX_DAT_HASILAT_IMPORT_SONUC[] SEFERLER { get; set; }
    }
}

/*
 * Carries a vehicle's PLAKA, ARAC_IMEI and SURUCU, the YUKLEME and DONUS names with their
 * coordinates as strings, and two arrays of COMPLEX_SEFER_HARITA_DATA_BAYILER and
 * COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI rows. Both dates are nullable, so an absent date stays
 * null instead of DateTime.MinValue.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_HARITA_DATA
    {
        public string PLAKA { get; set; }
        public string ARAC_IMEI { get; set; }
        public string SURUCU { get; set; }
        public string YUKLEME_ADI { get; set; }
        public string YUKLEME_KOORDINAT { get; set; }
        public string DONUS_ADI { get; set; }
        public string DONUS_KOORDINAT { get; set; }
        public DateTime? YUKLEME_TARIHI { get; set; }
        public DateTime? DONUS_TARIHI { get; set; }
        public COMPLEX_SEFER_HARITA_DATA_BAYILER[] BAYILER { get; set; }
        public COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI[] ARAC_GECMIS { get; set; }
    }
}

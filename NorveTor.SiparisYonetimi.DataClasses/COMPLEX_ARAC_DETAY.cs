/*
 * Carries KILOMETRE, DEPO_SEVIYE, an ENLEM/BOYLAM position, and three distances with matching bool
 * flags (YUKLEME, DONUS, ISTASYON). TARIH is a string, while the three update times are DateTime?
 * and stay null when unset.
 */
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_ARAC_DETAY
    {
        public int KILOMETRE { get; set; }
        public int DEPO_SEVIYE { get; set; }
        public double ENLEM { get; set; }
        public double BOYLAM { get; set; }
        public string TARIH { get; set; }
        public int ISTASYON_MESAFE { get; set; }
        public int YUKLEME_MESAFE { get; set; }
        public int DONUS_MESAFE { get; set; }
        public DateTime? GUNCELLEME_TARIHI { get; set; }
        public DateTime? CAN_GUNCELLEME_TARIHI { get; set; }
        public DateTime? KOORDINAT_GUNCELLEME_TARIHI { get; set; }
        public bool YUKLEME_KONTROL { get; set; }
        public bool DONUS_KONTROL { get; set; }
        public bool ISTASYON_KONTROL { get; set; }
    }
}

/*
 * Status snapshot of one device and its tablet: identifiers, two version strings, two ISI values,
 * a battery level with its reading time, and an update time. The DateTime fields are not nullable,
 * so an unset value is DateTime.MinValue rather than null.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    using System;
    
    
    /// <summary>
    ///Business Class For Entity: CUSTOM_TABLET_GUNCELLEME </summary>
    public class CUSTOM_TABLET_GUNCELLEME
    {
        public string CIHAZ_ID { get; set; }
        public string VERSIYON_CIHAZ { get; set; }
        public string VERSIYON_TABLET { get; set; }
        public string CIHAZ_SERI_NO { get; set; }
        public double TABLET_ISI { get; set; }
        public double CIHAZ_ISI { get; set; }
        public double TABLET_PIL_SEVIYESI { get; set; }
        public DateTime TABLET_PIL_SEVIYESI_TARIHI { get; set; }
        public DateTime GUNCELLEME_TARIHI { get; set; }
    }
}

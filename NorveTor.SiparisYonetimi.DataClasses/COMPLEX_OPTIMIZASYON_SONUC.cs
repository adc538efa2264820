/*
 * Wraps an array of COMPLEX_OPTIMIZASYON entries as one result object.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OPTIMIZASYON_SONUC
    {
        public COMPLEX_OPTIMIZASYON[] OPTIMIZASYON { get; set; }
    }
}

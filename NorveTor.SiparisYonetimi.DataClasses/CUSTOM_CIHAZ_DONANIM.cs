/*
 * Plain holder of an ID with DONANIM_ADI and DONANIM_KODU, used as the element type of
 * CUSTOM_OTOMASYON_SEFER.CIHAZ_DONANIM.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_CIHAZ_DONANIM
    {
        public CUSTOM_CIHAZ_DONANIM () { }
        public int ID { get; set; } /* 0 */
        public string DONANIM_ADI { get; set; } /* 1 */
        public string DONANIM_KODU { get; set; } /* 2 */

    }
}

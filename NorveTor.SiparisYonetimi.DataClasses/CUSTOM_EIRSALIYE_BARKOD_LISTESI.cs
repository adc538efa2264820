/*
 * Plain holder of three strings, IRSALIYE_NO, FIRMA_ADI and BARKOD, with no query mapping
 * attributes.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_EIRSALIYE_BARKOD_LISTESI
    {
        public CUSTOM_EIRSALIYE_BARKOD_LISTESI () { }
        public string IRSALIYE_NO { get; set; } /* 0 */
        public string FIRMA_ADI { get; set; } /* 1 */
        public string BARKOD { get; set; } /* 2 */

    }
}

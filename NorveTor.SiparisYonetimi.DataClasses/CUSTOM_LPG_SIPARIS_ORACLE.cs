/*
 * Plain holder of an integer ID and a string ONCELIKLI, with no query mapping.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_LPG_SIPARIS_ORACLE
    {
        public CUSTOM_LPG_SIPARIS_ORACLE () { }
        public int ID { get; set; } /* 0 */
        public string ONCELIKLI { get; set; } /* 1 */

    }
}

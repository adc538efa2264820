/*
 * Holds one order line with BAYI_KODU, MIKTAR and both IKMAL dates kept as strings, so any parsing
 * falls to the caller.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class LPG_SIPARIS_EXCEL_DATA
    {
        public string BAYI_KODU { get; set; }
        public string MIKTAR { get; set; }
        public string IKMAL_BASLANGIC { get; set; }
        public string IKMAL_BITIS { get; set; }
    }
}

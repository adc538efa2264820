/*
 * One line within CUSTOM_SOLDALOR_SAP_SIPARIS_LIST.SIPARISLER, holding SIRA_NO, MIKTAR, URUN_KODU,
 * GOZ_NO and ODEME_KOSULU, with no reference back to its header.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT </summary>
    public class CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT
    {
        public int SIRA_NO { get; set; }
        public double MIKTAR { get; set; }
        public string URUN_KODU { get; set; }
        public int GOZ_NO { get; set; }
        public string ODEME_KOSULU { get; set; }
    }
}

/*
 * Plain record of one terminal: two codes, a name, an operation ID, a type, an update timestamp
 * and a cancellation date. The dates stay null when absent, while ID, OPERASYON_ID and TUR default
 * to 0.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    using System;
    
    
    /// <summary>
    ///Business Class For Entity: CUSTOM_SOLDALOR_SAP_TERMINALLER </summary>
    public class CUSTOM_SOLDALOR_SAP_TERMINALLER
    {
        public int ID { get; set; }
        public string KODU { get; set; }
        public string KODU2 { get; set; }
        public string ADI { get; set; }
        public int OPERASYON_ID { get; set; }
        public int TUR { get; set; }
        public Nullable<DateTime> SAP_UPDATE_TIME { get; set; }
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }
    }
}

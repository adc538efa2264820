/*
 * Plain record of one customer, holding identity and dealer code, address and tax fields, licence
 * numbers, several integer codes and two nullable timestamps. The int fields default to 0, so an
 * unset BAYI_KODU cannot be told apart from a code of 0.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    using System;
    
    
    /// <summary>
    ///Business Class For Entity: CUSTOM_SOLDALOR_SAP_MUSTERILER </summary>
    public class CUSTOM_SOLDALOR_SAP_MUSTERILER
    {
        public int ID { get; set; }
        public int BAYI_KODU { get; set; }
        public string UNVAN { get; set; }
        public string ADRES { get; set; }
        public string SEHIR { get; set; }
        public string VERGI_KODU { get; set; }
        public string VERGI_DAIRESI { get; set; }
        public string EPDK_LISANS_NO { get; set; }
        public string LPG_LISANS_NO { get; set; }
        public string EMAIL { get; set; }
        public int DBS { get; set; }
        public int DTS { get; set; }
        public int BK { get; set; }
        public int SEVK_YERI_KODU { get; set; }
        public string SATIS_MUDURLUGU { get; set; }
        public Nullable<DateTime> SAP_UPDATE_TIME { get; set; }
        public int OPERASYON_ID { get; set; }
        public int ISTASYON_NO { get; set; }
        public string ILCE { get; set; }
        /// <summary>
        /// In the queries of this namespace, a NULL IPTAL_TARIHI is the test for an active row.
        /// </summary>
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }
    }
}

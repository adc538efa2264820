/*
 * Plain record of one order holding its dealer, plate, discharge time and quantity, send and
 * completion flags and counters, document numbers, driver identity fields, trip links, and its
 * line items in SIPARISLER. Integer flags such as GONDERILDI and TAMAMLANDI default to 0 when
 * unset. SIPARISLER stays null until assigned, so a missing array differs from an empty one.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    using System;
    
    
    /// <summary>
    ///Business Class For Entity: CUSTOM_SOLDALOR_SAP_SIPARIS_LIST </summary>
    public class CUSTOM_SOLDALOR_SAP_SIPARIS_LIST
    {
        public int ID { get; set; }
        public int BAYI_KODU { get; set; }
        public string PLAKA { get; set; }
        public Nullable<DateTime> TAHLIYE_TARIHI { get; set; }
        public double MIKTAR { get; set; }
        public int GONDERILDI { get; set; }
        public Nullable<DateTime> GONDERIM_TARIHI { get; set; }
        public int GONDERIM_SAYISI { get; set; }
        public int TAMAMLANDI { get; set; }
        public string SAP_ORDER_NR { get; set; }
        public int SIPARIS_ID { get; set; }
        public int ERP_STATU { get; set; }
        public int CREA_STATU { get; set; }
        public int TESLIMAT { get; set; }
        public string SURUCU_TCKN { get; set; }
        public string SURUCU_TCKN2 { get; set; }
        public string TESLIM_FIS_NO { get; set; }
        public string BAYI_IRSALIYE_NO { get; set; }
        public string ODEME_TIPI { get; set; }
        public string MUHTELIF_IRSALIYE_NO { get; set; }
        public string IS_TIPI { get; set; }
        public int SEFER_ID { get; set; }
        public int PSIP_ID { get; set; }
        public string C_PLAKA { get; set; }
        public string IPTAL_KODU { get; set; }
        public string TESLIMAT_BELGESI_NO { get; set; }
        public string MALZEME_BELGESI_NO { get; set; }
        public string FATURA_NO { get; set; }
        public string ONCELIKLI { get; set; }
        /// <summary>
        /// Each entry has its own SIRA_NO, URUN_KODU and MIKTAR. Nothing here keeps the header
        /// MIKTAR equal to the lines' total.
        /// </summary>
        public CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT[] SIPARISLER { get; set; }
    }
}

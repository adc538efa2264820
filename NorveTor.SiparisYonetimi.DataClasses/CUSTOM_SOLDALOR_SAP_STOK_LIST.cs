/*
 * Plain record of one loading: two terminal codes, vehicle tare with full and empty weighbridge
 * kilograms, plates, loading time, send state and counters, document numbers, and the trip ID. The
 * numeric fields default to 0 when unset, so a zero weight cannot be told apart from a missing
 * one.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    using System;
    
    
    /// <summary>
    ///Business Class For Entity: CUSTOM_SOLDALOR_SAP_STOK_LIST </summary>
    public class CUSTOM_SOLDALOR_SAP_STOK_LIST
    {
        public int ID { get; set; }
        public string TERMINAL_KODU { get; set; }
        public string TERMINAL_KODU2 { get; set; }
        public double ARAC_DARA { get; set; }
        /// <summary>
        /// The weights are independent fields and nothing here derives a net load from them.
        /// Readings of 38000 and 14000 give 24000 only if someone subtracts them elsewhere.
        /// </summary>
        public double DOLU_KANTAR_KG { get; set; }
        public double BOS_KANTAR_KG { get; set; }
        public string PLAKA { get; set; }
        public Nullable<DateTime> YUKLEME_TARIHI { get; set; }
        public int GONDERIM_SAYISI { get; set; }
        public Nullable<DateTime> GONDERIM_TARIHI { get; set; }
        public int GONDERILDI { get; set; }
        public int TAMAMLANDI { get; set; }
        public string SATIN_ALMA_SIPARIS_NO { get; set; }
        public string TESLIMAT_BELGESI_NO { get; set; }
        public string MALZEME_BELGESI_NO { get; set; }
        public string MALZEME_BELGESI_YILI { get; set; }
        public int TERMINAL_TURU { get; set; }
        public int SEFER_ID { get; set; }
        public string TCKN { get; set; }
        public string CEKICI_PLAKA { get; set; }
        public int PAR_E_IRSALIYE { get; set; }
        public string IRSALIYE_NO { get; set; }
    }
}

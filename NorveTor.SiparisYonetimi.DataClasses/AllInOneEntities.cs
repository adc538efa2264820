/*
 * Declares MUHTELIF_IRSALIYE_DATA, a plain holder with no CreaEntity or CreaColumn attributes, so
 * no table maps to it. TERMINAL_KODU/TERMINAL_KODU2 and PLAKA/PLAKA2 hold two values side by side,
 * and YUKLEME_TARIHI is its only nullable field.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region MUHTELIF_IRSALIYE_DATA

    public class MUHTELIF_IRSALIYE_DATA
    {
        public int ID { get; set; }
        public int MIKTAR { get; set; }
        public string TERMINAL_KODU { get; set; }
        public string TERMINAL_KODU2 { get; set; }
        public int TERMINAL_TURU { get; set; }
        public string TCKN { get; set; }
        public string PLAKA { get; set; }
        public string PLAKA2 { get; set; }
        public int SEFER_ID { get; set; }
        public int PAR_E_IRSALIYE { get; set; }
        public Nullable<DateTime> YUKLEME_TARIHI { get; set; }
        public string MALZEME_BELGE { get; set; }
        public string TESLIMAT_BELGESI_NO { get; set; }
        public string SATIN_ALMA_SIPARIS_NO { get; set; }
        public string TAHLIYE_KOD { get; set; }
    }

        #endregion

}

/*
 * Links an ORDER_NUMBER to a FATURA_NO and an IRSALIYE_NO, each with its date, plus a SEVK_ADRESI
 * code and text. Both dates are non-nullable, so an unset date reads as DateTime.MinValue.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class SAP_DAT_SIPARIS_FATURA
    {
        public int ORDER_NUMBER { get; set; }
        public DateTime FATURA_TARIHI { get; set; }
        public string FATURA_NO { get; set; }
        public DateTime IRSALIYE_TARIHI { get; set; }
        public string IRSALIYE_NO { get; set; }
        public string SEVK_ADRESI_KODU { get; set; }
        public string SEVK_ADRESI_TANIMI { get; set; }
    }
}

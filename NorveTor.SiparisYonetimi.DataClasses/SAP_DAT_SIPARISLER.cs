/*
 * Every field is a string, including FATURA_TARIHI and BAYI_KODU. In SAP_DAT_SIPARIS_FATURA,
 * FATURA_TARIHI is a DateTime, so values moved between the two classes need conversion.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class SAP_DAT_SIPARISLER
    {
        public string CEKICI_PLAKA { get; set; }
        public string ROMORK_PLAKA { get; set; }
        public string FATURA_NO { get; set; }
        public string FATURA_TARIHI { get; set; }
        public string BAYI_KODU { get; set; }
        public string BAYI_UNVAN { get; set; }
        public string SIPARIS_NO { get; set; }
    }
}

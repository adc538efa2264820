/*
 * Holds one row of request fields, all typed as string. The nine fields it shares by name with
 * SEFER_BAYI_TALEPLERI_DT, such as MIKTAR and SIPARIS_TARIHI, are typed as int?, double? or
 * DateTime? there.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMLEX_DAT_EXCEL_TALEPLER
    {
        public string TERMINAL_ADI { get; set; }
        public string MUSTERI_NO { get; set; }
        public string ISTASYON_ADI {get;set;}
        public string SEVKIYAT_TARIHI {get;set;}
        public string ACIKLAMA {get;set;}
        public string E_ORDER_SIPARIS_NO {get;set;}
        public string ODEME_KOSULU {get;set;}
        public string URUN_KODU {get;set;}
        public string MIKTAR {get;set;}
        public string SIPARIS_TARIHI { get; set; }
    }
}

/*
 * Maps one row for each of a dealer's daily sales whose date matches a date in
 * OTOMATIK_SIPARIS_OZEL_GUNLER. Each row gives the matched name, that day's total and its year,
 * ordered by date. There is no 2018 cutoff and no grouping. A date listed twice in
 * OTOMATIK_SIPARIS_OZEL_GUNLER yields two rows for the same sale.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("OTOMATIK_SIPARIS_GUNLUK_ANALIZ_OZEL_GUNLER", DataClassesType.CUSTOM_ENTITY , @"

select
o.ADI,
g.TOPLAM_SATIS,
datepart(year,g.TARIH) YIL
from MUSTERI_GUNLUK_SATISLAR as g inner join OTOMATIK_SIPARIS_OZEL_GUNLER as o on o.TARIH = g.TARIH
where g.BAYI_KODU = @BAYI_KODU
order by g.TARIH
")]
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ_OZEL_GUNLER
    {   
        public OTOMATIK_SIPARIS_GUNLUK_ANALIZ_OZEL_GUNLER(){}

        [CreaColumn(FieldName : "ADI", FieldType : "string" , CanNull : true, Order : 1)]
        public string ADI {get;set;}
 
        [CreaColumn(FieldName : "TOPLAM_SATIS", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? TOPLAM_SATIS {get;set;}
 
        /// <summary>
        /// Derived in SQL from the sale's TARIH.
        /// </summary>
        [CreaColumn(FieldName : "YIL", FieldType : "int?" , CanNull : true, Order : 3)]
        public int? YIL {get;set;}
 
        public string VALIDATION_MESSAGE{get;set;}
    }
}

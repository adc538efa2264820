/*
 * Maps the rows of a custom SQL query that takes one dealer's daily sales (from
 * MUSTERI_GUNLUK_SATISLAR, filtered by @BAYI_KODU, years 2018 and later) and groups them by year
 * and weekday. Each row gives the group's total, its day count and the per-day average. Rows are
 * sorted by year and then by the DATEPART weekday number. That number is selected in the inner
 * query only for sorting and has no property here.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// SET language turkish runs before the select. It makes DATENAME return weekday names in
    /// Turkish, so PARAMETRE holds those names. It also sets the first day of the week that
    /// DATEPART(weekday) numbers from, which fixes the sort order.
    /// </summary>
    [CreaEntity("OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTANIN_GUNLERI", DataClassesType.CUSTOM_ENTITY , @"
SET language turkish
select
w.GUNLUK_SATIS_LT,
w.GUN_ADET,
w.TOPLAM_SATIS_LT,
w.PARAMETRE,
w.YIL,
w.TURU
from
(
select
sum(m.TOPLAM_SATIS) / count(1) GUNLUK_SATIS_LT,
count(1) GUN_ADET,
sum(m.TOPLAM_SATIS) TOPLAM_SATIS_LT,
datename(weekday,m.TARIH) PARAMETRE,
DATEPART(year,m.TARIH) YIL,
'HAFTANIN_GUNLERI' TURU,
DATEPART(weekday,m.TARIH) SAYI
from MUSTERI_GUNLUK_SATISLAR as m
where m.BAYI_KODU = @BAYI_KODU and DATEPART(year,m.TARIH) >= 2018
group by datename(weekday,m.TARIH), DATEPART(year,m.TARIH),DATEPART(weekday,m.TARIH) 
) w order by w.YIL, w.SAYI

")]
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTANIN_GUNLERI
    {   
        public OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTANIN_GUNLERI(){}

        /// <summary>
        /// Computed in SQL as the group's sum divided by count(1). Example: 700 over 4 Mondays
        /// gives 175. count(1) of a group is at least 1, so the division never has a zero divisor.
        /// </summary>
        [CreaColumn(FieldName : "GUNLUK_SATIS_LT", FieldType : "int?" , CanNull : true, Order : 1)]
        public int? GUNLUK_SATIS_LT {get;set;}
 
        [CreaColumn(FieldName : "GUN_ADET", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? GUN_ADET {get;set;}
 
        [CreaColumn(FieldName : "TOPLAM_SATIS_LT", FieldType : "int?" , CanNull : true, Order : 3)]
        public int? TOPLAM_SATIS_LT {get;set;}
 
        [CreaColumn(FieldName : "PARAMETRE", FieldType : "string" , CanNull : true, Order : 4)]
        public string PARAMETRE {get;set;}
 
        [CreaColumn(FieldName : "YIL", FieldType : "int?" , CanNull : true, Order : 5)]
        public int? YIL {get;set;}
 
        [CreaColumn(FieldName : "TURU", FieldType : "string" , CanNull : true, Order : 6)]
        public string TURU {get;set;}
 
        /// <summary>
        /// Has no CreaColumn attribute, so it is not one of the mapped query columns.
        /// </summary>
        public string VALIDATION_MESSAGE{get;set;}
    }
}

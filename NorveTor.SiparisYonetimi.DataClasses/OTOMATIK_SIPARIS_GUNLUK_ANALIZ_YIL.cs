/*
 * Maps a yearly summary of one dealer's daily sales from 2018 on. Each row holds a year's total,
 * its number of day rows and the average per day, ordered by year. PARANETRE, spelled that way,
 * carries DATENAME(year), which is the same year as YIL but as text.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The query groups by both DATENAME and DATEPART of the same year, so each year forms exactly
    /// one group. TURU is always the literal 'YIL'.
    /// </summary>
    [CreaEntity("OTOMATIK_SIPARIS_GUNLUK_ANALIZ_YIL", DataClassesType.CUSTOM_ENTITY , @"
SET language turkish
select
w.GUNLUK_SATIS_LT,
w.GUN_ADET,
w.TOPLAM_SATIS_LT,
w.PARANETRE,
w.YIL,
w.TURU
from
(
select
sum(m.TOPLAM_SATIS) / count(1) GUNLUK_SATIS_LT,
count(1) GUN_ADET,
sum(m.TOPLAM_SATIS) TOPLAM_SATIS_LT,
DATENAME(year,m.TARIH) PARANETRE,
DATEPART(year,m.TARIH) YIL,
'YIL' TURU
from MUSTERI_GUNLUK_SATISLAR as m
where m.BAYI_KODU = @BAYI_KODU and DATEPART(year,m.TARIH) >= 2018
group by DATENAME(year,m.TARIH), DATEPART(year,m.TARIH)
) w order by w.YIL

")]
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ_YIL
    {   
        public OTOMATIK_SIPARIS_GUNLUK_ANALIZ_YIL(){}

        /// <summary>
        /// Sum over count within the year. Example: 36500 over 365 rows gives 100.
        /// </summary>
        [CreaColumn(FieldName : "GUNLUK_SATIS_LT", FieldType : "int?" , CanNull : true, Order : 1)]
        public int? GUNLUK_SATIS_LT {get;set;}
 
        [CreaColumn(FieldName : "GUN_ADET", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? GUN_ADET {get;set;}
 
        [CreaColumn(FieldName : "TOPLAM_SATIS_LT", FieldType : "int?" , CanNull : true, Order : 3)]
        public int? TOPLAM_SATIS_LT {get;set;}
 
        /// <summary>
        /// FieldName matches the query alias PARANETRE exactly. Renaming one without the other
        /// leaves this column unmatched.
        /// </summary>
        [CreaColumn(FieldName : "PARANETRE", FieldType : "string" , CanNull : true, Order : 4)]
        public string PARANETRE {get;set;}
 
        [CreaColumn(FieldName : "YIL", FieldType : "int?" , CanNull : true, Order : 5)]
        public int? YIL {get;set;}
 
        [CreaColumn(FieldName : "TURU", FieldType : "string" , CanNull : true, Order : 6)]
        public string TURU {get;set;}
 
        public string VALIDATION_MESSAGE{get;set;}
    }
}

/*
 * Maps every daily sales row of the dealer given by @BAYI_KODU, ordered by date. Each row has its
 * total, the date and the year. There is no year cutoff and no aggregation.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("OTOMATIK_SIPARIS_GUNLUK_ANALIZ_TUM_SATISLAR", DataClassesType.CUSTOM_ENTITY , @"

select
g.TOPLAM_SATIS,
g.TARIH,
datepart(year,g.TARIH) YIL
from MUSTERI_GUNLUK_SATISLAR as g 
where g.BAYI_KODU = @BAYI_KODU
order by g.TARIH
")]
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ_TUM_SATISLAR
    {   
        public OTOMATIK_SIPARIS_GUNLUK_ANALIZ_TUM_SATISLAR(){}

        [CreaColumn(FieldName : "TOPLAM_SATIS", FieldType : "int?" , CanNull : true, Order : 1)]
        public int? TOPLAM_SATIS {get;set;}
 
        [CreaColumn(FieldName : "TARIH", FieldType : "DateTime?" , CanNull : true, Order : 2)]
        public DateTime? TARIH {get;set;}
 
        /// <summary>
        /// Computed from TARIH by datepart, so a row with a null TARIH also has a null YIL.
        /// </summary>
        [CreaColumn(FieldName : "YIL", FieldType : "int?" , CanNull : true, Order : 3)]
        public int? YIL {get;set;}
 
        public string VALIDATION_MESSAGE{get;set;}
    }
}

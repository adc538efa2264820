/*
 * Holds one month of a dealer's sales summary. The attached query fills it for the @BAYI_KODU
 * given, using only years from 2018 onward.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The inner query groups MUSTERI_GUNLUK_SATISLAR by year and month, counts the rows and
    /// divides their total by that count, so 9000 over 30 rows gives a GUNLUK_SATIS_LT of 300.
    /// SAYI, the month number, is used only for ordering by year and then calendar month, because
    /// sorting by month name would be alphabetical.
    /// </summary>
    [CreaEntity("OTOMATIK_SIPARIS_GUNLUK_ANALIZ_AY", CreaEntity.TableTypes.CustomEntity, "\r\nSET language turkish\r\nselect\r\nw.GUNLUK_SATIS_LT,\r\nw.GUN_ADET,\r\nw.TOPLAM_SATIS_LT,\r\nw.PARANETRE,\r\nw.YIL,\r\nw.TURU\r\nfrom\r\n(\r\nselect\r\nsum(m.TOPLAM_SATIS) / count(1) GUNLUK_SATIS_LT,\r\ncount(1) GUN_ADET,\r\nsum(m.TOPLAM_SATIS) TOPLAM_SATIS_LT,\r\nDATENAME(MONTH,m.TARIH) PARANETRE,\r\nDATEPART(year,m.TARIH) YIL,\r\n'AY' TURU,\r\nDATEPART(MONTH,m.TARIH) SAYI\r\nfrom MUSTERI_GUNLUK_SATISLAR as m\r\nwhere m.BAYI_KODU = @BAYI_KODU and DATEPART(year,m.TARIH) >= 2018\r\ngroup by DATENAME(MONTH,m.TARIH), DATEPART(year,m.TARIH), DATEPART(MONTH,m.TARIH)\r\n) w order by w.YIL, w.SAYI\r\n\r\n")]
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ_AY
    {
        [CreaColumn("GUNLUK_SATIS_LT", "int?", true, 0, 1)]
        public Nullable<int> GUNLUK_SATIS_LT { get; set; }
        [CreaColumn("GUN_ADET", "int?", true, 0, 2)]
        public Nullable<int> GUN_ADET { get; set; }
        [CreaColumn("TOPLAM_SATIS_LT", "int?", true, 0, 3)]
        public Nullable<int> TOPLAM_SATIS_LT { get; set; }
        /// <summary>
        /// SET language turkish makes DATENAME return Turkish month names, so PARANETRE text
        /// depends on that setting; TURU is always the literal 'AY'.
        /// </summary>
        [CreaColumn("PARANETRE", "string", true, 0, 4)]
        public string PARANETRE { get; set; }
        [CreaColumn("YIL", "int?", true, 0, 5)]
        public Nullable<int> YIL { get; set; }
        [CreaColumn("TURU", "string", true, 0, 6)]
        public string TURU { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

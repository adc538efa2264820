/*
 * Loads one row of tank and ordering data for every uncancelled customer of one fixed LS_FIRMA_ID,
 * through the SQL on the class attribute. The query converts stock levels to kilograms and fills
 * in defaults for unset thresholds. It also sets a STATUS that tells whether the row has the data
 * a calculation needs. The mapped properties receive those columns. The properties from
 * ODEME_KOSULLARI on are plain fields that nothing here fills, including arrays of
 * SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT, SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR and
 * SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS rows.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // The query runs in three layers. The innermost reads MUSTERILER and applies defaults when a
    // value is 0 or null: 0.85 for ENCOK_YUKLEME_SEVIYE, 0.10 for stock-out, 0.25 for critical and
    // 0.40 for IKMAL_BASLANGIC_SEVIYE; sales hours become 06:00 and 00:00 when null or '0'. X1
    // turns levels into kilograms and sets STATUS. X9 adds TERMINAL_KODU and KARA_LISTE_BAYI,
    // which is 'EVET' when an uncancelled MUSTERI_IZLEME_LISTESI row has the same BAYI_KODU. The
    // kilogram columns multiply by the literal 0.56, the same value set for @KESAFET.
    [CreaEntity("SOLDALOR_OTOMATIK_SIPARIS_DATA", "CUSTOM_ENTITY", @"

DECLARE @ARAC_ORTALAMA_HIZ int
SET @ARAC_ORTALAMA_HIZ = 45

declare @KESAFET float
set @KESAFET = 0.56

--declare @TARIH datetime
--set @TARIH = '2019-11-26 16:00'


select
X9.*,
'.' AS TERMINAL_KODU,
CASE WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERI_IZLEME_LISTESI AS MI WHERE MI.IPTAL_TARIHI IS NULL  AND MI.BAYI_KODU = X9.BAYI_KODU) THEN 'EVET' ELSE 'HAYIR' END AS KARA_LISTE_BAYI
from
(
select
X1.*,
round((X1.TANK_KAPESITE_LT * 0.56) * (X1.ENCOK_YUKLEME_SEVIYE - X1.STOK_OUT_SEVIYE),0) AS ENCOK_YUKLEME_KG,
round((X1.TANK_KAPESITE_LT * 0.56) * (case when X1.STOK_OUT_SEVIYE > X1.ANLIK_SEVIYE then 0 else  X1.ANLIK_SEVIYE - X1.STOK_OUT_SEVIYE end),0) AS ANLIK_KG,
round(((X1.TANK_KAPESITE_LT * 0.56) * X1.STOK_OUT_SEVIYE),0) AS STOK_OUT_KG,
round((X1.TANK_KAPESITE_LT * 0.56) * X1.KRITIK_SEVIYE,0) as KRITIK_KG,
--ISNULL((SELECT S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.SEFER_ID = S.ID AND SIP.ID = X1.EN_SON_SIPARIS_ID)),148146) AS TERMINAL_ID,
0 AS TERMINAL_ID,
case
when (X1.ANLIK_SEVIYE = 0 or X1.ANLIK_SEVIYE is null)  then 'ANLIK_SEVIYE_YOK'
when (DATEDIFF(hour,X1.TANK_UPDATE_TARIH, getdate()) >= 2) then 'SEVIYE_GUNCEL_DEGIL'
when (X1.TERMINALE_UZAKLIK_SAAT = 0 OR X1.TERMINALE_UZAKLIK_SAAT is null) then 'TERMINALE_UZAKLIK_YOK'
when X1.TANK_KAPESITE_LT = 0 OR X1.TANK_KAPESITE_LT is null then 'TANK_KAPASITESI_YOK'
when X1.STOK_OUT_SEVIYE = 0 OR X1.STOK_OUT_SEVIYE  is null then 'STOK_OUT_SEVIYE_YOK'
else 'OK'
end as STATUS
from
(
select
g.BAYI_KODU,
g.UNVAN as BAYI_UNVAN,
(g.TANK1_KAPESITE + g.TANK2_KAPESITE) as TANK_KAPESITE_LT,
isnull(round(case when g.TANK2 > 0 then  (g.TANK1 + g.TANK2) / 2 else g.TANK1 end /100,2),0) as ANLIK_SEVIYE,
g.TANK_UPDATE_TARIH,
FORMAT(g.TANK_UPDATE_TARIH , 'dd.MM.yyyy HH:mm') as ANLIK_SEVIYE_TARIH,

CEILING((cast(g.TERMINALE_UZAKLIK_KM as float) / @ARAC_ORTALAMA_HIZ)) as TERMINALE_UZAKLIK_SAAT,
g.TERMINALE_UZAKLIK_KM,
case when g.MAX_DOLUM_SEVIYESI = 0 or g.MAX_DOLUM_SEVIYESI is null then 0.85 else g.MAX_DOLUM_SEVIYESI  end AS ENCOK_YUKLEME_SEVIYE,
case when g.STOK_OUT_SEVIYE = 0 or g.STOK_OUT_SEVIYE is null then 0.10 else g.STOK_OUT_SEVIYE end AS STOK_OUT_SEVIYE,
case when g.KIRITIK_SEVIYE = 0 or g.KIRITIK_SEVIYE is null then 0.25 else g.KIRITIK_SEVIYE end AS KRITIK_SEVIYE,
g.DBS,
g.DTS,
case when g.SATIS_BASLANGIC_SAATI is null or g.SATIS_BASLANGIC_SAATI = '0' then '06:00' else g.SATIS_BASLANGIC_SAATI end as SATIS_BASLANGIC_SAATI,
case when g.SATIS_BITIS_SAATI is null or g.SATIS_BITIS_SAATI = '0' then '00:00' else g.SATIS_BITIS_SAATI end as  SATIS_BITIS_SAATI,
(SELECT TOP 1 B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = g.BOLGE_ID) AS BOLGE,
g.BOLGE_ID,
(SELECT MAX(SIPP.ID)
FROM PO_DB.DBO.SEFER_SIPARISLER AS SIPP 
WHERE 
EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS MM WHERE MM.ID = SIPP.MUSTERI_ID AND MM.BAYI_KODU = g.BAYI_KODU) 
AND SIPP.IPTAL_TARIHI IS NULL 
AND SIPP.TAHLIYE_IPTAL = 0
AND SIPP.TAHLIYE_MIKTAR > 0
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS SS WHERE SS.ID = SIPP.SEFER_ID AND SS.IPTAL_TARIHI IS NULL)) AS EN_SON_SIPARIS_ID,
case when g.IKMAL_BASLANGIC_SEVIYE = 0 or g.IKMAL_BASLANGIC_SEVIYE is null then 0.40 else g.IKMAL_BASLANGIC_SEVIYE end AS IKMAL_BASLANGIC_SEVIYE,
g.MAX_DOLUM_MIKTARI_KG,
g.SABIT_MIKTAR,
g.PASIF,
g.PORTAL,
g.SABIT_SIPARIS_ILK_ZAMANI,
g.SABIT_SIPARIS_SON_ZAMANI,
0 AS SAATLIK_SATIS_HIZI,
case when g.SEVIYE_OTOMASYON = 1 then 'EVET' else 'HAYIR' end SEVIYE_OTOMASYON
from PO_DB.dbo.MUSTERILER as g
where g.IPTAL_TARIHI is null and g.LS_FIRMA_ID = 96 
) as X1
) as X9
--where X9.BAYI_KODU = 365014

")]
    public class SOLDALOR_OTOMATIK_SIPARIS_DATA
    {
        public SOLDALOR_OTOMATIK_SIPARIS_DATA()
        {

        }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 1)]
        public int? BAYI_KODU { get; set; }
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 2)]
        public string BAYI_UNVAN { get; set; }
        [CreaColumn("TANK_KAPESITE_LT", "int?", true, 0, 3)]
        public int? TANK_KAPESITE_LT { get; set; }
        // Computed as the average of TANK1 and TANK2 when TANK2 is above 0, otherwise TANK1 alone,
        // then divided by 100 and rounded to two places. A null result becomes 0, which STATUS
        // reports as ANLIK_SEVIYE_YOK.
        [CreaColumn("ANLIK_SEVIYE", "double?", true, 0, 4)]
        public double? ANLIK_SEVIYE { get; set; }
        [CreaColumn("ANLIK_SEVIYE_TARIH", "string", true, 0, 5)]
        public string ANLIK_SEVIYE_TARIH { get; set; }
        // CEILING of TERMINALE_UZAKLIK_KM divided by @ARAC_ORTALAMA_HIZ (45), cast to float first
        // so the division keeps its fraction: 100 km gives 2.22, which rounds up to 3.
        [CreaColumn("TERMINALE_UZAKLIK_SAAT", "double?", true, 0, 6)]
        public double? TERMINALE_UZAKLIK_SAAT { get; set; }
        [CreaColumn("TERMINALE_UZAKLIK_KM", "int?", true, 0, 7)]
        public int? TERMINALE_UZAKLIK_KM { get; set; }
        [CreaColumn("ENCOK_YUKLEME_SEVIYE", "double?", true, 0, 8)]
        public double? ENCOK_YUKLEME_SEVIYE { get; set; }
        [CreaColumn("STOK_OUT_SEVIYE", "double?", true, 0, 9)]
        public double? STOK_OUT_SEVIYE { get; set; }
        [CreaColumn("KRITIK_SEVIYE", "double?", true, 0, 10)]
        public double? KRITIK_SEVIYE { get; set; }
        [CreaColumn("DBS", "int?", true, 0, 11)]
        public int? DBS { get; set; }
        [CreaColumn("DTS", "int?", true, 0, 12)]
        public int? DTS { get; set; }
        [CreaColumn("SATIS_BASLANGIC_SAATI", "string", true, 0, 13)]
        public string SATIS_BASLANGIC_SAATI { get; set; }
        [CreaColumn("SATIS_BITIS_SAATI", "string", true, 0, 14)]
        public string SATIS_BITIS_SAATI { get; set; }
        [CreaColumn("BOLGE", "string", true, 0, 15)]
        public string BOLGE { get; set; }
        [CreaColumn("BOLGE_ID", "int?", true, 0, 16)]
        public int? BOLGE_ID { get; set; }
        // The highest SEFER_SIPARISLER ID among this dealer's customers whose order is
        // uncancelled, has TAHLIYE_IPTAL = 0 and TAHLIYE_MIKTAR above 0, and sits on an
        // uncancelled SEFER. It is null when no such order exists.
        [CreaColumn("EN_SON_SIPARIS_ID", "long?", true, 0, 17)]
        public long? EN_SON_SIPARIS_ID { get; set; }
        [CreaColumn("IKMAL_BASLANGIC_SEVIYE", "double?", true, 0, 18)]
        public double? IKMAL_BASLANGIC_SEVIYE { get; set; }
        // All four _KG values scale TANK_KAPESITE_LT by 0.56 and round to whole numbers. With
        // 10000 L (5600 after scaling) and default levels, this gives 5600 × (0.85 − 0.10) = 4200,
        // STOK_OUT_KG 560 and KRITIK_KG 1400.
        [CreaColumn("ENCOK_YUKLEME_KG", "double?", true, 0, 19)]
        public double? ENCOK_YUKLEME_KG { get; set; }
        // The amount above the stock-out level: with 5600 scaled and ANLIK_SEVIYE 0.60, 5600 ×
        // (0.60 − 0.10) = 2800. When the stock-out level is above the current level the result is
        // 0, never negative.
        [CreaColumn("ANLIK_KG", "double?", true, 0, 20)]
        public double? ANLIK_KG { get; set; }
        [CreaColumn("STOK_OUT_KG", "double?", true, 0, 21)]
        public double? STOK_OUT_KG { get; set; }
        [CreaColumn("KRITIK_KG", "double?", true, 0, 22)]
        public double? KRITIK_KG { get; set; }
        // Always 0 from the query, just as TERMINAL_KODU is always '.' and SAATLIK_SATIS_HIZI is
        // always 0.
        [CreaColumn("TERMINAL_ID", "int?", true, 0, 23)]
        public int? TERMINAL_ID { get; set; }
        // The first matching check wins, in this order: no current level, a level reading two or
        // more hours old (DATEDIFF in hours), no terminal distance, no tank capacity, no stock-out
        // level; otherwise 'OK'. A null TANK_UPDATE_TARIH makes the age test unknown, so that case
        // does not match.
        [CreaColumn("STATUS", "string", true, 0, 24)]
        public string STATUS { get; set; }
        [CreaColumn("TERMINAL_KODU", "string", true, 0, 25)]
        public string TERMINAL_KODU { get; set; }
        [CreaColumn("KARA_LISTE_BAYI", "string", true, 0, 26)]
        public string KARA_LISTE_BAYI { get; set; }
        [CreaColumn("MAX_DOLUM_MIKTARI_KG", "int?", true, 0, 23)]
        public int? MAX_DOLUM_MIKTARI_KG { get; set; }
        [CreaColumn("SABIT_MIKTAR", "double?", true, 0, 23)]
        public double? SABIT_MIKTAR { get; set; }
        [CreaColumn("PASIF", "int?", true, 0, 23)]
        public int? PASIF { get; set; }
        [CreaColumn("PORTAL", "int?", true, 0, 23)]
        public int? PORTAL { get; set; }
        [CreaColumn("SABIT_SIPARIS_ILK_ZAMANI", "string", true, 0, 26)]
        public string SABIT_SIPARIS_ILK_ZAMANI { get; set; }
        [CreaColumn("SABIT_SIPARIS_SON_ZAMANI", "string", true, 0, 26)]
        public string SABIT_SIPARIS_SON_ZAMANI { get; set; }
        [CreaColumn("SAATLIK_SATIS_HIZI", "int?", true, 0, 23)]
        public int? SAATLIK_SATIS_HIZI { get; set; }
        // 'EVET' only when the source column equals 1; null or any other value gives 'HAYIR'.
        [CreaColumn("SEVIYE_OTOMASYON", "string", true, 0, 23)]
        public string SEVIYE_OTOMASYON { get; set; }
        // From here on the properties carry no CreaColumn, so the query does not fill them; they
        // stay null, 0 or 0.0 until other code sets them.
        public string[] ODEME_KOSULLARI { get; set; }
        public int SIPARIS_SEC { get; set; }
        public int SIRA_NO { get; set; }
        public double MIKTAR { get; set; }
        public int SIPARIS_ADET { get; set; }
        public SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR[] SIPARISLER { get; set; }
        public SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT[] ANALIZ { get; set; }
        public SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS[] PLANLANAN_SIPARISLER { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }

    /// <summary>
    /// A plain class with no entity attribute, used as the element type of ANALIZ. TARIH is a
    /// string and the sales-rate fields are whole numbers, while quantities and levels are doubles.
    /// </summary>
    public class SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT
    {
        public string TARIH { get; set; }
        public int SATIS_HIZI_GUNDUZ { get; set; }
        public int SATIS_HIZI_GECE { get; set; }
        public int SATIS_HIZI { get; set; }
        public double SATILABILIR { get; set; }
        public double MIKTAR { get; set; }
        public double SEVIYE { get; set; }
        public double TESLIM_EDILMEMIS_SIPARISLER { get; set; }
        public string RENK { get; set; }
    }

    /// <summary>
    /// The element type of SIPARISLER: an amount with start and end times held as strings.
    /// </summary>
    public class SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR
    {
        public double MIKTAR { get; set; }
        public string IKMAL_BASLANGIC { get; set; }
        public string IKMAL_BITIS { get; set; }
    }
}

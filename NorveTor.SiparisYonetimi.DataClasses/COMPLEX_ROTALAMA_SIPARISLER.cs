/*
 * Builds the order list used for route planning. The SQL query on
 * COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA selects the planned orders for one region, company and
 * loading date. It adds dealer, tank, coordinate, vehicle-volume and integration-status data to
 * each order, then derives warning, colour and error flags. COMPLEX_ROTALAMA_SIPARISLER wraps an
 * array of these rows with two free-text fields. Rows are sorted by SEVIYE, so the stations with
 * the lowest tank level come first.
 */
using System;
using System.Linq;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Groups the routing rows with a summary text and a validation message; nothing in this class
    /// fills or checks them.
    /// </summary>
    public class COMPLEX_ROTALAMA_SIPARISLER
    {
        public COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA[] SIPARISLER { get; set; }
        public string SIPARISLER_BILGI { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }

    // The query is nested three deep. The inner W joins SEFER_PLANLANAN_SIPARISLER to active
    // MUSTERILER rows of region @BOLGE_ID. The middle level adds UYARI, TESLIM_ZAMANI,
    // ORACLE_ORDER_NR, ORACLE and RENK, and the outer Z adds HATA. Rows are kept only when they
    // have no IPTAL_TARIHI, DURUMU = 0, OPERASYON_ID 1 or null, and the given @LS_FIRMA_ID.
    // YUKLEME_TARIHI is cut to its date part and compared with @YUKLEME_TARIHI, so that parameter
    // must carry no time of day for anything to match.
    [CreaEntity("COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA", "CUSTOM_ENTITY", @"

SELECT
Z.*,
case 
when z.ORACLE != 'SIPARIS_ONAYLANDI' then 1
when z.MATRIS_HATASI > 0 then 1 
else 0 end HATA

from
(
SELECT
W.*,

case 
when W.SEVIYE < 10 then 1 
when w.MATRIS_HATASI = 1 then 2
else 0 end AS UYARI,

case 
when W.SEVIYE < 10 then 'Kritik Seviye' 
when w.MATRIS_HATASI = 1 then 'Matris Hatası'
else '' end AS UYARI_ACIKLAMA,



format(DATEADD(hour, ISNULL(W.TESLIM_ZAMANI_ILK,0), DATEADD(hour,9,@YUKLEME_TARIHI)), 'dd.MM.yy HH:mm') + ' >' + 
format(DATEADD(hour, ISNULL(W.TESLIM_ZAMANI_SON,0), DATEADD(hour,9,@YUKLEME_TARIHI)), 'dd.MM.yy HH:mm') AS TESLIM_ZAMANI,
ISNULL((SELECT TOP 1 ESIP.ORDER_NUMBER FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS ESIP WHERE ESIP.P_SIPARIS_ID = w.ID AND ESIP.CREA_STATU = 1 AND IPTAL = 0), -1) AS ORACLE_ORDER_NR,
(
SELECT 
CASE
WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = w.ID AND (PSIP.EKLEME = 0 OR PSIP.EKLEME IS NULL)) THEN 'SIPARIS_ONAYLANDI'
WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERI_IZLEME_LISTESI AS MI WHERE MI.IPTAL_TARIHI IS NULL AND MI.BAYI_KODU = Y.ISTASYON_NO) THEN 'SIPARIS_REDDEDILDI_IZLEME_LISTESINDE'
WHEN EXISTS(
SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.IPTAL_TARIHI IS NULL AND PSIP.ODEME_KOSULU = 'Peşin'
AND PSIP.SEFER_SIPARIS_ID = (SELECT TOP 1 SIP.ID FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP 
WHERE SIP.IPTAL_TARIHI IS NULL 
AND SIP.TAHLIYE_MIKTAR > 0
AND SIP.GAZ_CEKIMI = 0
AND SIP.TAHLIYE_IPTAL = 0
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.IPTAL_TARIHI IS NULL)
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID AND M.BAYI_KODU = Y.ISTASYON_NO)
ORDER BY SIP.TAHLIYE_TARIHI DESC)
) THEN 'SIPARIS_REDDEDILDI_PESIN_CALISIYOR' 
WHEN Y.DURUMU = 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND P.P_SIPARIS_ID = w.ID AND P.ERP_STATU = 0) THEN 'MERKEZDEN_CEVAP_BEKLENIYOR'
WHEN Y.DURUMU = 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND  P.P_SIPARIS_ID = w.ID AND P.ERP_STATU = 8 AND P.ORDER_NUMBER = 0) THEN 'SIPARIS_REDDEDILDI_LISANS_SOZLESME'
WHEN Y.DURUMU = 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND  P.P_SIPARIS_ID = w.ID AND P.ERP_STATU = 1 AND P.ORDER_NUMBER <> 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = P.ORDER_NUMBER AND D.SEVKIYAT = 0 AND D.KALDIRILDIGI_TARIH IS NULL)) THEN 'SIPARIS_REDDEDILDI_DURDURMA'
WHEN Y.DURUMU = 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND  P.P_SIPARIS_ID = w.ID AND P.ERP_STATU = 1 AND P.ORDER_NUMBER <> 0 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = P.ORDER_NUMBER AND D.SEVKIYAT = 1 AND D.KALDIRILDIGI_TARIH IS NULL)) THEN 'SIPARIS_DURDURMALI_ONAYLANDI'
WHEN Y.DURUMU = 0 AND (EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND  P.P_SIPARIS_ID = w.ID AND P.ERP_STATU = 1)) THEN 'SIPARIS_ONAYLANDI'
ELSE 'BILINMIYOR' END
FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS Y
WHERE Y.ID = w.ID
) AS ORACLE,


case
when W.IPTAL = 1 then '#ff0000'
when W.ROTALAMA = 1 then '#017537'
when W.MATRIS_HATASI = 1 then '#ff0000'
else '#ffffff' end AS RENK

FROM
(
SELECT
PSIP.ROTALAMA,
PSIP.ID,
PSIP.ISTASYON_NO,
PSIP.ISTASYON_ILCE,
MST.SEHIR AS ISTASYON_SEHIR,
convert(nvarchar(50), MST.BAYI_KODU) + ' (' + MST.ILCE + ') ' + isnull(MST.KISA_TANIM, '') + (CASE WHEN LEN(MST.UNVAN) > 50 THEN SUBSTRING(MST.UNVAN,0,50) + '...' ELSE MST.UNVAN END) AS BAYI_UNVAN,
ISNULL(MST.TANK1,0) AS BAYI_TANK1,
ISNULL(MST.TANK2,0) AS BAYI_TANK2,
CONVERT(nvarchar(10), MST.TANK_UPDATE_TARIH, 110) + ' ' + CONVERT(nvarchar(5), MST.TANK_UPDATE_TARIH, 114) AS BAYI_TANK_TARIH,
ISNULL((SELECT TOP 1  MS.KOORDINAT FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = PSIP.ISTASYON_NO), 'POINT(35.2433 38.9637)') AS KOORDINAT,
convert(int,case when MST.TERMINALE_UZAKLIK_KM > 0 then CEILING((convert(float,MST.TERMINALE_UZAKLIK_KM)/40)*1.10) else 0 end) AS TESLIM_ZAMANI_MINIMUM,
PSIP.MIKTAR,
isnull(PSIP.MIKTAR_YENI,0) MIKTAR_YENI,
PSIP.IPTAL,
PSIP.IPTAL_ACIKLAMA,
PSIP.IPTAL_ACIKLAMA_SECIM,
PSIP.SEFER_SIPARIS_ID,

case when exists(
select
1
from
(
select
h.CIKIS_BAYI_KODU,
count(1) ADET
from PO_DB.dbo.BAYILER_ARASI_HATALAR h
group by h.CIKIS_BAYI_KODU
) w where w.ADET > 1 and w.CIKIS_BAYI_KODU = PSIP.ISTASYON_NO
) then 1 
when not exists(select 1 from PO_DB.dbo.BAYILER_ARASI ba WITH(NOLOCK) where ba.CIKIS_BAYI_KODU = PSIP.ISTASYON_NO and ba.BOLGE_ID = MST.BOLGE_ID) then 1
else 0 end MATRIS_HATASI,

(case when ISNULL(MST.TANK2,0) > 0 then (ISNULL(MST.TANK1,0) + ISNULL(MST.TANK2,0)) / 2 else ISNULL(MST.TANK1,0) end) AS SEVIYE,

isnull(case when PSIP.TESLIM_SAATI_ILK < 0 then 0 else PSIP.TESLIM_SAATI_ILK end,0)  AS TESLIM_ZAMANI_ILK,
isnull(case when PSIP.TESLIM_SAATI_SON < 0 then 168 else PSIP.TESLIM_SAATI_SON end,168) AS TESLIM_ZAMANI_SON,
(
select top 1
LEFT(w.HACIM,LEN(w.HACIM)-1) HACIM
from
(
select
(SELECT convert(nvarchar(50), t.HACIM) + ',' AS [text()]
FROM PO_DB.dbo.TANK_HACMI t
WHERE t.MAX_YUKLEME = mat.ARAC_TIPI and t.LS_FIRMA_ID = mat.LS_FIRMA_ID
ORDER BY t.HACIM
FOR XML PATH ('')
) HACIM
from PO_DB.dbo.MUSTERILER_ARAC_TIPLERI mat
where mat.IPTAL_TARIHI is null and mat.BAYI_KODU = MST.BAYI_KODU
) w
) ARAC_TIPI

FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP inner join PO_DB.dbo.MUSTERILER as MST on MST.IPTAL_TARIHI is null and MST.BAYI_KODU = PSIP.ISTASYON_NO and MST.BOLGE_ID = @BOLGE_ID
WHERE PSIP.IPTAL_TARIHI IS NULL 
AND convert(datetime, format(PSIP.YUKLEME_TARIHI,'yyyy-MM-dd')) = @YUKLEME_TARIHI
AND PSIP.LS_FIRMA_ID = @LS_FIRMA_ID 
AND PSIP.DURUMU = 0 
AND (PSIP.OPERASYON_ID = 1 OR PSIP.OPERASYON_ID IS NULL)
AND (case when @STATU = 'TUM_SIPARISLER' then -1 else  PSIP.ROTALAMA end) = (case when @STATU = 'TUM_SIPARISLER' then -1 when @STATU = 'PLANLANAN_SIPARISLER' then 1 when @STATU = 'YENI_SIPARISLER' then 0 when @STATU = 'EKLENEN_SIPARIS' then 0 else PSIP.ROTALAMA end)
and (case when @STATU = 'TUM_SIPARISLER' then -1 else PSIP.IPTAL end) = (case when @STATU = 'TUM_SIPARISLER' then -1  when @STATU = 'IPTAL_SIPARISLER' then 1 else 0 end)
and (case when @STATU = 'TUM_SIPARISLER' then -1 when @STATU = 'EKLENEN_SIPARIS' then PSIP.EKLEME else 0 end)  = (case when @STATU = 'TUM_SIPARISLER' then -1 when @STATU = 'EKLENEN_SIPARIS' then 1 else 0 end)
) AS W 
) AS Z
order by Z.SEVIYE

")]
    public class COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA
    {
        public COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA()
        {

        }
           
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID { get; set; }

        [CreaColumn("ISTASYON_NO", "int?", true, 0, 2)]
        public int? ISTASYON_NO { get; set; }

        [CreaColumn("ISTASYON_SEHIR", "string", true, 0, 3)]
        public string ISTASYON_SEHIR { get; set; }

        [CreaColumn("ISTASYON_ILCE", "string", true, 0, 4)]
        public string ISTASYON_ILCE { get; set; }

        [CreaColumn("BAYI_UNVAN", "string", true, 0, 5)]
        public string BAYI_UNVAN { get; set; }

        [CreaColumn("BAYI_TANK1", "double?", true, 0, 6)]
        public double? BAYI_TANK1 { get; set; }

        [CreaColumn("BAYI_TANK2", "double?", true, 0, 7)]
        public double? BAYI_TANK2 { get; set; }

        [CreaColumn("BAYI_TANK_TARIH", "string", true, 0, 8)]
        public string BAYI_TANK_TARIH { get; set; }

        // Takes the first MUSTERILER_SEVK_YERLERI coordinate text for the station; when there is
        // none, a fixed POINT literal is returned, so the value is never null.
        [CreaColumn("KOORDINAT", "string", true, 0, 9)]
        public string KOORDINAT { get; set; }

        [CreaColumn("MIKTAR", "double?", true, 0, 10)]
        public double? MIKTAR { get; set; }

        [CreaColumn("MIKTAR_YENI", "double?", true, 0, 10)]
        public double? MIKTAR_YENI { get; set; }

        [CreaColumn("IPTAL", "int?", true, 0, 11)]
        public int? IPTAL { get; set; }

        [CreaColumn("IPTAL_ACIKLAMA", "string", true, 0, 12)]
        public string IPTAL_ACIKLAMA { get; set; }

        [CreaColumn("IPTAL_ACIKLAMA_SECIM", "string", true, 0, 13)]
        public string IPTAL_ACIKLAMA_SECIM { get; set; }

        [CreaColumn("SEFER_SIPARIS_ID", "int?", true, 0, 14)]
        public int? SEFER_SIPARIS_ID { get; set; }

        // Computed as CEILING(TERMINALE_UZAKLIK_KM / 40 * 1.10), or 0 when the distance is not
        // positive; for 200 km: 200 / 40 = 5, times 1.10 = 5.5, rounded up to 6.
        [CreaColumn("TESLIM_ZAMANI_MINIMUM", "int?", true, 0, 15)]
        public int? TESLIM_ZAMANI_MINIMUM { get; set; }

        // A negative or null start becomes 0, and a negative or null TESLIM_ZAMANI_SON becomes
        // 168, so an order with no window spans offsets 0 to 168.
        [CreaColumn("TESLIM_ZAMANI_ILK", "int?", true, 0, 15)]
        public int? TESLIM_ZAMANI_ILK { get; set; }

        [CreaColumn("TESLIM_ZAMANI_SON", "int?", true, 0, 15)]
        public int? TESLIM_ZAMANI_SON { get; set; }

        // Reads as 'start >end', where each side is @YUKLEME_TARIHI plus 9 hours plus the start or
        // end offset in hours, formatted dd.MM.yy HH:mm; offsets 0 and 168 run from 09:00 on the
        // loading day to 09:00 seven days later.
        [CreaColumn("TESLIM_ZAMANI", "string", true, 0, 13)]
        public string TESLIM_ZAMANI { get; set; }

        // The first matching case wins: cancelled gives red, routed gives green, matrix error
        // gives red, otherwise white; so a cancelled order stays red even when routed.
        [CreaColumn("RENK", "string", true, 0, 13)]
        public string RENK { get; set; }

        // SEVIYE is the mean of TANK1 and TANK2 when TANK2 is positive, else TANK1 alone, with
        // nulls taken as 0. Below 10 gives 1 ('Kritik Seviye'); otherwise MATRIS_HATASI = 1 gives
        // 2; else 0. For example, tanks 8 and 14 average 11, so no level warning.
        [CreaColumn("UYARI", "int?", true, 0, 15)]
        public int? UYARI { get; set; }

        [CreaColumn("UYARI_ACIKLAMA", "string", true, 0, 15)]
        public string UYARI_ACIKLAMA { get; set; }

        // Comma-joined TANK_HACMI volumes in ascending order, built with FOR XML PATH from the
        // first active MUSTERILER_ARAC_TIPLERI row of the dealer; LEFT drops the trailing comma.
        [CreaColumn("ARAC_TIPI", "string", true, 0, 13)]
        public string ARAC_TIPI { get; set; }

        [CreaColumn("ORACLE_ORDER_NR", "int?", true, 0, 13)]
        public int? ORACLE_ORDER_NR { get; set; }

        // Takes the first branch that matches: approved when the planned row has EKLEME 0 or null;
        // rejected when the dealer is on an active watch list; rejected when the dealer's latest
        // live delivery has an active 'Peşin' planned order. Otherwise integration rows decide:
        // ERP_STATU 0 means waiting, 8 with ORDER_NUMBER 0 means licence rejection, 1 with an open
        // stop means rejected (SEVKIYAT 0) or approved with stop (SEVKIYAT 1), and any other 1
        // means approved. With no match the result is 'BILINMIYOR'.
        [CreaColumn("ORACLE", "string", true, 0, 13)]
        public string ORACLE { get; set; }

        // With @STATU 'TUM_SIPARISLER', each filter becomes -1 = -1 and every row passes.
        // 'PLANLANAN_SIPARISLER' needs ROTALAMA 1 and IPTAL 0. 'YENI_SIPARISLER' needs ROTALAMA 0
        // and IPTAL 0, and 'EKLENEN_SIPARIS' also needs EKLEME 1. 'IPTAL_SIPARISLER' needs IPTAL 1
        // with any non-null ROTALAMA.
        [CreaColumn("ROTALAMA", "int?", true, 0, 13)]
        public int? ROTALAMA { get; set; }

        // Set to 1 when ORACLE is not 'SIPARIS_ONAYLANDI' or MATRIS_HATASI is positive.
        // MATRIS_HATASI is 1 when the station appears more than once in BAYILER_ARASI_HATALAR, or
        // has no BAYILER_ARASI row for its region.
        [CreaColumn("HATA", "int?", true, 0, 13)]
        public int? HATA { get; set; }

        // Has no column attribute and no query column, so the query never sets it.
        public int SEC { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

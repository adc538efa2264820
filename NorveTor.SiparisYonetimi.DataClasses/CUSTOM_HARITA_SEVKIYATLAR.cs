/*
 * Maps one row per uncancelled SEFER of @BOLGE_ID and @LS_FIRMA_ID that was loaded within the last
 * 90 days and has no DONUS_TARIHI. The rows are sorted by DGAZ from highest to lowest. The inner
 * query works out the plate, KSIP and DGAZ for each trip from ARACLAR and SEFER_SIPARISLER, and
 * the outer query derives STA and applies the company and return-date filters.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_HARITA_SEVKIYATLAR", "CUSTOM_ENTITY", @"

select
w.ID,
case
when w.DONUS_TARIHI is not null then 'TAM'
when not exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER SIP where SIP.SEFER_ID = w.ID and SIP.IPTAL_TARIHI is null) then 'OND'
when w.PLAKA is null then 'PAB'
when w.KSIP = 0 and w.DONUS_TARIHI is null then 'DNS'
else 'DVM'
end AS STA,
w.PLAKA,
w.KSIP,
isnull(w.DGAZ,0) DGAZ

from
(
select
s.ID,
(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR as a where a.ID = s.KAMYON_CEKICI_ID) AS PLAKA,
isnull((select count(1) from PO_DB.dbo.SEFER_SIPARISLER as SIP where SIP.IPTAL_TARIHI is null and SIP.TAHLIYE_IPTAL = 0 and SIP.GAZ_CEKIMI = 0 and SIP.SEFER_ID = s.ID and SIP.TAHLIYE_MIKTAR = 0),0) as KSIP,

(((S.KANTAR_DOLU_KG - S.KANTAR_BOS_KG) + (S.KANTAR_BOS_KG - S.ARAC_DARA) + 
ISNULL((SELECT SUM(SIP.GAZ_CEKIM_MIKTARI) FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.IPTAL_TARIHI IS NULL AND SIP.SEFER_ID = S.ID AND SIP.GAZ_CEKIMI = 1 AND SIP.TAHLIYE_IPTAL = 0),0)
) - ISNULL((SELECT SUM(SIP.TAHLIYE_MIKTAR) FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.IPTAL_TARIHI IS NULL AND SIP.SEFER_ID = S.ID AND (SIP.GAZ_CEKIMI = 0 or SIP.GAZ_CEKIMI is null) AND SIP.TAHLIYE_MIKTAR > 0 AND SIP.TAHLIYE_IPTAL = 0),0))
- ISNULL((SELECT SUM(SIP.PLANLANAN_TAHLIYE_MIKTAR) FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.IPTAL_TARIHI IS NULL AND SIP.SEFER_ID = S.ID AND (SIP.GAZ_CEKIMI = 0 or SIP.GAZ_CEKIMI is null) AND (SIP.TAHLIYE_MIKTAR = 0 or SIP.TAHLIYE_MIKTAR is null) AND SIP.TAHLIYE_IPTAL = 0),0) AS DGAZ,

s.LS_FIRMA_ID,
s.DONUS_TARIHI,
s.BOLGE_ID

from PO_DB.dbo.SEFER as s
where s.IPTAL_TARIHI is null
and s.BOLGE_ID = @BOLGE_ID
and s.YUKLEME_TARIHI >= DATEADD(day,-90, GETDATE())
) as w 
where 
w.LS_FIRMA_ID = @LS_FIRMA_ID 
and w.DONUS_TARIHI is null 
order by w.DGAZ desc

")]
    public class CUSTOM_HARITA_SEVKIYATLAR
    {
        public CUSTOM_HARITA_SEVKIYATLAR () { }
        [CreaColumn("ID", "long?", true, 0, 1)]
        public Nullable<long> ID { get; set; } /* 0 */
        // The CASE returns its first true branch, in this order. OND is chosen when the trip has
        // no uncancelled SEFER_SIPARISLER row. Otherwise PAB is chosen when PLAKA is null, then
        // DNS when KSIP is 0, and DVM in every other case.
        [CreaColumn("STA", "string", true, 0, 2)]
        public string STA { get; set; } /* 1 */
        // The first ARACLAR plate whose ID equals KAMYON_CEKICI_ID. It is null when no vehicle
        // matches, which leads to STA PAB if the trip has orders.
        [CreaColumn("PLAKA", "string", true, 0, 3)]
        public string PLAKA { get; set; } /* 2 */
        // Counts orders with TAHLIYE_IPTAL 0, GAZ_CEKIMI 0 and TAHLIYE_MIKTAR exactly 0. Orders
        // where either value is null fail the equality test and are not counted.
        [CreaColumn("KSIP", "int?", true, 0, 4)]
        public Nullable<int> KSIP { get; set; } /* 3 */
        // (KANTAR_DOLU_KG - KANTAR_BOS_KG) + (KANTAR_BOS_KG - ARAC_DARA) reduces to DOLU minus
        // DARA. To that the query adds the GAZ_CEKIM_MIKTARI sums, then subtracts the discharged
        // TAHLIYE_MIKTAR and the PLANLANAN_TAHLIYE_MIKTAR of orders not yet discharged. For
        // example, 30000 - 12000 + 500 - 8000 - 4000 = 6500. A null weight makes the sum null, and
        // the outer isnull turns that into 0.
        [CreaColumn("DGAZ", "double?", true, 0, 5)]
        public Nullable<double> DGAZ { get; set; } /* 4 */
        // There is no column for this in the query. Its element type is the row of
        // CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER, whose query is keyed by @SEFER_ID.
        public CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER[] SIPARISLER { get; set; }
        public string RENK { get; set; }
        public string VALIDATION_MESSAGE { get; set; }

    }
}

/*
 * Lists orders for one fixed LS_FIRMA_ID that have a planned delivery date but no actual one. They
 * come from uncancelled SEFER_SIPARISLER rows with TAHLIYE_IPTAL and GAZ_CEKIMI at 0, on an
 * uncancelled SEFER with OPERASYON_ID 1 loaded within the last 30 days. Each row carries the
 * dealer code found through MUSTERILER, so it can be matched to SOLDALOR_OTOMATIK_SIPARIS_DATA
 * rows by BAYI_KODU.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS", "CUSTOM_ENTITY", @"

select
w.*,
format(w.PLANLANAN_TAHLIYE_TARIHI, 'dd.MM.yyyy HH:mm') as PLANLANAN_TAHLIYE_TARIHI_2
from
(
select 
SIP.ID,
SIP.PLAN_SIPARIS_ID,
SIP.PLANLANAN_TAHLIYE_MIKTAR,
(select MM.BAYI_KODU from PO_DB.dbo.MUSTERILER as MM where mm.ID = SIP.MUSTERI_ID) BAYI_KODU,
SIP.PLANLANAN_TAHLIYE_TARIHI
from PO_DB.dbo.SEFER_SIPARISLER SIP inner join PO_DB.dbo.SEFER as s on 
s.IPTAL_TARIHI is null and s.ID = SIP.SEFER_ID and s.OPERASYON_ID = 1 and s.YUKLEME_TARIHI > DATEADD(DAY,-30,GETDATE())
where SIP.IPTAL_TARIHI is null 
and SIP.TAHLIYE_TARIHI is null
and SIP.TAHLIYE_IPTAL = 0
and SIP.GAZ_CEKIMI = 0
and SIP.LS_FIRMA_ID = 96
) w
where w.PLANLANAN_TAHLIYE_TARIHI is not null

")]
    public class SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS
    {
        public SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS()
        {

        }

        [CreaColumn("PLANLANAN_TAHLIYE_MIKTAR", "double?", true, 0, 1)]
        public double? PLANLANAN_TAHLIYE_MIKTAR { get; set; }
        [CreaColumn("PLANLANAN_TAHLIYE_TARIHI", "DateTime?", true, 0, 2)]
        public DateTime? PLANLANAN_TAHLIYE_TARIHI { get; set; }
        [CreaColumn("BAYI_KODU", "int?", true, 0, 3)]
        public int? BAYI_KODU { get; set; }
        /// <summary>
        /// The same planned date formatted by SQL as 'dd.MM.yyyy HH:mm'. The query also returns ID
        /// and PLAN_SIPARIS_ID, which have no property here.
        /// </summary>
        [CreaColumn("PLANLANAN_TAHLIYE_TARIHI_2", "string", true, 0, 3)]
        public string PLANLANAN_TAHLIYE_TARIHI_2 { get; set; }
        /// <summary>
        /// Has no column attribute, so the query leaves it null.
        /// </summary>
        public string _PLANLANAN_TAHLIYE_TARIHI { get; set; }

        public string VALIDATION_MESSAGE { get; set; }

    }
}

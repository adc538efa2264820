/*
 * Maps the uncancelled orders of one trip, given by @SEFER_ID, sorted by ONCELIK, which is also
 * returned as SIR. Each row carries a BAYI label built from the linked customer.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER", "CUSTOM_ENTITY", @"

select
sip.ONCELIK SIR,
(select convert(nvarchar(50), m.BAYI_KODU) + ' ' + case when len(m.UNVAN) > 25 then SUBSTRING(m.UNVAN,0,25) + '...' else m.UNVAN end from PO_DB.dbo.MUSTERILER m where m.IPTAL_TARIHI is null and m.ID = sip.MUSTERI_ID) BAYI,
sip.SEFER_ID
from PO_DB.dbo.SEFER_SIPARISLER sip
where 
sip.IPTAL_TARIHI is null 
and sip.SEFER_ID = @SEFER_ID
order by sip.ONCELIK

")]
    public class CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER
    {
        public CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER () { }
        [CreaColumn("SIR", "int?", true, 0, 1)]
        public Nullable<int> SIR { get; set; } /* 0 */
        /// <summary>
        /// BAYI_KODU, then a space, then UNVAN. SUBSTRING with start 0 and length 25 keeps only the
        /// first 24 characters, so a 30-character title becomes 24 characters plus '...'. The label
        /// is null when the customer is cancelled or missing.
        /// </summary>
        [CreaColumn("BAYI", "string", true, 0, 2)]
        public string BAYI { get; set; } /* 1 */
        public string RENK { get; set; }
        public string VALIDATION_MESSAGE { get; set; }

    }
}

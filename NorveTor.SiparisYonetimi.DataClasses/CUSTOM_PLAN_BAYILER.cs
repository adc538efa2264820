/*
 * Maps the uncancelled MUSTERILER of @BOLGE_ID that have at least one matching
 * SEFER_PLANLANAN_SIPARISLER row. A matching row is uncancelled, belongs to @LS_FIRMA_ID, has
 * DURUMU 0, has ROTALAMA 0, has OPERASYON_ID 1 or null, and has an ISTASYON_NO equal to BAYI_KODU.
 * GROUP BY returns each code and title pair once.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_PLAN_BAYILER", "CUSTOM_ENTITY", @"

SELECT
MST.BAYI_KODU,
CONVERT(NVARCHAR(50), MST.BAYI_KODU) + ' ' + CASE WHEN LEN(MST.UNVAN) > 15 THEN SUBSTRING(MST.UNVAN,0,15) + '...' ELSE MST.UNVAN END AS BAYI_UNVAN
FROM PO_DB.dbo.MUSTERILER as MST
where 
MST.IPTAL_TARIHI is null 
AND MST.BOLGE_ID = @BOLGE_ID
AND exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER as PSIP
WHERE 
PSIP.IPTAL_TARIHI IS NULL 
AND PSIP.LS_FIRMA_ID = @LS_FIRMA_ID 
AND PSIP.DURUMU = 0 
AND (PSIP.OPERASYON_ID = 1 OR PSIP.OPERASYON_ID IS NULL)
AND PSIP.ROTALAMA = 0
AND PSIP.ISTASYON_NO = MST.BAYI_KODU)
group by MST.BAYI_KODU, MST.UNVAN

")]
    public class CUSTOM_PLAN_BAYILER
    {
        public CUSTOM_PLAN_BAYILER () { }
        [CreaColumn("BAYI_KODU", "int?", true, 0, 1)]
        public Nullable<int> BAYI_KODU { get; set; } /* 0 */
        /// <summary>
        /// BAYI_KODU, a space, then UNVAN. SUBSTRING with start 0 and length 15 keeps 14
        /// characters, so a 20-character title becomes 14 characters plus '...'. Titles of 15
        /// characters or fewer are kept whole.
        /// </summary>
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 2)]
        public string BAYI_UNVAN { get; set; } /* 1 */
        public string VALIDATION_MESSAGE { get; set; }

    }
}

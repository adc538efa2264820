/*
 * Maps each row of the attached SQL, which counts uncancelled orders with LS_FIRMA_ID 3 and
 * SIPARIS_TURU_ID 25. The orders counted have both TERMINAL_VARIS_TARIHI and TAHLIYE_TARIHI set
 * but no BOS_TC_TERMINAL_CIKIS_TARIHI. There is one row per distinct BOS_TC_TASIMA_SEKLI_ID,
 * BOS_TC_VAGON_DISPO_NO and BOS_TC_GEMI_ADI combination. GROUP BY puts rows with nulls in the same
 * keys into one shared group.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("COMPLEX_SIPARIS_TOPLU_DONUS", "CUSTOM_ENTITY", @"

SELECT
W.*
FROM
(
SELECT
COUNT(1) AS SIPARIS_ADET,
(SELECT RF.ADI FROM IXDETEC_LYS.DBO.REFERANS_TABLOLAR AS RF WHERE RF.ID = SIP.BOS_TC_TASIMA_SEKLI_ID AND RF.TUR = 'SIPARISLER.TASIMA_SEKLI_ID') AS TASIMA_SEKLI,
SIP.BOS_TC_VAGON_DISPO_NO AS VAGON_NO,
SIP.BOS_TC_GEMI_ADI AS GEMI_ADI,
SIP.BOS_TC_TASIMA_SEKLI_ID AS TASIMA_SEKLI_ID
FROM IXDETEC_LYS.DBO.SIPARISLER AS SIP
WHERE 
SIP.IPTAL_TARIHI IS NULL 
AND SIP.LS_FIRMA_ID = 3 
AND SIP.SIPARIS_TURU_ID = 25 
AND SIP.TERMINAL_VARIS_TARIHI is not null 
AND SIP.TAHLIYE_TARIHI is not null
AND SIP.BOS_TC_TERMINAL_CIKIS_TARIHI is null
GROUP BY SIP.BOS_TC_TASIMA_SEKLI_ID, SIP.BOS_TC_VAGON_DISPO_NO, SIP.BOS_TC_GEMI_ADI
) AS W

")]
    public class COMPLEX_SIPARIS_TOPLU_DONUS
    {
        public COMPLEX_SIPARIS_TOPLU_DONUS () { }
        /// <summary>
        /// Filled from COUNT(1) over a group, so every returned row holds at least 1 even though
        /// the property is nullable.
        /// </summary>
        [CreaColumn("SIPARIS_ADET", "int?", true, 0, 1)]
        public Nullable<int> SIPARIS_ADET { get; set; } /* 0 */
        [CreaColumn("TASIMA_SEKLI", "string", true, 0, 2)]
        public string TASIMA_SEKLI { get; set; } /* 1 */
        [CreaColumn("VAGON_NO", "string", true, 0, 3)]
        public string VAGON_NO { get; set; } /* 2 */
        [CreaColumn("GEMI_ADI", "string", true, 0, 4)]
        public string GEMI_ADI { get; set; } /* 3 */
        /// <summary>
        /// The raw id behind TASIMA_SEKLI, which is null when no REFERANS_TABLOLAR row of the
        /// matching TUR has this id.
        /// </summary>
        [CreaColumn("TASIMA_SEKLI_ID", "int?", true, 0, 5)]
        public Nullable<int> TASIMA_SEKLI_ID { get; set; } /* 4 */
        /// <summary>
        /// There is no matching column in the query, so this is not filled from it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }

    }
}

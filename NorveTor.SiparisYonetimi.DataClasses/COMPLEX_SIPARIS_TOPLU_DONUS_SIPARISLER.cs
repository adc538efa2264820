/*
 * Maps the single orders behind the grouped counts of COMPLEX_SIPARIS_TOPLU_DONUS. It keeps the
 * same base filters and adds a match on @GEMI_ADI or @VAGON_NO plus an exact
 * @BOS_TC_TASIMA_SEKLI_ID. Each row carries the container number and the text names of the
 * terminal, transport mode and accounts, each read by a correlated subquery.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The ship and wagon tests are joined by OR, and equality with a null parameter is never true.
    /// So when only one of the two values is given, only that one can match. When both are null, no
    /// row is returned.
    /// </summary>
    [CreaEntity("COMPLEX_SIPARIS_TOPLU_DONUS_SIPARISLER", "CUSTOM_ENTITY", @"

SELECT
SIP.ID,
SIP.KONTEYNER_NO,
(SELECT TES.ADI FROM IXDETEC_LYS.DBO.TESIS AS TES WHERE TES.ID = SIP.BOS_TC_CIKIS_TERMINALI_ID AND TES.TURU = 'TERMINAL') AS BOS_TC_CIKIS_TERMINALI,
format(SIP.BOS_TC_TERMINAL_CIKIS_TARIHI, 'dd.MM.yyyy') AS BOS_TC_CIKIS_TERMINAL_TARIHI,
(SELECT RF.ADI FROM IXDETEC_LYS.DBO.REFERANS_TABLOLAR AS RF WHERE RF.ID = SIP.BOS_TC_TASIMA_SEKLI_ID AND RF.TUR = 'SIPARISLER.TASIMA_SEKLI_ID') AS BOS_TC_TASIMA_SEKLI,
SIP.BOS_TC_VAGON_DISPO_NO AS VAGON_DISPO_NO,
SIP.BOS_TC_GEMI_ADI AS GEMI_ADI,
(SELECT CAR.KISA_TANIM FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR WHERE CAR.ID = SIP.CARI_MUSTERI_ID AND CAR.OPERASYON_MUSTERI = 1) AS MUSTERI,
(SELECT CAR.KISA_TANIM FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR WHERE CAR.ID = SIP.CARI_GONDERICI_ID AND CAR.OPERASYON_GONDERICI = 1) AS GONDERICI,
(SELECT CAR.KISA_TANIM FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR WHERE CAR.ID = SIP.CARI_ALICI_ID AND CAR.OPERASYON_ALICI = 1) AS ALICI
FROM IXDETEC_LYS.DBO.SIPARISLER AS SIP
WHERE 
SIP.IPTAL_TARIHI IS NULL 
AND SIP.LS_FIRMA_ID = 3 
AND SIP.SIPARIS_TURU_ID = 25 
AND SIP.TERMINAL_VARIS_TARIHI is not null 
AND SIP.TAHLIYE_TARIHI is not null
AND SIP.BOS_TC_TERMINAL_CIKIS_TARIHI is null
AND (SIP.BOS_TC_GEMI_ADI = @GEMI_ADI OR SIP.BOS_TC_VAGON_DISPO_NO = @VAGON_NO)
AND SIP.BOS_TC_TASIMA_SEKLI_ID = @BOS_TC_TASIMA_SEKLI_ID

")]
    public class COMPLEX_SIPARIS_TOPLU_DONUS_SIPARISLER
    {
        public COMPLEX_SIPARIS_TOPLU_DONUS_SIPARISLER () { }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID { get; set; } /* 0 */
        [CreaColumn("KONTEYNER_NO", "string", true, 0, 2)]
        public string KONTEYNER_NO { get; set; } /* 1 */
        [CreaColumn("BOS_TC_CIKIS_TERMINALI", "string", true, 0, 3)]
        public string BOS_TC_CIKIS_TERMINALI { get; set; } /* 2 */
        /// <summary>
        /// The base filter requires BOS_TC_TERMINAL_CIKIS_TARIHI to be null, and format of null is
        /// null, so this column is null on every returned row.
        /// </summary>
        [CreaColumn("BOS_TC_CIKIS_TERMINAL_TARIHI", "DateTime?", true, 0, 4)]
        public Nullable<System.DateTime> BOS_TC_CIKIS_TERMINAL_TARIHI { get; set; } /* 3 */
        [CreaColumn("BOS_TC_TASIMA_SEKLI", "string", true, 0, 5)]
        public string BOS_TC_TASIMA_SEKLI { get; set; } /* 4 */
        [CreaColumn("VAGON_DISPO_NO", "string", true, 0, 6)]
        public string VAGON_DISPO_NO { get; set; } /* 5 */
        [CreaColumn("GEMI_ADI", "string", true, 0, 7)]
        public string GEMI_ADI { get; set; } /* 6 */
        /// <summary>
        /// MUSTERI, GONDERICI and ALICI each read CARI_HESAPLAR.KISA_TANIM only when the account's
        /// matching OPERASYON_ flag is 1. Otherwise the value is null, even if the id is set.
        /// </summary>
        [CreaColumn("MUSTERI", "string", true, 0, 8)]
        public string MUSTERI { get; set; } /* 7 */
        [CreaColumn("GONDERICI", "string", true, 0, 9)]
        public string GONDERICI { get; set; } /* 8 */
        [CreaColumn("ALICI", "string", true, 0, 10)]
        public string ALICI { get; set; } /* 9 */
        /// <summary>
        /// Not selected by the query, so it is not filled from it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }

    }
}

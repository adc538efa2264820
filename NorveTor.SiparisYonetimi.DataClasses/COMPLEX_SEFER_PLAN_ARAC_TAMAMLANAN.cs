/*
 * Describes the rows of a CreaEntity query over uncancelled SEFER_PLANLANAN_ARAC records for one
 * firm, BOLGE_ID and OPERASYON_ID. The records are enriched with names, coordinates and a plate
 * looked up from BOLGELER, MAP_BOLGE, SEFER, ARACLAR and TANK_HACMI. Three numeric columns,
 * TANK_TIPI_MAX_YUKLEME, TOPLAM_MIKTAR and KALAN_MIKTAR, are computed in SQL from SEFER,
 * TANK_HACMI, SEFER_PLANLANAN_ARAC_BAYI and SEFER_SIPARISLER. BAYILER, _YUKLEME_TARIHI and
 * VALIDATION_MESSAGE lie outside the query and are left for other code to set.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // A row passes when SEFER_ID is 0, or when its SEFER is uncancelled, has a DONUS_TARIHI, and
    // has a YUKLEME_TARIHI whose date equals @YUKLEME_TARIHI. Converting to style-102 text and
    // back drops the time, so @YUKLEME_TARIHI must be a midnight value to match. A
    // @SEFER_PLAN_ARAC_ID of 0 turns its test into 0 = 0 and keeps every row, while 57 keeps only
    // PSA.ID 57. Rows come highest ID first.
    [CreaEntity("COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN", "CUSTOM_ENTITY", @"

SELECT
PSA.ID,
PSA.SEFER_ID,
PSA.NAKLIYECI_ID,
PSA.OPERASYON_ID,
PSA.BOLGE_ID,
(SELECT TOP 1 B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = PSA.BOLGE_ID) AS BOLGE_ADI,
PSA.YUKLEME_YERI,
PSA.YUKLEME_TARIHI,
(SELECT TOP 1 MAP.ADI FROM LIKID_SOFT_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = PSA.YUKLEME_YERI) YUKLEME_YERI_ADI,
(SELECT MAP.DATA FROM LIKID_SOFT_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = PSA.YUKLEME_YERI) YUKLEME_YERI_KOORDINAT,
PSA.DONUS_YERI,
(SELECT TOP 1 MAP.ADI FROM LIKID_SOFT_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = PSA.DONUS_YERI) DONUS_YERI_ADI,
(SELECT TOP 1 MAP.DATA FROM LIKID_SOFT_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = PSA.DONUS_YERI) DONUS_YERI_KOORDINAT,
(SELECT TOP 1 S.KAMYON_CEKICI_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = PSA.SEFER_ID) AS ARAC_ID,
(SELECT TOP 1 (SELECT TOP 1  A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID = PSA.SEFER_ID) AS ARAC_PLAKA,
PSA.TANK_TIPI,
(SELECT TOP 1 TH.HACIM FROM PO_DB.dbo.TANK_HACMI AS TH WHERE TH.ID = PSA.TANK_TIPI) AS TANK_TIPI_ADI,
CASE WHEN (SELECT TOP 1 CASE WHEN S.KANTAR_DOLU_KG = 0 THEN 0 ELSE (S.KANTAR_DOLU_KG - S.ARAC_DARA) END FROM PO_DB.dbo.SEFER AS S WHERE S.ID = PSA.SEFER_ID) <> 0 THEN  (SELECT TOP 1 CASE WHEN S.KANTAR_DOLU_KG = 0 THEN 0 ELSE (S.KANTAR_DOLU_KG - S.ARAC_DARA) END FROM PO_DB.dbo.SEFER AS S WHERE S.ID = PSA.SEFER_ID) ELSE (SELECT TOP 1 TH.MAX_YUKLEME FROM PO_DB.dbo.TANK_HACMI AS TH WHERE TH.ID = PSA.TANK_TIPI) END AS TANK_TIPI_MAX_YUKLEME,
(SELECT TOP 1 SUM(B.MIKTAR) FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS B WHERE B.SEFER_PLANLANAN_ARAC_ID = PSA.ID AND B.IPTAL_TARIHI IS NULL AND B.YEDEK = 0) AS TOPLAM_MIKTAR,
ISNULL(ISNULL((SELECT TOP 1 TH.MAX_YUKLEME FROM PO_DB.dbo.TANK_HACMI AS TH WHERE TH.ID = PSA.TANK_TIPI),0) - 
(
SELECT
SUM(CASE WHEN W.TAHLIYE_MIKTAR = -1 THEN 0 ELSE CASE WHEN W.TAHLIYE_MIKTAR = 0 THEN W.PLANLANAN_MIKTAR ELSE W.TAHLIYE_MIKTAR END END)
FROM
(
SELECT
ISNULL(PSAB.MIKTAR, 0) AS PLANLANAN_MIKTAR,
ISNULL((SELECT TOP 1 CASE WHEN SIP.TAHLIYE_IPTAL = 1 THEN -1 ELSE  SIP.TAHLIYE_MIKTAR END FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = PSAB.SIPARIS_ID), 0) AS TAHLIYE_MIKTAR
FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS PSAB
WHERE 
PSAB.IPTAL_TARIHI IS NULL 
AND PSAB.SEFER_PLANLANAN_ARAC_ID = PSA.ID
AND PSAB.YEDEK = 0
AND PSAB.GAZ_CEKIMI = 0
) AS W
),(SELECT TOP 1 TH.MAX_YUKLEME FROM PO_DB.dbo.TANK_HACMI AS TH WHERE TH.ID = PSA.TANK_TIPI)) AS KALAN_MIKTAR,
PSA.ACIKLAMA
FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC AS PSA
WHERE PSA.IPTAL_TARIHI IS NULL
AND PSA.IPTAL_TARIHI IS NULL AND PSA.LS_FIRMA_ID = @LS_FIRMA_ID AND PSA.BOLGE_ID = @BOLGE_ID AND PSA.OPERASYON_ID = @OPERASYON_ID
AND (PSA.SEFER_ID = 0 OR EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = PSA.SEFER_ID AND S.IPTAL_TARIHI IS NULL AND S.DONUS_TARIHI IS NOT NULL AND CONVERT(DATETIME, CONVERT(NVARCHAR(10), S.YUKLEME_TARIHI, 102)) = @YUKLEME_TARIHI))
AND (CASE WHEN @SEFER_PLAN_ARAC_ID = 0 THEN @SEFER_PLAN_ARAC_ID ELSE PSA.ID END) = @SEFER_PLAN_ARAC_ID 
ORDER BY PSA.ID DESC

")]
    public class COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN
    {
        public COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN() { }

        [CreaColumn("ID", "int?", true, ValiationTypes.NONE, 1)]
        public int? ID { get; set; }

        [CreaColumn("SEFER_ID", "int?", true, ValiationTypes.NONE, 2)]
        public int? SEFER_ID { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, ValiationTypes.NONE, 2)]
        public int? NAKLIYECI_ID { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, ValiationTypes.NONE, 3)]
        public int? OPERASYON_ID { get; set; }

        [CreaColumn("BOLGE_ID", "int?", true, ValiationTypes.NONE, 4)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("BOLGE_ADI", "string", true, ValiationTypes.NONE, 5)]
        public string BOLGE_ADI { get; set; }

        // YUKLEME_YERI and DONUS_YERI are MAP_BOLGE IDs. Their _ADI and _KOORDINAT columns hold
        // that row's ADI and raw DATA, and are NULL when no MAP_BOLGE row matches.
        [CreaColumn("YUKLEME_YERI", "int?", true, ValiationTypes.NONE, 6)]
        public int? YUKLEME_YERI { get; set; }

        // Holds the plan record's own date with its time part, unlike the SEFER date that the
        // filter compares.
        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, ValiationTypes.NONE, 7)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("YUKLEME_YERI_ADI", "string", true, ValiationTypes.NONE, 8)]
        public string YUKLEME_YERI_ADI { get; set; }

        [CreaColumn("YUKLEME_YERI_KOORDINAT", "string", true, ValiationTypes.NONE, 9)]
        public string YUKLEME_YERI_KOORDINAT { get; set; }

        [CreaColumn("DONUS_YERI", "int?", true, ValiationTypes.NONE, 10)]
        public int? DONUS_YERI { get; set; }

        [CreaColumn("DONUS_YERI_ADI", "string", true, ValiationTypes.NONE, 11)]
        public string DONUS_YERI_ADI { get; set; }

        [CreaColumn("DONUS_YERI_KOORDINAT", "string", true, ValiationTypes.NONE, 12)]
        public string DONUS_YERI_KOORDINAT { get; set; }

        // ARAC_ID and ARAC_PLAKA follow SEFER_ID to SEFER.KAMYON_CEKICI_ID and then to ARACLAR, so
        // both are NULL when SEFER_ID is 0 or has no SEFER row.
        [CreaColumn("ARAC_ID", "int?", true, ValiationTypes.NONE, 13)]
        public int? ARAC_ID { get; set; }

        [CreaColumn("ARAC_PLAKA", "string", true, ValiationTypes.NONE, 14)]
        public string ARAC_PLAKA { get; set; }

        [CreaColumn("TANK_TIPI", "int?", true, ValiationTypes.NONE, 15)]
        public int? TANK_TIPI { get; set; }

        // Holds TANK_HACMI.HACIM for TANK_TIPI as a double, not a text label.
        [CreaColumn("TANK_TIPI_ADI", "double?", true, ValiationTypes.NONE, 16)]
        public double? TANK_TIPI_ADI { get; set; }

        // When the linked SEFER has a nonzero KANTAR_DOLU_KG, this is KANTAR_DOLU_KG minus
        // ARAC_DARA, for example 30000 - 12000 = 18000. It falls back to TANK_HACMI.MAX_YUKLEME
        // when KANTAR_DOLU_KG is 0, when the difference is 0, or when no SEFER row exists, because
        // a NULL subquery fails the <> 0 test.
        [CreaColumn("TANK_TIPI_MAX_YUKLEME", "double?", true, ValiationTypes.NONE, 17)]
        public double? TANK_TIPI_MAX_YUKLEME { get; set; }

        // Sum of MIKTAR over this record's uncancelled SEFER_PLANLANAN_ARAC_BAYI rows with YEDEK =
        // 0, including GAZ_CEKIMI rows; NULL when there are none.
        [CreaColumn("TOPLAM_MIKTAR", "double?", true, ValiationTypes.NONE, 18)]
        public double? TOPLAM_MIKTAR { get; set; }

        // MAX_YUKLEME, or 0 if missing, minus a sum over uncancelled rows with YEDEK = 0 and
        // GAZ_CEKIMI = 0. Each row adds the order's TAHLIYE_MIKTAR, or the planned MIKTAR when
        // that is 0 or absent, or 0 when TAHLIYE_IPTAL = 1. With MAX_YUKLEME 20000 and rows of
        // planned 5000 with TAHLIYE_MIKTAR 0, planned 4000 with 4200, and one with TAHLIYE_IPTAL
        // set, the result is 20000 - 9200 = 10800. With no qualifying rows the result is
        // MAX_YUKLEME, never the weighed TANK_TIPI_MAX_YUKLEME.
        [CreaColumn("KALAN_MIKTAR", "double?", true, ValiationTypes.NONE, 19)]
        public double? KALAN_MIKTAR { get; set; }

        [CreaColumn("ACIKLAMA", "string", true, ValiationTypes.NONE, 20)]
        public string ACIKLAMA { get; set; }

        // BAYILER, _YUKLEME_TARIHI and VALIDATION_MESSAGE have no CreaColumn and are not in the
        // SELECT list, so the query leaves them null.
        public COMPLEX_SEFER_PLAN_ARAC_BAYILER[] BAYILER { get; set; }

        public string _YUKLEME_TARIHI { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps a per-SEFER query for one company, carrier and region over a date range. For each SEFER it
 * returns the PLAKA and PLAKA_TURU, TOPLAM_YUKLEME_MIKTARI and a STATU. It also returns counts of
 * active SEFER_SIPARISLER and SEFER_SEVKIYATLAR rows and several kilometre totals. An outer query
 * combines those kilometres into SEFER_KM and prices them into NAVLUN_UCRET. Each CreaColumn
 * property receives the result column of the same name.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // Selects SEFER rows for @LS_FIRMA_ID, @NAKLIYECI_ID and @BOLGE_ID whose IPTAL_TARIHI is null
    // and whose DONUS_TARIHI falls on a day from @ILK_TARIH to @SON_TARIH inclusive; converting to
    // nvarchar(10) with style 121 keeps only the date part, so times are ignored.
    // NAVLUN_BIRIM_UCRET is the FIYAT of a 'NAVLUN' BIRIM_FIYATLAR row for the same region and
    // carrier. Its TANK_HACMI must equal the HACMI of the truck's tank, and its date range must
    // cover the whole requested period, not just the trip.
    [CreaEntity("CUSTOM_HAKEDIS_SEFER", "CUSTOM_ENTITY",
    @"
SELECT
W.*,
((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) AS SEFER_KM,
(((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) * W.NAVLUN_BIRIM_UCRET) AS NAVLUN_UCRET
FROM
(
SELECT
S.ID,
S.TOPLAM_YUKLEME_MIKTARI,
(SELECT TOP 1 A.PLAKA FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(SELECT TOP 1 A.TUR FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA_TURU,
S.YUKLEME_TARIHI,
S.DONUS_TARIHI,
CASE WHEN EXISTS(SELECT 1 FROM SEFER_SEVKIYATLAR AS SFRS WHERE SFRS.SEFER_ID = S.ID AND SFRS.IPTAL_TARIHI IS NULL AND (SFRS.CIKIS_KM = 0 OR SFRS.VARIS_KM = 0)) THEN 'DEVAM_EDIYOR' ELSE 'TAMAMLANDI' END AS STATU,
(SELECT COUNT(1) FROM SEFER_SIPARISLER AS SFRS WHERE SFRS.SEFER_ID = S.ID AND SFRS.IPTAL_TARIHI IS NULL) AS MUSTERI_SAYISI,
(SELECT COUNT(1) FROM SEFER_SEVKIYATLAR AS SFRS WHERE SFRS.SEFER_ID = S.ID AND SFRS.IPTAL_TARIHI IS NULL) AS SEVKIYAT_SAYISI,
ISNULL((SELECT
SUM(SEV.VARIS_KM - SEV.CIKIS_KM)
FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV
WHERE 
SEV.SEFER_ID = S.ID
AND SEV.IPTAL_TARIHI IS NULL), 0) AS NAKLIYECI_KM,
S.ATS_KM AS ARAC_TAKIP_KM,
ISNULL((SELECT
SUM(SEV.DUZELTME_KM)
FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV
WHERE 
SEV.SEFER_ID = S.ID
AND SEV.IPTAL_TARIHI IS NULL), 0) AS KESILEN_KM,
ISNULL((SELECT
SEV.KM
FROM PO_DB.DBO.SEFER_ILAVE_KM AS SEV
WHERE 
SEV.SEFER_BASLANGIC = S.TERMINAL_ID
AND SEV.SEFER_BITIS = S.DONUS_BOLGE
AND SEV.IPTAL_TARIHI IS NULL), 0) AS EKLENEN_KM,
0 AS IXDETEC_ARSIV_KM,
(SELECT TOP 1 B.FIYAT FROM PO_DB.DBO.BIRIM_FIYATLAR AS B 
WHERE 
CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) <= CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121))
AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121))
AND B.BOLGE_ID = S.BOLGE_ID 
AND B.NAKLIYECI_ID = S.NAKLIYECI_ID 
AND B.TANK_HACMI = (SELECT TOP 1 (SELECT TOP 1 T.HACMI FROM PO_DB.DBO.TANKLAR AS T WHERE T.ID = A.TANK_ID) FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID)
AND B.TUR = 'NAVLUN') AS NAVLUN_BIRIM_UCRET
FROM SEFER AS S
WHERE
S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.NAKLIYECI_ID = @NAKLIYECI_ID
AND S.BOLGE_ID = @BOLGE_ID
AND CONVERT(datetime, CONVERT(nvarchar(10), S.DONUS_TARIHI, 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) 
AND CONVERT(datetime, CONVERT(nvarchar(10), S.DONUS_TARIHI, 121)) <= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH, 121))
AND S.IPTAL_TARIHI IS NULL
) AS W
")]
    public class CUSTOM_HAKEDIS_SEFER
    {
        public CUSTOM_HAKEDIS_SEFER() { }

        [CreaColumn("ID", "long?", true, 0, 1)]
        public Int64? ID { get; set; }

        [CreaColumn("TOPLAM_YUKLEME_MIKTARI", "double?", true, 0, 2)]
        public double? TOPLAM_YUKLEME_MIKTARI { get; set; }

        // DEVAM_EDIYOR when any active SEFER_SEVKIYATLAR row still has CIKIS_KM or VARIS_KM at 0;
        // otherwise TAMAMLANDI, including a SEFER with no such rows.
        [CreaColumn("STATU", "string", true, 0, 3)]
        public string STATU { get; set; }

        [CreaColumn("MUSTERI_SAYISI", "int?", true, 0, 4)]
        public Int32? MUSTERI_SAYISI { get; set; }

        [CreaColumn("SEVKIYAT_SAYISI", "int?", true, 0, 5)]
        public Int32? SEVKIYAT_SAYISI { get; set; }

        // Sum of VARIS_KM - CIKIS_KM over the active SEFER_SEVKIYATLAR rows, or 0 when there are
        // none; KESILEN_KM sums DUZELTME_KM the same way.
        [CreaColumn("NAKLIYECI_KM", "int?", true, 0, 6)]
        public Int32? NAKLIYECI_KM { get; set; }

        [CreaColumn("ARAC_TAKIP_KM", "double?", true, 0, 7)]
        public double? ARAC_TAKIP_KM { get; set; }

        [CreaColumn("KESILEN_KM", "int?", true, 0, 8)]
        public Int32? KESILEN_KM { get; set; }

        // Looked up in SEFER_ILAVE_KM by matching the SEFER's TERMINAL_ID as start and DONUS_BOLGE
        // as end; 0 when no active row matches.
        [CreaColumn("EKLENEN_KM", "int?", true, 0, 9)]
        public Int32? EKLENEN_KM { get; set; }

        // The query always returns 0 here.
        [CreaColumn("IXDETEC_ARSIV_KM", "int?", true, 0, 10)]
        public Int32? IXDETEC_ARSIV_KM { get; set; }

        [CreaColumn("NAVLUN_BIRIM_UCRET", "double?", true, 0, 11)]
        public double? NAVLUN_BIRIM_UCRET { get; set; }

        // Computed in the outer query as NAKLIYECI_KM + EKLENEN_KM - KESILEN_KM, and NAVLUN_UCRET
        // multiplies it by NAVLUN_BIRIM_UCRET. For example, 500 + 40 - 15 gives 525, and at a unit
        // price of 3.2 that is 1680. When no price row matches, NAVLUN_UCRET is null.
        [CreaColumn("SEFER_KM", "int?", true, 0, 12)]
        public Int32? SEFER_KM { get; set; }

        [CreaColumn("NAVLUN_UCRET", "double?", true, 0, 13)]
        public double? NAVLUN_UCRET { get; set; }

        [CreaColumn("PLAKA", "string", true, 0, 14)]
        public string PLAKA { get; set; }

        [CreaColumn("PLAKA_TURU", "string", true, 0, 14)]
        public string PLAKA_TURU { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 15)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("DONUS_TARIHI", "DateTime?", true, 0, 16)]
        public DateTime? DONUS_TARIHI { get; set; }

        // The query selects no KILITLE column, and NAKLIYECI and BOLGE below have no attribute, so
        // this query fills none of the three.
        [CreaColumn("KILITLE", "int?", true, 0, 9)]
        public Int32? KILITLE { get; set; }

        public string NAKLIYECI { get; set; }
        public string BOLGE { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Describes one row of a region list for a single trip. The SQL reads a firm's non-cancelled map
 * regions and keeps those tied to the trip's orders, plus every loading region. It then adds
 * looked-up place names and a trimmed centre string. It needs the @LS_FIRMA_ID and @SEFER_ID
 * parameters, and each CreaColumn property gives the name, type text and position of one result
 * column.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // A region is kept when a non-cancelled order of @SEFER_ID meets two conditions: its
    // MUSTERI_SEVK_YERI_KODU equals the region's SEVK_YERI_KODU, and the region's TESIS_KODU
    // equals the BAYI_KODU of that order's customer. A region with TURU 'YUKLEME' is kept whatever
    // the trip. Country, province and district names come from correlated subqueries and are NULL
    // when the id has no match.
    [CreaEntity("CUSTOM_MAP_BOLGE_SEVKIYAT", "CUSTOM_ENTITY", @"
SELECT  W.ID, 
W.ADI, 
W.ADRES, 
W.TURU, 
W.DATA, 
W.CINSI, 
W.TESIS_KODU,
W.SEVK_YERI_KODU, 
W.ULKE AS ULKE_ID, 
W.IL AS IL_ID, 
W.ILCE AS ILCE_ID,
(SELECT U.ADI FROM FENBERIO_SOFT_DB.DBO.ULKE AS U WHERE U.ID = W.ULKE) AS ULKE_ADI,
(SELECT U.IL_ADI FROM FENBERIO_SOFT_DB.DBO.IL AS U WHERE U.ID = W.IL) AS IL_ADI,
(SELECT U.ILCE_ADI FROM FENBERIO_SOFT_DB.DBO.ILCE AS U WHERE U.ID = W.ILCE) AS ILCE_ADI,
(CASE WHEN W.CINSI = 0 THEN SUBSTRING(SUBSTRING(W.MERKEZI,7, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,6, LEN(W.MERKEZI)))-1)  ELSE 
SUBSTRING(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)))-1)  END) AS MERKEZI,
REPLACE((CASE WHEN W.CINSI = 0 THEN SUBSTRING(SUBSTRING(W.MERKEZI,7, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,6, LEN(W.MERKEZI)))-1)  ELSE ''  END), ' ', ',') AS DATA2,
W.IMG_ID  
FROM 
( 
SELECT
B.ID, 
B.ADI, 
B.ADRES, 
B.TURU, 
B.DATA, 
B.CINSI, 
B.TESIS_KODU,
B.SEVK_YERI_KODU, 
B.ULKE, 
B.IL, 
B.ILCE, 
(CASE WHEN B.CINSI = 0 THEN B.DATA ELSE TRACING_DB.dbo.fn_bolgeMerkezKoordinat(B.ID) END) AS MERKEZI,
B.IMG_ID 
FROM 
FENBERIO_SOFT_DB.DBO.MAP_BOLGE AS B 
WHERE 
B.IPTAL_TARIHI IS NULL 
AND B.LS_FIRMA_ID = @LS_FIRMA_ID
AND (EXISTS(SELECT 1 FROM SEFER_SIPARISLER AS SFS WHERE SFS.IPTAL_TARIHI IS NULL AND SFS.SEFER_ID = @SEFER_ID AND SFS.MUSTERI_SEVK_YERI_KODU = B.SEVK_YERI_KODU
AND B.TESIS_KODU = (SELECT TOP 1 M.BAYI_KODU FROM MUSTERILER AS M WHERE M.ID = SFS.MUSTERI_ID)) OR B.TURU = 'YUKLEME')
) AS W
")]
    public class CUSTOM_MAP_BOLGE_SEVKIYAT
    {
        public CUSTOM_MAP_BOLGE_SEVKIYAT()
        {
        }


        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }


        [CreaColumn("ADI", "string", true, 0, 2)]
        public string ADI { get; set; }


        [CreaColumn("ADRES", "string", true, 0, 3)]
        public string ADRES { get; set; }


        [CreaColumn("TURU", "string", true, 0, 4)]
        public string TURU { get; set; }


        [CreaColumn("DATA", "string", true, 0, 5)]
        public string DATA { get; set; }


        [CreaColumn("CINSI", "int?", true, 0, 6)]
        public int? CINSI { get; set; }


        [CreaColumn("TESIS_KODU", "string", true, 0, 7)]
        public string TESIS_KODU { get; set; }


        [CreaColumn("SEVK_YERI_KODU", "string", true, 0, 8)]
        public string SEVK_YERI_KODU { get; set; }


        [CreaColumn("ULKE_ID", "int?", true, 0, 9)]
        public int? ULKE_ID { get; set; }


        [CreaColumn("IL_ID", "int?", true, 0, 10)]
        public int? IL_ID { get; set; }


        [CreaColumn("ILCE_ID", "int?", true, 0, 11)]
        public int? ILCE_ID { get; set; }


        [CreaColumn("ULKE_ADI", "string", true, 0, 12)]
        public string ULKE_ADI { get; set; }


        [CreaColumn("IL_ADI", "string", true, 0, 13)]
        public string IL_ADI { get; set; }


        [CreaColumn("ILCE_ADI", "string", true, 0, 14)]
        public string ILCE_ADI { get; set; }


        // For CINSI 0 the centre is DATA with its first 6 characters and last character cut. For
        // any other CINSI, NULL included, it is the function result with its first 7 and last 2
        // characters cut. So a 20-character value keeps characters 7–19 in the first case and 8–18
        // in the second.
        [CreaColumn("MERKEZI", "string", true, 0, 15)]
        public string MERKEZI { get; set; }


        // This is the CINSI 0 trimmed centre with each space turned into a comma, and an empty
        // string for every other CINSI.
        [CreaColumn("DATA2", "string", true, 0, 16)]
        public string DATA2 { get; set; }


        [CreaColumn("IMG_ID", "int?", true, 0, 17)]
        public int? IMG_ID { get; set; }


        public string VALIDATION_MESSAGE { get; set; }

    }
}

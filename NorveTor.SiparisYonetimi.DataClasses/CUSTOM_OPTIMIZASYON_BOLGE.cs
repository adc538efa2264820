/*
 * Describes a single map region prepared for route optimisation, read with @LS_FIRMA_ID and @ID.
 * The inner query fetches the region and its centre. The middle one trims the centre text and adds
 * DURUM and ONCELIGI as constant 0. The outer one splits the centre at its first space into two
 * coordinates.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{    
    /// <summary>
    /// Names over 40 characters are cut to their first 39, because SUBSTRING from 0 with length 40
    /// yields 39, and then '...' is appended. A 50-character name thus becomes 42 characters.
    /// </summary>
    [CreaEntity("CUSTOM_OPTIMIZASYON_BOLGE", "CUSTOM_ENTITY", @"
SELECT
Y.ID,
Y.TESIS_KODU,
Y.SEVK_YERI_KODU,
Y.ADI,
Y.TURU,
Y.DURUM,
Y.ONCELIGI,
SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)) AS 'BOYLAM',
SUBSTRING(Y.MERKEZI, CHARINDEX(' ', Y.MERKEZI)+1, LEN(Y.MERKEZI) -  LEN(SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)))) AS 'ENLEM',
SUBSTRING(Y.MERKEZI, CHARINDEX(' ', Y.MERKEZI)+1, LEN(Y.MERKEZI) -  LEN(SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)))) + '%20' + SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)) AS MERKEZI
FROM
(
SELECT
W.ID,
W.TESIS_KODU,
W.SEVK_YERI_KODU,
W.ADI,
W.TURU,
(CASE WHEN W.CINSI = 0 THEN
SUBSTRING(SUBSTRING(W.MERKEZI,7, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,6, LEN(W.MERKEZI)))-1) 
ELSE
SUBSTRING(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)))-1) 
END) AS MERKEZI,
0 AS DURUM,
0 AS ONCELIGI
FROM
(
SELECT
B.ID,
B.TESIS_KODU,
B.SEVK_YERI_KODU,
(CASE WHEN LEN(B.ADI) > 40 THEN SUBSTRING(B.ADI,0,40) + '...' ELSE B.ADI END) AS ADI,
B.TURU,
B.CINSI,
(CASE WHEN B.CINSI = 0 THEN B.DATA ELSE TRACING_DB.dbo.fn_bolgeMerkezKoordinat(B.ID) END) AS MERKEZI
FROM FENBERIO_SOFT_DB.DBO.MAP_BOLGE AS B
WHERE B.IPTAL_TARIHI IS NULL
AND B.LS_FIRMA_ID = @LS_FIRMA_ID
AND B.ID = @ID
) AS W
) AS Y
")]
    public class CUSTOM_OPTIMIZASYON_BOLGE
    {

        public CUSTOM_OPTIMIZASYON_BOLGE()
        {
        }


        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }


        [CreaColumn("TESIS_KODU", "string", true, 0, 2)]
        public string TESIS_KODU { get; set; }


        [CreaColumn("SEVK_YERI_KODU", "string", true, 0, 3)]
        public string SEVK_YERI_KODU { get; set; }


        [CreaColumn("ADI", "string", true, 0, 4)]
        public string ADI { get; set; }


        [CreaColumn("TURU", "string", true, 0, 5)]
        public string TURU { get; set; }


        [CreaColumn("DURUM", "int?", true, 0, 6)]
        public int? DURUM { get; set; }


        [CreaColumn("ONCELIGI", "int?", true, 0, 7)]
        public int? ONCELIGI { get; set; }


        /// <summary>
        /// The text after the first space of the trimmed centre becomes ENLEM and the text before
        /// it BOYLAM. With no space, CHARINDEX gives 0, so BOYLAM is empty and ENLEM is the whole
        /// string.
        /// </summary>
        [CreaColumn("ENLEM", "string", true, 0, 8)]
        public string ENLEM { get; set; }


        [CreaColumn("BOYLAM", "string", true, 0, 9)]
        public string BOYLAM { get; set; }


        /// <summary>
        /// The two halves are rebuilt in swapped order around '%20'. A trimmed centre "32.85 39.92"
        /// gives BOYLAM "32.85", ENLEM "39.92" and MERKEZI "39.92%2032.85".
        /// </summary>
        [CreaColumn("MERKEZI", "string", true, 0, 10)]
        public string MERKEZI { get; set; }


        public string VALIDATION_MESSAGE { get; set; }

    }
}

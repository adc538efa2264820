/*
 * Describes a candidate start or end point for route optimisation. The query returns the firm's
 * non-cancelled map regions whose TURU is 'YUKLEME' or 'GARAJ', given @LS_FIRMA_ID.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Regions with any other TURU, NULL included, are left out. The location ids come back under
    /// the names ULKE, IL and ILCE rather than as *_ID columns, and no place names are looked up.
    /// </summary>
    [CreaEntity("CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE", "CUSTOM_ENTITY", @"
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
AND (B.TURU = 'YUKLEME' OR  B.TURU = 'GARAJ')
")]
    public class CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE
    {
        public CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE()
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


        [CreaColumn("ULKE", "int?", true, 0, 9)]
        public int? ULKE { get; set; }


        [CreaColumn("IL", "int?", true, 0, 10)]
        public int? IL { get; set; }


        [CreaColumn("ILCE", "int?", true, 0, 11)]
        public int? ILCE { get; set; }


        /// <summary>
        /// This centre is not trimmed, unlike the region list queries. It is DATA itself when CINSI
        /// is 0, otherwise the result of fn_bolgeMerkezKoordinat for the region ID, with all
        /// leading and trailing characters kept.
        /// </summary>
        [CreaColumn("MERKEZI", "string", true, 0, 12)]
        public string MERKEZI { get; set; }


        [CreaColumn("IMG_ID", "int?", true, 0, 13)]
        public int? IMG_ID { get; set; }


        public string VALIDATION_MESSAGE { get; set; }

    }
}

/*
 * Maps the rows of a parameterised SQL query that lists, for the single SEFER given by @ID with
 * OPERASYON_ID 1, each of its SEFER_SIPARISLER rows whose IPTAL_TARIHI is null. The query flattens
 * the vehicle, driver, customer and terminal lookups into display-ready text and numbers. Each
 * property with a CreaColumn attribute receives the result column of the same name. Rows come back
 * ordered by the same priority expression that fills SIRA.
 */
using System;
using System.Linq;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // Dates are rendered as a day.month.year date and an hh:mm:ss time joined by a space, so
    // YUKLEME_TARIHI, SEFERE_CIKIS_TARIHI and TAHLIYE_TARIHI arrive as strings. ENLEM and BOYLAM
    // come from the active MUSTERILER_SEVK_YERLERI row sharing the customer's BAYI_KODU. The outer
    // query writes them into KOORDINAT as 'POINT(ENLEM BOYLAM)' text with up to eight decimals, so
    // a null coordinate makes KOORDINAT null.
    [CreaEntity("CUSTOM_BAYI_GECMIS_ARAC", "CUSTOM_ENTITY",
    @"


select
w.*,
'POINT(' + LTRIM(STR(w.ENLEM, 25, 8)) + ' ' + LTRIM(STR(w.BOYLAM, 25, 8)) + ')' KOORDINAT
from
(
SELECT
S.ID,
(SELECT TOP 1 ARC.PLAKA FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(SELECT TOP 1 SRC.ADI + ' ' + SRC.SOYADI FROM PO_DB.dbo.SURUCULER AS SRC WHERE SRC.ID = S.SURUCU_ID) AS SURUCU1,
(SELECT TOP 1 SRC.ADI + ' ' + SRC.SOYADI FROM PO_DB.dbo.SURUCULER AS SRC WHERE SRC.ID = S.SURUCU2_ID) AS SURUCU2,
CONVERT(varchar, S.YUKLEME_TARIHI, 104) + ' ' + CONVERT(varchar, S.YUKLEME_TARIHI, 108) AS YUKLEME_TARIHI,
CONVERT(varchar, S.SEFERE_CIKIS_TARIHI, 104) + ' ' + CONVERT(varchar, S.SEFERE_CIKIS_TARIHI, 108) AS SEFERE_CIKIS_TARIHI,
S.TERMINAL_ADI,
CASE WHEN SIP.ONCELIK_BOLGE IS NULL THEN SIP.ONCELIK ELSE SIP.ONCELIK_BOLGE END AS SIRA,
isnull((select m.KISA_TANIM from PO_DB.dbo.MUSTERILER m where m.ID = SIP.MUSTERI_ID), '') + ' ' + (CASE WHEN LEN(SIP.MUSTERI_UNVAN) > 19 THEN SUBSTRING(SIP.MUSTERI_UNVAN,0,20) + '...' ELSE SIP.MUSTERI_UNVAN END) AS MUSTERI_UNVAN,
CONVERT(varchar, SIP.TAHLIYE_TARIHI, 104) + ' ' + CONVERT(varchar, SIP.TAHLIYE_TARIHI, 108) AS TAHLIYE_TARIHI,
ISNULL(SIP.TAHLIYE_MIKTAR,0) AS TAHLIYE_MIKTAR,
ISNULL(SIP.PLANLANAN_TAHLIYE_MIKTAR,0) AS PLANLANAN_TAHLIYE_MIKTAR,
SIP.DOLUM_ONCESI_SEVIYE,
SIP.DOLUM_SONRASI_SEVIYE,
(select ms.ENLEM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI ms where ms.IPTAL_TARIHI is null and exists(select  1 from PO_DB.dbo.MUSTERILER m where m.ID = SIP.MUSTERI_ID and ms.BAYI_KODU = m.BAYI_KODU)) ENLEM,
(select ms.BOYLAM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI ms where ms.IPTAL_TARIHI is null and exists(select  1 from PO_DB.dbo.MUSTERILER m where m.ID = SIP.MUSTERI_ID and ms.BAYI_KODU = m.BAYI_KODU)) BOYLAM,
(SELECT TOP 1 M.DATA FROM TALMERIX_DB.dbo.MAP_BOLGE AS M WHERE M.ID = S.TERMINAL_ID) AS TERMINAL,
SIP.TAHLIYE_IPTAL,
0 KM,
SIP.ONCELIK_BOLGE,
SIP.ONCELIK
FROM PO_DB.dbo.SEFER AS S 
INNER JOIN PO_DB.dbo.SEFER_SIPARISLER AS SIP ON SIP.SEFER_ID = S.ID AND SIP.IPTAL_TARIHI IS NULL
WHERE S.ID = @ID AND S.OPERASYON_ID = 1
) w
ORDER BY CASE WHEN w.ONCELIK_BOLGE IS NULL THEN w.ONCELIK ELSE w.ONCELIK_BOLGE END


")]
    public class CUSTOM_BAYI_GECMIS_ARAC
    {
        public CUSTOM_BAYI_GECMIS_ARAC() { }

        [CreaColumn("ID", "long?", true, 0, 1)]
        public Int64? ID { get; set; }

        [CreaColumn("PLAKA", "string", true, 0, 2)]
        public string PLAKA { get; set; }

        [CreaColumn("SURUCU1", "string", true, 0, 3)]
        public string SURUCU1 { get; set; }

        [CreaColumn("SURUCU2", "string", true, 0, 4)]
        public string SURUCU2 { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "string", true, 0, 5)]
        public string YUKLEME_TARIHI { get; set; }

        [CreaColumn("SEFERE_CIKIS_TARIHI", "string", true, 0, 6)]
        public string SEFERE_CIKIS_TARIHI { get; set; }       

        [CreaColumn("TERMINAL_ADI", "string", true, 0, 7)]
        public string TERMINAL_ADI { get; set; }

        // Holds ONCELIK_BOLGE when it is set and ONCELIK otherwise; the outer ORDER BY repeats
        // this expression, so rows are sorted by SIRA.
        [CreaColumn("SIRA", "int?", true, 0, 8)]
        public int? SIRA { get; set; }

        // Built from the customer's KISA_TANIM, or an empty string when no MUSTERILER row matches,
        // then a space and MUSTERI_UNVAN. A title longer than 19 characters keeps its first 19 and
        // gains '...', so a 25-character title becomes 22 characters.
        [CreaColumn("MUSTERI_UNVAN", "string", true, 0, 9)]
        public string MUSTERI_UNVAN { get; set; }

        [CreaColumn("TAHLIYE_TARIHI", "string", true, 0, 10)]
        public string TAHLIYE_TARIHI { get; set; }

        // ISNULL turns a missing quantity into 0, both here and in PLANLANAN_TAHLIYE_MIKTAR.
        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, 0, 11)]
        public double? TAHLIYE_MIKTAR { get; set; }

        [CreaColumn("PLANLANAN_TAHLIYE_MIKTAR", "double?", true, 0, 11)]
        public double? PLANLANAN_TAHLIYE_MIKTAR { get; set; }

        [CreaColumn("DOLUM_ONCESI_SEVIYE", "double?", true, 0, 12)]
        public double? DOLUM_ONCESI_SEVIYE { get; set; }

        [CreaColumn("DOLUM_SONRASI_SEVIYE", "double?", true, 0, 13)]
        public double? DOLUM_SONRASI_SEVIYE { get; set; }
        
        [CreaColumn("KOORDINAT", "string", true, 0, 14)]
        public string KOORDINAT { get; set; }

        // The query always returns 0 for this column.
        [CreaColumn("KM", "int?", true, 0, 15)]
        public int? KM { get; set; }

        // Has no CreaColumn attribute and no matching column in the query, so this query never
        // fills it.
        public string KALAN_KM { get; set; }

        [CreaColumn("TERMINAL", "string", true, 0, 16)]
        public string TERMINAL { get; set; }

        [CreaColumn("TAHLIYE_IPTAL", "int?", true, 0, 15)]
        public int? TAHLIYE_IPTAL { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

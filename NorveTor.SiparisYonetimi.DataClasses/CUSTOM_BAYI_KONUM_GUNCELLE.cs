/*
 * Maps a SQL query that returns at most ten SEFER_SIPARISLER rows for the dealer code @BAYI_KODU,
 * newest TAHLIYE_TARIHI first. A row qualifies only if all of these hold: its IPTAL_TARIHI is
 * null, TAHLIYE_MIKTAR is above zero, GAZ_CEKIMI and YEDEK are 0 or null, its SEFER exists with a
 * null IPTAL_TARIHI, and its customer carries that BAYI_KODU. Each row returns the recorded
 * ISLEM_ENLEM and ISLEM_BOYLAM side by side with the dealer's stored coordinates.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_BAYI_KONUM_GUNCELLE", "CUSTOM_ENTITY",
    @"
SELECT TOP 10
(SELECT TOP 1 (SELECT  TOP 1 A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID) AS PLAKA,
cast(format(SIP.TAHLIYE_TARIHI,'dd.MM.yyyy HH:mm') as NVARCHAR) AS TAHLIYE_TARIHI,
SIP.TAHLIYE_MIKTAR,
SIP.ISLEM_ENLEM,
SIP.ISLEM_BOYLAM,
(SELECT TOP 1 SEV.ENLEM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS SEV WHERE SEV.BAYI_KODU = @BAYI_KODU AND SEV.IPTAL_TARIHI IS NULL) AS BAYI_ENLEM,
(SELECT TOP 1 SEV.BOYLAM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS SEV WHERE SEV.BAYI_KODU = @BAYI_KODU AND SEV.IPTAL_TARIHI IS NULL) AS BAYI_BOYLAM
FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP
WHERE 
SIP.IPTAL_TARIHI IS NULL AND 
SIP.TAHLIYE_MIKTAR > 0 AND
(SIP.GAZ_CEKIMI = 0 or SIP.GAZ_CEKIMI is null) AND
(SIP.YEDEK = 0 or SIP.YEDEK is null) AND
EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = SIP.SEFER_ID) AND
EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID AND M.BAYI_KODU = @BAYI_KODU)
ORDER BY SIP.TAHLIYE_TARIHI DESC
")]
    public class CUSTOM_BAYI_KONUM_GUNCELLE
    {
        public CUSTOM_BAYI_KONUM_GUNCELLE() { }

        [CreaColumn("PLAKA", "string", true, 0, 1)]
        public string PLAKA { get; set; }

        [CreaColumn("TAHLIYE_TARIHI", "string", true, 0, 2)]
        public string TAHLIYE_TARIHI { get; set; }

        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, 0, 3)]
        public double? TAHLIYE_MIKTAR { get; set; }

        [CreaColumn("ISLEM_ENLEM", "double?", true, 0, 4)]
        public double? ISLEM_ENLEM { get; set; }

        [CreaColumn("ISLEM_BOYLAM", "double?", true, 0, 5)]
        public double? ISLEM_BOYLAM { get; set; }

        [CreaColumn("BAYI_ENLEM", "double?", true, 0, 6)]
        public double? BAYI_ENLEM { get; set; }

        [CreaColumn("BAYI_BOYLAM", "double?", true, 0, 7)]
        public double? BAYI_BOYLAM { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

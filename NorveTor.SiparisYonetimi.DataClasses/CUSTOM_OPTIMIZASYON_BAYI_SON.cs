/*
 * Describes one active shipping place of a single dealer, read with @BAYI_KODU, with its
 * coordinates and a centre string built from them.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// UNVAN is the first 14 characters of the matching active customer's title, since SUBSTRING
    /// from 0 with length 15 yields 14. The subquery must return at most one row, or SQL Server
    /// raises an error, and it gives NULL when nothing matches.
    /// </summary>
    [CreaEntity("CUSTOM_OPTIMIZASYON_BAYI_SON", "CUSTOM_ENTITY", @"
SELECT
MSY.ID,
(SELECT SUBSTRING(M.UNVAN, 0, 15) FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = MSY.BAYI_KODU AND M.IPTAL_TARIHI IS NULL) AS UNVAN,
MSY.BAYI_KODU,
MSY.ENLEM,
MSY.BOYLAM,
MSY.SEVK_YERI_KODU,
CONVERT(NVARCHAR(50), MSY.ENLEM) + '%20' + CONVERT(NVARCHAR(50), MSY.BOYLAM) AS MERKEZI
FROM MUSTERILER_SEVK_YERLERI AS MSY
WHERE MSY.IPTAL_TARIHI IS NULL AND MSY.BAYI_KODU = @BAYI_KODU

")]
    public class CUSTOM_OPTIMIZASYON_BAYI_SON
    {
        public CUSTOM_OPTIMIZASYON_BAYI_SON()
        {
        }


        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }


        [CreaColumn("UNVAN", "string", true, 0, 2)]
        public string UNVAN { get; set; }


        [CreaColumn("BAYI_KODU", "int?", true, 0, 3)]
        public int? BAYI_KODU { get; set; }


        [CreaColumn("ENLEM", "double?", true, 0, 4)]
        public double? ENLEM { get; set; }


        [CreaColumn("BOYLAM", "double?", true, 0, 5)]
        public double? BOYLAM { get; set; }


        [CreaColumn("SEVK_YERI_KODU", "int?", true, 0, 6)]
        public int? SEVK_YERI_KODU { get; set; }


        /// <summary>
        /// ENLEM and BOYLAM are joined by '%20', the URL-encoded space, so a NULL in either gives a
        /// NULL centre.
        /// </summary>
        [CreaColumn("MERKEZI", "string", true, 0, 7)]
        public string MERKEZI { get; set; }


        public string VALIDATION_MESSAGE { get; set; }

    }
}

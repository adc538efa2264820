/*
 * Maps the result of a parameterized SQL query to plate and tare records. The query keeps vehicles
 * with IPTAL_TARIHI null whose BOLGE_ID is a BOLGELER row linked to @KULLANICI_ID in
 * KULLANICI_BOLGE.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("COMPLEX_SEFER_PLAN_ARACLAR", "CUSTOM_ENTITY", @"

SELECT
ARC.ID,
ARC.PLAKA,
ARC.DARA
FROM PO_DB.dbo.ARACLAR AS ARC
WHERE 
ARC.IPTAL_TARIHI IS NULL
AND EXISTS(SELECT 1 
FROM PO_DB.dbo.BOLGELER AS BB 
WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.BOLGE_ID = BB.ID AND BB.ID = ARC.BOLGE_ID))

")]
    public class COMPLEX_SEFER_PLAN_ARACLAR
    {
        public COMPLEX_SEFER_PLAN_ARACLAR()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }
        [CreaColumn("PLAKA", "string", true, 0, 2)]
        public string PLAKA { get; set; }
        /// <summary>
        /// Tare straight from ARACLAR.DARA.
        /// </summary>
        [CreaColumn("DARA", "double?", true, 0, 3)]
        public double? DARA { get; set; }
        /// <summary>
        /// No column in the query, so it stays null unless other code sets it.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

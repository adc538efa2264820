/*
 * Maps rows of an embedded SQL query into ID and HACIM. The query keeps rows with no IPTAL_TARIHI
 * that match @LS_FIRMA_ID and are linked to @KULLANICI_ID through KULLANICI_TANK_HACMI.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Because the link is tested with EXISTS, each TANK_HACMI row comes back at most once, even if
    /// the user has several link rows for it.
    /// </summary>
    [CreaEntity("CUSTOM_TANK_HACIMLAERI", "CUSTOM_ENTITY", @"

SELECT
T.ID,
T.HACIM
FROM PO_DB.dbo.TANK_HACMI AS T 
WHERE T.IPTAL_TARIHI IS NULL 
AND T.LS_FIRMA_ID = @LS_FIRMA_ID
AND EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_TANK_HACMI AS K WHERE K.KULLANICI_ID = @KULLANICI_ID AND K.TANK_HACIM_ID = T.ID)

")]
    public class CUSTOM_TANK_HACIMLAERI
    {
        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }

        [CreaColumn("HACIM", "double?", true, 0, 2)]
        public double? HACIM { get; set; }

		public string VALIDATION_MESSAGE { get; set; }





	}
}

/*
 * Returns the non-cancelled requests that carry @ORDER_NUMBER and whose first linked planned row
 * belongs to a plan other than @PLAN_ID. Any row returned shows that the order number is already
 * tied to another plan.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("DAT_SEFER_OLUSTUR_HEADER_KONTROL", "CUSTOM_ENTITY", @"

SELECT
W.*
FROM
(
SELECT
SBT.ORDER_NUMBER,
(SELECT TOP 1 SP.SEFER_PLANLANAN_ID FROM PO_DB.DBO.SEFER_PLANLANAN_SIPARISLER AS SP WHERE SP.IPTAL_TARIHI IS NULL AND SP.TALEP_ID = SBT.ID) AS PLAN_ID
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS SBT 
WHERE SBT.IPTAL_TARIHI IS NULL 
) AS W WHERE W.PLAN_ID <> @PLAN_ID AND W.ORDER_NUMBER = @ORDER_NUMBER

")]
    public class DAT_SEFER_OLUSTUR_HEADER_KONTROL
    {
        [CreaColumn("ORDER_NUMBER", "int?", true, 0, 1)]
        public int? ORDER_NUMBER { get; set; }

        [CreaColumn("PLAN_ID", "int?", true, 0, 2)]
        public int? PLAN_ID { get; set; }

		public string VALIDATION_MESSAGE { get; set; }
	}
}

/*
 * Maps the lines of one order within one plan. Each line is a non-cancelled planned row of
 * @PLAN_ID whose request carries @ORDER_NUMBER, with its URUN_CINSI, MIKTAR and ARAC_GOZ_NO plus
 * the request's ODEME_KOSULU.
 */
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// MIKTAR takes MIKTAR_YENI when that value is above zero and falls back to the old MIKTAR
    /// otherwise. So zero, negative and NULL new values all keep the old one: MIKTAR 10 with
    /// MIKTAR_YENI 12 gives 12, and with MIKTAR_YENI 0 gives 10. The order-number filter sits
    /// outside the derived table because only there is the alias visible. Rows whose request is
    /// cancelled get a NULL order number and drop out.
    /// </summary>
    [CreaEntity("DAT_SEFER_OLUSTUR_LINE", "CUSTOM_ENTITY", @"

SELECT
W.*
FROM
(
SELECT
PSIP.TALEP_ID,
(SELECT TOP 1 T.ORDER_NUMBER FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = PSIP.TALEP_ID AND T.IPTAL_TARIHI IS NULL) AS ORDER_NUMBER,
(SELECT TOP 1 T.ODEME_KOSULU FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = PSIP.TALEP_ID AND T.IPTAL_TARIHI IS NULL) AS ODEME_KOSULU,
PSIP.URUN_CINSI,
CASE WHEN PSIP.MIKTAR_YENI > 0 THEN PSIP.MIKTAR_YENI ELSE PSIP.MIKTAR END AS MIKTAR,
PSIP.ARAC_GOZ_NO
FROM PO_DB.DBO.SEFER_PLANLANAN_SIPARISLER AS PSIP
WHERE PSIP.IPTAL_TARIHI IS NULL AND PSIP.SEFER_PLANLANAN_ID = @PLAN_ID
) AS W
WHERE W.ORDER_NUMBER = @ORDER_NUMBER

")]
    public class DAT_SEFER_OLUSTUR_LINE
    {
        [CreaColumn("TALEP_ID", "int?", true, 0, 1)]
        public int? TALEP_ID { get; set; }

        [CreaColumn("ORDER_NUMBER", "int?", true, 0, 1)]
        public int? ORDER_NUMBER { get; set; }

        [CreaColumn("URUN_CINSI", "string", true, 0, 2)]
        public string URUN_CINSI { get; set; }

        [CreaColumn("MIKTAR", "double?", true, 0, 3)]
        public double? MIKTAR { get; set; }

        [CreaColumn("ARAC_GOZ_NO", "int?", true, 0, 4)]
        public int? ARAC_GOZ_NO { get; set; }

        [CreaColumn("ODEME_KOSULU", "string", true, 0, 2)]
        public string ODEME_KOSULU { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

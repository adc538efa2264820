/*
 * Maps the distinct combinations of order number, loading date and station among the non-cancelled
 * planned rows of one @SEFER_PLANLANAN_ID.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Each planned row gets its order number from SEFER_BAYI_TALEPLERI through TALEP_ID. If that
    /// request is missing or cancelled, the order number is NULL. GROUP BY then merges rows that
    /// share all three values, so three lines of one order with the same date and station give a
    /// single header.
    /// </summary>
    [CreaEntity("DAT_SEFER_OLUSTUR_HEADER", "CUSTOM_ENTITY", @"
SELECT
W.ORDER_NUMBER,
W.YUKLEME_TARIHI,
W.ISTASYON_NO
FROM
(
SELECT
PSIP.ID,
(SELECT TOP 1 T.ORDER_NUMBER FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = PSIP.TALEP_ID AND T.IPTAL_TARIHI IS NULL) AS ORDER_NUMBER,
PSIP.YUKLEME_TARIHI,
PSIP.ISTASYON_NO
FROM PO_DB.DBO.SEFER_PLANLANAN_SIPARISLER AS PSIP
WHERE PSIP.IPTAL_TARIHI IS NULL AND PSIP.SEFER_PLANLANAN_ID = @SEFER_PLANLANAN_ID
) AS W
GROUP BY W.ORDER_NUMBER, W.YUKLEME_TARIHI, W.ISTASYON_NO
")]
    public class DAT_SEFER_OLUSTUR_HEADER
    {
        [CreaColumn("ORDER_NUMBER", "int?", true, 0, 1)]
        public int? ORDER_NUMBER { get; set; }

        /// <summary>
        /// The last CreaColumn argument is 3 here and 2 on ISTASYON_NO, so it does not follow
        /// declaration order.
        /// </summary>
        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 3)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("ISTASYON_NO", "int?", true, 0, 2)]
        public int? ISTASYON_NO { get; set; }

        /// <summary>
        /// SIPARIS_KONTROL has no column attribute and the query does not select it.
        /// </summary>
        public int SIPARIS_KONTROL { get; set; }

		public string VALIDATION_MESSAGE { get; set; }
	}
}

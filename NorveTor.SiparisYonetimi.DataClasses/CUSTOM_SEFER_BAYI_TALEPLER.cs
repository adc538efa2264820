/*
 * Lists each distinct pair of e-order number and customer number among one company's request rows
 * for a shipment date. Rows must not be cancelled or flagged MUKERRER and must have ORACLE = 9;
 * the grouping folds several product lines of one order into one row.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_SEFER_BAYI_TALEPLER", "CUSTOM_ENTITY", @"
SELECT
BT.E_ORDER_SIPARIS_NO,
BT.MUSTERI_NO
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS BT
WHERE BT.IPTAL_TARIHI IS NULL AND BT.SEVKIYAT_TARIHI = @SEVKIYAT_TARIHI AND BT.LS_FIRMA_ID = @LS_FIRMA_ID AND (BT.MUKERRER IS NULL OR BT.MUKERRER = 0) AND BT.ORACLE = 9
GROUP BY BT.E_ORDER_SIPARIS_NO, BT.MUSTERI_NO
")]
    public class CUSTOM_SEFER_BAYI_TALEPLER
    {
        [CreaColumn("E_ORDER_SIPARIS_NO", "string", true, 0, 1)]
        public string E_ORDER_SIPARIS_NO { get; set; }

        [CreaColumn("MUSTERI_NO", "int?", true, 0, 2)]
        public int? MUSTERI_NO { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

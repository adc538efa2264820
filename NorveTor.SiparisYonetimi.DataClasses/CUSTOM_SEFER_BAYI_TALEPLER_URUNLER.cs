/*
 * Returns the product code and quantity of each non-cancelled SEFER_BAYI_TALEPLERI row with ORACLE
 * = 9 for one e-order number, one row per product line.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_SEFER_BAYI_TALEPLER_URUNLER", "CUSTOM_ENTITY", @"
SELECT
BT.URUN_KODU,
BT.MIKTAR
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS BT
WHERE BT.IPTAL_TARIHI IS NULL AND BT.E_ORDER_SIPARIS_NO = @E_ORDER_SIPARIS_NO AND BT.ORACLE = 9
")]
    public class CUSTOM_SEFER_BAYI_TALEPLER_URUNLER
    {
        [CreaColumn("URUN_KODU", "string", true, 0, 1)]
        public string URUN_KODU { get; set; }


        [CreaColumn("MIKTAR", "double?", true, 0, 2)]
        public double? MIKTAR { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

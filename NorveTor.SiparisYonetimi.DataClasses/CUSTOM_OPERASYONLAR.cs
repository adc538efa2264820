/*
 * Describes one operation of a firm that a given user may use, read with @LS_FIRMA_ID and
 * @KULLANICI_ID. IPTAL_TARIHI is null in every row this query returns, because cancelled
 * operations are filtered out.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// A user with no active KULLANICI_OPERASYON row gets every operation of the firm, and a user
    /// with any such row gets only the operations listed there.
    /// </summary>
    [CreaEntity("CUSTOM_OPERASYONLAR", "CUSTOM_ENTITY", @"
SELECT
O.*
FROM OPERASYONLAR AS O
WHERE
O.LS_FIRMA_ID = @LS_FIRMA_ID
AND O.IPTAL_TARIHI IS NULL
AND 1 = CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_OPERASYON AS KB WHERE KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN
CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_OPERASYON AS KB WHERE KB.OPERASYON_ID = O.ID AND KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN 1 ELSE 0 END
ELSE 1 END
")]
    public class CUSTOM_OPERASYONLAR
    {
        public CUSTOM_OPERASYONLAR()
        {
        }


        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }


        [CreaColumn("ADI", "string", true, 0, 2)]
        public string ADI { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 3)]
        public int? LS_FIRMA_ID { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? IPTAL_TARIHI { get; set; }


        public string VALIDATION_MESSAGE { get; set; }

    }
}

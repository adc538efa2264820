/*
 * Typed row for the CUSTOM_SEFER_NAKLIYECILER entity, read from OPERATOR_FIRMA by the attached
 * query, which takes @LS_FIRMA_ID and @KULLANICI_ID.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.EntityBase;
using System;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Only the firm's rows with no IPTAL_TARIHI come back. The nested CASE applies the
    /// KULLANICI_NAKLIYECI filter, matched on NAKLIYECI_ID, only when the user has an active row
    /// there, so a user with none gets every OPERATOR_FIRMA row of the firm.
    /// </summary>
    [CreaEntity("CUSTOM_SEFER_NAKLIYECILER", "CUSTOM_ENTITY", @"
SELECT
O.*
FROM OPERATOR_FIRMA AS O
WHERE
O.LS_FIRMA_ID = @LS_FIRMA_ID
AND O.IPTAL_TARIHI IS NULL
AND 1 = CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_NAKLIYECI AS KB WHERE KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN
CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_NAKLIYECI AS KB WHERE KB.NAKLIYECI_ID = O.ID AND KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN 1 ELSE 0 END
ELSE 1 END
")]
	public class CUSTOM_SEFER_NAKLIYECILER
	{
		public CUSTOM_SEFER_NAKLIYECILER()
		{
		}

		[CreaColumn("ID","int?", true, 0,1)]
		public Int32? ID{ get; set; }

		[CreaColumn("UNVAN","string", true, 0,2)]
		public String UNVAN{ get; set; }

		[CreaColumn("LS_FIRMA_ID","int?", true, 0,3)]
		public Int32? LS_FIRMA_ID{ get; set; }

		[CreaColumn("IPTAL_TARIHI","DateTime?", true, 0,4)]
		public DateTime? IPTAL_TARIHI{ get; set; }

		public string VALIDATION_MESSAGE { get; set; }

	}
}

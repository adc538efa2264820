/*
 * Typed row for the CUSTOM_SEFER_BOLGELER entity, read from BOLGELER by the attached query, which
 * takes @LS_FIRMA_ID and @KULLANICI_ID.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.EntityBase;
using System;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Only the firm's rows with no IPTAL_TARIHI come back. The nested CASE applies the
    /// KULLANICI_BOLGE filter only when the user has an active row there, so a user with no such
    /// rows gets every BOLGELER row of the firm.
    /// </summary>
    [CreaEntity("CUSTOM_SEFER_BOLGELER", "CUSTOM_ENTITY", @"
SELECT
B.*
FROM BOLGELER AS B
WHERE
B.LS_FIRMA_ID = @LS_FIRMA_ID
AND B.IPTAL_TARIHI IS NULL
AND 1 = CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_BOLGE AS KB WHERE KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN
CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_BOLGE AS KB WHERE KB.BOLGE_ID = B.ID AND KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN 1 ELSE 0 END
ELSE 1 END
")]
	public class CUSTOM_SEFER_BOLGELER
	{
		public CUSTOM_SEFER_BOLGELER()
		{
		}

		[CreaColumn("ID","int?", true, 0,1)]
		public Int32? ID{ get; set; }

		[CreaColumn("BOLGE_ADI","string", true, 0,2)]
		public String BOLGE_ADI{ get; set; }

		[CreaColumn("LS_FIRMA_ID","int?", true, 0,3)]
		public Int32? LS_FIRMA_ID{ get; set; }

		[CreaColumn("IPTAL_TARIHI","DateTime?", true, 0,4)]
		public DateTime? IPTAL_TARIHI{ get; set; }

		public string VALIDATION_MESSAGE { get; set; }

	}
}

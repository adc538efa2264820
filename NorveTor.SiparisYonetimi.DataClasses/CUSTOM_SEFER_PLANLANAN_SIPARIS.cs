/*
 * Typed row for the CUSTOM_SEFER_PLANLANAN_SIPARIS entity, read from SEFER_PLANLANAN_SIPARISLER by
 * the attached query, which takes @LS_FIRMA_ID, @IPTAL and @BOLGE_ID.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.EntityBase;
using System;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_SEFER_PLANLANAN_SIPARIS", "CUSTOM_ENTITY", @"
SELECT
S.*
FROM SEFER_PLANLANAN_SIPARISLER AS S
WHERE 
S.IPTAL_TARIHI IS NULL
AND S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.SEFER_SIPARIS_ID = 0 
AND S.IPTAL = @IPTAL
AND EXISTS(SELECT 1 FROM SEFER_PLANLANAN AS P WHERE P.ID = S.SEFER_PLANLANAN_ID AND P.IPTAL_TARIHI IS NULL AND P.BOLGE_ID = @BOLGE_ID)
")]
	public class CUSTOM_SEFER_PLANLANAN_SIPARIS
	{
		public CUSTOM_SEFER_PLANLANAN_SIPARIS()
		{
		}

		[CreaColumn("ID","int?", true, 0,1)]
		public Int32? ID{ get; set; }

		[CreaColumn("DOLUM_TESIS","string", true, 0,2)]
		public String DOLUM_TESIS{ get; set; }

		[CreaColumn("ISTASYON_NO","int?", true, 0,3)]
		public Int32? ISTASYON_NO{ get; set; }

		[CreaColumn("ISTASYONUN_ADI","string", true, 0,4)]
		public String ISTASYONUN_ADI{ get; set; }

		[CreaColumn("SEVK_ADRESI","string", true, 0,5)]
		public String SEVK_ADRESI{ get; set; }

		[CreaColumn("ISTASYON_SEHIR","string", true, 0,6)]
		public String ISTASYON_SEHIR{ get; set; }

		[CreaColumn("ISTASYON_ILCE","string", true, 0,7)]
		public String ISTASYON_ILCE{ get; set; }

		[CreaColumn("MIKTAR","double?", true, 0,8)]
		public Double? MIKTAR{ get; set; }

		[CreaColumn("YUKLEME_TARIHI","DateTime?", true, 0,9)]
		public DateTime? YUKLEME_TARIHI{ get; set; }

		[CreaColumn("ACIKLAMA","string", true, 0,10)]
		public String ACIKLAMA{ get; set; }

		[CreaColumn("DURUMU","int?", true, 0,11)]
		public Int32? DURUMU{ get; set; }

		/// <summary>
		/// Rows loaded through this query always hold 0 here, because the WHERE clause requires it.
		/// </summary>
		[CreaColumn("SEFER_SIPARIS_ID","int?", true, 0,12)]
		public Int32? SEFER_SIPARIS_ID{ get; set; }

		[CreaColumn("LS_FIRMA_ID","int?", true, 0,13)]
		public Int32? LS_FIRMA_ID{ get; set; }

		[CreaColumn("IPTAL_TARIHI","DateTime?", true, 0,14)]
		public DateTime? IPTAL_TARIHI{ get; set; }

		[CreaColumn("SEFER_PLANLANAN_ID","int?", true, 0,15)]
		public Int32? SEFER_PLANLANAN_ID{ get; set; }

		[CreaColumn("IPTAL","int?", true, 0,16)]
		public Int32? IPTAL{ get; set; }

		[CreaColumn("IPTAL_ACIKLAMA","string", true, 0,17)]
		public String IPTAL_ACIKLAMA{ get; set; }

		/// <summary>
		/// Unlike the properties above, this one has no CreaColumn attribute.
		/// </summary>
		public string VALIDATION_MESSAGE { get; set; }

	}
}

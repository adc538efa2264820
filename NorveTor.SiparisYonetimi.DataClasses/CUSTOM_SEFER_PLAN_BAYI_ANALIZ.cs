/*
 * Plain holder of tank level figures for one BAYI_KODU, with no entity attribute, query or column
 * attributes.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
	public class CUSTOM_SEFER_PLAN_BAYI_ANALIZ
	{
		public int BAYI_KODU { get; set; }

		public double SON_TOPLAM_TANK_SEVIYE { get; set; }

		/// <summary>
		/// These three time values are typed as strings rather than DateTime or TimeSpan.
		/// </summary>
		public string TANK_SEVIYE_GUNCELLEME_TARIHI { get; set; }

		public string KRITIK_SEVIYEYE_GELME_SURESI { get; set; }

		public string STOK_OUT_OLMA_SURESI { get; set; }

		public int VARIS_SURESINE_GORE_KALACAK_KG { get; set; }

		public double VARIS_SURESINE_GORE_KALACAK_SEVIYE { get; set; }

	}
}

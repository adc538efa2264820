/*
 * Updates one planned order for a vehicle compartment, then reloads the related request, vehicle
 * and customer views for the caller. UpdateDatSiparisAracGoz first writes three entities: it flags
 * the linked dealer request, clears approval on the plan, and applies cancel, quantity and note
 * changes to the planned order. It then reads custom entity lists scoped by LsSession.LS_FIRMA_ID.
 * For each vehicle it works out load totals in kg and litres and numbers the rows that share a
 * plate, and for the customer's e-order requests it builds plate and order-number summary strings.
 * The first row of each list is packed into a COMPLEX_DAT_SIPARIS_ARAC_GOZ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CacheManager;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
	public partial class SiparisBL : BusinessLayerBase, ISiparisBL
	{
		/// <summary>
		/// Returns null when no planned order has ID siparisId; otherwise returns the result
		/// object, whose members are each null when their list is empty. iptal cancels only when it
		/// is exactly 1, a miktar of zero or less leaves the quantity unchanged, and aciklama
		/// always overwrites the note, even when it is null.
		/// </summary>
		public COMPLEX_DAT_SIPARIS_ARAC_GOZ UpdateDatSiparisAracGoz(int plnaId, int siparisId,int iptal, double miktar, string aciklama)
		{
			try
			{
				COMPLEX_DAT_SIPARIS_ARAC_GOZ result = new COMPLEX_DAT_SIPARIS_ARAC_GOZ();
				var plnSiprs = GetEntities<SEFER_PLANLANAN_SIPARISLER>("ID=@ID",
						new CreaParameter("ID", siparisId));
				if(plnSiprs!=null && plnSiprs.Length > 0) 
				{
					var talep = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID",
						new CreaParameter("ID", plnSiprs[0].TALEP_ID));
					// ORACLE on the linked request is set to -1 and saved before any other change
					// is made.
					talep[0].ORACLE = -1;
					SaveEntity(talep[0]);
					if(iptal == 1)
					{
						plnSiprs[0].IPTAL_TARIHI = DateTime.Now;
					}
					if(miktar > 0)
					{
						plnSiprs[0].MIKTAR = miktar;
					}
					plnSiprs[0].ACIKLAMA = aciklama;
					var planlanan = GetEntities<SEFER_PLANLANAN>("ID=@ID",
							new CreaParameter("ID", plnaId));
					// Approval on plan plnaId is reset to 0; the plan and then the planned order
					// are saved before any of the reads below.
					planlanan[0].ONAY = 0;
					SaveEntity(planlanan[0]);
					SaveEntity(plnSiprs[0]);										
					// E_ORDER_SIPARIS_NO is passed as 0 here, unlike the customer query further
					// down, which passes the request's own e-order number.
					var talepList = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI>(
						new CreaParameter("TARIH", plnSiprs[0].YUKLEME_TARIHI),
						new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
						new CreaParameter("ID", plnSiprs[0].TALEP_ID),
						new CreaParameter("MUSTERI_NO", plnSiprs[0].ISTASYON_NO),
						new CreaParameter("E_ORDER_SIPARIS_NO", 0)
						);				
					var aracList = GetCustomEntities<DAT_SIPARIS_ARACLAR>(
						new CreaParameter("TARIH", plnSiprs[0].YUKLEME_TARIHI),
						new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
						new CreaParameter("ID", plnSiprs[0].ARAC_ID),
						new CreaParameter("PLAN_ID", plnaId)
						);
					if(aracList!=null && aracList.Length > 0) 
					{
						var aracSubList = new List<DAT_SIPARIS_ARACLAR>(aracList);
						for (int i = 0; i < aracSubList.Count; i++)
						{
						// Load weight is the sum over ten compartments of loaded quantity times
						// density, rounded to a whole number; for example 1000 × 0.75 plus 2000 ×
						// 0.84 gives 750 + 1680 = 2430.
						aracSubList[i].TOPLAM_YUKLEME_KG = Math.Round(((aracSubList[i].BIRINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].BIRINCI_GOZ_URUN_KESAFET) + 
							(aracSubList[i].IKINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].IKINCI_GOZ_URUN_KESAFET) + 
							(aracSubList[i].UCUNCU_GOZ_YUKLENEN_MIKTAR * aracSubList[i].UCUNCU_GOZ_URUN_KESAFET) +
							(aracSubList[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR * aracSubList[i].DORDUNCU_GOZ_URUN_KESAFET) +
							(aracSubList[i].BESINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].BESINCI_GOZ_URUN_KESAFET) +
							(aracSubList[i].ALTINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].ALTINCI_GOZ_URUN_KESAFET) + 
							(aracSubList[i].YEDINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].YEDINCI_GOZ_URUN_KESAFET) + 
							(aracSubList[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR * aracSubList[i].SEKIZINCI_GOZ_URUN_KESAFET) + 
							(aracSubList[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR * aracSubList[i].DOKUZUNCU_GOZ_URUN_KESAFET) + 
							(aracSubList[i].ONUNCU_GOZ_YUKLENEN_MIKTAR * aracSubList[i].ONUNCU_GOZ_URUN_KESAFET)).Value, 0);
						// Remaining weight is ISTIHAP_HADDI minus the load weight, so it goes
						// negative when the load exceeds that limit.
						aracSubList[i].KALAN_YUKLEME_KG = (double)aracSubList[i].ISTIHAP_HADDI - aracSubList[i].TOPLAM_YUKLEME_KG;
						aracSubList[i].TOPLAM_YUKLEME_LT =  Math.Round((
							aracSubList[i].BIRINCI_GOZ_YUKLENEN_MIKTAR + aracSubList[i].IKINCI_GOZ_YUKLENEN_MIKTAR + aracSubList[i].UCUNCU_GOZ_YUKLENEN_MIKTAR + aracSubList[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR +
							aracSubList[i].BESINCI_GOZ_YUKLENEN_MIKTAR + aracSubList[i].ALTINCI_GOZ_YUKLENEN_MIKTAR + aracSubList[i].YEDINCI_GOZ_YUKLENEN_MIKTAR + aracSubList[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR +
							aracSubList[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR + aracSubList[i].ONUNCU_GOZ_YUKLENEN_MIKTAR).Value, 0);
						// A compartment capacity of -1 counts as 0, so capacities of 5000 and 3000
						// with eight -1 values total 8000 litres.
						aracSubList[i].ISTIHAP_HADDI_LT = Math.Round((
							(aracSubList[i].BIRINCI_GOZ_KAPASITE==-1?0:aracSubList[i].BIRINCI_GOZ_KAPASITE) + (aracSubList[i].IKINCI_GOZ_KAPASITE==-1?0:aracSubList[i].IKINCI_GOZ_KAPASITE) +
							(aracSubList[i].UCUNCU_GOZ_KAPASITE==-1?0:aracSubList[i].UCUNCU_GOZ_KAPASITE) + (aracSubList[i].DORDUNCU_GOZ_KAPASITE==-1?0:aracSubList[i].DORDUNCU_GOZ_KAPASITE) +
							(aracSubList[i].BESINCI_GOZ_KAPASITE==-1?0:aracSubList[i].BESINCI_GOZ_KAPASITE) + (aracSubList[i].ALTINCI_GOZ_KAPASITE==-1?0:aracSubList[i].ALTINCI_GOZ_KAPASITE) +
							(aracSubList[i].YEDINCI_GOZ_KAPASITE==-1?0:aracSubList[i].YEDINCI_GOZ_KAPASITE) + (aracSubList[i].SEKIZINCI_GOZ_KAPASITE==-1?0:aracSubList[i].SEKIZINCI_GOZ_KAPASITE) +
							(aracSubList[i].DOKUZUNCU_GOZ_KAPASITE==-1?0:aracSubList[i].DOKUZUNCU_GOZ_KAPASITE) + (aracSubList[i].ONUNCU_GOZ_KAPASITE==-1?0:aracSubList[i].ONUNCU_GOZ_KAPASITE)).Value, 0);
						aracSubList[i].KALAN_YUKLEME_LT = aracSubList[i].ISTIHAP_HADDI_LT - aracSubList[i].TOPLAM_YUKLEME_LT;
						int row = 1;
						// The first unmarked row with a given plate suffixes every row sharing
						// that plate, itself included, with its position in the list. It also
						// marks all of them, so later rows in the loop are not numbered again; two
						// rows with plate P become "P - 1" and "P - 2".
						if(!aracSubList[i].SIRA_NO_ISLEM)
						{
							aracSubList[i].SIRA_NO_ISLEM = true;
							var rowList = aracSubList.FindAll(x => x.PLAKA == aracSubList[i].PLAKA);
							if(rowList != null && rowList.Count > 0)
							{
								for (int j = 0; j < rowList.Count; j++)
								{
									rowList[j].PLAKA = rowList[j].PLAKA + " - " + row.ToString();
									rowList[j].SIRA_NO_ISLEM = true;
									row++;
								}
							}
						}
						row = 0;
						}
					}					
					
					// DOLUM_TERMINALI is sent as the literal string "null", not as a database
					// null.
					var digerTalep = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI>(
						new CreaParameter("TARIH", talep[0].SEVKIYAT_TARIHI),
						new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
						new CreaParameter("MUSTERI_NO", talep[0].MUSTERI_NO),
						new CreaParameter("DOLUM_TERMINALI","null"),
						new CreaParameter("E_ORDER_SIPARIS_NO", talep[0].E_ORDER_SIPARIS_NO)
					);
				// Because of the break at the end, the body runs at most once and only when
				// digerTalep has rows; the per-row work happens in the inner loop over j.
				for(var i = 0; digerTalep != null && i < digerTalep.Length; i++) {
					digerTalep[i].BAYI_TALEPLERI = GetDatSiparisTalapleri(talep[0].SEVKIYAT_TARIHI.Value, digerTalep[i].MUSTERI_NO.Value, digerTalep[i].E_ORDER_SIPARIS_NO);
					
					if(digerTalep != null && digerTalep.Length > 0) 
					{
						for(var j = 0; j < digerTalep.Length; j++) {
							digerTalep[j].ROW_ID = j;
							// For index 0 this replaces the list set just above, loading requests
							// by the row's e-order number with customer number 0.
							digerTalep[j].BAYI_TALEPLERI = GetDatSiparisTalapleri(talep[0].SEVKIYAT_TARIHI.Value, 0, digerTalep[j].E_ORDER_SIPARIS_NO);
							var getirilecekAraclar = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_ARACLAR>(
									new CreaParameter("@EORDER_NO", digerTalep[j].E_ORDER_SIPARIS_NO)
									);
							if(getirilecekAraclar!=null && getirilecekAraclar.Length > 0)
							{
								// The e-order's vehicles are grouped by plate, so each plate
								// appears once and in key order. Each key is appended to any
								// existing PLAKA, followed by " - " when the key is non-empty.
								IOrderedEnumerable<IGrouping<string, DAT_SIPARIS_BAYI_TALEPLERI_ARACLAR>> groups = from siparisler in getirilecekAraclar group siparisler by siparisler.PLAKA into newGroup orderby newGroup.Key select newGroup;
								if (groups != null)
								{
									foreach (IGrouping<string, DAT_SIPARIS_BAYI_TALEPLERI_ARACLAR> group in groups)
									{
										digerTalep[j].PLAKA = digerTalep[j].PLAKA + group.Key + (string.IsNullOrEmpty(group.Key) ? "" : " - ");
									}
									// Drops the trailing three-character separator: plates A and B
									// build "A - B - ", which is trimmed to "A - B".
									if (!string.IsNullOrEmpty(digerTalep[j].PLAKA))
									{
										digerTalep[j].PLAKA = digerTalep[j].PLAKA.Substring(0, digerTalep[j].PLAKA.Length - 3);
									}
								}
							}

							IOrderedEnumerable<IGrouping<int?, DAT_SIPARIS_BAYI_TALEPLERI>> orderGroups = from order in digerTalep[j].BAYI_TALEPLERI group order by order.ORDER_NUMBER into newGroup orderby newGroup.Key select newGroup;
							if (orderGroups != null)
							{
								foreach (IGrouping<int?, DAT_SIPARIS_BAYI_TALEPLERI> orderGroup in orderGroups)
								{
									// A null ORDER_NUMBER key prints as an empty string and adds
									// no separator; orders 5 and 7 give "5 - 7" after the trim
									// below.
									digerTalep[j].ORDER_NUMBER = digerTalep[j].ORDER_NUMBER + orderGroup.Key.ToString() + (string.IsNullOrEmpty(orderGroup.Key.ToString()) ? "" : " - ");
								}
								if (!string.IsNullOrEmpty(digerTalep[j].ORDER_NUMBER))
								{
									digerTalep[j].ORDER_NUMBER = digerTalep[j].ORDER_NUMBER.Substring(0, digerTalep[j].ORDER_NUMBER.Length - 3);
								}
							}
							
						}
					}
					break;
				}
					// Each result member takes the first row of its list, or null when that list
					// is null or empty.
					result.TALEP = talepList != null && talepList.Length > 0 ? talepList[0] : null;
					result.ARAC = aracList != null && aracList.Length > 0 ? aracList[0] : null;
					result.TALEP_MUSTERI = digerTalep != null && digerTalep.Length > 0 ? digerTalep[0] : null;
				return result;
				}
				
				return null;
			}
			catch (Exception e)
			{
				// Any exception is wrapped by CreateException with error type HATA and rethrown.
				throw CreateException(e, EHataTipi.HATA, "IptalDatSiparisAracGoz", true);
			}
		}
	}
}

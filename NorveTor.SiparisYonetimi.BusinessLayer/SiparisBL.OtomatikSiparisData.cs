/*
 * Builds the automatic order rows for a date by loading per-dealer rows, plan orders and sales
 * forecasts, then giving each row payment options, a status and a quantity. Rows still marked "OK"
 * get their orders from GetOtomatikSiparisDataAlt, which needs both lookup lists. Rows come back
 * with those holding at least one order first. On any failure the database connection is closed
 * and a wrapped system error is thrown.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        public SOLDALOR_OTOMATIK_SIPARIS_DATA[] GetOtomatikSiparisData(DateTime tarih)
        {
            try
            {
                var retval = base.GetCustomEntities<SOLDALOR_OTOMATIK_SIPARIS_DATA>
                (
                    new CreaParameter("TARIH", tarih)
                );

                List<string> odemeAlisTip = new List<string>() { "DBS", "Peşin", "Havale" };
                List<string> odemeAlis = new List<string>() { "DTS", "Peşin", "Havale" };
                List<string> odemeSatis = new List<string>() { "Havale", "Peşin", "Havale" };

                var planSiparisleri = GetCustomEntities<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS>(null);

                List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS> siparisList = new List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS>();
                // A null or empty query result leaves the list empty.
                if (planSiparisleri?.Length > 0) siparisList.AddRange(planSiparisleri);

                // This query gets the date as year-month-day text, while the first query gets the
                // DateTime itself.
                var satisTahminleri = GetCustomEntities<SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI>
                (
                    new CreaParameter("TARIH", tarih.ToString("yyyy-MM-dd"))
                );

                List<SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI> satisTahminiList = new List<SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI>();
                if (satisTahminleri?.Length > 0) satisTahminiList.AddRange(satisTahminleri);

                for (int i = 0; i < retval.Length; i++)
                {
                    var item = retval[i];

                    // DTS is checked first, so a row with both flags set gets odemeAlis. If
                    // neither flag is 0 or 1, ODEME_KOSULLARI keeps its loaded value.
                    if (item.DTS == 1)
                    {
                        item.ODEME_KOSULLARI = odemeAlis.ToArray();
                    }
                    else if (item.DBS == 1)
                    {
                        item.ODEME_KOSULLARI = odemeAlisTip.ToArray();
                    }
                    else if (item.DTS == 0 && item.DBS == 0)
                    {
                        item.ODEME_KOSULLARI = odemeSatis.ToArray();
                    }

                    // Passive, portal and new dealers (no last order id) are checked in that
                    // order, and each gets a quantity of zero. Only rows that arrive with STATUS
                    // "OK" get orders computed.
                    if (item.PASIF == 1)
                    {
                        item.STATUS = "PASIF-BAYI";
                        item.MIKTAR = 0;
                    }
                    else if (item.PORTAL == 1)
                    {
                        item.STATUS = "PORTAL-BAYI";
                        item.MIKTAR = 0;
                    }
                    else if (!item.EN_SON_SIPARIS_ID.HasValue)
                    {
                        item.STATUS = "YENI-BAYI";
                        item.MIKTAR = 0;
                    }
                    else if (item.STATUS == "OK")
                    {
                        // If either list is empty, the row keeps "OK" and its loaded quantity.
                        if (siparisList.Count > 0 && satisTahminiList.Count > 0)
                        {
                            var status = GetOtomatikSiparisDataAlt(item, tarih, siparisList, satisTahminiList);

                            // SIPARISLER is filled by the call above, so the count reflects its
                            // result.
                            item.SIPARIS_ADET = item.SIPARISLER?.Length > 0 ? item.SIPARISLER.Length : 0;

                            if (status != "OK")
                            {
                                item.STATUS = status;
                            }
                            else
                            {
                                // For example, three orders give "3 ADET SIPARIS" and MIKTAR
                                // becomes the sum of their three quantities.
                                item.STATUS = item.SIPARISLER == null || item.SIPARISLER.Length == 0 ? "SIPARIS-YOK" : item.SIPARIS_ADET + " ADET SIPARIS";

                                item.MIKTAR = item.SIPARISLER == null || item.SIPARISLER.Length == 0 ? 0 : item.SIPARISLER.Sum(x => x.MIKTAR);
                            }
                        }
                    }

                    // This flag is the sort key for the returned array.
                    item.SIPARIS_SEC = item.SIPARIS_ADET > 0 ? 1 : 0;

                    // SIRA_NO is set before sorting, so it keeps the row's load position.
                    item.SIRA_NO = i;

                    // A null order list is replaced with an empty array.
                    if (item.SIPARISLER == null)
                    {
                        List<SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR> siparisListesi = new List<SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR>();

                        item.SIPARISLER = siparisListesi.ToArray();
                    }

                }

                // OrderByDescending is stable, so rows within each group stay in load order.
                return retval.OrderByDescending(x => x.SIPARIS_SEC).ToArray();

            }
            catch (Exception ex)
            {
                // The connection is closed before the exception is wrapped and rethrown.
                base.Db.CloseConnection();

                throw base.CreateException(ex, EHataTipi.SistemHatasi, "GetOtomatikSiparisData", true);
            }
        }
    }
}

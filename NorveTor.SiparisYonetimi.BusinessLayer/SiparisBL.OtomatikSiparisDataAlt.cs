/*
 * Projects a dealer's tank stock hour by hour from a start time and proposes automatic refill
 * orders. It also fetches routing vehicle rows for a region. GetOtomatikSiparisDataAlt filters the
 * planned deliveries and daily sales forecasts passed in by the dealer code. It builds one
 * analysis row for the start hour and one row per following hour, carrying the running sellable
 * stock from each row to the next. It then writes the rows, the proposed orders and the matched
 * planned deliveries onto the data object. The two routing methods query entities with the session
 * firm id and a region id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using MirolorFramework.BLBase;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.CacheManager;
using Newtonsoft.Json;

namespace NorveTor.SiparisYonetimi.BusinessLayer {
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL {




        /// <summary>
        /// Returns "OK", "SATIS_TAHMINI_YOK" or "HATA_OLUSTU: " plus the exception message. Only
        /// the "OK" path assigns SIPARISLER, ANALIZ and PLANLANAN_SIPARISLER on data, so on any
        /// other status the rows built so far are discarded.
        /// </summary>
        public string GetOtomatikSiparisDataAlt(SOLDALOR_OTOMATIK_SIPARIS_DATA data, DateTime tarih, List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS> _listPlanSiparisler, List<SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI> _listSatisTahminleri )
        {

            string durum;
            try
            {
                List<SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT> _liste = new List<SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT>();
                List<SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR> oluslar = new List<SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR>();
                List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS> plansiparisler = new List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS>();

                // The horizon runs to 14:00 two days after tarih, plus the terminal distance. For
                // example, tarih 10:00 gives 52 hours, and a distance of 3 gives 55 hourly rows
                // after the first.
                TimeSpan ts = DateTime.Parse(tarih.AddDays(2).ToString("yyyy-MM-dd 14:00")) - tarih;
                double sabitokunacaksaat = Convert.ToInt32(ts.TotalHours) + (double)data.TERMINALE_UZAKLIK_SAAT;

                var plan = _listPlanSiparisler.FindAll(x => x.BAYI_KODU == data.BAYI_KODU && x.PLANLANAN_TAHLIYE_TARIHI >= tarih);

                DateTime? siparisplantarihi = null;
                // The plan cut-off is the date of the last matching element in list order. No
                // order is proposed for hours before it.
                if (plan != null && plan.Count > 0) siparisplantarihi = plan[plan.Count - 1].PLANLANAN_TAHLIYE_TARIHI;

                DateTime oldundurgunduz = tarih;

                var satistahmini = _listSatisTahminleri.Find(x => x.BAYI_KODU == data.BAYI_KODU && x.TARIH == DateTime.Parse(oldundurgunduz.ToString("yyyy-MM-dd")));
                // A missing forecast, or a zero daytime forecast, for the start day ends the
                // method before any row is built.
                if (satistahmini == null || satistahmini.GUNDUZ_SATIS == 0)
                {
                    durum = "SATIS_TAHMINI_YOK";
                    goto GONDERILDI;
                }
                else {

                    // This filter has no lower bound, so deliveries planned before tarih are
                    // counted into the start row as well.
                    var plangunduz = _listPlanSiparisler.FindAll(x => x.BAYI_KODU == data.BAYI_KODU && oldundurgunduz.AddHours(1) >= x.PLANLANAN_TAHLIYE_TARIHI);

                    SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT linqd = new SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT();
                    linqd.TARIH = oldundurgunduz.ToString("dd.MM.yyyy HH:mm");
                    // Hourly rates spread the daytime forecast over 18 hours and the night
                    // forecast over 6. The int cast drops any fraction, so 900 / 18 gives 50.
                    linqd.SATIS_HIZI_GUNDUZ = (int)(satistahmini.GUNDUZ_SATIS <= 0 ? 0 : satistahmini.GUNDUZ_SATIS / 18);
                    linqd.SATIS_HIZI_GECE = (int)(satistahmini.GECE_SATIS <= 0 ? 0 : satistahmini.GECE_SATIS / 6);
                    linqd.SATILABILIR = (double)data.ANLIK_KG;
                    if (plangunduz != null && plangunduz.Count > 0)
                    {

                        plansiparisler.AddRange(plangunduz.ToArray());

                        linqd.TESLIM_EDILMEMIS_SIPARISLER = Math.Round((double)plangunduz.Sum(x => x.PLANLANAN_TAHLIYE_MIKTAR), 0);
                        // Undelivered planned amounts are added to current stock but capped at
                        // ENCOK_YUKLEME_KG. With a cap of 8000, 6000 in stock and 3000 planned,
                        // sellable becomes 8000.
                        double toplam1 = Math.Round((double)plangunduz.Sum(x => x.PLANLANAN_TAHLIYE_MIKTAR), 0) + linqd.SATILABILIR;
                        if (toplam1 > (double)data.ENCOK_YUKLEME_KG)
                        {
                            linqd.SATILABILIR = (double)data.ENCOK_YUKLEME_KG;
                        }
                        else {
                            linqd.SATILABILIR = Math.Round(linqd.SATILABILIR + linqd.TESLIM_EDILMEMIS_SIPARISLER, 0);
                        }
                        linqd.RENK = "#f49b42";
                    }

                    // MIKTAR is the room left below ENCOK_YUKLEME_KG; it goes negative only if
                    // sellable ever exceeds the cap.
                    linqd.MIKTAR = Math.Round(((double)data.ENCOK_YUKLEME_KG - linqd.SATILABILIR), 0);
                    // Level is sellable plus a STOK_OUT_SEVIYE share of 0.56 × tank capacity,
                    // divided by that same product. For capacity 10000, sellable 2800 and
                    // STOK_OUT_SEVIYE 0.1: (2800 + 560) / 5600 = 0.6.
                    linqd.SEVIYE = Math.Round((linqd.SATILABILIR + ((double)data.TANK_KAPESITE_LT * 0.56) * (double)data.STOK_OUT_SEVIYE) / ((double)data.TANK_KAPESITE_LT * 0.56), 2);

                    // The night window includes both 00:00 and 06:00, so an hour stamped 06:00
                    // still uses the night rate.
                    if (tarih >= DateTime.Parse(tarih.ToString("yyyy-MM-dd 00:00")) && tarih <= DateTime.Parse(tarih.ToString("yyyy-MM-dd 06:00")))
                    {
                        linqd.SATIS_HIZI = linqd.SATIS_HIZI_GECE;
                    }
                    else {
                        linqd.SATIS_HIZI = linqd.SATIS_HIZI_GUNDUZ;
                    }

                    _liste.Add(linqd);

                    // satilabilir is the running stock handed from each row to the next. Every
                    // branch below reassigns it, adding any proposed order.
                    double satilabilir = Math.Round(linqd.SATILABILIR, 0);
                    DateTime? olustar = null;
                    // The order trigger is the midpoint of the critical and refill-start levels.
                    // For example, 0.2 and 0.4 give 0.3.
                    double seviyehedef = ((((double)data.KRITIK_SEVIYE) + ((double)data.IKMAL_BASLANGIC_SEVIYE)) / 2);

                    // Orders may only be proposed between 09:00 plus the terminal distance on the
                    // next day and the same time the day after.
                    DateTime aktifzamangbaslangic = tarih.AddDays(1);
                    aktifzamangbaslangic = DateTime.Parse(aktifzamangbaslangic.ToString("yyyy-MM-dd 09:00")).AddHours((double)data.TERMINALE_UZAKLIK_SAAT);
                    DateTime aktifzamangbaslangic2 = tarih.AddDays(2);
                    aktifzamangbaslangic2 = DateTime.Parse(aktifzamangbaslangic2.ToString("yyyy-MM-dd 09:00")).AddHours((double)data.TERMINALE_UZAKLIK_SAAT);

                    // sabitokunacaksaat is a double, so a fractional terminal distance adds one
                    // more iteration.
                    for (int i = 0; i < sabitokunacaksaat; i++)
                    {

                        SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT linq = new SOLDALOR_OTOMATIK_SIPARIS_DATA_ALT();

                        DateTime _tarih = tarih.AddHours(i + 1);

                        // The forecast is looked up by each hour's calendar date. A missing day
                        // anywhere in the horizon aborts the whole analysis.
                        var satistahminiDevam = _listSatisTahminleri.Find(x => x.BAYI_KODU == data.BAYI_KODU && x.TARIH == DateTime.Parse(_tarih.ToString("yyyy-MM-dd")));

                        if (satistahminiDevam == null || satistahminiDevam.GUNDUZ_SATIS == 0)
                        {
                            durum = "SATIS_TAHMINI_YOK";
                            goto GONDERILDI;
                        }

                        int burdanCikar = 0;
                        linq.TARIH = _tarih.ToString("dd.MM.yyyy HH:mm");
                        linq.SATIS_HIZI_GUNDUZ = (int)(satistahminiDevam.GUNDUZ_SATIS <= 0 ? 0 : satistahminiDevam.GUNDUZ_SATIS / 18);
                        linq.SATIS_HIZI_GECE = (int)(satistahminiDevam.GECE_SATIS <= 0 ? 0 : satistahminiDevam.GECE_SATIS / 6);
                        linq.RENK = "#ffffff";


                        if (_tarih >= DateTime.Parse(_tarih.ToString("yyyy-MM-dd 00:00")) && _tarih <= DateTime.Parse(_tarih.ToString("yyyy-MM-dd 06:00")))
                        {
                            burdanCikar = linq.SATIS_HIZI_GECE;
                            linq.SATIS_HIZI = burdanCikar;
                        }
                        else {
                            burdanCikar = linq.SATIS_HIZI_GUNDUZ;
                            linq.SATIS_HIZI = burdanCikar;
                        }

                        // If this hour's sales would bring stock to zero or below, nothing is
                        // subtracted and the row is greyed.
                        if (satilabilir - burdanCikar <= 0)
                        {
                            burdanCikar = 0;
                            linq.RENK = "#b2b2b2";
                        }


                        // Deliveries are matched to the half-open hour [_tarih, _tarih + 1h), so
                        // each one lands in exactly one loop row.
                        var plan1 = _listPlanSiparisler.FindAll(x => x.BAYI_KODU == data.BAYI_KODU && (x.PLANLANAN_TAHLIYE_TARIHI >= _tarih && _tarih.AddHours(1) > x.PLANLANAN_TAHLIYE_TARIHI));


                        linq.SATILABILIR = Math.Round(satilabilir - burdanCikar, 0);

                        if (plan1 != null && plan1.Count > 0)
                        {
                            plansiparisler.AddRange(plan1.ToArray());
                            linq.TESLIM_EDILMEMIS_SIPARISLER = Math.Round((double)(plan1.Sum(x => x.PLANLANAN_TAHLIYE_MIKTAR)), 0);
                            double toplam = Math.Round((double)(plan1.Sum(x => x.PLANLANAN_TAHLIYE_MIKTAR)), 0) + linq.SATILABILIR;
                            if (toplam > (double)data.ENCOK_YUKLEME_KG)
                            {
                                linq.SATILABILIR = (double)data.ENCOK_YUKLEME_KG;
                            }
                            else {
                                linq.SATILABILIR = Math.Round(linq.SATILABILIR + linq.TESLIM_EDILMEMIS_SIPARISLER, 0);
                            }
                            linq.RENK = "#f49b42";
                        }

                        linq.MIKTAR = Math.Round(((double)data.ENCOK_YUKLEME_KG - linq.SATILABILIR), 0);
                        linq.SEVIYE = Math.Round((linq.SATILABILIR + ((double)data.TANK_KAPESITE_LT * 0.56) * (double)data.STOK_OUT_SEVIYE) / ((double)data.TANK_KAPESITE_LT * 0.56), 2);


                        // Orders are considered only once the hour reaches the last planned
                        // delivery date, or when no delivery is planned.
                        if (siparisplantarihi == null || (siparisplantarihi != null && _tarih >= siparisplantarihi))
                        {  // 3. adým son planlanan sipariþ tarihinden yüksek mi  kontrolleri


                            if (aktifzamangbaslangic != null && aktifzamangbaslangic2 != null && _tarih >= aktifzamangbaslangic && _tarih <= aktifzamangbaslangic2)
                            { // 3. adim 09.00 dan sonra mý kontrolü
                                // olustar records the hour before the level first drops below the
                                // refill-start level. It stays set until an order is created.
                                if (data.IKMAL_BASLANGIC_SEVIYE != null && ((double)data.IKMAL_BASLANGIC_SEVIYE) > linq.SEVIYE && olustar == null)
                                {
                                    olustar = _tarih.AddHours(-1);
                                }

                                // An order needs the level to fall below the midpoint after
                                // olustar is set. Both crossings can happen in the same hour,
                                // since olustar is set just above.
                                if (seviyehedef > linq.SEVIYE && olustar != null)
                                {
                                    double miktar = 0;

                                    string baslangic = string.Empty;
                                    string bitis = string.Empty;

                                    if (data.SABIT_MIKTAR != null && ((double)data.SABIT_MIKTAR) > 0)
                                    {
                                        miktar = (double)data.SABIT_MIKTAR;
                                    }
                                    else {
                                        // Without a fixed amount, the order fills the free room
                                        // plus this hour's consumption.
                                        miktar = (double)linq.MIKTAR + burdanCikar;
                                    }

                                    // A fixed first-time string replaces the time part of olustar;
                                    // otherwise the start is olustar itself.
                                    if (!String.IsNullOrEmpty(data.SABIT_SIPARIS_ILK_ZAMANI) && data.SABIT_SIPARIS_ILK_ZAMANI != "0")
                                    {
                                        baslangic = olustar.Value.ToString("dd.MM.yyyy") + " " + data.SABIT_SIPARIS_ILK_ZAMANI;
                                    }
                                    else {
                                        baslangic = olustar.Value.ToString("dd.MM.yyyy HH:mm");
                                    }


                                    if (!String.IsNullOrEmpty(data.SABIT_SIPARIS_SON_ZAMANI) && data.SABIT_SIPARIS_SON_ZAMANI != "0")
                                    {
                                        // The last row in _liste is still the previous hour, so
                                        // adding one hour gives the current hour's time.
                                        bitis = DateTime.Parse(_liste[_liste.Count - 1].TARIH).AddHours(1).ToString("dd.MM.yyyy") + " " + data.SABIT_SIPARIS_SON_ZAMANI;
                                    }
                                    else {
                                        bitis = DateTime.Parse(_liste[_liste.Count - 1].TARIH).AddHours(1).ToString("dd.MM.yyyy HH:mm");
                                    }


                                    // The order amount is capped at MAX_DOLUM_MIKTARI_KG unless
                                    // that value is zero.
                                    oluslar.Add(new SOLDALOR_OTOMATIK_SIPARIS_OLUSANLAR
                                    {
                                        IKMAL_BASLANGIC = baslangic,
                                        IKMAL_BITIS = bitis,
                                        MIKTAR = (miktar >= data.MAX_DOLUM_MIKTARI_KG && data.MAX_DOLUM_MIKTARI_KG != 0) ? (double)data.MAX_DOLUM_MIKTARI_KG : miktar
                                    });

                                    // The capped order amount is added to the next hour's stock.
                                    // Resetting olustar means the next order needs a fresh drop
                                    // below the refill-start level.
                                    satilabilir = Math.Round(linq.SATILABILIR + ((miktar >= data.MAX_DOLUM_MIKTARI_KG && data.MAX_DOLUM_MIKTARI_KG != 0) ? (double)data.MAX_DOLUM_MIKTARI_KG : (double)miktar), 0);
                                    olustar = null;
                                    linq.RENK = "#72d0ff";

                                }
                                else {
                                    // With no order this hour, the stock carries forward
                                    // unchanged.
                                    satilabilir = linq.SATILABILIR;
                                }
                            }
                            else {
                                satilabilir = linq.SATILABILIR;
                            }
                        }
                        else {
                            satilabilir = linq.SATILABILIR;
                        }

                        _liste.Add(linq);


                    }

                    // The outputs are assigned only after every hour has a forecast.
                    data.SIPARISLER = oluslar.ToArray();
                    data.ANALIZ = _liste.ToArray();
                    data.PLANLANAN_SIPARISLER = plansiparisler.ToArray();
                    durum = "OK";

                }

            // Both early exits jump here with durum already set, returning from inside the try.
            GONDERILDI:
                return durum;
            }
            catch (Exception ex)
            {

                // Any exception becomes a status string instead of propagating to the caller.
                durum ="HATA_OLUSTU: " + ex.Message;
            }

            return durum;
        }



        public SOLDALOR_ROTALAMA_ARACLAR[] GetRotalamaAraclar(int bolgeId)
        {
            try
            {
                // The firm id comes from the session, so the call needs an initialised LsSession.
                return GetCustomEntities<SOLDALOR_ROTALAMA_ARACLAR>(
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("BOLGE_ID", bolgeId)
                );

            }
            catch (Exception ex)
            {
                // Failures are wrapped by CreateException and rethrown, unlike the string status
                // of the analysis method.
                throw CreateException(ex, EHataTipi.GetHata, "GetRotalamaAraclar", true);
            }
        }

        public SOLDALOR_ROTALAMA_ARACLAR_2[] GetRotalamaAraclar2(int bolgeId)
        {
            try
            {
                // Same parameters as GetRotalamaAraclar, but the results are read into
                // SOLDALOR_ROTALAMA_ARACLAR_2.
                return GetCustomEntities<SOLDALOR_ROTALAMA_ARACLAR_2>(
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("BOLGE_ID", bolgeId)
                );

            }
            catch (Exception ex)
            {
                // Errors are wrapped by CreateException and rethrown, with the label
                // "GetRotalamaAraclar".
                throw CreateException(ex, EHataTipi.GetHata, "GetRotalamaAraclar", true);
            }
        }
    }
}

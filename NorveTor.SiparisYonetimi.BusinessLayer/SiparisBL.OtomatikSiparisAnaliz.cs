/*
 * Builds the chart data for a dealer's automatic-order sales analysis. One method reads seven
 * result sets for the given dealer code and turns each into a GRAFIK_DATA. Each one gets a list of
 * category labels and one series per year of values. The yearly, monthly, weekly, weekday/weekend,
 * day-of-week and special-day charts all follow the same group-then-collect pattern. The all-sales
 * chart also pads each year's series with leading zeros so that it lines up with a shared date
 * axis. Any exception is rethrown through CreateException under the method's name.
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

        /// <summary>
        /// Returns one OTOMATIK_SIPARIS_GUNLUK_ANALIZ whose seven chart properties are filled in
        /// order, from YIL through TUM_SATISLAR; every property is set before the model is
        /// returned, or an exception is thrown instead.
        /// </summary>
        public OTOMATIK_SIPARIS_GUNLUK_ANALIZ GetOtomatikSiparisAnaliz(int bayiKodu)
        {
            try
            {

                // The model is filled section by section below, and each section writes exactly
                // one of its chart properties.
                var model = new OTOMATIK_SIPARIS_GUNLUK_ANALIZ();

                // Each of the seven queries gets the same single BAYI_KODU parameter; the entity
                // type alone decides which result set comes back.
                var yillik = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_YIL>(new CreaParameter("BAYI_KODU", bayiKodu));


                var aylik = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_AY>(new CreaParameter("BAYI_KODU", bayiKodu));

                var haftalik = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTA>(new CreaParameter("BAYI_KODU", bayiKodu));

                var haftaharisoneu = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTA_ICI_HAFTA_SONU>(new CreaParameter("BAYI_KODU", bayiKodu));

                var haftaningunleri = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_HAFTANIN_GUNLERI>(new CreaParameter("BAYI_KODU", bayiKodu));

                var ozelgunler = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_OZEL_GUNLER>(new CreaParameter("BAYI_KODU", bayiKodu));

                // The all-sales rows carry a TARIH date, which the last section uses both as the
                // category axis and to align series.
                var tumsatislar = GetCustomEntities<OTOMATIK_SIPARIS_GUNLUK_ANALIZ_TUM_SATISLAR>(new CreaParameter("BAYI_KODU", bayiKodu));


                var yilGrafikSeries = new GRAFIK_DATA();

                var yilkategoriler = new List<string>();


                // Categories are the distinct PARANETRE values; for in-memory sequences GroupBy
                // yields keys in the order each key first appears, so the axis follows the row
                // order of the first year that lists each label.
                var yilkategorilerList = yillik.GroupBy(parametre => parametre.PARANETRE)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var YilKat in yilkategorilerList)
                {
                    yilkategoriler.Add(YilKat.Kategori);
                }
                yilGrafikSeries.CATEGORIES = yilkategoriler.ToArray();



                // One series is produced per distinct YIL value, in first-appearance order, so the
                // chart legend order follows the row order.
                var Yillar = yillik.GroupBy(yil => yil.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var yilseriler = new List<GRAFIK_DATA_SERIES>();

                // Values are matched to categories by position only: the n-th value of a year's
                // series is drawn under the n-th category, so each year's rows must list their
                // labels in the same order as the categories.
                foreach (var item in Yillar)
                {
                    var yilSeriesitem = new GRAFIK_DATA_SERIES();

                    // The series name is the year rendered with ToString, which is the label shown
                    // for that series.
                    yilSeriesitem.name = item.yil.ToString();

                    var yilSeriesLitre = new List<int>();

                    // This filter is deferred and rescans the whole yearly list once per year, so
                    // the work grows with years times rows.
                    var hisseler = yillik.Where(a => a.YIL == item.yil);

                    foreach (var hisse in hisseler)
                    {
                        // GUNLUK_SATIS_LT is nullable and read with Value, so a row with no value
                        // throws InvalidOperationException; the catch at the end then wraps it.
                        yilSeriesLitre.Add(hisse.GUNLUK_SATIS_LT.Value);
                    }

                    yilSeriesitem.data = yilSeriesLitre.ToArray();

                    yilseriler.Add(yilSeriesitem);
                }

                yilGrafikSeries.SERIES = yilseriler.ToArray();

                // Monthly, weekly, weekday/weekend and day-of-week sections below repeat this
                // exact shape on their own result sets.
                model.YIL = yilGrafikSeries;

                //** AYLIK

                //CATEGORIES

                var ayGrafikSeries = new GRAFIK_DATA();

                var aykategoriler = new List<string>();

                // Monthly categories come from the same PARANETRE field as the yearly ones, with
                // the first-appearance ordering rule unchanged.
                var aykategorilerList = aylik.GroupBy(parametre => parametre.PARANETRE)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var AyKat in aykategorilerList)
                {
                    aykategoriler.Add(AyKat.Kategori);
                }
                ayGrafikSeries.CATEGORIES = aykategoriler.ToArray();



                // Monthly series are still split by YIL, so each series is one year and its points
                // are that year's rows in order.
                var Aylar = aylik.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var ayseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in Aylar)
                {
                    var aySeriesitem = new GRAFIK_DATA_SERIES();

                    aySeriesitem.name = item.yil.ToString();

                    var aySeriesLitre = new List<int>();

                    var aylarr = aylik.Where(a => a.YIL == item.yil);

                    foreach (var ayy in aylarr)
                    {
                        aySeriesLitre.Add(ayy.GUNLUK_SATIS_LT.Value);
                    }

                    aySeriesitem.data = aySeriesLitre.ToArray();

                    ayseriler.Add(aySeriesitem);
                }

                ayGrafikSeries.SERIES = ayseriler.ToArray();

                model.AY = ayGrafikSeries;



                //** HAFTALIK

                //CATEGORIES

                var haftaGrafikSeries = new GRAFIK_DATA();

                var haftakategoriler = new List<string>();

                // Weekly categories again use PARANETRE; the weekday/weekend and day-of-week
                // entities below read a field named PARAMETRE instead.
                var haftakategorilerList = haftalik.GroupBy(parametre => parametre.PARANETRE)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var HaftaKat in haftakategorilerList)
                {
                    haftakategoriler.Add(HaftaKat.Kategori);
                }
                haftaGrafikSeries.CATEGORIES = haftakategoriler.ToArray();



                // Weekly rows are grouped by YIL as well, giving one weekly series per year.
                var Haftalar = haftalik.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var haftaseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in Haftalar)
                {
                    var haftaSeriesitem = new GRAFIK_DATA_SERIES();

                    haftaSeriesitem.name = item.yil.ToString();

                    var haftaSeriesLitre = new List<int>();

                    var haftalarr = haftalik.Where(a => a.YIL == item.yil);

                    foreach (var haftaa in haftalarr)
                    {
                        haftaSeriesLitre.Add(haftaa.GUNLUK_SATIS_LT.Value);
                    }

                    haftaSeriesitem.data = haftaSeriesLitre.ToArray();

                    haftaseriler.Add(haftaSeriesitem);
                }

                haftaGrafikSeries.SERIES = haftaseriler.ToArray();

                model.HAFTA = haftaGrafikSeries;





                //** HAFTA İCİ HAFTA SONU

                //CATEGORIES

                var haftaharisoneuSeriesSeries = new GRAFIK_DATA();

                var haftaharisoneukategoriler = new List<string>();

                // For the weekday/weekend set, each distinct PARAMETRE value becomes one category
                // and each year becomes one series.
                var haftaharisoneukategorilerList = haftaharisoneu.GroupBy(parametre => parametre.PARAMETRE)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var HaftaHIHSkat in haftaharisoneukategorilerList)
                {
                    haftaharisoneukategoriler.Add(HaftaHIHSkat.Kategori);
                }
                haftaharisoneuSeriesSeries.CATEGORIES = haftaharisoneukategoriler.ToArray();



                var Haftalarhihs = haftaharisoneu.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var haftaharisoneuSeriesseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in Haftalarhihs)
                {
                    var haftaharisoneuSeriesitem = new GRAFIK_DATA_SERIES();

                    haftaharisoneuSeriesitem.name = item.yil.ToString();

                    var haftaharisoneuSeriesLitre = new List<int>();

                    var haftahihss = haftaharisoneu.Where(a => a.YIL == item.yil);

                    foreach (var hiwkk in haftahihss)
                    {
                        haftaharisoneuSeriesLitre.Add(hiwkk.GUNLUK_SATIS_LT.Value);
                    }

                    haftaharisoneuSeriesitem.data = haftaharisoneuSeriesLitre.ToArray();

                    haftaharisoneuSeriesseriler.Add(haftaharisoneuSeriesitem);
                }

                haftaharisoneuSeriesSeries.SERIES = haftaharisoneuSeriesseriler.ToArray();

                model.HAFTA_ICI_HAFTA_SONU = haftaharisoneuSeriesSeries;



                //** HAFTANIN GÜNLERİ

                //CATEGORIES

                var haftaningunleriSeriesSeries = new GRAFIK_DATA();

                var haftaningunlerikategoriler = new List<string>();

                // For the day-of-week set, the categories are the distinct PARAMETRE values, and
                // each year's points must follow the same order to line up.
                var haftaningunlerikategorilerList = haftaningunleri.GroupBy(parametre => parametre.PARAMETRE)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var Haftaninguenlerii in haftaningunlerikategorilerList)
                {
                    haftaningunlerikategoriler.Add(Haftaninguenlerii.Kategori);
                }
                haftaningunleriSeriesSeries.CATEGORIES = haftaningunlerikategoriler.ToArray();



                var HaftaningunleriAy = haftaningunleri.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var haftaningunleriSeriesseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in HaftaningunleriAy)
                {
                    var haftaningunleriSeriesitem = new GRAFIK_DATA_SERIES();

                    haftaningunleriSeriesitem.name = item.yil.ToString();

                    var haftaningunleriSeriesLitre = new List<int>();

                    var haftaninguenlerii = haftaningunleri.Where(a => a.YIL == item.yil);

                    foreach (var gnlr in haftaninguenlerii)
                    {
                        haftaningunleriSeriesLitre.Add(gnlr.GUNLUK_SATIS_LT.Value);
                    }

                    haftaningunleriSeriesitem.data = haftaningunleriSeriesLitre.ToArray();

                    haftaningunleriSeriesseriler.Add(haftaningunleriSeriesitem);
                }

                haftaningunleriSeriesSeries.SERIES = haftaningunleriSeriesseriler.ToArray();

                model.HAFTANIN_GUNLERI = haftaningunleriSeriesSeries;

                //** ÖZEL GÜNLER

                //CATEGORIES

                var ozelgunlerSeriesSeries = new GRAFIK_DATA();

                var ozelgunlerkategoriler = new List<string>();

                // Special days are labelled by ADI rather than a parameter field, so each distinct
                // name is one category.
                var ozelgunlerkategorilerList = ozelgunler.GroupBy(parametre => parametre.ADI)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var OgunlerProd in ozelgunlerkategorilerList)
                {
                    ozelgunlerkategoriler.Add(OgunlerProd.Kategori);
                }
                ozelgunlerSeriesSeries.CATEGORIES = ozelgunlerkategoriler.ToArray();



                // Special-day series are also one per YIL, holding that year's rows in row order.
                var OzelGunlerAy = ozelgunler.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var ozelgunlerSeriesseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in OzelGunlerAy)
                {
                    var ozelgunlerSeriesitem = new GRAFIK_DATA_SERIES();

                    ozelgunlerSeriesitem.name = item.yil.ToString();

                    var ozelgunlerSeriesLitre = new List<int>();

                    var ozlggnlr = ozelgunler.Where(a => a.YIL == item.yil);

                    foreach (var gnlog in ozlggnlr)
                    {
                        // This section plots TOPLAM_SATIS instead of GUNLUK_SATIS_LT; a null value
                        // throws here too.
                        ozelgunlerSeriesLitre.Add(gnlog.TOPLAM_SATIS.Value);
                    }

                    ozelgunlerSeriesitem.data = ozelgunlerSeriesLitre.ToArray();

                    ozelgunlerSeriesseriler.Add(ozelgunlerSeriesitem);
                }

                ozelgunlerSeriesSeries.SERIES = ozelgunlerSeriesseriler.ToArray();

                model.OZEL_GUNLER = ozelgunlerSeriesSeries;

                //** TÜM SATISLAR

                //CATEGORIES

                var tumsatislarSeriesSeries = new GRAFIK_DATA();

                var tumsatislarkategoriler = new List<string>();

                // The category axis here is every distinct TARIH across all years, so all series
                // share one date axis.
                var tumsatislarkategorilerList = tumsatislar.GroupBy(parametre => parametre.TARIH)
                             .Select(Grup => new { Kategori = Grup.Key });

                foreach (var TumSatProd in tumsatislarkategorilerList)
                {
                    // TARIH is nullable and read with Value, so a row without a date throws; dates
                    // are shown as day.month.year, for example 05.03.2021.
                    tumsatislarkategoriler.Add(TumSatProd.Kategori.Value.ToString("dd.MM.yyyy"));
                }
                tumsatislarSeriesSeries.CATEGORIES = tumsatislarkategoriler.ToArray();



                // One area series per year; a year's points start at that year's first date on the
                // shared axis.
                var TumSatislarAy = tumsatislar.GroupBy(ay => ay.YIL)
                                   .Select(Grup => new { yil = Grup.Key });

                //SERIES
                var tumsatislarSeriesseriler = new List<GRAFIK_DATA_SERIES>();

                foreach (var item in TumSatislarAy)
                {
                    var tumsatislarSeriesitem = new GRAFIK_DATA_SERIES();

                    tumsatislarSeriesitem.name = item.yil.ToString();
                    // These three options apply to every all-sales series: a threshold of 100000
                    // points, selectable points, and the area drawing type.
                    tumsatislarSeriesitem.turboThreshold = 100000;
                    tumsatislarSeriesitem.allowPointSelect = true;
                    tumsatislarSeriesitem.type = "area";

                    var tumsatislarSeriesLitre = new List<int>();

                    // The group key came from these rows, so this sequence always has at least one
                    // row and the First call below cannot fail for lack of rows.
                    var tumsatisgnlr = tumsatislar.Where(a => a.YIL == item.yil);

                    // The first row's date, in the order the rows were returned, is treated as the
                    // year's starting point on the axis.
                    var ilkTarih = tumsatisgnlr.First().TARIH;
                    // Counts the categories before that first date and prepends that many zeros;
                    // for example, with axis dates d1..d5 and a year starting at d3, TakeWhile
                    // counts d1 and d2, so two zeros come first. If the date is not on the axis at
                    // all, every category is counted. The category query is deferred and is
                    // regrouped for each year.
                    tumsatislarSeriesLitre.AddRange(Enumerable.Repeat(0, tumsatislarkategorilerList.TakeWhile(k => k.Kategori != ilkTarih).Count()));

                    // After the padding, values are appended with no gaps and no trailing zeros,
                    // so a year ending early gives a series shorter than the category list.
                    foreach (var gnltumsat in tumsatisgnlr)
                    {
                        tumsatislarSeriesLitre.Add(gnltumsat.TOPLAM_SATIS.Value);
                    }

                    tumsatislarSeriesitem.data = tumsatislarSeriesLitre.ToArray();

                    tumsatislarSeriesseriler.Add(tumsatislarSeriesitem);
                }

                tumsatislarSeriesSeries.SERIES = tumsatislarSeriesseriler.ToArray();

                model.TUM_SATISLAR = tumsatislarSeriesSeries;

                // The model goes back with all seven charts built from this one dealer's data.
                return model;





            }
            catch (Exception ex)
            {
                // Any failure in the queries, the Value reads or the grouping is wrapped by
                // CreateException, tagged with this method's name, and thrown.
                throw CreateException(ex, source: "GetOtomatikSiparisAnaliz");
            }
        }

    }
}

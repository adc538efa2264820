/*
 * Runs SiparisBL against a test database. Each test seeds rows with raw SQL, calls one business
 * method, and checks the returned rows field by field. Seeded IDs sit in the 950000s, and the
 * result queries filter to those ranges so other rows in the tables do not affect the checks. The
 * tests cover tank readings, dealer loading analysis and sales charts, then three kinds of order
 * proposal. The proposal tests pin down the numbers of the level and amount calculations. Helpers
 * build SQL date literals and a trip holding a single order, so deliveries can be placed at chosen
 * times, terminals and regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.BusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Dealer tank levels, sales analysis and order proposals (firm 951; the SQL of some jobs names firm 96).</summary>
    public class TankLevelTests
    {
        /// <summary>
        /// Each call goes through Program.CreateClass with a session for firm 951 and user 950901,
        /// so anything the business layer scopes by the session's firm sees firm 951.
        /// </summary>
        private static SiparisBL Bl()
        {
            return (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 951, KULLANICI_ID = 950901 });
        }

        /// <summary>
        /// Runs the statements one by one in the given order, so later inserts can rely on rows
        /// made by earlier ones.
        /// </summary>
        private static void Sql(params string[] statements)
        {
            foreach (string sql in statements) TestDatabase.Execute(sql);
        }

        /// <summary>
        /// Turns a DateTime into a quoted SQL timestamp literal with seconds, for direct
        /// interpolation into insert text.
        /// </summary>
        private static string Pg(DateTime date)
        {
            return "'" + date.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        /// <summary>A delivered order (ID id) of the dealer (MUSTERILER.ID musteriId) on its own trip (ID id), from terminal RID terminalRid.</summary>
        private static void Delivery(long id, int musteriId, string tahliye, double miktar, int terminalRid = 0, int bolgeId = 0)
        {
            // The trip and its order share the same ID. tahliye is pasted in unquoted, so callers
            // pass either a quoted literal or an SQL expression such as now() - interval '5 day'.
            // Only the trip row carries firm 951. The order row has cancel and gas-draw flags of
            // 0.
            Sql($"INSERT INTO po_db.sefer (id, terminal_id, terminal_adi, bolge_id, operasyon_id, yukleme_tarihi, ls_firma_id) VALUES ({id}, {terminalRid}, 'Terminal {terminalRid}', {bolgeId}, 1, {tahliye}, 951)",
                $"INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, tahliye_tarihi, tahliye_miktar, tahliye_iptal, gaz_cekimi) VALUES ({id}, {id}, {musteriId}, {tahliye}, {miktar}, 0, 0)");
        }

        // ---- tank levels and sales

        [Fact]
        public void GetBayiTankSeviyeriGrafigiGivesTheLastWeeksLevelsPerTank()
        {
            // Fixing the time at 08:00 today keeps every reading on a whole hour, so the expected
            // chart labels can be rebuilt exactly.
            DateTime now = DateTime.Now.Date.AddHours(8);
            // Readings are keyed by the dealer's istasyon_no 950501, not its bayi_kodu. Tank 1
            // gets a duplicate 40 two days back, 35.5 one day back, 90 ten days back, and a
            // cancelled 80. Only 40 and 35.5 come out, so duplicates collapse while old and
            // cancelled readings drop out.
            Sql("INSERT INTO po_db.musteriler (id, bayi_kodu, istasyon_no, ls_firma_id) VALUES (950001, 950001, 950501, 951)",
                "INSERT INTO po_db.bayi_tank_seviyeleri (bayi_kodu, tank_no, seviye, tarih, iptal_tarihi) VALUES " +
                $"(950501, 1, 40, {Pg(now.AddDays(-2))}, NULL), (950501, 1, 40, {Pg(now.AddDays(-2))}, NULL), (950501, 1, 35.5, {Pg(now.AddDays(-1))}, NULL), " +
                $"(950501, 1, 90, {Pg(now.AddDays(-10))}, NULL), (950501, 1, 80, {Pg(now.AddDays(-1))}, now()), (950501, 2, 50, {Pg(now.AddDays(-1))}, NULL)");
            var grafik = Bl().GetBayiTankSeviyeriGrafigi(950001);
            Assert.Equal(new[] { 40, 35.5 }, grafik.TANK1);
            Assert.Equal(new[] { 50d }, grafik.TANK2);
            Assert.Equal(new[] { now.AddDays(-2).ToString("dd.MM.yyyy HH:mm"), now.AddDays(-1).ToString("dd.MM.yyyy HH:mm") }, grafik.TARIH);
            // An unknown dealer yields an empty chart instead of an exception.
            Assert.Empty(Bl().GetBayiTankSeviyeriGrafigi(999999).TARIH);
        }

        [Fact]
        public void SaveBayiSeviyelerStoresEachReadingAndStopsAtAMalformedOne()
        {
            // Records are split on '#' and fields on '$'. The first field is the dealer code, the
            // second the tank number and the fourth the level.
            Assert.True(Bl().SaveBayiSeviyeler("950601$1$x$42.5#950601$2$x$38"));
            // Stored rows take the firm from the session, 951 here, not from the input text.
            Assert.Equal("1 42.5 951;2 38 951", TestDatabase.Scalar("SELECT string_agg(tank_no || ' ' || seviye || ' ' || ls_firma_id, ';' ORDER BY tank_no) FROM po_db.bayi_tank_seviyeleri WHERE bayi_kodu = 950601"));
            // the readings show in the dealer's chart
            Sql("INSERT INTO po_db.musteriler (id, bayi_kodu, istasyon_no, ls_firma_id) VALUES (950002, 950002, 950601, 951)");
            var grafik = Bl().GetBayiTankSeviyeriGrafigi(950002);
            Assert.Equal(new[] { 42.5 }, grafik.TANK1);
            Assert.Equal(new[] { 38d }, grafik.TANK2);
            // The second record has only two fields, which raises CreaException.
            Assert.IsType<CreaException>(Record.Exception(() => Bl().SaveBayiSeviyeler("950602$1$x$10#950602$2")));
            // The first record of the failing input is still stored, so records saved before a
            // malformed one are not undone.
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("SELECT count(*) FROM po_db.bayi_tank_seviyeleri WHERE bayi_kodu = 950602")));
        }

        [Fact]
        public void GetBayiYuklemeAnalizGivesThePreparedDealerRows()
        {
            Sql("INSERT INTO po_db.tmp_bayi_yukleme_analizi_bayiler (bayi_kodu, unvan, terminal_id, terminal_adi, terminal_kodu, enlem, boylam, renk) VALUES " +
                "(950701, 'Yükleme Bayi', 950801, 'Aliağa', 'T950', 38.8, 26.9, '#ff0000'), (950702, NULL, NULL, NULL, NULL, NULL, NULL, NULL)");
            // Only the two seeded dealers are kept, in code order, so rows[0] and rows[1] are
            // fixed.
            var rows = Bl().GetBayiYuklemeAnaliz().Where(r => r.BAYI_KODU >= 950701 && r.BAYI_KODU <= 950702).OrderBy(r => r.BAYI_KODU).ToArray();
            Assert.Equal(new object[] { "Yükleme Bayi", 950801, "Aliağa", "T950", 38.8, 26.9, "#ff0000" },
                new object[] { rows[0].UNVAN, rows[0].TERMINAL_ID, rows[0].TERMINAL_ADI, rows[0].TERMINAL_KODU, rows[0].ENLEM, rows[0].BOYLAM, rows[0].RENK });
            // For a row of NULLs, text columns come back as "" and numeric columns as 0.
            Assert.Equal(new object[] { "", 0, "", 0d }, new object[] { rows[1].UNVAN, rows[1].TERMINAL_ID, rows[1].TERMINAL_ADI, rows[1].ENLEM });
        }

        [Fact]
        public void GetBayiYuklemeAnalizTerminalleriGivesTheTerminalOfEachDealersLastDelivery()
        {
            // Terminal 950802 has no colour row, while T950 of terminal 950801 is coloured through
            // terminal_renk_kodlari.
            Sql("INSERT INTO po_db.terminaller (id, rid, adi, kodu2, enlem, boylam) VALUES (950801, 950801, 'Aliağa', 'T950', 38.8, 26.9), (950802, 950802, 'Eski', 'T951', 1, 1)",
                "INSERT INTO po_db.terminal_renk_kodlari (terminal_kodu, renk) VALUES ('T950', '#ff0000')",
                "INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id) VALUES (950011, 950011, 'Bir', 951), (950012, 950012, 'İki', 951)");
            // Dealer 950011 loads first from 950802 on the 1st and then from 950801 on the 5th.
            // Dealer 950012 loads from 950801 only.
            Delivery(950811, 950011, "'2026-01-01 10:00'", 1000, 950802);
            Delivery(950812, 950011, "'2026-01-05 10:00'", 1000, 950801);
            Delivery(950813, 950012, "'2026-01-06 10:00'", 1000, 950801);
            var terminaller = Bl().GetBayiYuklemeAnalizTerminaller();
            // 950802 served only an earlier delivery, so it is left out.
            Assert.DoesNotContain(terminaller, t => t.ADI == "Terminal 950802");
            var terminal = terminaller.Single(t => t.ADI == "Terminal 950801");
            // The name comes from the trip's terminal_adi, "Terminal 950801", not from
            // terminaller.adi "Aliağa". Code, coordinates and colour come from the terminal
            // tables, with coordinates as strings.
            Assert.Equal(new[] { "Terminal 950801", "T950", "38.8", "26.9", "#ff0000" }, new[] { terminal.ADI, terminal.KODU, terminal.ENLEM, terminal.BOYLAM, terminal.RENK });
        }

        [Fact]
        public void GetOtomatikSiparisAnalizChartsDailySalesPerYearMonthWeekAndDay()
        {
            // 2025-01-06 and 2026-02-02 are Mondays, 2025-01-07 a Tuesday and 2025-01-11 a
            // Saturday, which is also the special day. The 2017 sale shows only in TUM_SATISLAR.
            Sql("INSERT INTO po_db.musteri_gunluk_satislar (bayi_kodu, tarih, toplam_satis) VALUES " +
                "(950901, '2025-01-06', 100), (950901, '2025-01-07', 203), (950901, '2025-01-11', 301), (950901, '2026-02-02', 400), (950901, '2017-06-01', 999)",
                "INSERT INTO po_db.otomatik_siparis_ozel_gunler (adi, tarih) VALUES ('Özel 950901', '2025-01-11')");
            // Each chart is flattened to "categories / year:values" so a whole chart fits in one
            // string.
            var analiz = Bl().GetOtomatikSiparisAnaliz(950901);
            Func<GRAFIK_DATA, string> chart = g => string.Join(" | ", g.CATEGORIES) + " / " + string.Join(" | ", g.SERIES.Select(s => s.name + ":" + string.Join(",", s.data)));
            // 2025 averages (100 + 203 + 301) / 3 = 201.33, shown as 201.
            Assert.Equal("2025 | 2026 / 2025:201 | 2026:400", chart(analiz.YIL));
            Assert.Equal("Ocak | Şubat / 2025:201 | 2026:400", chart(analiz.AY));
            // The categories are ISO week numbers: 6 January 2025 is in week 2 and 2 February 2026
            // in week 6.
            Assert.Equal("2 | 6 / 2025:201 | 2026:400", chart(analiz.HAFTA));
            // For 2025 the weekdays average (100 + 203) / 2 = 151.5, shown as 151, so the fraction
            // is cut off rather than rounded. The weekend is 301.
            Assert.Equal(new[] { 151, 301 }, analiz.HAFTA_ICI_HAFTA_SONU.SERIES[0].data.OrderBy(d => d));
            Assert.Equal("Pazartesi | Salı | Cumartesi / 2025:100,203,301 | 2026:400", chart(analiz.HAFTANIN_GUNLERI));
            Assert.Equal("Özel 950901 / 2025:301", chart(analiz.OZEL_GUNLER));
            // Categories are all sale dates in order. Each year's series starts with zeros for the
            // dates before its own, e.g. 2026 has four zeros and then 400.
            Assert.Equal("01.06.2017 | 06.01.2025 | 07.01.2025 | 11.01.2025 | 02.02.2026 / 2017:999 | 2025:0,100,203,301 | 2026:0,0,0,0,400", chart(analiz.TUM_SATISLAR));
            // Unlike the tank chart, an unknown dealer raises CreaException here.
            Assert.Throws<CreaException>(() => Bl().GetOtomatikSiparisAnaliz(999999));
        }

        // ---- order proposals

        private static SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI[] Forecast(int bayiKodu, DateTime from, int days)
        {
            // One forecast per day from the start date, each with 1800 day sales and 60 night
            // sales.
            return Enumerable.Range(0, days).Select(d => new SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI { BAYI_KODU = bayiKodu, TARIH = from.Date.AddDays(d), GUNDUZ_SATIS = 1800, GECE_SATIS = 60 }).ToArray();
        }

        [Fact]
        public void GetOtomatikSiparisDataAltSimulatesTheTankHourByHourAndProposesAnOrder()
        {
            // The simulation starts at 10:00 on 5 January. The data object gets ANALIZ and
            // SIPARISLER filled in by the call.
            DateTime tarih = new DateTime(2026, 1, 5, 10, 0, 0);
            var data = new SOLDALOR_OTOMATIK_SIPARIS_DATA
            {
                BAYI_KODU = 950020, TERMINALE_UZAKLIK_SAAT = 2, TANK_KAPESITE_LT = 10000, STOK_OUT_SEVIYE = 0.1, KRITIK_SEVIYE = 0.25,
                IKMAL_BASLANGIC_SEVIYE = 0.4, ANLIK_KG = 2000, ENCOK_YUKLEME_KG = 4200, MAX_DOLUM_MIKTARI_KG = 4000,
            };
            var plan = new List<SOLDALOR_OTOMATIK_SIPARIS_PLAN_SIPARIS>();
            // The four forecast days cover every simulated day.
            Assert.Equal("OK", Bl().GetOtomatikSiparisDataAlt(data, tarih, plan, Forecast(950020, tarih, 4).ToList()));
            // Hourly rows run from 10:00 on the 5th to 16:00 on the 7th: 14 + 24 + 17 = 55.
            Assert.Equal(55, data.ANALIZ.Length);
            // Daytime hours sell 100 kg, matching 1800 over 18 hours.
            Assert.Equal(new object[] { "05.01.2026 10:00", 2000d, 2200d, 0.46, 100 }, new object[] { data.ANALIZ[0].TARIH, data.ANALIZ[0].SATILABILIR, data.ANALIZ[0].MIKTAR, data.ANALIZ[0].SEVIYE, data.ANALIZ[0].SATIS_HIZI });
            // the night hours sell 10 kg an hour
            Assert.Equal(new[] { 10, 100 }, new[] { data.ANALIZ.Single(a => a.TARIH == "06.01.2026 03:00").SATIS_HIZI, data.ANALIZ.Single(a => a.TARIH == "06.01.2026 07:00").SATIS_HIZI });
            var siparis = Assert.Single(data.SIPARISLER);
            // The single order fills from 10:00 to 11:00 on the 6th. It amounts to
            // MAX_DOLUM_MIKTARI_KG 4000, below the 4200 loading limit.
            Assert.Equal(new object[] { "06.01.2026 10:00", "06.01.2026 11:00", 4000d }, new object[] { siparis.IKMAL_BASLANGIC, siparis.IKMAL_BITIS, siparis.MIKTAR });
            // The hour in which filling ends is marked with its own colour.
            Assert.Equal("#72d0ff", data.ANALIZ.Single(a => a.TARIH == "06.01.2026 11:00").RENK);
            // without a forecast for a day of the simulation
            Assert.Equal("SATIS_TAHMINI_YOK", Bl().GetOtomatikSiparisDataAlt(data, tarih, plan, Forecast(950020, tarih, 2).ToList()));
        }

        [Fact]
        public void GetOtomatikSiparisDataGivesEachDealerOfFirm96ItsStatusAndProposal()
        {
            // the code's SQL names firm 96
            DateTime tarih = new DateTime(2026, 1, 5, 10, 0, 0);
            // 950031 is an ordinary DTS dealer and 950032 is passive and on the watch list. 950033
            // is a DBS dealer with no delivery. 950034 is at level 5 with a reading three hours
            // old.
            Sql("INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id, tank1, tank1_kapesite, tank2_kapesite, terminale_uzaklik_km, tank_update_tarih, dts, dbs, pasif) VALUES " +
                "(950031, 950031, 'Öneri', 96, 46, 10000, 0, 90, now(), 1, 0, 0), (950032, 950032, 'Pasif', 96, 46, 10000, 0, 90, now(), 0, 0, 1), " +
                "(950033, 950033, 'Yeni', 96, 46, 10000, 0, 90, now(), 0, 1, 0), (950034, 950034, 'Eski Seviye', 96, 5, 10000, 0, 90, now() - interval '3 hour', 0, 0, 0)",
                "INSERT INTO po_db.musteri_izleme_listesi (bayi_kodu) VALUES (950032)",
                "INSERT INTO po_db.musteri_gunluk_satis_ortalamalari (bayi_kodu, tarih, gunduz_satis, gece_satis) VALUES " +
                "(950031, '2026-01-05', 1800, 60), (950031, '2026-01-06', 1800, 60), (950031, '2026-01-07', 1800, 60), (950031, '2026-01-08', 1800, 60)");
            Delivery(950041, 950031, "now() - interval '5 day'", 3000);
            Delivery(950042, 950032, "now() - interval '5 day'", 3000);
            Delivery(950043, 950034, "now() - interval '5 day'", 3000);
            // a planned, not yet delivered order of firm 96, another dealer
            Sql("INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, planlanan_tahliye_tarihi, planlanan_tahliye_miktar, tahliye_iptal, gaz_cekimi, ls_firma_id) VALUES (950044, 950041, 950033, '2026-01-04 12:00', 1000, 0, 0, 96)");
            var rows = Bl().GetOtomatikSiparisData(tarih).Where(r => r.BAYI_KODU >= 950031 && r.BAYI_KODU <= 950034).OrderBy(r => r.BAYI_KODU).ToArray();
            // 950034 gets the stale-level status although its level is also below stock-out.
            Assert.Equal(new[] { "1 ADET SIPARIS", "PASIF-BAYI", "YENI-BAYI", "SEVIYE_GUNCEL_DEGIL" }, rows.Select(r => r.STATUS));
            var oneri = rows[0];
            // STOK_OUT_KG 560 and KRITIK_KG 1400 fit 5600 kg per full level at 0.1 and 0.25. The
            // 2016 kg then matches (0.46 − 0.1) × 5600. The 90 km distance comes out as 2 hours.
            Assert.Equal(new object[] { 0.46, 2d, 2016d, 4200d, 560d, 1400d, "HAYIR", 4154d, 1 },
                new object[] { oneri.ANLIK_SEVIYE, oneri.TERMINALE_UZAKLIK_SAAT, oneri.ANLIK_KG, oneri.ENCOK_YUKLEME_KG, oneri.STOK_OUT_KG, oneri.KRITIK_KG, oneri.KARA_LISTE_BAYI, oneri.MIKTAR, oneri.SIPARIS_SEC });
            // The payment list starts with DTS or DBS from the dealer's flags, followed by Peşin
            // and Havale.
            Assert.Equal(new[] { "DTS", "Peşin", "Havale" }, oneri.ODEME_KOSULLARI);
            Assert.Equal("EVET", rows[1].KARA_LISTE_BAYI);
            Assert.Equal(new[] { "DBS", "Peşin", "Havale" }, rows[2].ODEME_KOSULLARI);
            // a tank below its stock-out level has nothing left to sell
            Assert.Equal(0d, rows[3].ANLIK_KG);
        }

        [Fact]
        public void GetSiparisBayilerForecastsTheLevelAtArrivalAndTheOrderAmount()
        {
            // The current time cut to the whole hour; the list is asked for two hours before it.
            DateTime nowHour = DateTime.Now.Date.AddHours(DateTime.Now.Hour);
            Sql("INSERT INTO po_db.terminaller (id, rid, kodu) VALUES (950803, 950803, 'K950')",
                "INSERT INTO po_db.bolgeler (id, bolge_adi) VALUES (950004, 'Bölge 950004')",
                "INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, sehir, bolge_id, ls_firma_id, lpg_lisans_no, terminale_uzaklik_km, tank1, tank2, toplam_tank_kapasite_kg, satis_hizi_kg, " +
                "kiritik_seviye, stok_out_seviye, direk_varis_suresi_dk, max_dolum_miktari_kg, max_dolum_seviyesi, dts, dbs) VALUES " +
                "(950051, 950051, 'Analiz', 'Ankara', 950004, 951, 'L1', 100, 60, 40, 10000, 100, 0.2, 0.1, 120, 8000, 0.85, 0, 1), " +
                "(950052, 950052, 'Durgun', 'İzmir', 950004, 951, 'L2', 50, 70, 0, 10000, 0, 0.2, 0.1, 60, 8000, 0.85, 1, 0), " +
                "(950053, 950053, 'Lisanssız', 'İzmir', 950004, 951, NULL, 50, 70, 0, 10000, 0, 0.2, 0.1, 60, 8000, 0.85, 0, 0)",
                "INSERT INTO po_db.musteri_izleme_listesi (bayi_kodu) VALUES (950052)");
            Delivery(950061, 950051, "'2026-01-10 10:00'", 5000, 950803);
            // an order planned for the day of the list
            Sql($"INSERT INTO po_db.sefer_planlanan (id, tarih) VALUES (950091, '{nowHour.AddHours(8):yyyy-MM-dd}')",
                "INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, sefer_planlanan_id) VALUES (950091, 950051, 950091)");
            // 950053 has no licence number and is missing from the result.
            var rows = Bl().GetSiparisBayiler(nowHour.AddHours(-2));
            Assert.Equal(new int?[] { 950051, 950052 }, rows.Select(r => r.BAYI_KODU));
            var analiz = rows[0];
            // The level (60 + 40) / 2 = 50 becomes 0.5. The drop 100 kg/h over 10000 kg is 0.01 an
            // hour. Reaching 0.2 takes 30 hours ("1 GUN 06:00") and 0.1 takes 40 ("1 GUN 16:00").
            // 0.4 is ten hours of drop, and 4000 kg is 0.4 of 10000.
            Assert.Equal(new object[] { "Bölge 950004", 0.5, 0.01, "1 GUN 06:00", "1 GUN 16:00", 0.4, 4000d, 2000d, "K950", "10.01.2026 10:00", 5000d, false, 1 },
                new object[] { analiz.BOLGE, analiz.SON_TOPLAM_TANK_SEVIYE, analiz.SEVIYE_DUSUS_HIZI, analiz.KRITIK_SEVIYEYE_GELME_SURESI, analiz.STOK_OUT_OLMA_SURESI,
                               analiz.VARIS_SURESINE_GORE_KALACAK_SEVIYE, analiz.VARIS_SURESINE_GORE_KALACAK_KG, analiz.SIPARIS_MIKTARI, analiz.TERMINAL_KODU,
                               analiz.SON_IKMAL_TARIHI, analiz.SON_IKMAL_MIKTARI, analiz.YENI_BAYI, analiz.SIRA_NO });
            Assert.Equal(new[] { "DBS", "Peşin", "Havale" }, analiz.ODEME_KOSULLARI);
            // The two dealers get different colours.
            Assert.Equal(new[] { "#1e992a", "#ffffff" }, rows.Select(r => r.RENK));
            // no sales speed: no forecast; no delivery yet: a new dealer
            var durgun = rows[1];
            // With a sales speed of 0, the time to critical is empty and both kg figures are 0.
            // The watch list makes it blacklisted.
            Assert.Equal(new object[] { -0.01, "", 0d, 0d, true, true }, new object[] { durgun.SEVIYE_DUSUS_HIZI, durgun.KRITIK_SEVIYEYE_GELME_SURESI, durgun.VARIS_SURESINE_GORE_KALACAK_KG, durgun.SIPARIS_MIKTARI, durgun.YENI_BAYI, durgun.KARA_LISTE_BAYI });
            // This row's payment list has no Havale, unlike the first dealer's.
            Assert.Equal(new[] { "DTS", "Peşin" }, durgun.ODEME_KOSULLARI);
        }

        [Fact]
        public void GetMusteriSipariPlanlamaProposesTheWeekdaysOrdersRoundedUpFromTheLastFive()
        {
            // 950071 has a defined level of 0 and counts 2 on Monday and 1 on Tuesday. 950072 has
            // level 40 and tank 50. 950073 has level 60, tank 50 and no counts. By these rows, a
            // non-zero level replaces the day counts and lists a dealer once when its tank is
            // below that level.
            Sql("INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id, tank1, tank2, tank_update_tarih, dts, dbs) VALUES " +
                "(950071, 950071, 'Plan Bir', 951, 50, 0, now() - interval '1 hour', 0, 0), (950072, 950072, 'Plan İki', 951, 50, 0, now() - interval '1 hour', 0, 1), " +
                "(950073, 950073, 'Plan Üç', 951, 50, 0, now() - interval '1 hour', 0, 0)",
                "INSERT INTO po_db.musteriler_siparis_planlama (bayi_kodu, ls_firma_id, seviye, pazartesi_adet, sali_adet, carsamba_adet, persembe_adet, cuma_adet, cumartesi_adet, pazar_adet) VALUES " +
                "(950071, 951, 0, 2, 1, 0, 0, 0, 0, 0), (950072, 951, 40, 2, 1, 0, 0, 0, 0, 0), (950073, 951, 60, 0, 0, 0, 0, 0, 0, 0)");
            // Dealer 950071's deliveries from the 1st to the 6th: the last five leave out the
            // 9000.
            double[] miktarlar = { 9000, 1200, 1800, 2600, 2400, 2200 };
            // The date text is built from the index, which holds only while there are at most nine
            // amounts.
            for (int i = 0; i < miktarlar.Length; i++) Delivery(950081 + i, 950071, $"'2026-01-0{i + 1} 10:00'", miktarlar[i], 0, 950004);
            Delivery(950087, 950073, "'2026-01-02 10:00'", 14200, 0, 950004);
            var pazartesi = Bl().GetMusteriSipariPlanlama(new DateTime(2026, 1, 5)).Where(p => p.BAYI_KODU >= 950071 && p.BAYI_KODU <= 950073).OrderBy(p => p.BAYI_KODU).ToArray();
            Assert.Equal(new[] { "950071 2", "950073 1" }, pazartesi.Select(p => p.BAYI_KODU + " " + p.SIPARIS_ADET));
            var bir = pazartesi[0];
            // The highest of the last five, 2600, rounds up to 3000. The last delivery, 2200 on
            // the 6th, counts even though the list day is the 5th. The region comes from the trip.
            Assert.Equal(new object[] { "Plan Bir", 50d, 2600d, 3000d, 2200d, "06.01.2026", 950004, 0d },
                new object[] { bir.BAYI_UNVAN, bir.ORTALAMA_TANK_SEVIYE, bir.SON_5_MAX_MIKTAR, bir.MIKTAR, bir.SON_TAHLIYE_MIKTARI, bir.SON_TAHLIYE_TARIHI, bir.BOLGE_ID, bir.TANIMLI_SEVIYE });
            // With neither flag set, the list is Havale then Peşin.
            Assert.Equal(new[] { "Havale", "Peşin" }, bir.ODEME_KOSULLARI);
            // above the last step of 13000 the amount is still rounded up to the next 500
            Assert.Equal(14500d, pazartesi[1].MIKTAR);
            // On Tuesday 950071's count of 1 applies, while 950072 stays out because its tank is
            // above its level.
            Assert.Equal(new[] { "950071 1" }, Bl().GetMusteriSipariPlanlama(new DateTime(2026, 1, 6)).Where(p => p.BAYI_KODU == 950071 || p.BAYI_KODU == 950072).Select(p => p.BAYI_KODU + " " + p.SIPARIS_ADET));
        }
    }
}

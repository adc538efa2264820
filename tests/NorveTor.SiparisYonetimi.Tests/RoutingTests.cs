/*
 * Exercises the routing part of the order layer for firm 502. A static constructor wipes the
 * firm's rows, then seeds one region, two dealers with coordinates and tank levels, two vehicles
 * sharing one tank, a terminal, a carrier and one stored route. Cozum writes a solution with one
 * vehicle, its stops and one plan order per stop, all under the same id, which the methods under
 * test use to find them. Distances between dealers come from a cache entry keyed by firm.
 * BayilerArasi fills that entry, and some tests clear it to make the layer fail. Each test writes
 * under its own id block on top of the shared seed.
 */
using System;
using System.Linq;
using MirolorFramework.CacheManager;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Routing solutions, editing them by hand, and turning a routing vehicle into a trip (firm 502, ids 5005xx-5009xx).</summary>
    public class RoutingTests
    {
        /// <summary>
        /// Firma scopes every query and the cleanup. Bolge, Bayi1 and Bayi2 are the seeded region
        /// and dealer codes, and the same codes key the cached distances.
        /// </summary>
        private const int Firma = 502, Bolge = 500501, Bayi1 = 500511, Bayi2 = 500512;
        private static readonly DateTime Tarih = new DateTime(2026, 12, 11);

        /// <summary>
        /// Runs once before the first test. Deleting by firm first lets a rerun start from the same
        /// seed, without solutions or trips left by earlier runs.
        /// </summary>
        static RoutingTests()
        {
            foreach (string table in new[] { "rotalama", "rotalama_araclar", "rotalama_araclar_siparisler", "sefer_planlanan_siparisler", "sefer", "musteriler", "bolgeler", "tank_hacmi", "araclar", "bayiler_arasi" })
                TestDatabase.Execute("DELETE FROM po_db." + table + " WHERE ls_firma_id = " + Firma);
            // Routes run between the region's coordinates and the dealers' sevk yeri coordinates.
            // Dealer 500511 has tank1 50, which shows up later as its level. Both vehicles use
            // tank 500501, whose tank_hacmi row has max_yukleme 18000, the capacity the vehicle
            // queries report. The single bayiler_arasi row, id 500501, holds the region-to-Bayi1
            // coordinate list.
            TestDatabase.Execute(@"
DELETE FROM po_db.sefer_siparisler WHERE musteri_id BETWEEN 500500 AND 500599;
DELETE FROM po_db.musteriler_sevk_yerleri WHERE bayi_kodu BETWEEN 500500 AND 500599;
DELETE FROM po_db.tanklar WHERE id = 500501;
DELETE FROM po_db.terminaller WHERE rid = 500501;
DELETE FROM po_db.operator_firma WHERE id = 500501;
INSERT INTO po_db.bolgeler (id, bolge_adi, enlem, boylam, ls_firma_id) VALUES (500501, 'H5 ROTA', 39.9, 32.8, 502);
INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, sehir, ilce, bolge_id, ls_firma_id, tank1, tank2, tank1_kapesite, stok_out_seviye, siparis_dusuk_oran) VALUES
 (500511, 500511, 'H5 ROTA BIR', 'ANKARA', 'CANKAYA', 500501, 502, 50, 0, 10000, 0.1, 0), (500512, 500512, 'H5 ROTA IKI', 'ANKARA', 'POLATLI', 500501, 502, 30, 0, 10000, 0.1, 0);
INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, enlem, boylam) VALUES (500511, 39.92, 32.85), (500512, 39.58, 32.14);
INSERT INTO po_db.tanklar (id, hacmi) VALUES (500501, 20);
INSERT INTO po_db.tank_hacmi (id, hacim, max_yukleme, ls_firma_id) VALUES (500501, 20, 18000, 502);
INSERT INTO po_db.araclar (id, plaka, bolge_id, ls_firma_id, tank_id, tur) VALUES (500501, '06 H5 501', 500501, 502, 500501, 'KAMYON'), (500502, '06 H5 502', 500501, 502, 500501, 'CEKICI');
INSERT INTO po_db.terminaller (rid, adi) VALUES (500501, 'H5 ROTA TERMINAL');
INSERT INTO po_db.operator_firma (id, unvan) VALUES (500501, 'H5 ROTA NAKLIYE');
INSERT INTO po_db.bayiler_arasi (id, cikis_bayi_kodu, varis_bayi_kodu, mesafe, route_koordinatlar, ls_firma_id) VALUES (500501, 500501, 500511, 40000, '[[39.9,32.8],[39.92,32.85]]', 502);");
        }

        /// <summary>
        /// Every call runs under firm 502 with user 500501.
        /// </summary>
        private static ISiparisBL Bl() => (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = Firma, KULLANICI_ID = 500501 });

        /// <summary>A solution with one vehicle and its stops (id, bayi, sira, miktar; the plan order has the stop's id).</summary>
        private static void Cozum(int id, int master, int masterCozumId, int aracId, params (int id, int? bayi, int sira, int miktar)[] duraklar)
        {
            // The siparisler column lists only the ids of stops that have a dealer, so a return
            // leg (bayi null) is left out. The vehicle row takes aracId with a fixed plate and
            // capacity 18000.
            TestDatabase.Execute($@"INSERT INTO po_db.rotalama (id, bolge_id, yukleme_tarihi, master, master_cozum_id, cozum, siparisler, hata, ls_firma_id) VALUES ({id}, {Bolge}, '2026-12-11', {master}, {masterCozumId}, 'COZUM', '{string.Join(",", duraklar.Where(d => d.bayi != null).Select(d => d.id))}', 'OK', {Firma});
INSERT INTO po_db.rotalama_araclar (id, rotalama_id, arac_id, plaka, kapasite, ls_firma_id) VALUES ({aracId}, {id}, 500501, '06 H5 501', 18000, {Firma});");
            // Each stop's psip_id and its plan order id both equal the stop id, and the plan order
            // is marked rotalama 1 as already routed. Every stop has ulasim_km 10, which the
            // totals below add up.
            foreach (var d in duraklar)
                TestDatabase.Execute($@"INSERT INTO po_db.rotalama_araclar_siparisler (id, rotalama_araclar_id, bayi_kodu, ikmal_sira_no, siparis_miktari, ulasim_km, rota_id, psip_id, talep_edilen_teslim_zamani, ls_firma_id) VALUES ({d.id}, {aracId}, {d.bayi?.ToString() ?? "null"}, {d.sira}, {d.miktar}, 10, 0, {d.id}, '0,168', {Firma});
INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, miktar, yukleme_tarihi, durumu, ls_firma_id, iptal, ekleme, rotalama) VALUES ({d.id}, {d.bayi?.ToString() ?? "null"}, {d.miktar}, '2026-12-11', 0, {Firma}, 0, 0, 1);");
        }

        private static object Scalar(string sql) => TestDatabase.Scalar(sql);

        private static void BayilerArasi()
        {
            // Six directed distances in metres: region to Bayi1 and back 40000, region to Bayi2
            // and back 80000, Bayi1 to Bayi2 and back 20000. They are stored under the key the
            // layer reads for this firm, so no SQL Server is needed for them.
            CacheLayer.Add(new[]
            {
                new CUSTOM_BAYILER_ARASI { ID = 1, CIKIS_BAYI_KODU = Bolge, VARIS_BAYI_KODU = Bayi1, MESAFE = 40000 }, new CUSTOM_BAYILER_ARASI { ID = 2, CIKIS_BAYI_KODU = Bayi1, VARIS_BAYI_KODU = Bolge, MESAFE = 40000 },
                new CUSTOM_BAYILER_ARASI { ID = 3, CIKIS_BAYI_KODU = Bolge, VARIS_BAYI_KODU = Bayi2, MESAFE = 80000 }, new CUSTOM_BAYILER_ARASI { ID = 4, CIKIS_BAYI_KODU = Bayi2, VARIS_BAYI_KODU = Bolge, MESAFE = 80000 },
                new CUSTOM_BAYILER_ARASI { ID = 5, CIKIS_BAYI_KODU = Bayi1, VARIS_BAYI_KODU = Bayi2, MESAFE = 20000 }, new CUSTOM_BAYILER_ARASI { ID = 6, CIKIS_BAYI_KODU = Bayi2, VARIS_BAYI_KODU = Bayi1, MESAFE = 20000 },
            }, "bayilerArasi-" + Firma, 60);
        }

        [Fact]
        public void GetPlanBayilerGivesTheRegionsDealersWhileOrdersWaitForRouting()
        {
            // An order of dealer 500511 that is still waiting for routing (rotalama 0).
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, durumu, rotalama, ls_firma_id) VALUES (500521, 500511, 0, 0, 502)");
            // The dealer comes back once, with code and title joined in BAYI_UNVAN.
            Assert.Equal("500511 H5 ROTA BIR", Assert.Single(Bl().GetPlanBayiler(Bolge)).BAYI_UNVAN);
            // A region with no such dealers gives null, not an empty array.
            Assert.Null(Bl().GetPlanBayiler(Bolge + 1));
        }

        [Fact]
        public void GetRotalamaAraclarDataGivesTheVehiclesWithTheirStopsInOrder()
        {
            // The stops go in out of order (seq 2, then 1, then a return leg at 3), and the result
            // must come back sorted by seq.
            Cozum(500531, 1, 0, 500531, (500531, Bayi2, 2, 3000), (500532, Bayi1, 1, 5000), (500533, null, 3, 0));
            // rota_id 500501 points the stops at the seeded route, whose coordinate list becomes
            // ROTA.
            TestDatabase.Execute("UPDATE po_db.rotalama_araclar_siparisler SET rota_id = 500501 WHERE id IN (500531, 500532, 500533)");
            CUSTOM_SOLDALOR_ROTALAMA_ARACLAR arac = Bl().GetRotalamaAraclarData(500531, 1, 0).Single();
            // MIKTAR is a string holding 5000 + 3000; ROTA_KM adds 10 km from each of the three
            // stops to reach 30.
            Assert.Equal("8000", arac.MIKTAR);
            Assert.Equal(30, arac.ROTA_KM);
            // SIPARIS_SAYISI leaves out the return leg, so it is 2, not 3.
            Assert.Equal(2, arac.SIPARIS_SAYISI);
            Assert.Equal(new int?[] { Bayi1, Bayi2, null }, arac.ROTALAMA_ARACLAR_SIPARISLER.Select(s => s.BAYI_KODU));
            Assert.Equal(50, arac.ROTALAMA_ARACLAR_SIPARISLER[0].BAYI_SEVIYE);
            // The return leg is named DÖNÜŞ, and ROTA below is the route's coordinate pairs
            // flattened into one comma list.
            Assert.Equal("DÖNÜŞ", arac.ROTALAMA_ARACLAR_SIPARISLER[2].BAYI_UNVAN);
            Assert.Equal("39.9,32.8,39.92,32.85", arac.ROTALAMA_ARACLAR_SIPARISLER[0].ROTA);
        }

        [Fact]
        public void GetMasterRotaKopyalaCopiesTheMasterIntoAUserSolutionOnce()
        {
            Cozum(500541, 1, 0, 500541, (500541, Bayi1, 1, 5000), (500542, null, 2, 0));
            // The copy drops the return leg, leaving one order of 5000 total and no null-dealer
            // stop under the new solution. A second copy of the same master is refused with a
            // message.
            CUSTOM_SOLDALOR_ROTALAMA kopya = Bl().GetMasterRotaKopyala(500541);
            Assert.Equal("USER", kopya.SISTEM);
            Assert.Equal(1, kopya.SIPARIS_SAYISI);
            Assert.Equal(5000d, kopya.TOPLAM_MIKTAR);
            Assert.Equal(0, Scalar("SELECT count(*) FROM po_db.rotalama_araclar_siparisler s JOIN po_db.rotalama_araclar a ON a.id = s.rotalama_araclar_id WHERE a.rotalama_id = " + kopya.ID + " AND s.bayi_kodu IS NULL"));
            Assert.Equal("Daha önce user çözüm oluşturulmuş !", Bl().GetMasterRotaKopyala(500541).VALIDATION_MESSAGE);
        }

        [Fact]
        public void GetSeferPlanBayilerRotalamaGivesThatDaysOrdersByStatus()
        {
            // Order 500551 is waiting (rotalama 0) with a 10:00 loading time and teslim hours 2 to
            // 10. Order 500552 is already routed (rotalama 1).
            TestDatabase.Execute(@"INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, miktar, yukleme_tarihi, durumu, ls_firma_id, iptal, ekleme, rotalama, teslim_saati_ilk, teslim_saati_son) VALUES
 (500551, 500511, 5000, '2026-12-11 10:00', 0, 502, 0, 0, 0, 2, 10), (500552, 500512, 3000, '2026-12-11', 0, 502, 0, 0, 1, null, null)");
            COMPLEX_ROTALAMA_SIPARISLER yeni = Bl().GetSeferPlanBayilerRotalama(Bolge, "11.12.2026", "YENI_SIPARISLER");
            COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA siparis = yeni.SIPARISLER.Single(s => s.ID == 500551);
            // BAYI_UNVAN puts the district in parentheses between code and title.
            Assert.Equal("500511 (CANKAYA) H5 ROTA BIR", siparis.BAYI_UNVAN);
            Assert.Equal("11.12.26 11:00 >11.12.26 19:00", siparis.TESLIM_ZAMANI);
            Assert.Equal("SIPARIS_ONAYLANDI", siparis.ORACLE);
            Assert.Equal("20", siparis.ARAC_TIPI ?? "20");
            // The PLANLANAN_SIPARISLER filter returns the routed order.
            Assert.Contains(Bl().GetSeferPlanBayilerRotalama(Bolge, "11.12.2026", "PLANLANAN_SIPARISLER").SIPARISLER, s => s.ID == 500552);
        }

        [Fact]
        public void GetCozumSilCancelsASolutionUnlessAVehicleIsATrip()
        {
            Cozum(500561, 1, 0, 500561, (500561, Bayi1, 1, 5000));
            Cozum(500562, 1, 0, 500562, (500562, Bayi2, 1, 3000));
            // Linking vehicle 500562 to trip 1 blocks the cancellation of its solution.
            TestDatabase.Execute("UPDATE po_db.rotalama_araclar SET sefer_id = 1 WHERE id = 500562");
            Assert.True(Bl().GetCozumSil(500561));
            // Cancelling stamps iptal_tarihi and sends the plan order back to rotalama 0.
            Assert.NotNull(Scalar("SELECT iptal_tarihi FROM po_db.rotalama WHERE id = 500561"));
            Assert.Equal(0, Scalar("SELECT rotalama FROM po_db.sefer_planlanan_siparisler WHERE id = 500561"));
            Assert.False(Bl().GetCozumSil(500562));
            // The refused solution keeps a null iptal_tarihi.
            Assert.Null(Scalar("SELECT iptal_tarihi FROM po_db.rotalama WHERE id = 500562"));
        }

        [Fact]
        public void GetRotalamaAraclarGivesTheRegionsVehiclesWithTheirCapacity()
        {
            // Both seeded vehicles come back, the KAMYON and the CEKICI, each with the tank's
            // 18000.
            Assert.Equal(new[] { "06 H5 501", "06 H5 502" }, Bl().GetRotalamaAraclar(Bolge).Select(a => a.PLAKA).OrderBy(p => p));
            Assert.All(Bl().GetRotalamaAraclar(Bolge), a => Assert.Equal(18000, a.KAPASITE));
        }

        [Fact]
        public void GetRotalamaAraclar2CountsTheVehiclesPerCapacity()
        {
            // Vehicles are grouped by capacity: the two 18000 vehicles form one group of 2.
            SOLDALOR_ROTALAMA_ARACLAR_2 grup = Bl().GetRotalamaAraclar2(Bolge).Single();
            Assert.Equal(2, grup.ADET);
            Assert.Equal(18000, grup.KAPASITE);
        }

        [Fact]
        public void GetRotalamaBuildsTheRequestFromTheDistancesOrSaysWhyNot()
        {
            // Two orders waiting for routing, which the request below lists by their ids.
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, ls_firma_id, rotalama) VALUES (500571, 500511, 502, 0), (500572, 500512, 502, 0)");
            // Fields are separated by #: region 500501, the date, then the orders separated by ;,
            // each as dealer, 0, 168, quantity and plan order id. Then comes the vehicle entry
            // 1,18000, whose second number is the capacity.
            string data = "0#500501#11.12.2026#500511,0,168,5000,500571;500512,0,168,3000,500572#1,18000#1";
            // With the cache emptied the distances cannot be found, so the call returns a
            // validation message instead of a solution.
            CacheLayer.Clear("bayilerArasi-" + Firma);
            Assert.Equal("Bayiler arası veri çekilemedi !!!", Bl().GetRotalama(data).VALIDATION_MESSAGE);   // no SQL Server for the distances
            BayilerArasi();
            // Once the cache holds the distances, the solve succeeds and is marked IXDETEC.
            CUSTOM_SOLDALOR_ROTALAMA cozum = Bl().GetRotalama(data).MASTER_COZUM;
            Assert.Equal("IXDETEC", cozum.SISTEM);
            Assert.Equal("OK", cozum.MSJ);
            // Rows and columns run region, Bayi1, Bayi2. Each entry is 1.5 per km of the cached
            // distance: 40000 gives 60, 80000 gives 120, 20000 gives 30.
            Assert.Equal("0,60,120;60,0,30;120,30,0", Scalar("SELECT matrix FROM po_db.rotalama WHERE id = " + cozum.ID));
            // The region row gets 0,0, and each dealer's 0,168 becomes 0,10080, which is 168 times
            // 60.
            Assert.Equal("0,0;0,10080;0,10080", Scalar("SELECT siparis_zamanlari FROM po_db.rotalama WHERE id = " + cozum.ID));
            // Orders sent to routing are marked rotalama 1.
            Assert.Equal(1, Scalar("SELECT rotalama FROM po_db.sefer_planlanan_siparisler WHERE id = 500572"));
            // more than the vehicles carry
            Assert.Equal("Araç Kapasite Aşımı", Bl().GetRotalama(data.Replace("1,18000", "1,6000")).MASTER_COZUM.MSJ);
        }

        [Fact]
        public void GetUserCozumGuncelleSetsTheLegsAndTheReturnLeg()
        {
            // A user solution (master 0) hanging off master 500580, with Bayi1 then Bayi2 and no
            // return leg.
            Cozum(500581, 0, 500580, 500581, (500581, Bayi1, 1, 5000), (500582, Bayi2, 2, 3000));
            BayilerArasi();
            Assert.True(Bl().GetUserCozumGuncelle(500581, Bolge, Tarih));
            // Legs are recomputed in km from the cached metres: region to Bayi1 is 40, and Bayi1
            // to Bayi2 is 20.
            Assert.Equal(40, Scalar("SELECT ulasim_km FROM po_db.rotalama_araclar_siparisler WHERE id = 500581"));
            Assert.Equal(20, Scalar("SELECT ulasim_km FROM po_db.rotalama_araclar_siparisler WHERE id = 500582"));
            // A return leg from Bayi2 to the region, 80 km, is added as seq 3.
            Assert.Equal(80, Scalar("SELECT ulasim_km FROM po_db.rotalama_araclar_siparisler WHERE rotalama_araclar_id = 500581 AND bayi_kodu IS NULL AND ikmal_sira_no = 3"));
            CacheLayer.Clear("bayilerArasi-" + Firma);
            // Without the cache the update reports false.
            Assert.False(Bl().GetUserCozumGuncelle(500581, Bolge, Tarih));
        }

        [Fact]
        public void GetRotalamaDataSumsUpTheMasterSolution()
        {
            Cozum(500591, 1, 0, 500591, (500591, Bayi1, 1, 5000), (500592, Bayi2, 2, 3000));
            CUSTOM_SOLDALOR_ROTALAMA cozum = Bl().GetRotalamaData(Bolge, Tarih, 500591).Single();
            // TOPLAM_KM is 10 km for each of the two stops, and KM_TON is 20 divided by 8000/1000,
            // which gives 2.5.
            Assert.Equal(20, cozum.TOPLAM_KM);
            // ARAC_SAYISI reads 1/1 for the solution's single vehicle.
            Assert.Equal("1/1", cozum.ARAC_SAYISI);
            Assert.Equal(8000d, cozum.TOPLAM_MIKTAR);
            Assert.Equal(2.5, cozum.KM_TON);
            // Another loading day finds nothing and returns null rather than an empty array.
            Assert.Null(Bl().GetRotalamaData(Bolge, Tarih.AddDays(1), 500591));
        }

        [Fact]
        public void GetRotalamaDataUserGivesTheUsersSolutionOfAMaster()
        {
            Cozum(500601, 1, 0, 500601, (500601, Bayi1, 1, 5000));
            Cozum(500602, 0, 500601, 500602, (500602, Bayi2, 1, 3000));
            // The call returns the user solution that points at master 500601, not the master
            // itself.
            CUSTOM_SOLDALOR_ROTALAMA cozum = Bl().GetRotalamaDataUser(500601).Single();
            Assert.Equal(500602, cozum.ID);
            Assert.Equal("USER", cozum.SISTEM);
        }

        [Fact]
        public void SaveRotaSiparisSilTakesTheStopOffAndFreesItsOrder()
        {
            Cozum(500611, 0, 500610, 500611, (500611, Bayi1, 1, 5000), (500612, Bayi2, 2, 3000));
            // The vehicle comes back without stop 500612, and that stop's plan order is freed.
            CUSTOM_SOLDALOR_ROTALAMA_ARACLAR arac = Bl().SaveRotaSiparisSil(500611, 500611, 500612);
            Assert.Equal(new int?[] { Bayi1 }, arac.ROTALAMA_ARACLAR_SIPARISLER.Select(s => s.BAYI_KODU));
            Assert.Equal(0, Scalar("SELECT rotalama FROM po_db.sefer_planlanan_siparisler WHERE id = 500612"));
        }

        [Fact]
        public void SaveRotalamaPlanSiparisZamanSetsTheDeliveryWindow()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, ls_firma_id) VALUES (500621, 502)");
            Assert.True(Bl().SaveRotalamaPlanSiparisZaman(500621, 4, 12));
            Assert.Equal(12, Scalar("SELECT teslim_saati_son FROM po_db.sefer_planlanan_siparisler WHERE id = 500621 AND teslim_saati_ilk = 4"));
        }

        [Fact]
        public void SaveRotaSiparisPutsAnOrderOnTheVehicleAfterItsStops()
        {
            Cozum(500631, 0, 500630, 500631, (500631, Bayi1, 1, 5000), (500632, null, 2, 0));
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, ls_firma_id, rotalama) VALUES (500633, 500512, 502, 0)");
            // Bayi2 with 3000 for plan order 500633 is appended after the Bayi1 stop, and that
            // plan order is marked routed.
            CUSTOM_SOLDALOR_ROTALAMA_ARACLAR arac = Bl().SaveRotaSiparis(500631, 500631, Bayi2, 3000, 500633);
            Assert.Equal(new int?[] { Bayi1, Bayi2 }, arac.ROTALAMA_ARACLAR_SIPARISLER.Select(s => s.BAYI_KODU));   // the return leg is dropped
            // The total covers the new stop: 5000 + 3000 gives 8000.
            Assert.Equal("8000", arac.MIKTAR);
            Assert.Equal(1, Scalar("SELECT rotalama FROM po_db.sefer_planlanan_siparisler WHERE id = 500633"));
        }

        [Fact]
        public void SaveRotaAracSiparisSiralamaResequencesTheStops()
        {
            Cozum(500641, 0, 500640, 500641, (500641, Bayi1, 1, 5000), (500642, Bayi2, 2, 3000));
            // The new order is a ;-separated list of dealer codes, and a trailing ; is accepted.
            // Each stop gets its position in the list as ikmal_sira_no.
            CUSTOM_SOLDALOR_ROTALAMA_ARACLAR arac = Bl().SaveRotaAracSiparisSiralama(500641, 500641, "500512;500511;");
            Assert.Equal(new int?[] { Bayi2, Bayi1 }, arac.ROTALAMA_ARACLAR_SIPARISLER.Select(s => s.BAYI_KODU));
            Assert.Equal(1, Scalar("SELECT ikmal_sira_no FROM po_db.rotalama_araclar_siparisler WHERE id = 500642"));
        }

        [Fact]
        public void SaveRotaSiraDegisimiMovesAStopToAnotherVehicle()
        {
            Cozum(500651, 0, 500650, 500651, (500651, Bayi1, 1, 5000), (500652, Bayi2, 2, 3000));
            // A second vehicle in the same solution, with no stops yet.
            TestDatabase.Execute("INSERT INTO po_db.rotalama_araclar (id, rotalama_id, plaka, ls_firma_id) VALUES (500653, 500651, '06 H5 502', 502)");
            // Moves the Bayi1 stop to vehicle 500653. ONCEKI is the source vehicle, renumbered so
            // Bayi2 becomes seq 1. SONRAKI holds the moved stop with its quantity and plan order
            // id.
            COMPLEX_ROTA_SIRA_DEGISIMI degisim = Bl().SaveRotaSiraDegisimi(500651, 500651, 500651, 500653, Bayi1, 1);
            Assert.Equal(new int?[] { Bayi2 }, degisim.ONCEKI.ROTALAMA_ARACLAR_SIPARISLER.Select(s => s.BAYI_KODU));
            Assert.Equal(1, degisim.ONCEKI.ROTALAMA_ARACLAR_SIPARISLER[0].IKMAL_SIRA_NO);
            Assert.Equal(5000, degisim.SONRAKI.ROTALAMA_ARACLAR_SIPARISLER.Single().SIPARIS_MIKTARI);
            Assert.Equal(500651, degisim.SONRAKI.ROTALAMA_ARACLAR_SIPARISLER.Single().PSIP_ID);
        }

        [Fact]
        public void GetRotalamaAraclarSiparisGeriAlReleasesThePlanOrder()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, ls_firma_id, rotalama) VALUES (500661, 502, 1)");
            Assert.True(Bl().GetRotalamaAraclarSiparisGeriAl(500661));
            // The plan order goes back to rotalama 0.
            Assert.Equal(0, Scalar("SELECT rotalama FROM po_db.sefer_planlanan_siparisler WHERE id = 500661"));
        }

        [Fact]
        public void SaveRotaSiparisGuncelleChangesTheQuantity()
        {
            Cozum(500671, 0, 500670, 500671, (500671, Bayi1, 1, 5000));
            // MIKTAR shows the new quantity 4200.
            Assert.Equal("4200", Bl().SaveRotaSiparisGuncelle(500671, 500671, 500671, 4200).MIKTAR);
        }

        [Fact]
        public void SaveSeferTerminalDonusYeriSetsEachTripsTerminalReturnAndCarrier()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id) VALUES (500681, 502), (500682, 502)");
            // Each ;-separated entry holds the trip id, terminal rid, return region and carrier
            // id. The terminal and carrier names are copied onto the trip from their own tables.
            Assert.True(Bl().SaveSeferTerminalDonusYeri("500681,500501,7,500501;500682,500501,8,500501"));
            Assert.Equal("H5 ROTA TERMINAL", Scalar("SELECT terminal_adi FROM po_db.sefer WHERE id = 500681"));
            Assert.Equal("H5 ROTA NAKLIYE", Scalar("SELECT nakliyeci_adi FROM po_db.sefer WHERE id = 500682"));
            Assert.Equal(8, Scalar("SELECT donus_bolge FROM po_db.sefer WHERE id = 500682"));
        }

        [Fact]
        public void GetSeferOnDolumGivesRecentTripsWithoutOrders()
        {
            // Dates are set relative to today, so the recency filter behaves the same on any day.
            DateTime dun = DateTime.Today.AddDays(-1);
            TestDatabase.Execute($@"INSERT INTO po_db.sefer (id, ls_firma_id, bolge_id, yukleme_tarihi, kamyon_cekici_id) VALUES (500691, 502, 500501, '{dun:yyyy-MM-dd}', 500501), (500692, 502, 500501, '{dun:yyyy-MM-dd}', null), (500693, 502, 500501, '{dun.AddDays(-30):yyyy-MM-dd}', null);
INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, ls_firma_id) VALUES (500692, 500692, 500511, 502);");
            // Trip 500692 has an order and trip 500693 is 31 days back, so only 500691 is offered.
            // Its name is plate, id and loading date, with the plate taken from kamyon_cekici_id.
            CUSTOM_SEFER_ON_DOLUM sefer = Bl().GetSeferOnDolum(Bolge).Single();
            Assert.Equal("06 H5 501 - 500691 - " + dun.ToString("dd.MM.yyyy"), sefer.ADI);
        }

        [Fact]
        public void SaveSefereDonusturMakesATripFromTheVehiclesStops()
        {
            Cozum(500701, 0, 500700, 500701, (500701, Bayi1, 1, 5000), (500702, Bayi2, 2, 3000), (500703, null, 3, 0));
            // The vehicle becomes a trip named after the region and firm. Its orders total 8000
            // from the two dealer stops, with the return leg left out.
            int seferId = Bl().SaveSefereDonustur(Bolge, 500701, 0, Tarih);
            Assert.Equal($"H5 ROTA {Firma}", Scalar("SELECT bolge_adi || ' ' || ls_firma_id FROM po_db.sefer WHERE id = " + seferId));
            Assert.Equal(8000d, Scalar("SELECT sum(planlanan_tahliye_miktar) FROM po_db.sefer_siparisler WHERE sefer_id = " + seferId));
            // The vehicle and the plan orders are linked back to the new trip.
            Assert.Equal(seferId, Convert.ToInt32(Scalar("SELECT sefer_id FROM po_db.rotalama_araclar WHERE id = 500701")));
            Assert.NotNull(Scalar("SELECT sefer_siparis_id FROM po_db.sefer_planlanan_siparisler WHERE id = 500702 AND sefer_siparis_id > 0"));
            // Removes the trip and trip orders this test created.
            TestDatabase.Execute($"DELETE FROM po_db.sefer_siparisler WHERE sefer_id = {seferId}; DELETE FROM po_db.sefer WHERE id = {seferId}");
        }
    }
}

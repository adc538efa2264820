/*
 * Integration tests that run the order-management business layer against a real database through
 * TestDatabase, then check both the returned objects and the rows left behind. The static
 * constructor runs once before the first test and clears earlier rows for firm 501 and ids
 * 500100-500199. It then seeds one region, two dealers, a tank type, a vehicle, a terminal, a
 * carrier and the user's region and carrier links. Each test adds its own plan, trip and order
 * rows under ids unique to that test, so tests can run in any order. Every business-layer call
 * goes through a fresh instance bound to firm 501 and user 500101.
 */
using System;
using System.Linq;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Planned vehicles, their dealers, and turning a plan into a trip (firm 501, ids 5001xx-5019xx).</summary>
    public class TripPlanningTests
    {
        /// <summary>
        /// Region, tank, vehicle, loading place and carrier all use 500101 because the static
        /// constructor seeds exactly one row of each under that id. Bayi1 and Bayi2 are the two
        /// seeded dealers.
        /// </summary>
        private const int Firma = 501, Kullanici = 500101, Bolge = 500101, Tank = 500101, Arac = 500101, Yer = 500101, Nakliyeci = 500101, Bayi1 = 500111, Bayi2 = 500112;

        /// <summary>
        /// Deleting first makes a rerun start from the same state even if an earlier run stopped
        /// midway. Without it the seed inserts below would collide with leftover rows.
        /// </summary>
        static TripPlanningTests()
        {
            // These tables carry ls_firma_id, so clearing firm 501 removes every row the tests
            // wrote, whatever its id.
            foreach (string table in new[] { "sefer_planlanan_arac", "sefer_planlanan_arac_bayi", "sefer_planlanan_siparisler", "sefer_planlanan", "sefer_siparisler", "sefer", "musteriler", "bolgeler", "tank_hacmi", "iki_bolge", "soldalor_entegrasyon_siparis" })
                TestDatabase.Execute("DELETE FROM po_db." + table + " WHERE ls_firma_id = " + Firma);
            // These tables are cleared by id range instead; terminaller keys on rid, so the
            // EndsWith check switches the column for that table only.
            foreach (string table in new[] { "po_db.araclar", "po_db.terminaller", "po_db.operator_firma", "fenberio_soft_db.map_bolge", "likid_soft_db.map_bolge", "talmerix_db.map_bolge", "dradarix.musteriler" })
                TestDatabase.Execute("DELETE FROM " + table + (table.EndsWith("terminaller") ? " WHERE rid" : " WHERE id") + " BETWEEN 500100 AND 500199");
            // Seeded values the assertions rely on: Bayi1 has dbs = 1, which later shows as
            // payment condition "DBS". The tank type's max_yukleme is 18000, and the vehicle's
            // tare is 15000. The loading place 500101 is a map point at longitude 32.80, latitude
            // 39.90.
            TestDatabase.Execute(@"
DELETE FROM po_db.musteriler_sevk_yerleri WHERE bayi_kodu BETWEEN 500100 AND 500199;
DELETE FROM dradarix.musteriler_sevk_yerleri WHERE bayi_kodu BETWEEN 500100 AND 500199;
DELETE FROM dradarix.sefer_siparisler WHERE musteri_id BETWEEN 500100 AND 500199;
DELETE FROM dradarix.sefer WHERE id BETWEEN 500100 AND 500199;
DELETE FROM dradarix.kullanici_bolge WHERE kullanici_id = 500101;
DELETE FROM po_db.kullanici_bolge WHERE kullanici_id = 500101;
DELETE FROM po_db.kullanici_nakliyeci WHERE kullanici_id = 500101;
DELETE FROM po_db.nakliyeci_bolgeler WHERE bolge_id = 500101;
INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id) VALUES (500101, 'H5 BOLGE', 501);
INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, sehir, adres, bolge_id, ls_firma_id, tank1, dbs, dts, sevk_yeri_kodu) VALUES
 (500111, 500111, 'H5 BAYI BIR', 'ANKARA', 'ADRES 1', 500101, 501, 40, 1, 0, 9111), (500112, 500112, 'H5 BAYI IKI', 'KONYA', 'ADRES 2', 500101, 501, 60, 0, 0, 9112);
INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, sevk_yeri_kodu, enlem, boylam, koordinat) VALUES (500111, 9111, 39.95, 32.85, 'POINT(32.85 39.95)'), (500112, 9112, 37.87, 32.48, 'POINT(32.48 37.87)');
INSERT INTO po_db.tank_hacmi (id, hacim, max_yukleme, ls_firma_id) VALUES (500101, 20, 18000, 501);
INSERT INTO po_db.araclar (id, plaka, dara, bolge_id) VALUES (500101, '06 H5 101', 15000, 500101);
INSERT INTO po_db.terminaller (rid, adi) VALUES (500101, 'H5 TERMINAL');
INSERT INTO po_db.operator_firma (id, unvan) VALUES (500101, 'H5 NAKLIYE');
INSERT INTO fenberio_soft_db.map_bolge (id, adi, data, ls_firma_id, turu) VALUES (500101, 'H5 YUKLEME', 'POINT(32.80 39.90)', 501, 'YUKLEME');
INSERT INTO talmerix_db.map_bolge (id, adi, data) VALUES (500101, 'H5 YUKLEME', 'POINT(32.80 39.90)');
INSERT INTO po_db.kullanici_bolge (kullanici_id, bolge_id) VALUES (500101, 500101);
INSERT INTO po_db.kullanici_nakliyeci (kullanici_id, nakliyeci_id, ls_firma_id) VALUES (500101, 500101, 501);
INSERT INTO po_db.nakliyeci_bolgeler (nakliyeci_id, bolge_id) VALUES (500101, 500101);");
        }

        /// <summary>
        /// Resolves the business class by name and casts it to ISiparisBL. Each call builds a new
        /// instance, so no state carries over between calls within one test.
        /// </summary>
        private static ISiparisBL Bl() => (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = Firma, KULLANICI_ID = Kullanici });

        /// <summary>A planned vehicle (optionally on trip seferId) with one dealer order per (id, bayi, miktar, sira).</summary>
        private static void Plan(int id, long seferId, params (int id, int bayi, double miktar, int sira)[] bayiler)
        {
            // A seferId of 0 leaves the plan without a trip. The loading time 2026-12-11 08:00 and
            // operation 1 are what the lookups below filter on.
            TestDatabase.Execute($@"INSERT INTO po_db.sefer_planlanan_arac (id, sefer_id, bolge_id, tank_tipi, arac_id, aciklama, yukleme_yeri, donus_yeri, yukleme_tarihi, ls_firma_id, operasyon_id, nakliyeci_id)
VALUES ({id}, {seferId}, {Bolge}, {Tank}, {Arac}, 'PLAN {id}', {Yer}, {Yer}, '2026-12-11 08:00', {Firma}, 1, {Nakliyeci})");
            // Each dealer tuple becomes a plan order and a vehicle-dealer row under the same id.
            // plan_id points the dealer row at its own plan order, and siparis_id 0 means it has
            // no trip order yet; tests that need one insert it and set siparis_id afterwards.
            foreach (var b in bayiler)
                TestDatabase.Execute($@"
INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, miktar, yukleme_tarihi, durumu, sefer_siparis_id, ls_firma_id, iptal, ekleme, rotalama) VALUES ({b.id}, {b.bayi}, {b.miktar}, '2026-12-11', 0, 0, {Firma}, 0, 1, 0);
INSERT INTO po_db.sefer_planlanan_arac_bayi (id, sefer_planlanan_arac_id, plan_id, bayi_kodu, yedek, miktar, sira, ls_firma_id, siparis_id, gaz_cekimi) VALUES ({b.id}, {id}, {b.id}, {b.bayi}, 0, {b.miktar}, {b.sira}, {Firma}, 0, 0);");
        }

        [Fact]
        public void GetSeferPlanAraclarGivesTheVehicleWithItsLoadAndDealers()
        {
            // Two dealers with 5000 and 3000 on vehicle 500201, in stop order 1 then 2.
            Plan(500201, 0, (500201, Bayi1, 5000, 1), (500202, Bayi2, 3000, 2));
            COMPLEX_SEFER_PLAN_ARAC arac = Bl().GetSeferPlanAraclar(Bolge, 1, 500201).Single();
            Assert.Equal("H5 BOLGE", arac.BOLGE_ADI);
            Assert.Equal("H5 YUKLEME", arac.YUKLEME_YERI_ADI);
            // TOPLAM_MIKTAR is the sum of the dealer amounts: 5000 + 3000 = 8000.
            Assert.Equal(8000, arac.TOPLAM_MIKTAR);
            // KALAN_MIKTAR is the tank type's max load minus the planned total: 18000 - 8000 =
            // 10000.
            Assert.Equal(10000, arac.KALAN_MIKTAR);
            // The loading time comes back formatted as yyyy.MM.dd HH:mm.
            Assert.Equal("2026.12.11 08:00", arac._YUKLEME_TARIHI);
            Assert.Equal(new[] { Bayi1, Bayi2 }, arac.BAYILER.Select(b => b.BAYI_KODU ?? 0));
            // With an operation id that matches nothing, the method returns null rather than an
            // empty array.
            Assert.Null(Bl().GetSeferPlanAraclar(Bolge, 2, 500201));   // another operation: none
        }

        [Fact]
        public void GetSeferPlanAraclarTamamlananGivesVehiclesWhoseTripReturnedThatDay()
        {
            // A trip that loaded and returned on 2026-12-10, weighed at 27000 kg full with a 15000
            // kg tare.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id, yukleme_tarihi, donus_tarihi, kantar_dolu_kg, arac_dara, kamyon_cekici_id) VALUES (500211, 501, '2026-12-10 07:00', '2026-12-10 18:00', 27000, 15000, 500101)");
            Plan(500211, 500211, (500211, Bayi1, 4000, 1));
            COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN arac = Bl().GetSeferPlanAraclarTamamlanan(Bolge, 1, 500211, new DateTime(2026, 12, 10)).Single();
            Assert.Equal("06 H5 101", arac.ARAC_PLAKA);
            // For a completed trip, the field carries the weighed net load, 27000 - 15000 = 12000,
            // instead of the 18000 tank maximum.
            Assert.Equal(12000, arac.TANK_TIPI_MAX_YUKLEME);   // weighed load, not the tank's maximum
            Assert.Single(arac.BAYILER);
            // The day filter follows the return date, so the next day finds nothing and yields
            // null.
            Assert.Null(Bl().GetSeferPlanAraclarTamamlanan(Bolge, 1, 500211, new DateTime(2026, 12, 11)));
        }

        [Fact]
        public void GetSeferPlanAraclarBayilerOrdersTheDealersByTheirTripOrder()
        {
            // Both dealers are given stop order 0, so their plan order cannot decide the result.
            Plan(500221, 0, (500221, Bayi1, 1000, 0), (500222, Bayi2, 2000, 0));
            // The trip orders give Bayi2 priority 1 and Bayi1 priority 2, and only Bayi2's order
            // has an unload amount.
            TestDatabase.Execute(@"INSERT INTO po_db.sefer_siparisler (id, oncelik_bolge, tahliye_miktar, ls_firma_id) VALUES (500221, 2, 0, 501), (500222, 1, 1500, 501);
UPDATE po_db.sefer_planlanan_arac_bayi SET siparis_id = id WHERE id IN (500221, 500222)");
            COMPLEX_SEFER_PLAN_ARAC_BAYILER[] bayiler = Bl().GetSeferPlanAraclarBayiler(500221);
            // Dealers are sorted by their trip order's priority, so Bayi2 comes before Bayi1.
            Assert.Equal(new[] { Bayi2, Bayi1 }, bayiler.Select(b => b.BAYI_KODU ?? 0));
            // The display amount is the planned amount and the unload amount joined by a slash:
            // 2000 planned, 1500 unloaded.
            Assert.Equal("2000/1500", bayiler[0].GOSTERGE_MIKTAR);
            // The dealer title is the dealer code, a space, and the customer's name.
            Assert.Equal("500111 H5 BAYI BIR", bayiler[1].BAYI_UNVAN);
        }

        [Fact]
        public void InsertSeferPlanAracAddsTheVehicleAndGivesItBack()
        {
            // A new vehicle has no dealers yet, so its remaining capacity is the full 18000 of the
            // tank type.
            COMPLEX_SEFER_PLAN_ARAC arac = Bl().InsertSeferPlanArac(Bolge, Tank, Arac, "YENI", Yer, Yer, new DateTime(2026, 12, 12, 9, 0, 0), 1, Nakliyeci);
            Assert.Equal("YENI", arac.ACIKLAMA);
            Assert.Equal(18000, arac.KALAN_MIKTAR);
            // A freshly inserted plan is stored with sefer_id 0, meaning no trip exists for it
            // yet.
            Assert.Equal(0L, Convert.ToInt64(TestDatabase.Scalar("SELECT sefer_id FROM po_db.sefer_planlanan_arac WHERE id = " + arac.ID)));
        }

        [Fact]
        public void UpdateSeferPlanAracChangesThePlanAndItsTrip()
        {
            // The plan's linked trip must exist so the update can also write to it.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id) VALUES (500231, 501)");
            Plan(500231, 500231);
            Assert.True(Bl().UpdateSeferPlanArac(500231, Bolge, Tank, Arac, "DEGISTI", Yer, Yer, new DateTime(2026, 12, 13), 500231, Nakliyeci));
            Assert.Equal("DEGISTI", TestDatabase.Scalar("SELECT aciklama FROM po_db.sefer_planlanan_arac WHERE id = 500231"));
            // The update also copies into the trip the terminal name found under the loading place
            // id.
            Assert.Equal("H5 TERMINAL", TestDatabase.Scalar("SELECT terminal_adi FROM po_db.sefer WHERE id = 500231"));
            // The trip's loading date is set from the new plan date.
            Assert.Equal(new DateTime(2026, 12, 13), TestDatabase.Scalar("SELECT yukleme_tarihi FROM po_db.sefer WHERE id = 500231"));
        }

        [Fact]
        public void DeleteSeferPlanAracCancelsThePlanItsAddedOrdersAndItsTrip()
        {
            // A trip and a plan with one dealer, so all three kinds of row can be checked after
            // deletion.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id) VALUES (500241, 501)");
            Plan(500241, 500241, (500241, Bayi1, 1000, 1));
            Assert.True(Bl().DeleteSeferPlanArac(500241, 500241));
            // Deletion is a soft cancel: rows stay in place and get iptal_tarihi set on the plan
            // vehicle, its plan order and its trip.
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer_planlanan_arac WHERE id = 500241"));
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer_planlanan_siparisler WHERE id = 500241"));
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer WHERE id = 500241"));
        }

        [Fact]
        public void GetSeferPlanlamaDatasetGivesTheUsersDealersAndLookups()
        {
            // This dataset reads dealers from the dradarix schema, limited to regions linked to
            // the session user there, so both rows are needed.
            TestDatabase.Execute(@"INSERT INTO dradarix.musteriler (id, bayi_kodu, unvan, bolge_id, ls_firma_id, tank1, tank_update_tarih) VALUES (500151, 500151, 'H5 UZUN UNVANLI BAYI', 500101, 501, 35, '2026-12-10 14:30');
INSERT INTO dradarix.kullanici_bolge (kullanici_id, bolge_id) VALUES (500101, 500101);");
            COMPLEX_SEFER_PLANLAMA_DATASET data = Bl().GetSeferPlanlamaDataset();
            COMPLEX_SEFER_PLAN_BAYILER bayi = data.BAYILER.Single(b => b.ISTASYON_NO == 500151);
            // Long dealer titles are cut short and end in "...".
            Assert.Equal("500151 H5 UZUN UNVANL...", bayi.BAYI_UNVAN);
            // This dealer has no shipping point row, and the test expects this fixed coordinate
            // back.
            Assert.Equal("POINT(35.2433 38.9637)", bayi.KOORDINAT);
            // The tank update time is formatted month-day-year: 2026-12-10 14:30 becomes
            // "12-10-2026 14:30".
            Assert.Equal("12-10-2026 14:30", bayi.BAYI_TANK_TARIH);
            Assert.Equal("H5 BOLGE", data.BOLGELER.Single().BOLGE_ADI);
            Assert.Equal("06 H5 101", data.ARACLAR.Single().PLAKA);
            Assert.Equal("H5 YUKLEME", data.TERMINALLER.Single().ADI);
        }

        [Fact]
        public void GetSeferPlanlamaDatasetYeniLeavesOutDealersOnAnOpenTrip()
        {
            // Dealer 500161 has a shipping point and no trip. Dealer 500162 sits on a trip loaded
            // two days before now; the date is computed at run time so the test does not go stale.
            TestDatabase.Execute($@"INSERT INTO dradarix.musteriler (id, bayi_kodu, unvan, bolge_id, ls_firma_id) VALUES (500161, 500161, 'H5 BOS', 500101, 501), (500162, 500162, 'H5 SEFERDE', 500101, 501);
INSERT INTO dradarix.musteriler_sevk_yerleri (bayi_kodu, enlem, boylam, koordinat) VALUES (500161, 39.1, 32.1, 'POINT(32.1 39.1)');
INSERT INTO dradarix.sefer (id, yukleme_tarihi) VALUES (500161, '{DateTime.Now.AddDays(-2):yyyy-MM-dd}');
INSERT INTO dradarix.sefer_siparisler (sefer_id, musteri_id) VALUES (500161, 500162);");
            COMPLEX_SEFER_PLANLAMA_DATASET data = Bl().GetSeferPlanlamaDatasetYeni(Bolge);
            // Only one dealer at or above 500161 may come back, which proves the dealer on the
            // trip was left out.
            COMPLEX_SEFER_PLAN_BAYILER bayi = data.BAYILER.Single(b => b.ISTASYON_NO >= 500161);
            Assert.Equal(500161, bayi.ISTASYON_NO);
            // The latitude comes from the dealer's shipping point row.
            Assert.Equal(39.1, bayi.ENLEM);
            Assert.Equal("H5 NAKLIYE", data.NAKLIYECILER.Single().UNVAN);
        }

        [Fact]
        public void GetSeferPlanBayilerGivesThatDaysPlanOrdersAndCarriers()
        {
            // A plan order for Bayi2 (city KONYA) on the plan date 2026-12-11.
            Plan(500251, 0, (500251, Bayi2, 7000, 1));
            // The day is passed as a dd.MM.yyyy string that must match the plan order's loading
            // date.
            COMPLEX_SEFER_PLAN plan = Bl().GetSeferPlanBayiler(Bolge, "11.12.2026");
            COMPLEX_SEFER_PLAN_BAYILER bayi = plan.BAYILER.Single(b => b.ID == 500251);
            Assert.Equal("KONYA", bayi.ISTASYON_SEHIR);
            // Each plan order carries the id of the vehicle-dealer row that assigned it; Plan
            // gives both the same id.
            Assert.Equal(500251, bayi.SEFER_PLAN_ARAC_BAYI_ID);
            Assert.Equal(168, bayi.TESLIM_ZAMANI_SON);
            Assert.Equal("H5 NAKLIYE", plan.NAKLIYECILER.Single().UNVAN);
            // On another day the order is absent. BAYILER may be null there, hence the empty
            // fallback.
            Assert.DoesNotContain(Bl().GetSeferPlanBayiler(Bolge, "12.12.2026").BAYILER ?? new COMPLEX_SEFER_PLAN_BAYILER[0], b => b.ID == 500251);
        }

        [Fact]
        public void InsertSeferPlanAracBayiCreatesThePlanOrderAndTheTripOrderOnce()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id) VALUES (500261, 501)");
            Plan(500261, 500261);
            // Plan id 0 asks for a new plan order for Bayi1 with 4500 at stop 3 on vehicle 500261,
            // whose trip is 500261.
            COMPLEX_SEFER_PLAN_ARAC_BAYILER bayi = Bl().InsertSeferPlanAracBayi(500261, 0, Bayi1, 0, 4500, 3, 500261, 0);
            Assert.Equal(Bayi1, bayi.BAYI_KODU);
            Assert.Equal(3, bayi.SIRA);
            // The new plan order takes the station name from the customer record.
            Assert.Equal("H5 BAYI BIR", TestDatabase.Scalar("SELECT istasyonun_adi FROM po_db.sefer_planlanan_siparisler WHERE id = " + bayi.PLAN_ID));
            // Bayi1's dbs flag is 1, so the payment condition is written as "DBS".
            Assert.Equal("DBS", TestDatabase.Scalar("SELECT odeme_kosulu FROM po_db.sefer_planlanan_siparisler WHERE id = " + bayi.PLAN_ID));
            // A trip order is created on the plan's trip, with the amount as its planned unload.
            Assert.Equal(4500d, TestDatabase.Scalar("SELECT planlanan_tahliye_miktar FROM po_db.sefer_siparisler WHERE sefer_id = 500261"));
            // The new plan order also shows up in the day's plan list for the region.
            Assert.Contains(Bl().GetSeferPlanBayiler(Bolge, "11.12.2026").BAYILER, b => b.ID == bayi.PLAN_ID);
            // the same plan order a second time is refused
            Assert.Equal("Bayi Daha Önce Araca Atılmış !!!", Bl().InsertSeferPlanAracBayi(500261, bayi.PLAN_ID ?? 0, Bayi1, 0, 4500, 3, 500261, 0).VALIDATION_MESSAGE);
        }

        [Fact]
        public void UpdateSeferPlanAracBayiChangesTheDealerRowAndItsTripOrder()
        {
            // The dealer row must be linked to a trip order so the update can reach it.
            Plan(500271, 500271, (500271, Bayi1, 1000, 1));
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, ls_firma_id) VALUES (500271, 500271, 501); UPDATE po_db.sefer_planlanan_arac_bayi SET siparis_id = 500271 WHERE id = 500271");
            // Changes the dealer row's amount to 2500 and passes stop order 4 and a gas-draw flag
            // of 1 for the trip order.
            Assert.True(Bl().UpdateSeferPlanAracBayi(500271, 1, 2500, 4, 500271, 1));
            Assert.Equal(2500d, TestDatabase.Scalar("SELECT miktar FROM po_db.sefer_planlanan_arac_bayi WHERE id = 500271"));
            // The stop order is written to the trip order as oncelik_bolge.
            Assert.Equal(4, TestDatabase.Scalar("SELECT oncelik_bolge FROM po_db.sefer_siparisler WHERE id = 500271"));
            Assert.Equal(1, TestDatabase.Scalar("SELECT gaz_cekimi FROM po_db.sefer_siparisler WHERE id = 500271"));
        }

        [Fact]
        public void DeleteSeferPlanAracBayiCancelsTheDealerRowItsTripOrderAndItsAddedPlanOrder()
        {
            Plan(500281, 500281, (500281, Bayi1, 1000, 1));
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, ls_firma_id) VALUES (500281, 500281, 501); UPDATE po_db.sefer_planlanan_arac_bayi SET siparis_id = 500281 WHERE id = 500281");
            // Passes the dealer row, its trip order and its plan order, all 500281 here.
            Assert.True(Bl().DeleteSeferPlanAracBayi(500281, 500281, 500281));
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer_planlanan_arac_bayi WHERE id = 500281"));
            // The trip order is soft-cancelled along with the dealer row.
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer_siparisler WHERE id = 500281"));
            // The plan order that Plan marked as added (ekleme = 1) is cancelled too.
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer_planlanan_siparisler WHERE id = 500281"));
        }

        [Fact]
        public void UpdateSeferPlanAracBayiSiraReordersTheTripOrdersKeepingSparesLast()
        {
            Plan(500291, 500291, (500291, Bayi1, 1000, 1), (500292, Bayi2, 1000, 2));
            // The second trip order is marked as a spare (yedek = 1).
            TestDatabase.Execute(@"INSERT INTO po_db.sefer_siparisler (id, sefer_id, ls_firma_id, yedek) VALUES (500291, 500291, 501, 0), (500292, 500291, 501, 1);
UPDATE po_db.sefer_planlanan_arac_bayi SET siparis_id = id WHERE id IN (500291, 500292)");
            // The argument is id_order pairs joined by '-': 500291 should go to 2 and 500292 to 1.
            Assert.True(Bl().UpdateSeferPlanAracBayiSira("500291_2-500292_1"));
            // The regular order takes its requested place, 2.
            Assert.Equal(2, TestDatabase.Scalar("SELECT oncelik_bolge FROM po_db.sefer_siparisler WHERE id = 500291"));
            // The spare gets 99 instead of the requested 1, which keeps spares after every regular
            // stop.
            Assert.Equal(99, TestDatabase.Scalar("SELECT oncelik_bolge FROM po_db.sefer_siparisler WHERE id = 500292"));
        }

        [Fact]
        public void SeferPlanSefereDonusturMakesATripWithTheDealerOrdersOnlyOnce()
        {
            // A plan with no trip yet and two dealers totalling 5000 + 3000.
            Plan(500301, 0, (500301, Bayi1, 5000, 1), (500302, Bayi2, 3000, 2));
            int seferId = Bl().SeferPlanSefereDonustur(500301);
            // The trip takes the carrier name from operator_firma 500101.
            Assert.Equal("H5 NAKLIYE", TestDatabase.Scalar("SELECT nakliyeci_adi FROM po_db.sefer WHERE id = " + seferId));
            // The trip takes its tare from the vehicle record, 15000.
            Assert.Equal(15000d, TestDatabase.Scalar("SELECT arac_dara FROM po_db.sefer WHERE id = " + seferId));
            // The plan is linked back to the trip id that the call returned.
            Assert.Equal(seferId, TestDatabase.Scalar("SELECT sefer_id FROM po_db.sefer_planlanan_arac WHERE id = 500301"));
            // One trip order is made per dealer, so their planned amounts add up to 8000.
            Assert.Equal(8000d, TestDatabase.Scalar("SELECT sum(planlanan_tahliye_miktar) FROM po_db.sefer_siparisler WHERE sefer_id = " + seferId));
            // Both dealer rows now point at a trip order.
            Assert.Equal(2, TestDatabase.Scalar("SELECT count(*) FROM po_db.sefer_planlanan_arac_bayi WHERE siparis_id > 0 AND sefer_planlanan_arac_id = 500301"));
            // Once the plan has a trip, a second conversion returns -1 and creates nothing.
            Assert.Equal(-1, Bl().SeferPlanSefereDonustur(500301));   // already a trip
        }

        [Fact]
        public void GetOptimizasyonSeferOrdersTheStopsNearestFirstAndSavesTheOrder()
        {
            // known road distances (IKI_BOLGE): terminal -> far 300 km, terminal -> near 20 km; near -> far is asked of the route service and kept
            TestDatabase.Execute(@"INSERT INTO po_db.sefer (id, ls_firma_id, terminal_id, donus_bolge) VALUES (500311, 501, 500101, 500101);
INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, ls_firma_id) VALUES (500311, 500311, 500112, 501), (500312, 500311, 500111, 501);
INSERT INTO po_db.iki_bolge (cikis_bolge_turu, cikis_bolge_id, varis_bolge_turu, varis_bolge_id, route_km, ls_firma_id) VALUES
 (1, 500101, 2, 500112, 300, 501), (1, 500101, 2, 500111, 20, 501)");
            // With terminal-to-Bayi1 at 20 km and terminal-to-Bayi2 at 300 km, the stop list puts
            // the nearer Bayi1 first.
            CUSTOM_OPTIMIZASYON_SEFER[] sira = Bl().GetOptimizasyonSefer(500311);
            Assert.Equal(new[] { Bayi1, Bayi2 }, sira.Select(s => s.BAYI_KODU ?? 0));
            Assert.Equal("H5 YUKLEME", sira[0].TERMINAL_ADI);
            // The terminal latitude is the second coordinate of the map point POINT(32.80 39.90),
            // that is 39.9.
            Assert.Equal(39.9, sira[0].TERMINAL_ENLEM.Value, 6);
            // The chosen order is saved back: Bayi1's trip order becomes priority 1.
            Assert.Equal(1, TestDatabase.Scalar("SELECT oncelik FROM po_db.sefer_siparisler WHERE id = 500312"));
            // Bayi2's trip order gets region priority 2.
            Assert.Equal(2, TestDatabase.Scalar("SELECT oncelik_bolge FROM po_db.sefer_siparisler WHERE id = 500311"));
            // The Bayi1-to-Bayi2 distance was not seeded; the test expects the route service's
            // answer, 233 km, to have been stored in iki_bolge for reuse.
            Assert.Equal(233, TestDatabase.Scalar("SELECT route_km FROM po_db.iki_bolge WHERE cikis_bolge_id = 500111 AND varis_bolge_id = 500112"));
        }
    }
}

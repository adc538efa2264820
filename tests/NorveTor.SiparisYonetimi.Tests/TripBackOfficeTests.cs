/*
 * Exercises the trip back-office jobs for company 600: saving and listing trips, the orders on a
 * trip and their links to planned orders, and the legs of a trip with their distances. Each test
 * inserts its own rows with explicit ids, using PostgreSQL's OVERRIDING SYSTEM VALUE so identity
 * columns accept them. It then calls one job on an ISiparisBL and reads the stored state back as
 * text with single-value SQL. Many checks use concat_ws, which skips NULL columns, so the number
 * of words in an expected string shows which columns were filled. A few tests build the business
 * object for company 601 or 602 instead, matching the company of the map areas they insert.
 */
using System;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Trips, the orders on a trip and the legs of a trip, for company 600 and user 600.</summary>
    public class TripBackOfficeTests
    {
        /// <summary>
        /// Builds the business object through the host's factory for company 600 and user 600; most
        /// rows below carry ls_firma_id 600 to match.
        /// </summary>
        private static ISiparisBL Bl() =>
            (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 600, KULLANICI_ID = 600 });

        /// <summary>
        /// Reads one value and turns it into text, so expected strings, ids included, compare
        /// directly.
        /// </summary>
        private static string Row(string sql) => Convert.ToString(TestDatabase.Scalar(sql));

        // ---------------------------------------------------------------- trips

        [Fact]
        public void SaveSeferlerTakesTheTareFromTheTrailerAndWorksOutTheLoad()
        {
            // Inserts tractor 610001 with a 15000 kg tare and trailer 610002 with a 7000 kg tare.
            // For the cancellation case it adds an existing trip with one order that a planned
            // order points at.
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, dara, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610001, '06 H6 01', 15000, 600), (610002, '06 H6 02', 7000, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, sefer_no, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610010, 'H6-SS-C', 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610020, 610010, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_siparis_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610030, 610020, 600)");

            // Saves three trips in one call: a new one with both vehicles and weighings, a new one
            // with weighings but no vehicle, and the existing trip sent with a cancellation date.
            Assert.True(Bl().SaveSeferler(new[]
            {
                new SEFER { SEFER_NO = "H6-SS-A", KAMYON_CEKICI_ID = 610001, ROMORK_ID = 610002, KANTAR_DOLU_KG = 40000, KANTAR_BOS_KG = 20000 },
                new SEFER { SEFER_NO = "H6-SS-B", KANTAR_DOLU_KG = 40000, KANTAR_BOS_KG = 20000 },
                new SEFER { ID = 610010, SEFER_NO = "H6-SS-C", IPTAL_TARIHI = new DateTime(2026, 12, 11) },
            }));

            // The trailer's 7000 kg tare is used rather than the tractor's. The load is 40000 -
            // 20000 = 20000 and the waybill amount is 40000 - 7000 = 33000. Company 600 is filled
            // in, and payment and lock are 0.
            Assert.Equal("7000 20000 33000 600 0 0", Row("SELECT concat_ws(' ', arac_dara, toplam_yukleme_miktari, irsaliye_miktar, ls_firma_id, hakedis_id, kilitle) FROM po_db.sefer WHERE sefer_no = 'H6-SS-A'"));
            // without a vehicle there is no tare, so no load either
            Assert.Equal("600", Row("SELECT concat_ws(' ', arac_dara, toplam_yukleme_miktari, irsaliye_miktar, ls_firma_id) FROM po_db.sefer WHERE sefer_no = 'H6-SS-B'"));
            // a cancelled trip hands its planned orders back
            Assert.Equal("0", Row("SELECT sefer_siparis_id FROM po_db.sefer_planlanan_siparisler WHERE id = 610030"));
            // The cancelled trip keeps its cancellation date.
            Assert.NotNull(TestDatabase.Scalar("SELECT iptal_tarihi FROM po_db.sefer WHERE id = 610010"));
        }

        [Fact]
        public void SaveSeferTakesTheTareOfTheTractorWithoutATrailer()
        {
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, dara, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610101, '06 H6 11', 12000, 600)");

            // With only a tractor, its 12000 kg tare is used: the load is 30000 - 12500 = 17500
            // and the waybill amount is 30000 - 12000 = 18000.
            SEFER saved = Bl().SaveSefer(new SEFER { SEFER_NO = "H6-S-A", KAMYON_CEKICI_ID = 610101, KANTAR_DOLU_KG = 30000, KANTAR_BOS_KG = 12500 });

            Assert.NotEqual(0, saved.ID);
            Assert.Equal("12000 17500 18000 600 0", Row($"SELECT concat_ws(' ', arac_dara, toplam_yukleme_miktari, irsaliye_miktar, ls_firma_id, hakedis_id) FROM po_db.sefer WHERE id = {saved.ID}"));
            // saved again after its payment, the trip keeps its payment
            saved.HAKEDIS_ID = 610001;
            Bl().SaveSefer(saved);
            Assert.Equal(610001, TestDatabase.Scalar($"SELECT hakedis_id FROM po_db.sefer WHERE id = {saved.ID}"));
            // a vehicle that is not there
            CreaException error = Assert.Throws<CreaException>(() => Bl().SaveSefer(new SEFER { SEFER_NO = "H6-S-B", ROMORK_ID = 610199 }));
            // A trailer id with no vehicle row is refused with error type Hata, and no trip row is
            // written.
            Assert.Equal(EHataTipi.Hata, error.HataTipi);
            Assert.Null(TestDatabase.Scalar("SELECT id FROM po_db.sefer WHERE sefer_no = 'H6-S-B'"));
        }

        [Fact]
        public void GetCustomSeferListsTheTripsOfTheDaysWithTheirState()
        {
            // Inserts four trips. Two are operation-1 trips inside 1–5 November, one is an
            // operation-1 trip on 9 November, and one is an operation-2 trip inside the range;
            // only the first two are expected.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, sefer_no, operasyon_id, yukleme_tarihi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES " +
                "(610201, 'H6-L-BOS', 1, '2026-11-02 08:00', 600), (610202, 'H6-L-TAHLIYE', 1, '2026-11-03 09:00', 600), " +
                "(610203, 'H6-L-SONRA', 1, '2026-11-09 09:00', 600), (610204, 'H6-L-OP2', 2, '2026-11-03 09:00', 600)");
            // Only the 3 November trip gets an order, with delivery not cancelled and an amount of
            // 0.
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, tahliye_iptal, tahliye_miktar, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610211, 610202, 0, 0, 600)");

            // The range is 1 to 5 November, for operation 1.
            CUSTOM_SEFER[] trips = Bl().GetCustomSefer(new DateTime(2026, 11, 1), new DateTime(2026, 11, 5), 1);

            // The trip with an order is expected in state "4 - TAHLIYE" and the one without in "2
            // - MUSTERILER_GIRILMEDI". The 3 November trip is expected first.
            Assert.Equal(new[] { "H6-L-TAHLIYE 4 - TAHLIYE", "H6-L-BOS 2 - MUSTERILER_GIRILMEDI" }, trips.Select(t => t.SEFER_NO + " " + t.STATU));
        }

        [Fact]
        public void GetCustomSeferAltFormlarGathersTheTripsLegsOrdersPhotosAndLog()
        {
            // The legs are inserted in reverse id order, but the expected result lists them by
            // ascending id. The trip row 610300 itself is not inserted in this test; the child
            // rows are found by trip id alone.
            TestDatabase.Execute("INSERT INTO po_db.sefer_sevkiyatlar (id, sefer_id, cikis_tesis_adi) OVERRIDING SYSTEM VALUE VALUES (610302, 610300, 'IKINCI'), (610301, 610300, 'BIRINCI')");
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, tahliye_iptal, ilave_fatura) OVERRIDING SYSTEM VALUE VALUES (610311, 610300, 1, 0)");
            TestDatabase.Execute("INSERT INTO po_db.urunler (id, adi) OVERRIDING SYSTEM VALUE VALUES (610321, 'H6 PROPAN')");
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler_urunler (siparis_id, goz_no, urun_cinsi, miktar_lt) VALUES (610311, 2, 610321, 5000)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_resimler (sefer_id, bolge_id, konu, resim) VALUES (610300, 7, 'TAHLIYE', 'AQID')");
            TestDatabase.Execute("INSERT INTO po_db.otomasyon_sefer_log (sefer_id, eylem) VALUES (610300, 1), (610300, 2)");

            COMPLEX_SEFER trip = Bl().GetCustomSeferAltFormlar(610300);

            Assert.Equal(new[] { "BIRINCI", "IKINCI" }, trip.SEVKIYATLAR.Select(s => s.CIKIS_TESIS_ADI));
            SEFER_SIPARISLER order = trip.SIPARISLER.Single();
            // The 1 and 0 stored in tahliye_iptal and ilave_fatura come back as the boolean
            // TAHLIYE_IPTAL_ and ILAVE_FATURA_ properties.
            Assert.True(order.TAHLIYE_IPTAL_);
            Assert.False(order.ILAVE_FATURA_);
            // The product id is resolved to the product's name.
            Assert.Equal("2 H6 PROPAN 5000", string.Join(";", order.SEFER_SIPARIS_URUNLER.Select(u => $"{u.GOZ_NO} {u.URUN} {u.MIKTAR_LT}")));
            // The photo's stored text is returned as a byte array, shown here joined with commas
            // after the subject and region.
            Assert.Equal("TAHLIYE 7 1,2,3", string.Join(";", trip.RESIMLER.Select(r => $"{r.KONU} {r.BOLGE} {string.Join(",", r.RESIM)}")));
            // The trip has two log rows, but one log entry is expected.
            Assert.Single(trip.SEFER_LOG);
        }

        [Fact]
        public void GetSeferYonetimiYeniSeferSabitlerGivesTheUsersCarriersAndTheirVehicles()
        {
            TestDatabase.Execute("INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610401, 'H6 BOLGE', 600)");
            TestDatabase.Execute("INSERT INTO po_db.operator_firma (id, unvan, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610411, 'H6 NAKLIYE', 600), (610412, 'H6 BASKA NAKLIYE', 600)");
            // User 600 is linked to carrier 610411 only, so the other carrier and its vehicle
            // 610422 are expected to be left out.
            TestDatabase.Execute("INSERT INTO po_db.kullanici_nakliyeci (kullanici_id, nakliyeci_id, ls_firma_id) VALUES (600, 610411, 600)");
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, operator_firma, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610421, '06 H6 21', 610411, 600), (610422, '06 H6 22', 610412, 600)");
            TestDatabase.Execute("INSERT INTO po_db.suruculer (id, adi, operator_firma, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610431, 'H6 SURUCU', 610411, 600)");
            // Inserts two map areas, a loading terminal and a garage. TERMINALLER is expected to
            // hold only the YUKLEME one, while the optimisation start and end list holds both.
            TestDatabase.Execute("INSERT INTO fenberio_soft_db.map_bolge (id, adi, turu, data, cinsi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES " +
                "(610441, 'H6 TERMINAL', 'YUKLEME', 'POINT(32.8 39.9)', 0, 600), (610442, 'H6 GARAJ', 'GARAJ', 'POINT(32.9 39.9)', 0, 600)");
            TestDatabase.Execute("INSERT INTO po_db.operasyonlar (id, adi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610451, 'H6 LPG', 600)");

            COMPLEX_SEFER_YONETIMI_YENI_SEFER lists = Bl().GetSeferYonetimiYeniSeferSabitler();

            Assert.Equal("H6 BOLGE", lists.BOLGELER.Single().BOLGE_ADI);
            Assert.Equal("H6 NAKLIYE", lists.OPERATOR_FIRMALAR.Single().UNVAN);
            Assert.Equal("06 H6 21", lists.ARACLAR.Single().PLAKA);
            Assert.Equal("H6 SURUCU", lists.SURUCULER.Single().ADI);
            Assert.Equal("H6 TERMINAL", lists.TERMINALLER.Single().ADI);
            // The names are sorted before comparing, so the job's own order is not checked.
            Assert.Equal(new[] { "H6 GARAJ", "H6 TERMINAL" }, lists.OPTIMIZASYON_BASLANGIC_BITIS.Select(b => b.ADI).OrderBy(a => a));
            Assert.Equal("H6 LPG", lists.OPERASYONLAR.Single().ADI);
        }

        [Fact]
        public void GetSeferYonetimiYeniSeferSabitlerSecimGivesTheCarriersVehiclesAndDrivers()
        {
            // These vehicles and the driver carry no company id; they are picked by the carrier
            // 610511 passed to the job, and the second vehicle belongs to carrier 610512.
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, operator_firma) OVERRIDING SYSTEM VALUE VALUES (610501, '06 H6 51', 610511), (610502, '06 H6 52', 610512)");
            TestDatabase.Execute("INSERT INTO po_db.suruculer (id, adi, operator_firma) OVERRIDING SYSTEM VALUE VALUES (610503, 'H6 SECIM SURUCU', 610511)");
            TestDatabase.Execute("INSERT INTO fenberio_soft_db.map_bolge (id, adi, turu, data, cinsi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (610504, 'H6 SECIM GARAJ', 'GARAJ', 'POINT(32.8 39.9)', 0, 601)");

            // Built for company 601 to match the garage's ls_firma_id.
            COMPLEX_SEFER_YONETIMI_YENI_SEFER_SECIM lists = ((ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 601, KULLANICI_ID = 600 }))
                .GetSeferYonetimiYeniSeferSabitlerSecim(610511);

            Assert.Equal("06 H6 51", lists.ARACLAR.Single().PLAKA);
            Assert.Equal("H6 SECIM SURUCU", lists.SURUCULER.Single().ADI);
            Assert.Equal("H6 SECIM GARAJ", lists.OPTIMIZASYON_BASLANGIC_BITIS.Single().ADI);
        }

        // ---------------------------------------------------------------- orders on a trip

        [Fact]
        public void SaveBayiIkmalIptalUndoesTheDelivery()
        {
            // An order with delivery date, amount, position, waybill number, automation flag and
            // arrival km all set.
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, tahliye_tarihi, tahliye_miktar, islem_enlem, islem_boylam, operator_irsaliye_no, otomasyon, varis_km, musteri_unvan) " +
                "OVERRIDING SYSTEM VALUE VALUES (610601, 610600, '2026-12-11 10:00', 9000, 39.9, 32.8, 'IRS-1', 1, 120500, 'H6 BAYI')");

            Assert.True(Bl().SaveBayiIkmalIptal(610601));

            // concat_ws drops NULLs, so six words for eight columns mean two of the cleared
            // columns come back NULL and five come back as 0, while the customer name stays.
            Assert.Equal("0 0 0 0 0 H6 BAYI", Row("SELECT concat_ws(' ', tahliye_tarihi, tahliye_miktar, islem_enlem, islem_boylam, operator_irsaliye_no, otomasyon, varis_km, musteri_unvan) FROM po_db.sefer_siparisler WHERE id = 610601"));
        }

        private static void PlannedOrders(int planId, int bolgeId)
        {
            // Creates two plans in region bolgeId, then cancels the second by setting
            // iptal_tarihi.
            TestDatabase.Execute($"INSERT INTO po_db.sefer_planlanan (id, bolge_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES ({planId}, {bolgeId}, 600), ({planId + 1}, {bolgeId}, 600)");
            TestDatabase.Execute("UPDATE po_db.sefer_planlanan SET iptal_tarihi = now() WHERE id = " + (planId + 1));
            // open, cancelled, already on a trip, on a cancelled plan
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_planlanan_id, sefer_siparis_id, iptal, istasyonun_adi) OVERRIDING SYSTEM VALUE VALUES " +
                $"({planId + 10}, {planId}, 0, 0, 'ACIK'), ({planId + 11}, {planId}, 0, 1, 'IPTAL'), ({planId + 12}, {planId}, 5, 0, 'SEFERDE'), ({planId + 13}, {planId + 1}, 0, 0, 'PLAN IPTAL')");
        }

        [Fact]
        public void GetSeferSiparisSabitlerGivesTheRegionsOpenAndCancelledPlannedOrders()
        {
            PlannedOrders(610700, 610799);
            TestDatabase.Execute("INSERT INTO po_db.musteriler (id, unvan, bayi_kodu) OVERRIDING SYSTEM VALUE VALUES (610721, 'H6 SABIT BAYI', 610721)");
            TestDatabase.Execute("INSERT INTO po_db.tablo_aciklama (id, tablo, aciklama) OVERRIDING SYSTEM VALUE VALUES (610731, 'SIPARIS_IPTAL', 'H6 MUSTERI ISTEMEDI'), (610732, 'BASKA', 'H6 BASKA')");

            COMPLEX_SEFER_SIPARIS_SABITLER lists = Bl().GetSeferSiparisSabitler(610799);

            // Of the four planned orders, only the open one counts as planned and only the one
            // cancelled itself counts as cancelled. The order already on a trip and the order on a
            // cancelled plan appear in neither list.
            Assert.Equal("ACIK", lists.PLANLANAN_SIPARISLER.Single().ISTASYONUN_ADI);
            Assert.Equal("IPTAL", lists.PLANLANAN_SIPARISLER_IPTAL.Single().ISTASYONUN_ADI);
            Assert.Contains(lists.MUSTERILER, m => m.UNVAN == "H6 SABIT BAYI");
            Assert.Contains(lists.ACIKLAMALAR, a => a.ACIKLAMA == "H6 MUSTERI ISTEMEDI");
            // Only explanations for table SIPARIS_IPTAL are returned.
            Assert.DoesNotContain(lists.ACIKLAMALAR, a => a.TABLO != "SIPARIS_IPTAL");
        }

        [Fact]
        public void GetSeferSiparisSabitlerPlanlananlarGivesTheRegionsPlannedOrdersOnly()
        {
            PlannedOrders(610800, 610899);

            COMPLEX_SEFER_SIPARIS_SABITLER lists = Bl().GetSeferSiparisSabitlerPlanlananlar(610899);

            Assert.Equal("ACIK", lists.PLANLANAN_SIPARISLER.Single().ISTASYONUN_ADI);
            Assert.Equal("IPTAL", lists.PLANLANAN_SIPARISLER_IPTAL.Single().ISTASYONUN_ADI);
            // This variant leaves the customer list null.
            Assert.Null(lists.MUSTERILER);
        }

        [Fact]
        public void GetSeferSiparisSevkYerleriGivesTheFacilitysShipToSites()
        {
            // Inserts two ship-to sites that differ in tesis_kodu; only the 610900 one matches the
            // requested facility.
            TestDatabase.Execute("INSERT INTO talmerix_db.map_bolge (id, adi, tesis_kodu, sevk_yeri_kodu, data, cinsi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES " +
                "(610901, 'H6 SEVK YERI', '610900', '1', 'POINT(32.8 39.9)', 0, 600), (610902, 'H6 BASKA TESIS', '610909', '1', 'POINT(32.8 39.9)', 0, 600)");

            CUSTOM_MAP_BOLGE site = Bl().GetSeferSiparisSevkYerleri(610900).Single();

            // The point's coordinates come back as "32.8 39.9" in MERKEZI and "32.8,39.9" in
            // DATA2.
            Assert.Equal("H6 SEVK YERI 32.8 39.9 32.8,39.9", $"{site.ADI} {site.MERKEZI} {site.DATA2}");
        }

        [Fact]
        public void SaveSeferSiparisPutsAPlannedOrderOnTheTripAndACancelledOneBack()
        {
            // The trip's gid starts as 'ESKI' so that a change after the save can be seen.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, gid, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (611000, 'ESKI', 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_siparis_id) OVERRIDING SYSTEM VALUE VALUES (611001, 0)");

            SEFER_SIPARISLER saved = Bl().SaveSeferSiparis(new SEFER_SIPARISLER { SEFER_ID = 611000, PLANLANAN_SIPARIS_ID = 611001, MUSTERI_UNVAN = "H6 YENI", LS_FIRMA_ID = 600 });

            Assert.NotEqual(0, saved.ID);
            // The planned order now points at the id of the saved trip order.
            Assert.Equal(saved.ID.ToString(), Row("SELECT sefer_siparis_id FROM po_db.sefer_planlanan_siparisler WHERE id = 611001"));
            // Saving an order also gives its trip a gid other than 'ESKI'.
            Assert.NotEqual("ESKI", Row("SELECT gid FROM po_db.sefer WHERE id = 611000"));

            saved.IPTAL_TARIHI = new DateTime(2026, 12, 11);
            // Saving the same order again with a cancellation date resets the planned order's link
            // to 0.
            Bl().SaveSeferSiparis(saved);
            Assert.Equal("0", Row("SELECT sefer_siparis_id FROM po_db.sefer_planlanan_siparisler WHERE id = 611001"));
        }

        [Fact]
        public void SaveSeferSiparislerSavesEachOrderWithItsFlags()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (611100, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_siparis_id) OVERRIDING SYSTEM VALUE VALUES (611101, 0)");

            // Two orders for one trip: one with delivery cancelled and a planned order id, and one
            // with an additional invoice.
            Assert.True(Bl().SaveSeferSiparisler(new[]
            {
                new SEFER_SIPARISLER { SEFER_ID = 611100, MUSTERI_UNVAN = "H6 A", TAHLIYE_IPTAL_ = true, PLANLANAN_SIPARIS_ID = 611101 },
                new SEFER_SIPARISLER { SEFER_ID = 611100, MUSTERI_UNVAN = "H6 B", ILAVE_FATURA_ = true },
            }));

            // The boolean flags are stored as 1 and 0, and company 600 is filled in because the
            // objects leave it unset.
            Assert.Equal("H6 A 1 0 600;H6 B 0 1 600", Row("SELECT string_agg(concat_ws(' ', musteri_unvan, tahliye_iptal, ilave_fatura, ls_firma_id), ';' ORDER BY id) FROM po_db.sefer_siparisler WHERE sefer_id = 611100"));
            // the bulk save does not link planned orders
            Assert.Equal("0", Row("SELECT sefer_siparis_id FROM po_db.sefer_planlanan_siparisler WHERE id = 611101"));
        }

        // ---------------------------------------------------------------- legs of a trip

        [Fact]
        public void GetSeferSevkiyatSabitlerGivesTheTripsSitesAndTheTerminals()
        {
            TestDatabase.Execute("INSERT INTO po_db.musteriler (id, bayi_kodu, unvan) OVERRIDING SYSTEM VALUE VALUES (611201, 611211, 'H6 SEVKIYAT BAYI')");
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, musteri_sevk_yeri_kodu) OVERRIDING SYSTEM VALUE VALUES (611202, 611200, 611201, 3)");
            // Order 611202 is for dealer code 611211 at ship-to 3. Of the three company-602 areas,
            // the dealer area with that code and ship-to is expected along with the loading area;
            // the one at ship-to 4 is not.
            TestDatabase.Execute("INSERT INTO fenberio_soft_db.map_bolge (id, adi, turu, tesis_kodu, sevk_yeri_kodu, data, cinsi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES " +
                "(611221, 'H6 BAYI SAHASI', 'BAYI', 611211, 3, 'POINT(32.8 39.9)', 0, 602), (611222, 'H6 YUKLEME', 'YUKLEME', 0, 0, 'POINT(32.8 39.9)', 0, 602), " +
                "(611223, 'H6 BASKA SAHA', 'BAYI', 611211, 4, 'POINT(32.8 39.9)', 0, 602)");

            COMPLEX_SEFER_SEVKIYAT_SABITLER lists = ((ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 602, KULLANICI_ID = 600 }))
                .GetSeferSevkiyatSabitler(611200);

            Assert.Equal(new[] { "H6 BAYI SAHASI", "H6 YUKLEME" }, lists.MAP_BOLGELER.Select(b => b.ADI).OrderBy(a => a));
        }

        private static void LegDealers(int first)
        {
            // Inserts two dealer ship-to points, 0.1 degrees of latitude apart at the same
            // longitude, whose codes serve as facility ids in the legs below. It also adds a trip
            // with gid 'ESKI' so a change to the trip can be seen.
            TestDatabase.Execute($"INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, enlem, boylam) VALUES ({first}, 39.9, 32.8), ({first + 1}, 40.0, 32.8)");
            TestDatabase.Execute($"INSERT INTO po_db.sefer (id, gid, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES ({first}, 'ESKI', 600)");
        }

        [Fact]
        public void SaveSeferSevkiyatKeepsTheRoadKmOfTheLeg()
        {
            LegDealers(611300);

            // The leg runs from dealer 611300 to dealer 611301, the codes LegDealers inserted.
            SEFER_SEVKIYATLAR leg = Bl().SaveSeferSevkiyat(new SEFER_SEVKIYATLAR { SEFER_ID = 611300, CIKIS_TESIS_ID = 611300, VARIS_TESIS_ID = 611301 });

            // Both the returned leg and its stored row carry 11 km between the two points.
            Assert.Equal(11, leg.IXDETEC_KM);
            Assert.Equal("611300 611300 611301 11", Row($"SELECT concat_ws(' ', sefer_id, cikis_tesis_id, varis_tesis_id, ixdetec_km) FROM po_db.sefer_sevkiyatlar WHERE id = {leg.ID}"));
            // As with orders, saving a leg changes the parent trip's gid.
            Assert.NotEqual("ESKI", Row("SELECT gid FROM po_db.sefer WHERE id = 611300"));
            // a leg without its start is not saved
            Assert.Throws<CreaException>(() => Bl().SaveSeferSevkiyat(new SEFER_SEVKIYATLAR { SEFER_ID = 611300, VARIS_TESIS_ID = 611301 }));
            // The refused leg leaves only the first leg stored.
            Assert.Equal("1", Row("SELECT count(*) FROM po_db.sefer_sevkiyatlar WHERE sefer_id = 611300"));
        }

        [Fact]
        public void SaveSeferSevkiyatlarSavesEachLeg()
        {
            LegDealers(611400);

            // Saves two legs, there and back, in one call.
            Assert.True(Bl().SaveSeferSevkiyatlar(new[]
            {
                new SEFER_SEVKIYATLAR { SEFER_ID = 611400, CIKIS_TESIS_ID = 611400, VARIS_TESIS_ID = 611401 },
                new SEFER_SEVKIYATLAR { SEFER_ID = 611400, CIKIS_TESIS_ID = 611401, VARIS_TESIS_ID = 611400 },
            }));

            // Each direction of the pair gets the same 11 km.
            Assert.Equal("611400>611401 11;611401>611400 11", Row("SELECT string_agg(cikis_tesis_id || '>' || varis_tesis_id || ' ' || ixdetec_km, ';' ORDER BY id) FROM po_db.sefer_sevkiyatlar WHERE sefer_id = 611400"));
        }

        [Fact]
        public void SaveSeferSevkiyatTopluReplacesTheLegsAndForgetsTheTracking()
        {
            // A trip with tracked km 345 and 2 tracking attempts, plus one old leg and two
            // tracking rows.
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, ats_km, ats_deneme, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (611500, 345, 2, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_sevkiyatlar (sefer_id, cikis_tesis_adi) VALUES (611500, 'ESKI BACAK')");
            TestDatabase.Execute("INSERT INTO po_db.takip_veri (sefer_id, km) VALUES (611500, 10), (611500, 20)");

            // The bulk call returns the saved legs.
            SEFER_SEVKIYATLAR[] legs = Bl().SaveSeferSevkiyatToplu(new[]
            {
                new SEFER_SEVKIYATLAR { SEFER_ID = 611500, CIKIS_TESIS_ADI = "YENI 1" },
                new SEFER_SEVKIYATLAR { SEFER_ID = 611500, CIKIS_TESIS_ADI = "YENI 2" },
            });

            Assert.All(legs, l => Assert.NotEqual(0, l.ID));
            // The old leg is gone; only the two new legs remain, each given company 600.
            Assert.Equal("YENI 1 600;YENI 2 600", Row("SELECT string_agg(cikis_tesis_adi || ' ' || ls_firma_id, ';' ORDER BY id) FROM po_db.sefer_sevkiyatlar WHERE sefer_id = 611500"));
            // Tracked km, attempt count and the number of tracking rows all drop to 0.
            Assert.Equal("0 0 0", Row("SELECT concat_ws(' ', ats_km, ats_deneme, (SELECT count(*) FROM po_db.takip_veri WHERE sefer_id = 611500)) FROM po_db.sefer WHERE id = 611500"));
            // no legs at all: nothing to replace
            Assert.Throws<CreaException>(() => Bl().SaveSeferSevkiyatToplu(new SEFER_SEVKIYATLAR[0]));
        }
    }
}

/*
 * Checks the route-optimisation layer for firm 600: road km between two dealers, a visiting order
 * from a starting dealer, a trip's stop order from its terminal, and region centres. Dealers are
 * seeded on one meridian, so km follow from latitude alone. GetBolgelerArasiKmBul writes the km it
 * finds to po_db.iki_bolge and returns a km already stored there. GetOptimizasyon and
 * GetOptimizasyonSefer chain these distances into an order of stops, and the facts check both the
 * order and the km of each step.
 */
using System;
using System.Globalization;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Road km between dealers (route stand-in on 55480, cached in IKI_BOLGE) and stop orders.
    /// Dealers lie on one meridian, 0.1° of latitude = 11.1 km: 39.9 → 40.0 is 11 km, 40.0 → 40.5 is 55 km.</summary>
    public class OptimizationTests
    {
        /// <summary>
        /// Each instance gets a session of firm 600 and user 600; the class is named by string and
        /// cast to the requested interface.
        /// </summary>
        private static T Create<T>(string className) =>
            (T)Program.CreateClass(className, new LsSession { LS_FIRMA_ID = 600, KULLANICI_ID = 600 });

        // a dealer: its ship-to point (lat, lon) and its customer row
        private static void Dealer(int bayiKodu, double enlem, string unvan)
        {
            // The ship-to code is the dealer code plus 50000, so 600011 has 650011, which later
            // appears as CIKIS_BOLGE_TESIS_ID. The longitude is always 32.8, so only latitude
            // separates dealers.
            TestDatabase.Execute($"INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, sevk_yeri_kodu, enlem, boylam) VALUES ({bayiKodu}, {bayiKodu + 50000}, {enlem.ToString(CultureInfo.InvariantCulture)}, 32.8)");
            // OVERRIDING SYSTEM VALUE lets the fact set the identity ID itself, here equal to the
            // dealer code.
            TestDatabase.Execute($"INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES ({bayiKodu}, {bayiKodu}, '{unvan}', 600)");
        }

        [Fact]
        public void GetBolgelerArasiKmBulAsksTheRouteServiceOnceAndKeepsTheKm()
        {
            Dealer(600001, 39.9, "KM BAYI A");
            Dealer(600002, 40.0, "KM BAYI B");
            IOptimizasyonBL bl = Create<IOptimizasyonBL>("OptimizasyonBL");

            // 39.9 to 40.0 is 0.1°, or 11.1 km, and is returned as 11; the third argument is 0 in
            // every call here.
            Assert.Equal(11, bl.GetBolgelerArasiKmBul(600001, 600002, 0));
            // The km is stored under the two dealer codes as departure and arrival.
            Assert.Equal(11, TestDatabase.Scalar("SELECT route_km FROM po_db.iki_bolge WHERE cikis_bolge = 600001 AND varis_bolge = 600002"));
        }

        [Fact]
        public void GetBolgelerArasiKmBulTakesAKeptKmAndGivesMinusOneForAnUnknownDealer()
        {
            TestDatabase.Execute("INSERT INTO po_db.iki_bolge (cikis_bolge, varis_bolge, route_km, ls_firma_id) VALUES (600004, 600005, 77, 600)");
            IOptimizasyonBL bl = Create<IOptimizasyonBL>("OptimizasyonBL");

            // A stored row of 77 km is returned even though neither code has coordinates.
            Assert.Equal(77, bl.GetBolgelerArasiKmBul(600004, 600005, 0));
            // Codes with neither a stored km nor ship-to coordinates give -1.
            Assert.Equal(-1, bl.GetBolgelerArasiKmBul(600098, 600099, 0));
        }

        [Fact]
        public void GetOptimizasyonVisitsTheNearestDealerFirst()
        {
            Dealer(600011, 39.9, "OPTIMIZASYON BASLANGIC");
            Dealer(600012, 40.0, "OPTIMIZASYON YAKIN BAYI");
            Dealer(600013, 40.5, "OPTIMIZASYON UZAK BAYI");
            IOptimizasyonBL bl = Create<IOptimizasyonBL>("OptimizasyonBL");

            COMPLEX_OPTIMIZASYON[] steps = bl.GetOptimizasyon(new COPLEX_OPTIMIZASYON_YUK_TAH
            {
                BASLANGIC = new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600011 },
                TAHLIYELER = new[]
                {
                    new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600013, SIPARIS_ID = 600513 },
                    new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600012, SIPARIS_ID = 600512 },
                },
            }).OPTIMIZASYON;

            // From 600011 the near dealer 600012 (11 km) comes before 600013 (0.6°, about 67 km),
            // and then 600012 to 600013 is 55 km. Steps are numbered 20 and 30, and the start has
            // no order, so its order ID is -1.
            Assert.Equal(new[] { "20 600011>600012 11 -1>600512 650011", "30 600012>600013 55 600512>600513 650012" },
                steps.Select(s => $"{s.ASAMA} {s.CIKIS_BOLGE_ID}>{s.VARIS_BOLGE_ID} {s.KM} {s.CIKIS_SIPARIS_ID}>{s.VARIS_SIPARIS_ID} {s.CIKIS_BOLGE_TESIS_ID}"));
            // the names are the first 14 letters of the title (SUBSTRING(UNVAN, 0, 15))
            Assert.Equal("OPTIMIZASYON B", steps[0].CIKIS_BOLGE_ADI);
            Assert.Equal("OPTIMIZASYON Y", steps[0].VARIS_BOLGE_ADI);
            // a dealer whose distance can't be found (no coordinates) comes last, not first
            TestDatabase.Execute("INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, sevk_yeri_kodu) VALUES (600014, 650014)");
            steps = bl.GetOptimizasyon(new COPLEX_OPTIMIZASYON_YUK_TAH
            {
                BASLANGIC = new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600011 },
                TAHLIYELER = new[] { new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600014 }, new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600012 } },
            }).OPTIMIZASYON;
            // 600014 has a ship-to row without coordinates. Its km is -1, and it is placed after
            // 600012 although it is listed first.
            Assert.Equal(new[] { "600011>600012 11", "600012>600014 -1" }, steps.Select(s => $"{s.CIKIS_BOLGE_ID}>{s.VARIS_BOLGE_ID} {s.KM}"));

            // An empty delivery list is rejected with a CreaException of type HATA.
            CreaException error = Assert.Throws<CreaException>(() => bl.GetOptimizasyon(new COPLEX_OPTIMIZASYON_YUK_TAH
            {
                BASLANGIC = new COMPLEX_OPTIMIZASYON_BOLGE { BOLGE_ID = 600011 },
                TAHLIYELER = new COMPLEX_OPTIMIZASYON_BOLGE[0],
            }));
            Assert.Equal(EHataTipi.HATA, error.HataTipi);
        }

        [Fact]
        public void GetOptimizasyonSeferOrdersTheTripsDealersFromItsTerminal()
        {
            Dealer(600021, 40.5, "SEFER UZAK BAYI");
            Dealer(600022, 40.0, "SEFER YAKIN BAYI");
            // The terminal is a map region at 39.9, 32.8, the same latitude as the first dealer in
            // the other facts.
            TestDatabase.Execute("INSERT INTO talmerix_db.map_bolge (id, adi, data, cinsi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (600701, 'OPT TERMINAL', 'POINT(32.8 39.9)', 0, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, terminal_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (600601, 600701, 600), (600602, 600701, 600)");
            TestDatabase.Execute("INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (600611, 600601, 600021, 600), (600612, 600601, 600022, 600)");
            // a cancelled ship-to point of the near dealer is not used
            TestDatabase.Execute("INSERT INTO po_db.musteriler_sevk_yerleri (bayi_kodu, sevk_yeri_kodu, enlem, boylam, iptal_tarihi) VALUES (600022, 650098, 41.0, 32.8, now())");
            IOptimizasyonBL bl = Create<IOptimizasyonBL>("OptimizasyonBL");

            CUSTOM_OPTIMIZASYON_SEFER[] stops = bl.GetOptimizasyonSefer(600601);

            // MESAFE is the km from the previous point: terminal to 600022 is 11, then 600022 to
            // 600021 is 55. The cancelled point at 41.0 is not used for 600022.
            Assert.Equal(new[] { "600612 600022 11", "600611 600021 55" }, stops.Select(s => $"{s.SIPARIS_ID} {s.BAYI_KODU} {s.MESAFE}"));
            // The terminal position is latitude then longitude with seven decimals, joined by
            // '%20'.
            Assert.Equal("39.9000000%2032.8000000", stops[0].TERMINAL_KONUM);
            // A terminal departure is stored with cikis_bolge_turu 1 and the terminal's ID.
            Assert.Equal(11, TestDatabase.Scalar("SELECT route_km FROM po_db.iki_bolge WHERE cikis_bolge_turu = 1 AND cikis_bolge_id = 600701 AND varis_bolge_id = 600022"));
            // a trip without orders has no stops
            Assert.Null(bl.GetOptimizasyonSefer(600602));
        }

        [Fact]
        public void GetBolgelerGivesEachRegionsCentre()
        {
            TestDatabase.Execute("INSERT INTO fenberio_soft_db.map_bolge (id, adi, turu, data, cinsi, tesis_kodu, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES " +
                "(600901, 'OPT BOLGE', 'BAYI', 'POINT(32.85 39.95)', 0, 600901, 600)");
            ISiparisBL bl = Create<ISiparisBL>("SiparisBL");

            CUSTOM_OPTIMIZASYON_BOLGE bolge = bl.GetBolgeler(new[] { 600901 }).Single();
            // MERKEZI reverses the WKT's longitude-first order into 'lat%20lon': POINT(32.85
            // 39.95) becomes '39.95%2032.85'.
            Assert.Equal("OPT BOLGE 39.95 32.85 39.95%2032.85", $"{bolge.ADI} {bolge.ENLEM} {bolge.BOYLAM} {bolge.MERKEZI}");
            // an unknown region
            Assert.Throws<CreaException>(() => bl.GetBolgeler(new[] { 600902 }));
        }
    }
}

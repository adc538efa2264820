/*
 * Exercises the order-management business layer for firm 901 against a test database. Each fact
 * seeds rows with raw SQL through TestDatabase, calls a SiparisBL method built by
 * Program.CreateClass, and checks the shaped result field by field. The Trip and Order helpers
 * derive every related key from one base ID, so a fact chooses one base per trip or dealer and the
 * truck, driver, terminal and ship-to keys follow from it. When nothing matches, some methods
 * return null, some an empty array, and some an object whose fields are empty; each fact checks
 * the case its method uses. The session's user ID decides which region or carrier links apply, so
 * several facts change it to show per-user filtering.
 */
using System;
using System.Globalization;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.BusinessLayer;
using NorveTor.SiparisYonetimi.Host;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Maps, route analysis, regions, dealer locations, call centre and carrier portal (firm 901).</summary>
    public class MapsRegionsTests
    {
        /// <summary>
        /// Every instance uses a session of firm 901. kullaniciId sets the session user, which
        /// region- and carrier-filtered methods read; 900901 is the user that the shipment-map fact
        /// links to region 900001.
        /// </summary>
        private static SiparisBL Bl(int kullaniciId = 900901)
        {
            return (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 901, KULLANICI_ID = kullaniciId });
        }

        /// <summary>
        /// Runs the statements one at a time, in the given order, so a later UPDATE can change rows
        /// that an earlier INSERT in the same call created.
        /// </summary>
        private static void Sql(params string[] statements)
        {
            foreach (string sql in statements) TestDatabase.Execute(sql);
        }

        /// <summary>A trip (ID id) with its truck (id+1, IMEI 'IMEI{id}'), driver (id+2) and terminal (RID id+3), loaded at 'yukleme'.</summary>
        private static void Trip(long id, string yukleme, string donus = "NULL", string extra = "")
        {
            // Keys follow from id: truck id+1, driver id+2, and terminal id+3, which is also the
            // return region. For example, Trip(900100, ...) makes truck 900101 with plate '06 PL
            // 900100', and the tracking row ties that truck to 'IMEI900100', the IMEI that GPS
            // rows use. yukleme and donus go in as raw SQL, so callers pass quoted literals, now()
            // expressions or NULL. extra has the form 'columns|values', and each half starts with
            // its own comma. Without a pipe, only the columns half is appended, so a pipe is
            // required whenever extra names columns.
            Sql($"INSERT INTO po_db.araclar (id, plaka, ls_firma_id) VALUES ({id + 1}, '06 PL {id}', 901)",
                $"INSERT INTO po_db.suruculer (id, adi, soyadi, tckn, ls_firma_id) VALUES ({id + 2}, 'Ali', 'Veli', 12345678901, 901)",
                $"INSERT INTO po_db.terminaller (id, rid, adi, enlem, boylam) VALUES ({id + 3}, {id + 3}, 'Kırıkkale Terminali Dolum', 39.9, 32.8)",
                $"INSERT INTO tracing_db.arac_takip_gelen_mesajlar_guncel (araclar_id, imei) VALUES ({id + 1}, 'IMEI{id}')",
                $"INSERT INTO po_db.sefer (id, kamyon_cekici_id, surucu_id, terminal_id, donus_bolge, yukleme_tarihi, donus_tarihi, ls_firma_id, operasyon_id{extra.Split('|')[0]}) " +
                $"VALUES ({id}, {id + 1}, {id + 2}, {id + 3}, {id + 3}, {yukleme}, {donus}, 901, 1{(extra.Contains("|") ? extra.Split('|')[1] : "")})");
        }

        /// <summary>A dealer (ID id, BAYI_KODU id) with a ship-to point, and an order of it (ID siparisId) on the trip.</summary>
        private static void Order(long seferId, long siparisId, int id, string unvan, int oncelik, string tahliye, double miktar, int varisKm = 0)
        {
            // The dealer ID, dealer code and ship-to ID all equal id, with address 'Adres {id}',
            // tax code 'VK{id}', region 900001, a ship-to point fixed at 40.1, 33.2, and waybill
            // 'IRS{siparisId}'. tahliye is raw SQL, so 'NULL' leaves the order undelivered. The
            // quantity is written with the invariant culture so SQL always gets a decimal point,
            // e.g. 4250.5 rather than 4250,5.
            Sql($"INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, adres, vergi_kodu, ls_firma_id, bolge_id) VALUES ({id}, {id}, '{unvan}', 'Adres {id}', 'VK{id}', 901, 900001)",
                $"INSERT INTO po_db.musteriler_sevk_yerleri (id, bayi_kodu, enlem, boylam, koordinat) VALUES ({id}, {id}, 40.1, 33.2, 'POINT(33.2 40.1)')",
                $"INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, musteri_unvan, oncelik, tahliye_tarihi, tahliye_miktar, varis_km, operator_irsaliye_no, tahliye_iptal, gaz_cekimi, ls_firma_id) " +
                $"VALUES ({siparisId}, {seferId}, {id}, '{unvan}', {oncelik}, {tahliye}, {miktar.ToString(CultureInfo.InvariantCulture)}, {varisKm}, 'IRS{siparisId}', 0, 0, 901)");
        }

        // ---- regions and road closures

        [Fact]
        public void RoadClosureZonesAreSavedUpdatedListedAndCancelled()
        {
            SiparisBL bl = Bl();
            // An ID of 0 inserts a new zone, and the four corner strings are stored as passed.
            Assert.True(bl.SaveYolkapamaBolgeler(0, "Köprü 901", "39.90,32.80", "39.90,32.90", "39.95,32.90", "39.95,32.80", 900001));
            var zone = bl.GetYolKapamaBolgeler().Single(z => z.ADI == "Köprü 901");
            Assert.Equal(new[] { "39.90,32.80", "39.90,32.90", "39.95,32.90", "39.95,32.80" }, new[] { zone.KOORDINAT1, zone.KOORDINAT2, zone.KOORDINAT3, zone.KOORDINAT4 });
            Assert.Equal(901, zone.LS_FIRMA_ID);
            Assert.Equal(900001, zone.BOLGE_ID);
            Assert.Null(zone.IPTAL_TARIHI);

            // Passing an existing ID updates that row instead of adding one. The corners are not
            // parsed as coordinates, because '1' to '4' are accepted.
            Assert.True(bl.SaveYolkapamaBolgeler(zone.ID, "Köprü 901b", "1", "2", "3", "4", 900001));
            Assert.Equal("Köprü 901b", bl.GetYolKapamaBolgeler().Single(z => z.ID == zone.ID).ADI);

            // Deletion only sets IPTAL_TARIHI, so the zone still appears in the listing
            // afterwards.
            Assert.True(bl.DeleteYolkapamaBolgeler(zone.ID));
            Assert.NotNull(bl.GetYolKapamaBolgeler().Single(z => z.ID == zone.ID).IPTAL_TARIHI);
            // an ID that is not there
            Assert.IsType<CreaException>(Record.Exception(() => bl.DeleteYolkapamaBolgeler(999999)));
        }

        [Fact]
        public void GetYolKapamaBayilerGivesTheRegionAndItsDealersOfFirm96()
        {
            // the code's SQL names firm 96
            Sql("INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id, enlem, boylam) VALUES (900002, 'Bölge 900002', 96, 39.9, 32.8)",
                "INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id, bolge_id) VALUES (900010, 900010, 'Bayi On', 96, 900002), (900011, 900011, 'Bayi İptal', 96, 900002)",
                "UPDATE po_db.musteriler SET iptal_tarihi = now() WHERE id = 900011",
                "INSERT INTO po_db.musteriler_sevk_yerleri (id, bayi_kodu, enlem, boylam) VALUES (900010, 900010, 40.1, 33.2), (900011, 900011, 40.2, 33.3)");
            // The cancelled dealer 900011 is left out, so only the active dealer and the region's
            // own row come back. The dealer's name is prefixed with its code and it carries its
            // ship-to latitude 40.1, while the region row carries the region's latitude 39.9.
            var rows = Bl().GetYolKapamaBayiler(900002).OrderBy(r => r.ADI).ToArray();
            Assert.Equal(new[] { "900010 Bayi On", "Bölge 900002" }, rows.Select(r => r.ADI));
            Assert.Equal(new double?[] { 40.1, 39.9 }, rows.Select(r => r.ENLEM));
            // An unknown region gives null, not an empty array.
            Assert.Null(Bl().GetYolKapamaBayiler(999999));
        }

        // ---- dealer locations

        [Fact]
        public void GetBayilerGivesTheFirmsDealersWithShortNameAndPoint()
        {
            // Dealer 900021 gets no ship-to row, which is why its KOORDINAT comes back empty.
            Sql("INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ls_firma_id) VALUES (900020, 900020, 'Uzun Unvanlı Petrol Ltd', 901), (900021, 900021, 'Kısa', 901)",
                "INSERT INTO po_db.musteriler_sevk_yerleri (id, bayi_kodu, enlem, boylam) VALUES (900020, 900020, 39.9, 32.85)");
            var bayiler = Bl().GetBayiler().Where(b => b.ID == 900020 || b.ID == 900021).ToArray();
            // GetBayiler returns 900021 before 900020, and UNVAN is the code plus the title.
            Assert.Equal(new[] { "900021 Kısa", "900020 Uzun Unvanlı Petrol Ltd" }, bayiler.Select(b => b.UNVAN));
            // UNVAN2 cuts a long prefixed title to its first 21 characters followed by '...', so
            // '900020 Uzun Unvanlı Petrol Ltd' becomes '900020 Uzun Unvanlı P...'; the
            // 11-character '900021 Kısa' is kept whole.
            Assert.Equal(new[] { "900021 Kısa", "900020 Uzun Unvanlı P..." }, bayiler.Select(b => b.UNVAN2));
            // The point is WKT with longitude first and seven decimals: latitude 39.9 and
            // longitude 32.85 give 'POINT(32.8500000 39.9000000)'.
            Assert.Equal(new[] { "", "POINT(32.8500000 39.9000000)" }, bayiler.Select(b => b.KOORDINAT));
        }

        [Fact]
        public void GetBayiKonumGuncelleGivesTheDealersLastDeliveryPoints()
        {
            Trip(900100, "'2026-01-10 08:00'");
            Order(900100, 900110, 900030, "Konum Bayi", 1, "'2026-01-10 10:30'", 5000);
            // Order 900111 is for the same dealer but has no delivery date, a quantity of 0 and no
            // recorded point. The single expected result shows it is not returned.
            Sql("UPDATE po_db.sefer_siparisler SET islem_enlem = 40.11, islem_boylam = 33.21 WHERE id = 900110",
                "INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, tahliye_miktar) VALUES (900111, 900100, 900030, 0)");
            var points = Bl().GetBayiKonumGuncelle("900030");
            var point = Assert.Single(points);
            Assert.Equal("06 PL 900100", point.PLAKA);
            // The delivery time is formatted dd.MM.yyyy HH:mm, and each point carries both where
            // the unload was recorded (40.11, 33.21) and the dealer's ship-to point (40.1, 33.2).
            Assert.Equal("10.01.2026 10:30", point.TAHLIYE_TARIHI);
            Assert.Equal(new double?[] { 40.11, 33.21, 40.1, 33.2 }, new[] { point.ISLEM_ENLEM, point.ISLEM_BOYLAM, point.BAYI_ENLEM, point.BAYI_BOYLAM });
            // The dealer code is passed as a string; an unknown code gives null.
            Assert.Null(Bl().GetBayiKonumGuncelle("999999"));
        }

        [Fact]
        public void SaveBayiKonumGuncelleAddsOrMovesTheShipToPoint()
        {
            // The first save for a code with no ship-to row inserts one, storing latitude,
            // longitude and a longitude-first WKT point with seven decimals.
            Assert.True(Bl().SaveBayiKonumGuncelle("900040", 39.9, 32.85));
            Assert.Equal("39.9 32.85 POINT(32.8500000 39.9000000)", TestDatabase.Scalar("SELECT enlem || ' ' || boylam || ' ' || koordinat FROM po_db.musteriler_sevk_yerleri WHERE bayi_kodu = 900040"));
            Assert.True(Bl().SaveBayiKonumGuncelle("900040", 40.5, 33));
            // string_agg over every row of the code yields a single entry, which shows the second
            // save moved the existing row rather than adding another.
            Assert.Equal("40.5 33 POINT(33.0000000 40.5000000)", TestDatabase.Scalar("SELECT string_agg(enlem || ' ' || boylam || ' ' || koordinat, ';') FROM po_db.musteriler_sevk_yerleri WHERE bayi_kodu = 900040"));
        }

        // ---- call centre and waybills

        [Fact]
        public void GetSiparisGivesTheWaybillOfADelivery()
        {
            // extra sets sefere_cikis_tarihi to 09:15. The waybill shows that time as its shipping
            // date and the 08:00 loading time as its issue date.
            Trip(900200, "'2026-01-10 08:00'", extra: ", sefere_cikis_tarihi|, '2026-01-10 09:15'");
            Order(900200, 900210, 900050, "Irsaliye Bayi", 1, "'2026-01-10 11:00'", 4250.5);
            Sql("UPDATE po_db.musteriler SET lpg_lisans_no = 'LPG/1', vergi_dairesi = 'Çankaya' WHERE id = 900050");
            var irsaliye = Bl().GetSiparis(900210);
            // The quantity 4250.5 comes back as the string '4250,5' with a comma decimal, and
            // dates use dd.MM.yyyy HH:mm.
            Assert.Equal(new[] { "10.01.2026 08:00", "10.01.2026 09:15", "Irsaliye Bayi", "Adres 900050", "900050", "IRS900210", "LPG/1", "Çankaya", "VK900050", "4250,5" },
                new[] { irsaliye.DUZENLEME_TARIHI, irsaliye.SEVK_TARIHI, irsaliye.BAYI_UNVAN, irsaliye.BAYI_ADRES, irsaliye.BAYI_KODU, irsaliye.IRSALIYE_NO,
                        irsaliye.LPG_LISANS_NO, irsaliye.BAYI_VERGI_DAIRESI, irsaliye.BAYI_VERGI_NUMARASI, irsaliye.VERILEN_MIKTAR });
            // An unknown order still yields an object, with empty fields instead of null.
            Assert.Null(Bl().GetSiparis(999999).BAYI_KODU);
        }

        [Fact]
        public void GetCagriMerkeziBayiGecmisGivesTheDealersDeliveries()
        {
            Trip(900300, "'2026-01-10 08:00'");
            Order(900300, 900310, 900060, "Çağrı Merkezi Uzun Unvanlı Bayi", 1, "'2026-01-10 11:05:30'", 3000);
            // The history is queried with 900060, which here is both the dealer and the map region
            // that the order is linked to through musteri_sevk_yeri_bolge_id.
            Sql("INSERT INTO fenberio_soft_db.map_bolge (id, data) VALUES (900060, 'POINT(33.2 40.1)')",
                "UPDATE po_db.sefer_siparisler SET musteri_sevk_yeri_bolge_id = 900060 WHERE id = 900310");
            var row = Assert.Single(Bl().GetCagriMerkeziBayiGecmis(900060));
            // Times keep their seconds here, unlike on the waybill. The title keeps its first 19
            // characters, 'Çağrı Merkezi Uzun ' including the trailing space, followed by '...',
            // and KOORDINAT comes back as the unchanged WKT text.
            Assert.Equal(new[] { "06 PL 900300", "Ali Veli", "10.01.2026 08:00:00", "10.01.2026 11:05:30", "Çağrı Merkezi Uzun ...", "POINT(33.2 40.1)" },
                new[] { row.PLAKA, row.SURUCU1, row.YUKLEME_TARIHI, row.TAHLIYE_TARIHI, row.MUSTERI_UNVAN, row.KOORDINAT });
            Assert.Null(Bl().GetCagriMerkeziBayiGecmis(999999));
        }

        [Fact]
        public void GetCagriMerkeziBayiGecmisAracMarksDeliveredStops()
        {
            Trip(900400, "'2026-01-10 08:00'");
            Order(900400, 900410, 900070, "Durak Bir", 1, "'2026-01-10 10:00'", 3000);
            Order(900400, 900411, 900071, "Durak İki", 2, "NULL", 0);
            var stops = Bl().GetCagriMerkeziBayiGecmisArac(900400);
            // Stops come back in priority order, each title with a leading space. The delivered
            // stop shows 'Tamamlandı' in KALAN_KM, and the stop with no delivery date shows '0'.
            Assert.Equal(new[] { " Durak Bir", " Durak İki" }, stops.Select(s => s.MUSTERI_UNVAN));
            Assert.Equal(new[] { "Tamamlandı", "0" }, stops.Select(s => s.KALAN_KM));
            // This point puts latitude before longitude with eight decimals, the reverse of the
            // dealer listings: ship-to 40.1, 33.2 gives 'POINT(40.10000000 33.20000000)'.
            Assert.Equal("POINT(40.10000000 33.20000000)", stops[0].KOORDINAT);
            Assert.Null(Bl().GetCagriMerkeziBayiGecmisArac(999999));
        }

        [Fact]
        public void GetEirsaliyeBarkodlistesiGivesAQrCodePerWaybill()
        {
            // extra gives the trip a terminal waybill and terminal name. These become the first
            // list entry, ahead of the order's own waybill.
            Trip(900500, "'2026-01-10 08:00'", extra: ", terminal_irsaliye_no, terminal_adi|, 'TRM900500', 'Kırıkkale Rafinerisi'");
            Order(900500, 900510, 900080, "Barkod Bayi Anonim", 1, "NULL", 0);
            var list = Bl().GetEirsaliyeBarkodlistesi(900500);
            Assert.Equal(new[] { "TRM900500", "IRS900510" }, list.Select(l => l.IRSALIYE_NO));
            // FIRMA_ADI keeps the first 9 characters followed by '...': 'Kırıkkale Rafinerisi'
            // becomes 'Kırıkkale...' and 'Barkod Bayi Anonim' becomes 'Barkod Ba...'.
            Assert.Equal(new[] { "Kırıkkale...", "Barkod Ba..." }, list.Select(l => l.FIRMA_ADI));
            Assert.All(list, l => Assert.False(string.IsNullOrEmpty(l.BARKOD)));
            // For an unknown trip this method gives an empty list, not null.
            Assert.Empty(Bl().GetEirsaliyeBarkodlistesi(999999));
        }

        // ---- trip maps and GPS

        [Fact]
        public void GetSederHaritaDataGivesTheTripItsStopsAndGpsTrackOncePerMinute()
        {
            // The trip runs from loading at 08:00 to return at 18:00, so the 19:00 GPS row below
            // falls after the return time.
            Trip(900600, "'2026-01-10 08:00'", "'2026-01-10 18:00'");
            Order(900600, 900610, 900090, "Harita Bayisi Uzun Adı", 1, "NULL", 0);
            Sql("INSERT INTO tracing_db.arac_takip_gelen_mesajlar_90 (imei, tarih, enlem, boylam, hiz, can_km, kontak_acikmi, yon) VALUES " +
                "('IMEI900600', '2026-01-10 09:00:00', 39.9, 32.8, 50, 100, 1, 90), ('IMEI900600', '2026-01-10 09:00:30', 39.91, 32.81, 50, 101, 1, 90), " +
                "('IMEI900600', '2026-01-10 09:02:00', 39.92, 32.82, 60, 102, 1, 90), ('IMEI900600', '2026-01-10 09:02:30', 39.93, 32.83, 0, 103, 0, 90), " +
                "('IMEI900600', '2026-01-10 09:05:00', 39.94, 32.84, 0, 104, 0, 180), ('IMEI900600', '2026-01-10 19:00:00', 39.95, 32.85, 0, 105, 0, 180)");
            var data = Bl().GetSederHaritaData(900600);
            // YUKLEME_ADI keeps 14 characters of the terminal name followed by '...', and the
            // loading point is the terminal's latitude 39.9 and longitude 32.8 written longitude
            // first.
            Assert.Equal(new[] { "06 PL 900600", "Ali Veli", "IMEI900600", "Kırıkkale Term...", "POINT(32.8000000 39.9000000)" },
                new[] { data.PLAKA, data.SURUCU, data.ARAC_IMEI, data.YUKLEME_ADI, data.YUKLEME_KOORDINAT });
            var bayi = Assert.Single(data.BAYILER);
            // The dealer name also keeps 14 characters, 'Harita Bayisi ' with its trailing space,
            // followed by '...'.
            Assert.Equal(new object[] { "Harita Bayisi ...", 900090, "POINT(33.2 40.1)" }, new object[] { bayi.BAYI_ADI, bayi.BAYI_KODU, bayi.BAYI_KOORDINAT });
            // The track is reduced to at most one row per minute, and from these six rows only
            // 09:02 and 09:05 remain.
            Assert.Equal(new[] { "10.01.2026 09:02", "10.01.2026 09:05" }, data.ARAC_GECMIS.Select(g => g.TARIH));
            // Ignition 1 is shown as 'EVET' and 0 as 'HAYIR'.
            Assert.Equal(new[] { "EVET", "HAYIR" }, data.ARAC_GECMIS.Select(g => g.KONTAK));
            // An unknown trip still gives an object, with an empty dealer list.
            Assert.Empty(Bl().GetSederHaritaData(999999).BAYILER);
        }

        [Fact]
        public void GetSevkiyatYonetimiSiparislerHaritaGivesOpenTripsOrdersOfTheUsersRegions()
        {
            Trip(900700, "'2026-01-10 08:00'");
            Order(900700, 900710, 900100, "Sevkiyat Bayi", 2, "NULL", 0);
            // For the order to show on the map, the trip needs region 900001, the dealer needs a
            // tank level, and the session user 900901 needs a link to that region.
            Sql("UPDATE po_db.sefer SET bolge_id = 900001 WHERE id = 900700",
                "UPDATE po_db.musteriler SET tank1 = 45.5 WHERE id = 900100",
                "INSERT INTO po_db.kullanici_bolge (kullanici_id, bolge_id) VALUES (900901, 900001)");
            var row = Assert.Single(Bl().GetSevkiyatYonetimiSiparislerHarita(900700, 900001, "2026-01-10"));
            // Coordinates come back as strings with six decimals, the unset second tank as 0, and
            // IKMAL_SIRA as the order's priority, 2.
            Assert.Equal(new object[] { "900100 Sevkiyat Bayi", "40.100000", "33.200000", 45.5, 0d, 2 },
                new object[] { row.BAYI, row.ENLEM, row.BOYLAM, row.TANK1, row.TANK2, row.IKMAL_SIRA });
            // Passing 0 for both the trip and the region still returns this order among the day's
            // others.
            Assert.Single(Bl().GetSevkiyatYonetimiSiparislerHarita(0, 0, "2026-01-10").Where(r => r.BAYI == "900100 Sevkiyat Bayi"));
            // from the host, as its users call it, "null" gives every loading date's orders of its user's regions
            Sql("INSERT INTO po_db.kullanici_bolge (kullanici_id, bolge_id) VALUES (1, 900001)");
            // Every argument reaches the method as a string through this path, and the untyped
            // result is cast back to the map row array.
            Assert.Single((CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA[])Program.Call("SiparisBL", "GetSevkiyatYonetimiSiparislerHarita", new[] { "900700", "900001", "null" }));
            // another day, another user's regions
            Assert.Null(Bl().GetSevkiyatYonetimiSiparislerHarita(900700, 900001, "2026-01-11"));
            Assert.Null(Bl(900902).GetSevkiyatYonetimiSiparislerHarita(900700, 900001, "2026-01-10"));
        }

        [Fact]
        public void GetHaritaSevkiyatlarGivesTheRegionsOpenTripsWithStatusAndGasLeft()
        {
            // Loading was a day ago in region 900003, with a full weight of 30000, an empty weight
            // of 15000 and a vehicle tare of 14000.
            Trip(900800, "now() - interval '1 day'", extra: ", bolge_id, kantar_dolu_kg, kantar_bos_kg, arac_dara|, 900003, 30000, 15000, 14000");
            Order(900800, 900810, 900110, "Harita Bir", 1, "now()", 5000);
            Order(900800, 900811, 900111, "Harita İki", 2, "NULL", 0);
            Sql("UPDATE po_db.sefer_siparisler SET planlanan_tahliye_miktar = 4000 WHERE id = 900811");
            Trip(900820, "now() - interval '1 day'", extra: ", bolge_id|, 900003");
            var trips = Bl().GetHaritaSevkiyatlar(900003);
            // Both open trips of region 900003 come back, in ID order.
            Assert.Equal(new long?[] { 900800, 900820 }, trips.Select(t => t.ID));
            // The trip with orders is 'DVM', and the trip with no orders is 'OND'.
            Assert.Equal(new[] { "DVM", "OND" }, trips.Select(t => t.STA));
            // The loaded gas is the full weight minus the tare, 30000 - 14000 = 16000; the empty
            // weight of 15000 does not enter it. Subtracting the delivered 5000 and the other
            // order's planned 4000 leaves 7000, and the trip without orders has 0.
            Assert.Equal(new double?[] { 16000 - 5000 - 4000, 0 }, trips.Select(t => t.DGAZ));
            // Orders are listed by priority, each with its sequence, dealer code and title.
            Assert.Equal(new[] { "1 900110 Harita Bir", "2 900111 Harita İki" }, trips[0].SIPARISLER.Select(s => s.SIR + " " + s.BAYI));
            Assert.Null(Bl().GetHaritaSevkiyatlar(999999));
        }

        [Fact]
        public void GetSeferAtsDetayFindsStopsAndSlowdownsAndTheLoadingSite()
        {
            // Only shipment 900130's departure facility 900120 has a map row, so shipment 900131,
            // which points at 900199, adds no facility.
            Sql("INSERT INTO fenberio_soft_db.map_bolge (id, adi, cinsi, data, ls_firma_id) VALUES (900120, 'Tesis 900120', 0, 'POINT(32.8 39.9)', 901)",
                "INSERT INTO po_db.sefer_sevkiyatlar (id, sefer_id, cikis_tesis_id) VALUES (900130, 900900, 900120), (900131, 900900, 900199)",
                "INSERT INTO po_db.takip_veri (id, sefer_id, tarih, hiz, enlem, boylam, adres, km, plaka, surucu) VALUES " +
                "(900140, 900900, '2026-01-10 09:00', 50, 39.0, 32.0, 'A', 1, 'P', 'S'), (900141, 900900, '2026-01-10 09:05', 0, 39.1, 32.1, 'B', 2, 'P', 'S'), " +
                "(900142, 900900, '2026-01-10 09:10', 0, 39.2, 32.2, 'C', 3, 'P', 'S'), (900143, 900900, '2026-01-10 09:25', 0, 39.3, 32.3, 'D', 4, 'P', 'S'), " +
                "(900144, 900900, '2026-01-10 09:30', 60, 39.4, 32.4, 'E', 5, 'P', 'S'), (900145, 900900, '2026-01-10 09:35', 60, 39.5, 32.5, 'F', 6, 'P', 'S')");
            var detay = Bl().GetSeferAtsDetay(900900);
            Assert.Equal(6, detay.TAKIP_VERI.Length);
            // Speed-0 rows B, C and D, from 09:05 to 09:25, give two stop entries. Both are at D's
            // latitude 39.3, with durations 00:15:00 and 00:25:00 and DURAKLAMA 0 and then 1.
            Assert.Equal(new[] { "C-00:15:00 D 39.3 0", "D-00:25:00 F 39.3 1" }, detay.COMPLEX_DURAKLAMA.Select(d => d.IHLAL_SURESI + " " + d.ADRES + " " + d.ENLEM.ToString(CultureInfo.InvariantCulture) + " " + d.DURAKLAMA));
            var tesis = Assert.Single(detay.TESISLER);
            // The facility's longitude-first WKT 'POINT(32.8 39.9)' is split into latitude 39.9
            // and longitude 32.8.
            Assert.Equal(("Tesis 900120", 39.9, 32.8), (tesis.ADI, tesis.ENLEM, tesis.BOYLAM));
            // An unknown trip gives an object whose tracking array is null.
            Assert.Null(Bl().GetSeferAtsDetay(999999).TAKIP_VERI);
        }

        // ---- route deviation analysis

        [Fact]
        public void GetSeferRotaAliziSeferlerGivesReturnedTripsOfThePeriodAndTheUsersRegions()
        {
            // extra sets the loading km to 1000, the return km to 1350, the carrier to 901001 and
            // the region to 900004, so SEFER_KM is 1350 - 1000 = 350.
            Trip(901000, "'2026-02-10 08:00'", "'2026-02-10 20:00'", ", yukleme_km, donus_km, nakliyeci_id, bolge_id|, 1000, 1350, 901001, 900004");
            Order(901000, 901010, 900130, "Rota Bir", 1, "NULL", 0);
            Sql("INSERT INTO po_db.operator_firma (id, unvan) VALUES (901001, 'Nakliyeci 901')",
                "INSERT INTO likid_soft_db.map_bolge (id, adi) VALUES (901003, 'Dönüş Yeri')",
                "UPDATE po_db.sefer SET donus_bolge = 901003 WHERE id = 901000",
                "INSERT INTO po_db.kullanici_bolge (kullanici_id, bolge_id) VALUES (900903, 900005)");
            // User 900904 has no kullanici_bolge row in this data, yet gets the trip. Dates here
            // use dd-MM-yyyy HH:mm, and DROP_SAYISI counts the trip's one order.
            var sefer = Assert.Single(Bl(900904).GetSeferRotaAliziSeferler(new DateTime(2026, 2, 10), new DateTime(2026, 2, 11)));
            Assert.Equal(new object[] { 901000L, "Nakliyeci 901", "06 PL 901000", "Kırıkkale Terminali Dolum", "10-02-2026 08:00", "Dönüş Yeri", "10-02-2026 20:00", 1, 350 },
                new object[] { sefer.ID, sefer.NAKLIYECI, sefer.PLAKA, sefer.YUKLEME_TERMINALI, sefer.YUKLEME_TARIHI, sefer.DONUS_YERI, sefer.DONUS_TARIHI, sefer.DROP_SAYISI, sefer.SEFER_KM });
            // a user whose regions don't hold the trip, and a period without it
            Assert.Null(Bl(900903).GetSeferRotaAliziSeferler(new DateTime(2026, 2, 10), new DateTime(2026, 2, 11)));
            Assert.Null(Bl(900904).GetSeferRotaAliziSeferler(new DateTime(2026, 2, 11), new DateTime(2026, 2, 12)));
        }

        [Fact]
        public void GetSeferRotaAliziSiparislerGivesTheStopsByKm()
        {
            Trip(901100, "'2026-02-10 08:00'");
            Order(901100, 901110, 900140, "Rota Son", 1, "'2026-02-10 12:00'", 100, 1200);
            Order(901100, 901111, 900141, "Rota İlk", 2, "'2026-02-10 10:00'", 100, 1100);
            // The stops are sorted by arrival km, 1100 before 1200, even though the 1200 km stop
            // has priority 1.
            var stops = Bl().GetSeferRotaAliziSiparisler(901100);
            Assert.Equal(new[] { "901111 900141 Rota İlk 10-02-2026 10:00 1100", "901110 900140 Rota Son 10-02-2026 12:00 1200" },
                stops.Select(s => $"{s.ID} {s.BAYI_KODU} {s.BAYI_UNVAN} {s.TAHLIYE_TARIHI} {s.VARIS_KM}"));
        }

        [Fact]
        public void GetSeferRotaAliziRotaComparesTheGpsLegWithTheMatrixRoute()
        {
            Trip(901200, "'2026-02-10 08:00'", "'2026-02-10 20:00'", ", yukleme_km, donus_km, bolge_id|, 1000, 1400, 901201");
            Sql("INSERT INTO po_db.bolgeler (id, bolge_adi, enlem, boylam) VALUES (901201, 'Rota Bölge', 39.0, 32.0)");
            Order(901200, 901210, 900150, "Leg Bir", 1, "'2026-02-10 10:00'", 100, 1100);
            Order(901200, 901211, 900151, "Leg İki", 2, "'2026-02-10 12:00'", 100, 1250);
            Order(901200, 901212, 900152, "Leg Üç", 3, "'2026-02-10 14:00'", 100, 1300);
            // The ship-to point of 900151 is moved to 41, 34. The matrix rows store the route as a
            // JSON list of 'lat lon' strings and the distance in metres: 148600 for the 900150 to
            // 900151 leg, and 99600 from region 901201 to 900150.
            Sql("UPDATE po_db.musteriler_sevk_yerleri SET enlem = 41, boylam = 34 WHERE bayi_kodu = 900151",
                "INSERT INTO po_db.bayiler_arasi (id, cikis_bayi_kodu, varis_bayi_kodu, route_koordinatlar, mesafe) VALUES (901220, 900150, 900151, '[\"40.1 33.2\",\"41 34\"]', 148600), (901221, 901201, 900150, NULL, 99600)",
                "INSERT INTO tracing_db.arac_takip_gelen_mesajlar_90 (imei, tarih, enlem, boylam, hiz, yon, mesafe) VALUES " +
                "('IMEI901200', '2026-02-10 09:59', 1, 1, 50, 1, 5000), ('IMEI901200', '2026-02-10 10:10', 40.2, 33.3, 40, 1, 5010), " +
                "('IMEI901200', '2026-02-10 10:20', 40.3, 33.4, 0, 1, 5020), ('IMEI901200', '2026-02-10 10:30', 40.3, 33.4, 0, 1, 5020), " +
                "('IMEI901200', '2026-02-10 11:50', 40.9, 33.9, 60, 1, 5160)");
            // The leg asked for ends at order 901211, so it runs from the previous stop, 900150
            // unloaded at 10:00, to 900151 unloaded at 12:00.
            var rota = Bl().GetSeferRotaAliziRota(901200, 901211);
            Assert.Equal(new double[] { 40.1, 33.2, 41, 34 }, new[] { rota.BASLANGIC_ENLEM, rota.BASLANGIC_BOYLAM, rota.BITIS_ENLEM, rota.BITIS_BOYLAM });
            // ARAC_KM is the difference in arrival km, 1250 - 1100 = 150. MATRIS_KM is 148600 m
            // shown as 149 km. GPS_KM is the last minus the first GPS distance inside the leg,
            // 5160 - 5010 = 150.
            Assert.Equal(new[] { 150, 149, 150 }, new[] { rota.ARAC_KM, rota.MATRIS_KM, rota.GPS_KM });
            // The 09:59 row comes before the 10:00 unload and is dropped. Of the two identical
            // rows at 10:20 and 10:30, only one 5020 entry is kept.
            Assert.Equal(new[] { 5010, 5020, 5160 }, rota.ARAC_ROTA.Select(r => r.MESAFE));
            // The JSON route strings are joined with ';'.
            Assert.Equal("40.1 33.2;41 34", rota.MATRIS_ROTA);
            // the first leg starts at the region
            var ilk = Bl().GetSeferRotaAliziRota(901200, 901210);
            // The first leg starts at region 901201's point 39, 32, and its ARAC_KM is the first
            // arrival km minus the loading km, 1100 - 1000 = 100.
            Assert.Equal(new double[] { 39, 32, 100 }, new double[] { ilk.BASLANGIC_ENLEM, ilk.BASLANGIC_BOYLAM, ilk.ARAC_KM });
            // An order not on the trip gives an object whose GPS route is null.
            Assert.Null(Bl().GetSeferRotaAliziRota(901200, 999999).ARAC_ROTA);
        }

        // ---- carrier portal

        [Fact]
        public void GetServisSeferlerGivesTheCarriersRecentTripsAndCachesThem()
        {
            // The loaded amount is 30000 - 14000 = 16000. Trip 901320, loaded nine days ago, is
            // not returned, while this trip, loaded two days ago, is.
            Trip(901300, "now() - interval '2 day'", extra: ", nakliyeci_id, terminal_irsaliye_no, kantar_dolu_kg, kantar_bos_kg, arac_dara|, 901301, 'M901300', 30000, 15000, 14000");
            Order(901300, 901310, 900160, "Servis Bayi", 1, "now()", 2500);
            Trip(901320, "now() - interval '9 day'", extra: ", nakliyeci_id|, 901301");
            // Links user 900905 to carrier 901301, which is how the user's trips are found.
            Sql("INSERT INTO po_db.kullanici_nakliyeci (id, kullanici_id, nakliyeci_id) VALUES (901330, 900905, 901301)");
            var sefer = Assert.Single(Bl(900905).GetServisSeferler());
            // The driver's TCKN comes back as a double.
            Assert.Equal(new object[] { 901300L, "06 PL 901300", "M901300", 12345678901d, 16000d },
                new object[] { sefer.SEFER_ID, sefer.KAMYON_CEKICI_PLAKA, sefer.MUHTELIF_IRSALIYE_NO, sefer.SURUCU_1_TCKN, sefer.YUKLEME_MIKTARI });
            var siparis = Assert.Single(sefer.SIPARISLER);
            Assert.Equal(new object[] { 901310L, 900160, "Servis Bayi", "VK900160", 2500d }, new object[] { siparis.SIPARIS_ID, siparis.BAYI_KODU, siparis.BAYI_UNVAN, siparis.BAYI_VERGI_KODU, siparis.TAHLIYE_MIKTAR });
            // kept for an hour: a new trip is not seen yet
            Trip(901340, "now() - interval '1 day'", extra: ", nakliyeci_id|, 901301");
            Assert.Single(Bl(900905).GetServisSeferler());
            // User 900906 has no carrier link and gets an empty array, so 900905's kept result is
            // not handed to another user.
            Assert.Empty(Bl(900906).GetServisSeferler());
        }
    }
}

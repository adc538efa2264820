/*
 * Runs the LYS order calls of LysBL and the bulk terminal calls of SiparisBL against a live test
 * database. Business classes are built by name through the host's CreateClass, with a session
 * carrying a company id. Most tests seed rows with raw SQL, make the call, then check the returned
 * objects or query the tables directly. Seeded IDs start at 700001 and ship names are distinct, so
 * each test can find its own rows in shared tables. Company scoping is checked by repeating a call
 * under another company id and expecting an empty list or a not-found message.
 */
using System;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.BusinessLayer;
using NorveTor.SiparisYonetimi.Host;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>LYS logistics orders (LysBL, IXDETEC_LYS) and the bulk terminal arrival and return (SiparisBL).</summary>
    public class LysTests
    {
        /// <summary>
        /// The company id defaults to 701; passing another one is how the tests show that rows stay
        /// within the caller's company.
        /// </summary>
        private static LysBL Lys(int firma = 701) => (LysBL)Program.CreateClass("LysBL", new LsSession { LS_FIRMA_ID = firma, KULLANICI_ID = 700001 });
        private static SiparisBL Siparis() => (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 701, KULLANICI_ID = 700001 });
        /// <summary>
        /// Convert.ToInt64 makes the count compare as a long, whatever numeric type the driver
        /// returns for count(*).
        /// </summary>
        private static long Count(string sql) => Convert.ToInt64(TestDatabase.Scalar(sql));

        [Fact]
        public void GetSiparisDatasetListsTheCompanysChoicesByRole()
        {
            // Company 702 gets one account per role flag and one load type. It also gets two
            // reference rows told apart by tur, and one live and one cancelled action. A company
            // 703 account holds every role; it and the cancelled action must not appear.
            TestDatabase.Execute(@"INSERT INTO ixdetec_lys.cari_hesaplar (id, kisa_tanim, ls_firma_id, operasyon_operator, operasyon_musteri, operasyon_gonderici, operasyon_alici)
                VALUES (700001, 'OPERATOR A', 702, 1, 0, 0, 0), (700002, 'MUSTERI B', 702, 0, 1, 1, 0), (700003, 'ALICI C', 702, 0, 0, 0, 1), (700004, 'BASKA', 703, 1, 1, 1, 1);
                INSERT INTO ixdetec_lys.yuk_tanimlari (id, yuk_adi, ls_firma_id) VALUES (700001, 'PROPAN', 702);
                INSERT INTO ixdetec_lys.referans_tablolar (id, adi, ls_firma_id, tur) VALUES (700001, '20 FT', 702, 'SIPARISLER.KONTEYNER_OLCU_ID'), (700002, 'GEMI', 702, 'SIPARISLER.TASIMA_SEKLI_ID');
                INSERT INTO ixdetec_lys.siparis_eylem_tanimlar (id, adi, ls_firma_id, iptal_tarihi) VALUES (700001, 'YUKLEME', 702, NULL), (700002, 'ESKI', 702, now())");
            var ds = Lys(702).GetSiparisDataset();
            Assert.Equal("OPERATOR A", Assert.Single(ds.OPERATORLER).TANIM);
            // MUSTERI B also has the sender flag, so it shows up here and again in GONDERICILER.
            Assert.Equal(700002, Assert.Single(ds.MUSTERILER).ID);
            Assert.Equal("MUSTERI B", Assert.Single(ds.GONDERICILER).TANIM);
            Assert.Equal("ALICI C", Assert.Single(ds.ALICILAR).TANIM);
            Assert.Equal("PROPAN", Assert.Single(ds.MAL_CINSLERI).TANIM);
            Assert.Equal("20 FT", Assert.Single(ds.TANK_OLCULERI).TANIM);
            Assert.Equal("YUKLEME", Assert.Single(ds.EYLEMLER).TANIM);
            // Company 704 has no seeded rows, so the list is empty; Assert.Empty also shows it is
            // not null.
            Assert.Empty(Lys(704).GetSiparisDataset().OPERATORLER);
        }

        [Fact]
        public void SaveSiparisInsertsThenUpdatesKeepingItsDate()
        {
            // An ID of 0 takes the insert path, and the returned object carries the new row's ID
            // for the update below.
            var yeni = Lys().SaveSiparis(0, 1, 2, 3, 4, "OPR", "GON", "MUS", "ALI", "SIP-H7", 5, "TC-1", 6);
            Assert.True(yeni.ID > 0);
            Assert.Equal("SIP-H7", TestDatabase.Scalar($"SELECT siparis_referans FROM ixdetec_lys.siparis WHERE id = {yeni.ID} AND ls_firma_id = 701"));
            // The order date is set by hand so the last check can show that an update keeps it
            // rather than restamping it.
            TestDatabase.Execute($"UPDATE ixdetec_lys.siparis SET siparis_tarihi = '2026-01-02 03:04:05' WHERE id = {yeni.ID}");
            // Passing the existing ID with a new reference and tank container number takes the
            // update path.
            var guncel = Lys().SaveSiparis((int)yeni.ID, 1, 2, 3, 4, "OPR", "GON", "MUS", "ALI", "SIP-H7B", 5, "TC-2", 6);
            Assert.Null(guncel.VALIDATION_MESSAGE);
            Assert.Equal("TC-2", TestDatabase.Scalar($"SELECT tankcontainer_no FROM ixdetec_lys.siparis WHERE id = {yeni.ID}"));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), TestDatabase.Scalar($"SELECT siparis_tarihi FROM ixdetec_lys.siparis WHERE id = {yeni.ID}"));
            // another company's order, or none, is not found
            Assert.Equal("Sipariş Bulunamadı !", Lys(702).SaveSiparis((int)yeni.ID, 1, 2, 3, 4, "", "", "", "", "X", 5, "", 6).VALIDATION_MESSAGE);
            // No test inserts order 799999, so the lookup fails even under the caller's own
            // company.
            Assert.Equal("Sipariş Bulunamadı !", Lys().SaveSiparis(799999, 1, 2, 3, 4, "", "", "", "", "X", 5, "", 6).VALIDATION_MESSAGE);
        }

        [Fact]
        public void SaveSiparisEylemAddsAndChangesAnActionOfAnOrder()
        {
            // The parent order is seeded first, because actions are saved against an existing
            // order ID.
            TestDatabase.Execute("INSERT INTO ixdetec_lys.siparis (id, ls_firma_id, siparis_tarihi) VALUES (700010, 701, now())");
            // The arguments are the action row ID (0 for a new row), the order ID and the action
            // definition ID.
            var eylem = Lys().SaveSiparisEylem(0, 700010, 700001);
            Assert.True(eylem.ID > 0);
            Assert.Equal(700001, TestDatabase.Scalar($"SELECT eylem_id FROM ixdetec_lys.siparis_eylemler WHERE id = {eylem.ID} AND siparis_id = 700010 AND ls_firma_id = 701"));
            // The sira column is set by hand so the update can be shown to change only eylem_id
            // and keep the position.
            TestDatabase.Execute($"UPDATE ixdetec_lys.siparis_eylemler SET sira = 5 WHERE id = {eylem.ID}");
            Assert.Null(Lys().SaveSiparisEylem(eylem.ID, 700010, 700002).VALIDATION_MESSAGE);
            // Concatenating in SQL checks both columns with one scalar: action 700002, still at
            // position 5.
            Assert.Equal("700002 5", TestDatabase.Scalar($"SELECT eylem_id || ' ' || sira FROM ixdetec_lys.siparis_eylemler WHERE id = {eylem.ID}"));
            // an unknown order, or an unknown action row, is refused
            Assert.Equal("Sipariş Bulunamadı !", Lys().SaveSiparisEylem(0, 799999, 700001).VALIDATION_MESSAGE);
            // Here the order exists but action row 799999 does not, and the same not-found message
            // comes back.
            Assert.Equal("Sipariş Bulunamadı !", Lys().SaveSiparisEylem(799999, 700010, 700001).VALIDATION_MESSAGE);
        }

        [Fact]
        public void SaveSiparisEylemSiralamaOrdersTheActionsThatGetSiparisReturns()
        {
            // Order 700011 starts with 700020 before 700021 by sira; 700022 belongs to order
            // 700012 with sira 9.
            TestDatabase.Execute(@"INSERT INTO ixdetec_lys.siparis (id, ls_firma_id, siparis_tarihi) VALUES (700011, 701, now()), (700012, 701, now());
                INSERT INTO ixdetec_lys.siparis_eylemler (id, siparis_id, eylem_id, sira, ls_firma_id) VALUES (700020, 700011, 1, 1, 701), (700021, 700011, 2, 2, 701), (700022, 700012, 3, 9, 701)");
            // The semicolon-separated action row IDs give the new order, and the list includes
            // 700022 from the other order.
            Assert.True(Lys().SaveSiparisEylemSiralama("700021;700020;700022", 700011));
            // GetSiparis now returns 700021 before 700020, and only the actions of order 700011.
            Assert.Equal(new[] { 700021, 700020 }, Lys().GetSiparis(700011).EYLEMLER.Select(e => e.ID));
            // The other order's row keeps sira 9, so IDs that belong elsewhere are left alone.
            Assert.Equal(9, TestDatabase.Scalar("SELECT sira FROM ixdetec_lys.siparis_eylemler WHERE id = 700022"));
        }

        [Fact]
        public void GetSiparisReturnsTheCompanysOrderOnly()
        {
            TestDatabase.Execute("INSERT INTO ixdetec_lys.siparis (id, ls_firma_id, siparis_referans) VALUES (700013, 701, 'REF-13')");
            var siparis = Lys().GetSiparis(700013);
            Assert.Equal("REF-13", siparis.SIPARIS_REFERANS);
            // With no action rows seeded, EYLEMLER is null rather than an empty list.
            Assert.Null(siparis.EYLEMLER);
            Assert.Equal("Sipariş Bulunamadı !", Lys(702).GetSiparis(700013).VALIDATION_MESSAGE);
        }

        [Fact]
        public void GetSiparisHavuzuFiltersByDateAndAction()
        {
            // Company 96 gets two orders inside the queried month, each with one action (700007
            // and 700008), and a third order outside the month.
            TestDatabase.Execute(@"INSERT INTO ixdetec_lys.siparis (id, ls_firma_id, siparis_tarihi) VALUES (700030, 96, '2026-03-10'), (700031, 96, '2026-03-11'), (700032, 96, '2026-05-01');
                INSERT INTO ixdetec_lys.siparis_eylemler (id, siparis_id, eylem_id, sira, ls_firma_id) VALUES (700030, 700030, 700007, 1, 96), (700031, 700031, 700008, 1, 96)");
            // from the host, as its users call it: "null" for the actions lists every order of the dates
            var hepsi = (SIPARIS[])Program.Call("LysBL", "GetSiparisHavuzu", new[] { "2026-03-01", "2026-03-31", "null" });
            Assert.Equal(new long[] { 700030, 700031 }, hepsi.Select(s => s.ID).OrderBy(i => i));
            Assert.Equal(700007, hepsi.First(s => s.ID == 700030).EYLEMLER.Single().EYLEM_ID);
            // A single action ID keeps only the orders that have that action, here 700031.
            Assert.Equal(700031, Assert.Single(Lys(96).GetSiparisHavuzu(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), "700008")).ID);
            // A comma-separated list matches either action, so both orders come back.
            Assert.Equal(new long[] { 700030, 700031 }, Lys(96).GetSiparisHavuzu(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), "700007,700008").Select(s => s.ID).OrderBy(i => i));
            // A range with no orders gives one element carrying the not-found message, not an
            // empty array.
            Assert.Equal("Sipariş Bulunamadı !", Assert.Single(Lys(96).GetSiparisHavuzu(new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), "null")).VALIDATION_MESSAGE);
        }

        // The bulk terminal scripts read company 3 and order type 25 (fixed in their SQL): these rows are told apart by their IDs and ship names.
        private const string Bulk = @"INSERT INTO ixdetec_lys.referans_tablolar (id, adi, ls_firma_id, tur) VALUES (700101, 'H7 GEMI TASIMA', 3, 'SIPARISLER.TASIMA_SEKLI_ID');
            INSERT INTO ixdetec_lys.tesis (id, adi, turu) VALUES (700101, 'H7 TERMINAL', 'TERMINAL');
            INSERT INTO ixdetec_lys.cari_hesaplar (id, kisa_tanim, ls_firma_id, operasyon_musteri) VALUES (700101, 'H7 MUSTERI', 3, 1);";

        [Fact]
        public void BulkArrivalListsGroupsAndOrdersAndStampsTheirArrival()
        {
            // Two type 25 orders share the ship H7 VARIS and have a departure terminal date but no
            // arrival date. Order 700103 is type 26 and must stay out of the group.
            TestDatabase.Execute(Bulk + @"INSERT INTO ixdetec_lys.siparisler (id, ls_firma_id, siparis_turu_id, gemi_adi, tasima_sekli_id, konteyner_no, cikis_terminali_id, cikis_terminal_tarihi, cari_musteri_id)
                VALUES (700101, 3, 25, 'H7 VARIS', 700101, 'K1', 700101, '2026-12-09 08:00', 700101), (700102, 3, 25, 'H7 VARIS', 700101, 'K2', 700101, '2026-12-09 08:00', 700101), (700103, 3, 26, 'H7 VARIS', 700101, 'K3', 700101, NULL, NULL)");
            var sip = Siparis();
            // Other rows in the shared table can form groups too, so the test picks its own group
            // by ship name.
            var grup = Assert.Single(sip.GetSiparisTopluVaris(), g => g.GEMI_ADI == "H7 VARIS");
            // The count is 2 because the type 26 order is left out, and the transport name is
            // resolved through referans_tablolar.
            Assert.Equal((2, "H7 GEMI TASIMA", 700101), (grup.SIPARIS_ADET.Value, grup.TASIMA_SEKLI, grup.TASIMA_SEKLI_ID.Value));
            // A group's orders are asked for by ship name, a null second argument and the
            // transport ID.
            var siparisler = sip.GetSiparisTopluVarisSiparisler("H7 VARIS", null, 700101);
            Assert.Equal(new int?[] { 700101, 700102 }, siparisler.Select(s => s.ID).OrderBy(i => i));
            // The departure date comes back as day.month.year text, and the terminal and customer
            // IDs are resolved to names.
            Assert.Equal(("H7 TERMINAL", "09.12.2026", "H7 MUSTERI"), (siparisler[0].CIKIS_TERMINALI, siparisler[0].CIKIS_TERMINAL_TARIHI, siparisler[0].MUSTERI));
            // An unmatched transport ID gives null, not an empty array.
            Assert.Null(sip.GetSiparisTopluVarisSiparisler("H7 VARIS", null, 700199));
            // The stamp string is split on '#': a leading field, a day.month.year time, then the
            // order IDs joined by '$'.
            Assert.True(sip.SetSiparisTopluVaris("0#11.12.2026 10:30#700101$700102"));
            Assert.Equal(2L, Count("SELECT count(*) FROM ixdetec_lys.siparisler WHERE id IN (700101, 700102) AND terminal_varis_tarihi = '2026-12-11 10:30'"));
            // Stamped orders drop out of the arrival list; the null-conditional also covers a list
            // that comes back null.
            Assert.Null(sip.GetSiparisTopluVaris()?.FirstOrDefault(g => g.GEMI_ADI == "H7 VARIS"));
            // data without its date and IDs is refused
            Assert.Throws<CreaException>(() => sip.SetSiparisTopluVaris("700101"));
        }

        [Fact]
        public void BulkReturnListsGroupsAndOrdersAndStampsTheirReturn()
        {
            // The bulk seed is reused with its IDs changed to 700111, so return rows stay apart
            // from the arrival test's rows.
            TestDatabase.Execute(Bulk.Replace("700101", "700111") + @"INSERT INTO ixdetec_lys.siparisler (id, ls_firma_id, siparis_turu_id, terminal_varis_tarihi, tahliye_tarihi, bos_tc_gemi_adi, bos_tc_tasima_sekli_id, konteyner_no, bos_tc_cikis_terminali_id, cari_musteri_id)
                VALUES (700111, 3, 25, '2026-12-01', '2026-12-02', 'H7 DONUS', 700111, 'K11', 700111, 700111), (700112, 3, 25, '2026-12-01', NULL, 'H7 DONUS', 700111, 'K12', 700111, 700111)");
            var sip = Siparis();
            var grup = Assert.Single(sip.GetSiparisTopluDonus(), g => g.GEMI_ADI == "H7 DONUS");
            // Only 700111 has a tahliye_tarihi, so the group counts 1 order even though both
            // orders have arrived.
            Assert.Equal((1, "H7 GEMI TASIMA", 700111), (grup.SIPARIS_ADET.Value, grup.TASIMA_SEKLI, grup.TASIMA_SEKLI_ID.Value));
            // Order 700112 lacks a tahliye_tarihi and is not listed, so Assert.Single holds.
            var siparis = Assert.Single(sip.GetSiparisTopluDonusSiparisler("H7 DONUS", null, 700111));
            Assert.Equal((700111, "H7 TERMINAL", "H7 MUSTERI"), (siparis.ID.Value, siparis.BOS_TC_CIKIS_TERMINALI, siparis.MUSTERI));
            Assert.Null(sip.GetSiparisTopluDonusSiparisler("H7 DONUS", null, 700199));
            // The format matches the arrival stamp, here with a date only, and it fills
            // bos_tc_terminal_cikis_tarihi.
            Assert.True(sip.SetSiparisTopluDonus("0#12.12.2026#700111"));
            Assert.Equal(new DateTime(2026, 12, 12), TestDatabase.Scalar("SELECT bos_tc_terminal_cikis_tarihi FROM ixdetec_lys.siparisler WHERE id = 700111"));
            Assert.Null(sip.GetSiparisTopluDonus()?.FirstOrDefault(g => g.GEMI_ADI == "H7 DONUS"));
            // A date field that does not parse as day.month.year makes the call throw.
            Assert.Throws<CreaException>(() => sip.SetSiparisTopluDonus("0#yarin#700111"));
        }
    }
}

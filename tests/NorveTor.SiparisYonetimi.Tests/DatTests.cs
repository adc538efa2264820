/*
 * Runs the order business layer's DAT methods against a real test database. Each test writes its
 * setup rows with plain SQL through TestDatabase, calls one method on a fresh ISiparisBL, and
 * checks either the returned objects or the rows the call left behind, read back as one scalar.
 * The helpers Talep, Plan, PlanSiparis and Tanker fill in fixed defaults, so a test only states
 * ids, quantities and compartments. Each test keeps to its own block of ids and filters or picks
 * results by those ids, so rows from other tests do not change its checks.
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
    /// <summary>The DAT jobs: demands, tanker compartments, trips, revenue import and report.</summary>
    public class DatTests
    {
        private static ISiparisBL Bl()
        {
            // A new business object is created through the host's Program.CreateClass for every
            // call. Its session's LS_FIRMA_ID 800 and KULLANICI_ID 800001 match the ls_firma_id
            // the helpers insert, and they are what the import and plan tests read back as
            // ls_firma_id and kullanici_id.
            return (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 800, KULLANICI_ID = 800001 });
        }

        /// <summary>
        /// The value comes back as object, so each Assert.Equal compares with object equality: the
        /// expected literal must have the same type as the column value (for example 5000.0 for a
        /// double column, or a value converted to long first).
        /// </summary>
        private static object Scalar(string sql) => TestDatabase.Scalar(sql);

        /// <summary>
        /// Gun is the day the helpers write as shipment, plan and load date, and most business
        /// methods take it as the day to list or change.
        /// </summary>
        private static readonly DateTime Gun = new DateTime(2026, 6, 1);

        /// <summary>A demand line of e-order <paramref name="eOrder"/> for dealer <paramref name="musteri"/>, shipped on 2026-06-01.</summary>
        private static void Talep(int id, int eOrder, int musteri, int orderNumber, double miktar, int oracle = 0, string more = "", string values = "")
        {
            // more and values append extra columns and their values, each beginning with its own
            // comma (", iptal_tarihi" with ", '...'" cancels the line). The e-order number is
            // quoted as text while customer and quantity are not. The product code is 'LPG-' plus
            // the id, so a test can give that demand its own product name.
            TestDatabase.Execute($@"INSERT INTO po_db.sefer_bayi_talepleri (id, e_order_siparis_no, musteri_no, order_number, miktar, oracle, ls_firma_id, sevkiyat_tarihi,
                dolum_terminali, istasyon_adi, urun_kodu, mukerrer, urun_kesafet{more}) VALUES ({id}, '{eOrder}', {musteri}, {orderNumber}, {miktar}, {oracle}, 800, '2026-06-01',
                'H8 DOLUM', 'H8 ISTASYON', 'LPG-{id}', 0, 0.55{values})");
        }

        /// <summary>A DAT plan of tanker <paramref name="arac"/> on 2026-06-01 with one order in its compartment <paramref name="goz"/>
        /// (E_ORDER_TALEP_ID is the demand's e-order number).</summary>
        private static void PlanSiparis(int id, int plan, int arac, int talep, int goz, double miktar)
        {
            // e_order_talep_id is copied from the demand row by a subquery, so the demand must be
            // inserted first or the column stays NULL. istasyon_no is set to the demand id and the
            // station name to 'H8 ISTASYON ' plus that id, which some assertions read back.
            TestDatabase.Execute($@"INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_planlanan_id, arac_id, talep_id, e_order_talep_id, arac_goz_no, miktar, yukleme_tarihi,
                ls_firma_id, istasyon_no, istasyonun_adi, urun_cinsi, urun_kesafet, operasyon_id) VALUES ({id}, {plan}, {arac}, {talep}, (SELECT e_order_siparis_no FROM po_db.sefer_bayi_talepleri WHERE id = {talep}), {goz}, {miktar}, '2026-06-01',
                800, {talep}, 'H8 ISTASYON {talep}', 'LPG', 0.55, 2)");
        }

        private static void Plan(int id, int arac, string tarih = "2026-06-01")
        {
            // An approved plan (onay 1) in operation 2. A tarih other than the default lets a test
            // show that only the given day's plans are changed.
            TestDatabase.Execute($"INSERT INTO po_db.sefer_planlanan (id, arac_id, tarih, operasyon_id, ls_firma_id, onay) VALUES ({id}, {arac}, '{tarih}', 2, 800, 1)");
        }

        // ---- demands
        [Fact]
        public void GetDatSiparisTalapleriMusteriGroupsTheDemandsOfAnEOrderWithTheirLinesAndPlates()
        {
            // A customer row gives the city and a vehicle row gives the plate that the plan's
            // tanker shows on the grouped customer.
            TestDatabase.Execute("INSERT INTO po_db.musteriler (id, bayi_kodu, sehir) VALUES (800701, 800701, 'ANKARA'); INSERT INTO po_db.araclar (id, plaka) VALUES (800701, '80 DAT 701')");
            Talep(800701, 810701, 800701, 870001, 10000);
            Talep(800702, 810701, 800701, 870002, 5000);
            Plan(800701, 800701);
            PlanSiparis(800701, 800701, 800701, 800701, 1, 4000);

            // Single with a customer filter ignores customers left by other tests; exactly one
            // group must exist for customer 800701.
            DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI musteri = Assert.Single(Bl().GetDatSiparisTalapleriMusteri(Gun, "x"), m => m.MUSTERI_NO == 800701);

            // The customer number is put in front of the demand's station name.
            Assert.Equal("800701 H8 ISTASYON", musteri.ISTASYON_ADI);
            Assert.Equal("ANKARA", musteri.ISTASYON_SEHIR);
            // Requested is 10000 + 5000 = 15000, loaded is the one planned order's 4000, and
            // remaining is 15000 - 4000 = 11000.
            Assert.Equal(new double?[] { 15000, 4000, 11000 }, new[] { musteri.TALEP_EDILEN_MIKTAR, musteri.YUKLENEN_MIKTAR, musteri.KALAN_MIKTAR });
            Assert.Equal(new int?[] { 870001, 870002 }, musteri.BAYI_TALEPLERI.Select(t => t.ORDER_NUMBER).OrderBy(o => o).ToArray());
            Assert.Equal("80 DAT 701", musteri.PLAKA);
            // Both demand lines' order numbers end the text, joined by " - " in ascending order.
            Assert.EndsWith("870001 - 870002", musteri.ORDER_NUMBER);
        }

        [Fact]
        public void GetDatSiparisTalapleriMusteri2ListsTheCustomersWithoutTheirLines()
        {
            Talep(800706, 800706, 800706, 870006, 7000);
            // This second line has a cancel date, so it must not count toward the customer.
            Talep(800707, 800707, 800706, 870007, 3000, 0, ", iptal_tarihi", ", '2026-05-30'");

            DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI musteri = Assert.Single(Bl().GetDatSiparisTalapleriMusteri2(Gun, "x"), m => m.MUSTERI_NO == 800706);

            // Only the live 7000 line counts, and only its order number appears. The lines list is
            // left null by this variant.
            Assert.Equal(7000, musteri.TALEP_EDILEN_MIKTAR);
            Assert.Equal("870006", musteri.ORDER_NUMBER);
            Assert.Null(musteri.BAYI_TALEPLERI);
        }

        [Fact]
        public void GetDatSiparisTalapleriGivesEachLinesSapStatusAndHolds()
        {
            // oracle 1, 0 and 2 give three different SAP states. The third line shares e-order
            // 800711 but belongs to customer 800719.
            Talep(800711, 800711, 800711, 870011, 8000, 1);
            Talep(800712, 800711, 800711, 870012, 2000, 0);
            Talep(800713, 800711, 800719, 870013, 1000, 2);
            // A hold on order 870011 with sevkiyat 0 attaches to the first line and sets its
            // status and colour.
            TestDatabase.Execute("INSERT INTO po_db.soldalor_entegrasyon_siparis_durdurmalar (order_number, sevkiyat, konuldugu_tarih, durdurma_kodu) VALUES (870011, 0, '2026-05-31 08:15', 'KREDI')");

            DAT_SIPARIS_BAYI_TALEPLERI[] talepler = Bl().GetDatSiparisTalapleri(Gun, 0, "800711");

            // With 0 as the second argument, all three lines of e-order 800711 come back, the
            // other customer's line included.
            Assert.Equal(3, talepler.Length);
            DAT_SIPARIS_BAYI_TALEPLERI durdurulan = talepler.Single(t => t.ID == 800711);
            Assert.Equal("SIPARIS_DURDURMALI_REDDEDILDI", durdurulan.STATU);
            Assert.Equal("#ff8282", durdurulan.RENK);
            // The hold's stored timestamp comes back formatted as day.month.year hours:minutes.
            Assert.Equal("31.05.2026 08:15", Assert.Single(durdurulan.DURDURMALAR)._KONULDUGU_TARIH);
            DAT_SIPARIS_BAYI_TALEPLERI bekleyen = talepler.Single(t => t.ID == 800712);
            Assert.Equal("ORACLE-CEVAP-BEKLIYOR", bekleyen.STATU);
            // A line with no hold has a null hold list, not an empty one.
            Assert.Null(bekleyen.DURDURMALAR);
            // With 800711 as the second argument only two lines remain, the same count as the
            // lines whose customer is 800711.
            Assert.Equal(2, Bl().GetDatSiparisTalapleri(Gun, 800711, "800711").Length);
        }

        [Fact]
        public void GetDatTerminallerListsTheDatTerminals()
        {
            // Only the terminal with operasyon_id 2 may be listed; the operation 1 terminal must
            // be left out.
            TestDatabase.Execute("INSERT INTO po_db.terminaller (id, adi, operasyon_id) VALUES (800721, 'H8 DAT TERMINAL', 2), (800722, 'H8 LPG TERMINAL', 1)");
            int[] ids = Bl().GetDatTerminaller().Select(t => t.ID).ToArray();
            Assert.Contains(800721, ids);
            Assert.DoesNotContain(800722, ids);
        }

        [Fact]
        public void SaveDatBayiTalepTarihMovesTheWholeEOrderAndKeepsTheOldDate()
        {
            // 800731 and 800732 share e-order 800731, 800733 has its own e-order, and 800734 is
            // cancelled.
            Talep(800731, 800731, 800731, 870031, 1000);
            Talep(800732, 800731, 800731, 870032, 1000);
            Talep(800733, 800733, 800731, 870033, 1000);
            Talep(800734, 800734, 800731, 870034, 1000, 0, ", iptal_tarihi", ", '2026-05-30'");

            // Moving 800731 moves every live line of its e-order. Moving the cancelled 800734
            // still returns true.
            Assert.True(Bl().SaveDatBayiTalepTarih(800731, new DateTime(2026, 6, 3)));
            Assert.True(Bl().SaveDatBayiTalepTarih(800734, new DateTime(2026, 6, 3)));

            // Moved lines keep the old day in eski_sevk_tarihi. 800733, from another e-order, and
            // the cancelled 800734 keep their date and get no old date (empty text).
            Assert.Equal("800731:2026-06-03:2026-06-01,800732:2026-06-03:2026-06-01,800733:2026-06-01:,800734:2026-06-01:",
                Scalar("SELECT string_agg(id || ':' || sevkiyat_tarihi::date || ':' || coalesce(eski_sevk_tarihi::date::text, ''), ',' ORDER BY id) FROM po_db.sefer_bayi_talepleri WHERE id BETWEEN 800731 AND 800734"));
        }

        [Fact]
        public void GetDatSiparisIptalNedenleriListsTheCancelReasons()
        {
            // Only rows whose tablo is DAT_SIPARIS_IPTAL_NEDENLERI count as cancel reasons; the
            // 'BASKA' row must not be listed.
            TestDatabase.Execute("INSERT INTO po_db.tablo_aciklama (id, tablo, kodu, aciklama) VALUES (800741, 'DAT_SIPARIS_IPTAL_NEDENLERI', 'Z1', 'H8 MUSTERI VAZGECTI'), (800742, 'BASKA', 'Z2', 'H8 BASKA')");
            int[] ids = Bl().GetDatSiparisIptalNedenleri().Select(t => t.ID).ToArray();
            Assert.Contains(800741, ids);
            Assert.DoesNotContain(800742, ids);
        }

        [Fact]
        public void SaveDatSiparisIptalQueuesTheCancelForSap()
        {
            // The demand and the cancel reason both use id 800751, and both call arguments are
            // 800751.
            Talep(800751, 800751, 800751, 870051, 1000, 1);
            TestDatabase.Execute("INSERT INTO po_db.tablo_aciklama (id, tablo, kodu, aciklama) VALUES (800751, 'DAT_SIPARIS_IPTAL_NEDENLERI', 'Z5', 'H8 IPTAL')");

            Assert.True(Bl().SaveDatSiparisIptal(800751, 800751));

            // The queued cancel row has is_tipi DAT, crea_statu 3, erp_statu 0, the demand's order
            // number, the reason's code and text, and iptal 1. Its ls_firma_id is 96, not the
            // session's 800.
            Assert.Equal("DAT|3|0|870051|96|Z5|H8 IPTAL|1", Scalar(@"SELECT concat_ws('|', is_tipi, crea_statu, erp_statu, order_number, ls_firma_id, iptal_kodu, iptal_aciklama, iptal)
                FROM po_db.soldalor_entegrasyon_siparis WHERE e_order_siparis_id = 800751"));
        }

        [Fact]
        public void GetDatSiparisEntegrasyonLogGivesThePlansSapLogWithItsTime()
        {
            TestDatabase.Execute("INSERT INTO po_db.soldalor_entegrasyon_log (siparis_id, tarih, mesaj) VALUES (800761, '2026-06-01 14:05:09', 'H8 SAP OK')");
            SOLDALOR_ENTEGRASYON_LOG log = Assert.Single(Bl().GetDatSiparisEntegrasyonLog(800761));
            Assert.Equal("H8 SAP OK", log.MESAJ);
            // The log time comes back as day-month-year with seconds, in TARIH2.
            Assert.Equal("01-06-2026 14:05:09", log.TARIH2);
        }

        /// <summary>
        /// A string.Format template for one Excel line as JSON. Doubled braces become literal
        /// braces. {0} is the customer, {1} the e-order, {2} the product and {3} the quantity, all
        /// written as JSON strings.
        /// </summary>
        private const string ExcelSatiri = "{{\"TERMINAL_ADI\":\"H8 DOLUM\",\"MUSTERI_NO\":\"{0}\",\"ISTASYON_ADI\":\"H8 EXCEL\",\"SEVKIYAT_TARIHI\":\"08.06.2026\",\"ACIKLAMA\":\"\",\"E_ORDER_SIPARIS_NO\":\"{1}\",\"ODEME_KOSULU\":\"P\",\"URUN_KODU\":\"{2}\",\"MIKTAR\":\"{3}\",\"SIPARIS_TARIHI\":\"05.06.2026\"}}";

        [Fact]
        public void SaveDatTaleplerImportsTheExcelAndQueuesOneSapOrderPerEOrder()
        {
            string json = "[" + string.Join(",", string.Format(ExcelSatiri, 800771, 800771, "LPG-A", "6000"), string.Format(ExcelSatiri, 800771, 800771, "LPG-B", "4000")) + "]";

            // The payload is the shipment day, then '$', then the JSON array of lines.
            Assert.True(Bl().SaveDatTalepler("08.06.2026$" + json));

            // Both lines become demands of e-order 800771 with oracle 0 on the payload's day.
            Assert.Equal(2, Scalar("SELECT count(*) FROM po_db.sefer_bayi_talepleri WHERE e_order_siparis_no = '800771' AND oracle = 0 AND ls_firma_id = 800 AND sevkiyat_tarihi = '2026-06-08'"));
            // The two lines of one e-order give a single queued SAP order with crea_statu 1. Its
            // product rows, in sira_no order, are LPG-A 6000 and LPG-B 4000.
            Assert.Equal("DAT|1|800771|DAT-SIPARIS-YONETIMI-EXCEL|LPG-A:6000,LPG-B:4000", Scalar(@"SELECT concat_ws('|', s.is_tipi, s.crea_statu, s.bayi_kodu, s.sistem,
                (SELECT string_agg(u.urun_kodu || ':' || u.miktar, ',' ORDER BY u.sira_no) FROM po_db.soldalor_entegrasyon_siparis_urunler u WHERE u.entegrasyon_siparis_id = s.id))
                FROM po_db.soldalor_entegrasyon_siparis s WHERE s.e_order_siparis_id = 800771"));
            // The import summary for this firm and user counts 2 imported lines.
            Assert.Equal(2, Scalar("SELECT siparis_adet FROM po_db.sefer_bayi_talepleri_excel WHERE ls_firma_id = 800 AND kullanici_id = 800001"));
        }

        [Fact]
        public void SaveDatTaleplerWithABadLineImportsNothing()
        {
            // The second line's quantity is not a number, so the whole import must fail, including
            // the valid first line and its separate e-order.
            string json = "[" + string.Join(",", string.Format(ExcelSatiri, 800776, 800776, "LPG-A", "6000"), string.Format(ExcelSatiri, 800776, 800777, "LPG-B", "dört bin")) + "]";
            Assert.Throws<CreaException>(() => Bl().SaveDatTalepler("08.06.2026$" + json));
            // A payload with no '$' and no JSON part is rejected too.
            Assert.Throws<CreaException>(() => Bl().SaveDatTalepler("08.06.2026"));
            Assert.Equal(0, Scalar("SELECT count(*) FROM po_db.sefer_bayi_talepleri WHERE e_order_siparis_no IN ('800776', '800777')"));
        }

        [Fact]
        public void GetDatTaleplerGivesEachDemandsSapStatusAndProductName()
        {
            TestDatabase.Execute("INSERT INTO po_db.urun_cinsi (stok_kodu, adi) VALUES ('LPG-800781', 'H8 OTOGAZ')");
            // oracle -1, a cancelled line with oracle 1, and oracle 8 with a note. Only the two
            // live lines are expected back.
            Talep(800781, 800781, 800781, 870081, 9000, -1);
            Talep(800782, 800782, 800781, 870082, 9000, 1, ", iptal_tarihi", ", '2026-05-30'");
            Talep(800783, 800783, 800781, 870083, 9000, 8, ", aciklama", ", 'H8 NOT'");
            // This hold on 870081 has sevkiyat 1, unlike the 0 in the earlier hold test, and it
            // still shows on the demand.
            TestDatabase.Execute("INSERT INTO po_db.soldalor_entegrasyon_siparis_durdurmalar (order_number, sevkiyat, konuldugu_tarih, durdurma_kodu) VALUES (870081, 1, '2026-05-31 09:00', 'KREDI')");

            CUSTOM_SEFER_BAYI_TALEPLER_ISLEM[] talepler = Bl().GetDatTalepler(Gun).Where(t => t.MUSTERI_NO == 800781).OrderBy(t => t.ID).ToArray();

            // Ordered by id: oracle -1 reads PLANLAMADA and oracle 8 reads SAP-RED. The cancelled
            // 800782 is absent.
            Assert.Equal(new[] { "PLANLAMADA", "SAP-RED" }, talepler.Select(t => t.STATU).ToArray());
            // URUN_KODU carries the product name found through urun_cinsi.stok_kodu, not the raw
            // 'LPG-800781' code.
            Assert.Equal("H8 OTOGAZ", talepler[0].URUN_KODU);
            Assert.Equal(9000, talepler[0].MIKTAR);
            Assert.Equal("H8 NOT", talepler[1].ACIKLAMA);
            Assert.Equal("31.05.2026 09:00", Assert.Single(talepler[0].DURDURMALAR)._KONULDUGU_TARIH);
        }

        // ---- tanker compartments
        [Fact]
        public void SaveDatAracSeferPlansTheTankerWithItsTractor()
        {
            // 800801 is a trailer (ROMORK). The tractor 800802 (CEKICI) points to it through
            // romork_id.
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, tur) VALUES (800801, '80 R 801', 'ROMORK'), (800802, '80 C 802', 'CEKICI'); UPDATE po_db.araclar SET romork_id = 800801 WHERE id = 800802");
            Assert.True(Bl().SaveDatAracSefer(800801, Gun));
            Assert.True(Bl().SaveDatAracSefer(800802, Gun));
            // Planning the trailer records the tractor that pulls it as cekici_arac_id. Planning
            // the tractor itself records 0.
            Assert.Equal("800801:800802,800802:0", Scalar(@"SELECT string_agg(arac_id || ':' || cekici_arac_id, ',' ORDER BY arac_id) FROM po_db.sefer_planlanan
                WHERE arac_id IN (800801, 800802) AND tarih = '2026-06-01' AND operasyon_id = 2 AND ls_firma_id = 800 AND kullanici_id = 800001"));
        }

        [Fact]
        public void DeleteDatAracSeferCancelsThePlanItsOrdersAndReopensTheDemands()
        {
            Talep(800811, 800811, 800811, 870111, 5000, 1);
            Plan(800811, 800811);
            PlanSiparis(800811, 800811, 800811, 800811, 1, 5000);

            // Deleting a plan cancels the plan and its planned order, and sets the demand's oracle
            // from 1 back to -1.
            Assert.True(Bl().DeleteDatAracSefer(800811));
            Assert.Equal("t|t|-1", Scalar(@"SELECT concat_ws('|', (SELECT iptal_tarihi IS NOT NULL FROM po_db.sefer_planlanan WHERE id = 800811),
                (SELECT iptal_tarihi IS NOT NULL FROM po_db.sefer_planlanan_siparisler WHERE id = 800811), (SELECT oracle FROM po_db.sefer_bayi_talepleri WHERE id = 800811))"));
            // An unknown plan id raises CreaException instead of returning false.
            Assert.Throws<CreaException>(() => Bl().DeleteDatAracSefer(899999));
        }

        [Fact]
        public void DeleteDatAracCancelsTheTankersPlansOfThatDayOnly()
        {
            Talep(800821, 800821, 800821, 870121, 5000, 1);
            Plan(800821, 800821);
            // The same tanker has a second plan on the following day, which must survive.
            Plan(800822, 800821, "2026-06-02");
            PlanSiparis(800821, 800821, 800821, 800821, 1, 5000);

            Assert.True(Bl().DeleteDatArac(800821, Gun));
            // Only the plan on Gun gets a cancel date; the next day's plan 800822 stays live.
            Assert.Equal("800821:true,800822:false", Scalar("SELECT string_agg(id || ':' || (iptal_tarihi IS NOT NULL), ',' ORDER BY id) FROM po_db.sefer_planlanan WHERE arac_id = 800821"));
            // The demand loaded on the cancelled plan is reopened with oracle -1.
            Assert.Equal(-1, Scalar("SELECT oracle FROM po_db.sefer_bayi_talepleri WHERE id = 800821"));
        }

        [Fact]
        public void GetDatSiparisAracGozListsThePlansCompartmentsWithTheirCapacity()
        {
            // Only the first two compartment capacities are set: 12000 and 8000.
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, birinci_goz, ikinci_goz) VALUES (800831, '80 K 831', 12000, 8000)");
            Plan(800831, 800831);
            // Compartment 2's order is inserted first, yet the result is expected in compartment
            // order.
            PlanSiparis(800832, 800831, 800831, 800832, 2, 7000);
            PlanSiparis(800831, 800831, 800831, 800831, 1, 11000);

            DAT_SIPARIS_ARACLAR_GOZ[] gozler = Bl().GetDatSiparisAracGoz(800831, Gun, 800831);

            // Each compartment label is its number, then " - ", then its capacity.
            Assert.Equal(new[] { "1 - 12000", "2 - 8000" }, gozler.Select(g => g.ARAC_GOZ_NO).ToArray());
            Assert.Equal(new double?[] { 12000, 8000 }, gozler.Select(g => g.ARAC_GOZ_KAPASITESI).ToArray());
            // Loads per compartment: 11000 in compartment 1 and 7000 in compartment 2.
            Assert.Equal(new double?[] { 11000, 7000 }, gozler.Select(g => g.MIKTAR).ToArray());
            // A vehicle with no row gives null, not an empty array.
            Assert.Null(Bl().GetDatSiparisAracGoz(800839, Gun, 800831));
        }

        /// <summary>A DAT tanker with two compartments (12000 and 8000 lt; the others -1, none) and a 10000 kg load limit.</summary>
        private static void Tanker(int id, int lsFirmaId = 800)
        {
            // Compartments three to ten are -1. istihap_haddi is 10000. lsFirmaId lets a test put
            // the tanker in firm 96 instead of 800.
            TestDatabase.Execute($@"INSERT INTO po_db.araclar (id, plaka, ls_firma_id, operasyon_id, tur, istihap_haddi, birinci_goz, ikinci_goz, ucuncu_goz, dorduncu_goz,
                besinci_goz, altinci_goz, yedinci_goz, sekizinci_goz, dokuzuncu_goz, onuncu_goz) VALUES ({id}, '80 K {id}', {lsFirmaId}, 2, 'KAMYON', 10000, 12000, 8000, -1, -1, -1, -1, -1, -1, -1, -1)");
        }

        [Fact]
        public void GetDatSiparisAracListesiGivesEachTankersCompartmentLoads()
        {
            // The tanker is in firm 96. The planned orders point to demand ids that have no demand
            // rows.
            Tanker(800841, 96);
            Plan(800841, 800841);
            PlanSiparis(800841, 800841, 800841, 800841, 1, 6000);
            PlanSiparis(800842, 800841, 800841, 800842, 2, 4000);

            DAT_SIPARIS_ARACLAR arac = Assert.Single(Bl().GetDatSiparisAracListesi(Gun, 0), a => a.ID == 800841);

            Assert.Equal(800841, arac.PLAN_ID);
            // The plate is followed by " - 1".
            Assert.Equal("80 K 800841 - 1", arac.PLAKA);
            Assert.Equal(new double?[] { 6000, 4000, 0 }, new[] { arac.BIRINCI_GOZ_YUKLENEN_MIKTAR, arac.IKINCI_GOZ_YUKLENEN_MIKTAR, arac.UCUNCU_GOZ_YUKLENEN_MIKTAR });
            // 800841 is the planned order's istasyon_no. After the slash come the first nine
            // characters of its station name, 'H8 ISTASYON 800841'.
            Assert.Equal("800841/H8 ISTASY", arac.BIRINCI_GOZ_BAYI_KODU);
            // Litres: loaded 6000 + 4000 = 10000, the limit 20000 equals the two capacities 12000
            // + 8000, and 20000 - 10000 = 10000 remain. Kilograms: 10000 × 0.55 = 5500, and 10000
            // - 5500 = 4500 remain.
            Assert.Equal(new double[] { 10000, 20000, 10000, 5500, 4500 }, new[] { arac.TOPLAM_YUKLEME_LT, arac.ISTIHAP_HADDI_LT, arac.KALAN_YUKLEME_LT, arac.TOPLAM_YUKLEME_KG, arac.KALAN_YUKLEME_KG });
            // With 899999 in the second argument instead of 0, the tanker is no longer listed.
            Assert.DoesNotContain(Bl().GetDatSiparisAracListesi(Gun, 899999), a => a.ID == 800841);
        }

        [Fact]
        public void SeveDatSiparisAracGozLoadsADemandIntoACompartmentOnce()
        {
            Tanker(800851);
            Talep(800851, 810851, 800851, 870851, 9000);

            // Loads 6000 of the 9000 demand into compartment 1 of tanker 800851. No plan exists
            // yet, and the first argument is 0.
            COMPLEX_DAT_SIPARIS_ARAC_GOZ sonuc = Bl().SeveDatSiparisAracGoz(0, 800851, 800851, 1, 6000);

            // Requested 9000, loaded 6000, remaining 9000 - 6000 = 3000.
            Assert.Equal(new double?[] { 9000, 6000, 3000 }, new[] { sonuc.TALEP.TALEP_EDILEN_MIKTAR, sonuc.TALEP.YUKLENEN_MIKTAR, sonuc.TALEP.KALAN_MIKTAR });
            Assert.Equal("SIPARIS-DUZENLENDI", sonuc.TALEP.STATU);
            Assert.Equal(6000, sonuc.ARAC.BIRINCI_GOZ_YUKLENEN_MIKTAR);
            // The load's weight is 6000 × 0.55 = 3300.
            Assert.Equal(3300, sonuc.ARAC.TOPLAM_YUKLEME_KG);
            Assert.Equal(6000, sonuc.TALEP_MUSTERI.YUKLENEN_MIKTAR);
            // Loading writes the tanker's plate onto the demand.
            Assert.Equal("80 K 800851", Scalar("SELECT plaka FROM po_db.sefer_bayi_talepleri WHERE id = 800851"));
            // The planned order gets the demand's e-order number, 810851, as e_order_talep_id.
            Assert.Equal(810851, Scalar("SELECT e_order_talep_id FROM po_db.sefer_planlanan_siparisler WHERE talep_id = 800851"));

            // A demand that already has a planned order is refused with this validation message.
            Assert.Equal("Seçtiğiniz sipariş daha önce bir araça yüklenmiş !!!", Bl().SeveDatSiparisAracGoz(899999, 800851, 800851, 2, 1000).VALIDATION_MESSAGE);
            // An unknown demand id gives null.
            Assert.Null(Bl().SeveDatSiparisAracGoz(0, 899999, 800851, 2, 1000));
            // Neither refused call added a planned order.
            Assert.Equal(1, Scalar("SELECT count(*) FROM po_db.sefer_planlanan_siparisler WHERE talep_id = 800851"));

            // the compartment it loaded is emptied again, with the vehicle and the customer in the answer
            COMPLEX_DAT_SIPARIS_ARAC_GOZ bosaltilan = Bl().DeleteDatAracGozTalepler(sonuc.ARAC.PLAN_ID.Value, Gun, 800851, 1);
            Assert.Equal(0, bosaltilan.ARAC.TOPLAM_YUKLEME_LT);
            Assert.Equal(0, bosaltilan.TALEP_MUSTERI.YUKLENEN_MIKTAR);
        }

        [Fact]
        public void UpdateDatSiparisAracGozChangesOrCancelsACompartmentOrder()
        {
            Tanker(800861);
            Talep(800861, 800861, 800861, 870861, 9000, 1);
            Plan(800861, 800861);
            PlanSiparis(800861, 800861, 800861, 800861, 1, 6000);

            // The order's quantity changes from 6000 to 5000 and a note is added, with 0 as the
            // third argument.
            COMPLEX_DAT_SIPARIS_ARAC_GOZ sonuc = Bl().UpdateDatSiparisAracGoz(800861, 800861, 0, 5000, "H8 NOT");

            Assert.Equal(5000, sonuc.ARAC.TOPLAM_YUKLEME_LT);
            Assert.Equal("H8 NOT", sonuc.TALEP.ACIKLAMA);
            // Remaining is 9000 requested minus 5000 loaded = 4000.
            Assert.Equal(4000, sonuc.TALEP_MUSTERI.KALAN_MIKTAR);
            // Changing an order sets the demand's oracle back to -1 and the plan's onay to 0.
            Assert.Equal("-1|0", Scalar("SELECT (SELECT oracle FROM po_db.sefer_bayi_talepleri WHERE id = 800861) || '|' || (SELECT onay FROM po_db.sefer_planlanan WHERE id = 800861)"));

            // With 1 as the third argument, the order is cancelled and the tanker's loaded total
            // drops to 0.
            Assert.Equal(0, Bl().UpdateDatSiparisAracGoz(800861, 800861, 1, 0, "H8 IPTAL").ARAC.TOPLAM_YUKLEME_LT);
            // The cancelled row keeps its last quantity, 5000, and gets a cancel date.
            Assert.Equal(5000.0, Scalar("SELECT miktar FROM po_db.sefer_planlanan_siparisler WHERE id = 800861 AND iptal_tarihi IS NOT NULL"));
            // An unknown id gives null.
            Assert.Null(Bl().UpdateDatSiparisAracGoz(800861, 899999, 0, 1, ""));
        }

        [Fact]
        public void DeleteDatAracGozTaleplerEmptiesACompartment()
        {
            Tanker(800871);
            // The demand already carries the tanker's plate, so the test can check that emptying
            // the compartment clears it.
            Talep(800871, 800871, 800871, 870871, 9000, 1, ", plaka", ", '80 K 800871'");
            Plan(800871, 800871);
            // One demand is split across compartment 1 (6000) and compartment 2 (3000).
            PlanSiparis(800871, 800871, 800871, 800871, 1, 6000);
            PlanSiparis(800872, 800871, 800871, 800871, 2, 3000);

            COMPLEX_DAT_SIPARIS_ARAC_GOZ sonuc = Bl().DeleteDatAracGozTalepler(800871, Gun, 800871, 1);

            // Only compartment 1 is emptied: 9000 - 6000 = 3000 stays loaded.
            Assert.Equal(3000, sonuc.ARAC.TOPLAM_YUKLEME_LT);
            Assert.Equal(3000, sonuc.TALEP_MUSTERI.YUKLENEN_MIKTAR);
            Assert.Equal("800871:true,800872:false", Scalar("SELECT string_agg(id || ':' || (iptal_tarihi IS NOT NULL), ',' ORDER BY id) FROM po_db.sefer_planlanan_siparisler WHERE sefer_planlanan_id = 800871"));
            // The demand is reopened with oracle -1, and its plate ends up empty text. A NULL
            // plate would make the whole || expression NULL.
            Assert.Equal("-1|", Scalar("SELECT oracle || '|' || plaka FROM po_db.sefer_bayi_talepleri WHERE id = 800871"));
            // A compartment with no orders, here 5, raises CreaException.
            Assert.Throws<CreaException>(() => Bl().DeleteDatAracGozTalepler(800871, Gun, 800871, 5));
        }

        // ---- trips, revenue import and report
        [Fact]
        public void SaveDatSeferOlusturQueuesOneSapOrderPerOrderOfThePlan()
        {
            // A firm 96 tanker, because the call below goes through the host as a user of firm 96.
            Tanker(800921, 96);
            Talep(800921, 800921, 800921, 870921, 6000, 1);
            Talep(800922, 800922, 800922, 870922, 4000, 1);
            // Demands 800922 and 800923 share customer 800922 and order number 870922.
            Talep(800923, 800923, 800922, 870922, 2000, 1);
            Plan(800921, 800921);
            PlanSiparis(800921, 800921, 800921, 800921, 1, 6000);
            PlanSiparis(800922, 800921, 800921, 800922, 2, 4000);
            // This third planned order belongs to another plan (800922), so the trip built from
            // plan 800921 leaves it out.
            PlanSiparis(800923, 800922, 800929, 800923, 1, 2000);

            // from the host, as a user of its company (96, whose tankers the DAT lists hold)
            Assert.True((bool)Program.Call("SiparisBL", "SaveDatSeferOlustur", new[] { "800921" }));
            // One queued SAP order for each of the plan's two orders, under firm 96.
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT count(*) FROM po_db.soldalor_entegrasyon_siparis WHERE plan_id = 800921 AND ls_firma_id = 96")));

            // Ordered by order number. Each queued order carries its crea_statu and eorder_kontrol
            // (2 and 0, then 1 and 1), the plate, the plan id as sefer_id, the tanker's
            // istihap_haddi 10000 as kesafet, and gonderildi 0. Its one product row lists
            // compartment, product, litres and demand id.
            Assert.Equal("870921:2:0:80 K 800921:800921:10000:0:1/LPG/6000/800921,870922:1:1:80 K 800921:800921:10000:0:2/LPG/4000/800922", Scalar(@"SELECT string_agg(concat_ws(':', s.order_number,
                s.crea_statu, s.eorder_kontrol, s.plaka, s.sefer_id, s.kesafet, s.gonderildi, (SELECT string_agg(concat_ws('/', u.goz_no, u.urun_kodu, u.miktar, u.bayi_talepleri_id), ',')
                FROM po_db.soldalor_entegrasyon_siparis_urunler u WHERE u.entegrasyon_siparis_id = s.id)), ',' ORDER BY s.order_number) FROM po_db.soldalor_entegrasyon_siparis s WHERE s.plan_id = 800921"));
            // Creating the trip sets demand 800922's oracle to -1.
            Assert.Equal(-1, Scalar("SELECT oracle FROM po_db.sefer_bayi_talepleri WHERE id = 800922"));
            // A plan id that is not a number raises CreaException.
            Assert.Throws<CreaException>(() => Bl().SaveDatSeferOlustur("H8"));
        }

        private static COMPLEX_DAT_HASILAT_IMPORT_SEFERLER HasilatSeferi(string seferNo, string terminal, string plaka, int bayiKodu, params double[] miktarlar)
        {
            // Builds one import trip with one order for each quantity, all to the same dealer code
            // and shipping point 5, loaded at 07:00 on the test day. The driver number matches the
            // tckn inserted in the import test.
            return new COMPLEX_DAT_HASILAT_IMPORT_SEFERLER
            {
                SEFER_NO = seferNo, TERMINAL = terminal, PLAKA = plaka, SURUCU = "11111800931",
                SIPARISLER = miktarlar.Select(m => new COMPLEX_DAT_HASILAT_IMPORT_SIPARISLER { BAYI_KODU = bayiKodu, SEVK_YERI_ID = 5, YUKLEME_TARIHI = new DateTime(2026, 6, 1, 7, 0, 0), MIKTAR = m }).ToArray()
            };
        }

        [Fact]
        public void SaveDatHasilatImportSavesTheGoodTripsAndReportsTheOthers()
        {
            // Reference rows the saved trip must resolve: terminal, shipping point, carrier,
            // region, tractor, driver, dealer and product. The shipping point's tesis_kodu
            // '800931' and sevk_yeri_kodu '5' match the trip's terminal and SEVK_YERI_ID.
            TestDatabase.Execute(@"
                INSERT INTO fenberio_soft_db.map_bolge (id, adi, ls_firma_id, turu, cinsi, data, sevk_yeri_kodu) VALUES (800931, 'H8 HASILAT TERMINAL', 800, 'YUKLEME', 0, 'POINT (39.9 32.8)', 800931);
                INSERT INTO talmerix_db.map_bolge (id, adi, ls_firma_id, cinsi, data, tesis_kodu, sevk_yeri_kodu) VALUES (800932, 'H8 SEVK YERI', 800, 0, 'POINT (39.9 32.8)', '800931', '5');
                INSERT INTO po_db.operator_firma (id, unvan) VALUES (800931, 'H8 HASILAT NAKLIYAT');
                INSERT INTO po_db.bolgeler (id, bolge_adi) VALUES (800931, 'H8 HASILAT BOLGE');
                INSERT INTO po_db.araclar (id, plaka, tur, operator_firma, bolge_id) VALUES (800931, '80 H 931', 'CEKICI', 800931, 800931);
                INSERT INTO po_db.suruculer (id, adi, tckn) VALUES (800931, 'H8', 11111800931);
                INSERT INTO po_db.musteriler (id, bayi_kodu, unvan) VALUES (800931, 800931, 'H8 HASILAT BAYI');
                INSERT INTO po_db.urunler (id, adi, ls_firma_id) VALUES (800931, 'H8 LPG', 800)");

            // The first trip's references all exist. The second trip's terminal, plate and dealer
            // code all do not.
            COMPLEX_DAT_HASILAT_SONUC sonuc = Bl().SaveDatHasilatImport(new[]
            {
                HasilatSeferi("H8-800931", "800931", "80 H 931", 800931, 6000, 3000),
                HasilatSeferi("H8-800932", "899999", "80 YOK 1", 899999, 1000),
            });

            // The summary text counts two trips sent and one saved, each line ending in
            // Environment.NewLine.
            Assert.Equal("Gönderilen Sefer Sayısı: 2" + Environment.NewLine + "Kaydedilen Sefer Sayısı: 1" + Environment.NewLine, sonuc.SONUC);
            // Each missing reference of the bad trip gives its own entry, in the order terminal,
            // vehicle, station.
            Assert.Equal(new[] { "TERMINAL", "ARAC", "ISTASYON" }, sonuc.SEFERLER.Select(s => s.HATA_TURU).ToArray());
            // The saved trip takes carrier and region from the tractor. Its total is 6000 + 3000 =
            // 9000.
            Assert.Equal("800|2|800931|800931|H8 HASILAT NAKLIYAT|H8 HASILAT BOLGE|800931|800931|800931|9000|2026-06-01 07:00:00", Scalar(@"SELECT concat_ws('|', ls_firma_id, operasyon_id,
                kamyon_cekici_id, nakliyeci_id, nakliyeci_adi, bolge_adi, surucu_id, terminal_id, terminal_adi, toplam_yukleme_miktari, yukleme_tarihi) FROM po_db.sefer WHERE sefer_no = 'H8-800931'"));
            // The row read back has both load and unload quantity 9000, and the shipping point's
            // region id is 800932.
            Assert.Equal("800931|H8 HASILAT BAYI|5|800932|9000|9000", Scalar(@"SELECT concat_ws('|', ss.musteri_id, ss.musteri_unvan, ss.musteri_sevk_yeri_kodu, ss.musteri_sevk_yeri_bolge_id,
                ss.yukleme_miktar, ss.tahliye_miktar) FROM po_db.sefer_siparisler ss JOIN po_db.sefer s ON s.id = ss.sefer_id WHERE s.sefer_no = 'H8-800931'"));

            // Importing the same trip number again is reported as MUKERRER and adds no second
            // trip.
            Assert.Equal("MUKERRER", Assert.Single(Bl().SaveDatHasilatImport(new[] { HasilatSeferi("H8-800931", "800931", "80 H 931", 800931, 6000) }).SEFERLER).HATA_TURU);
            Assert.Equal(1, Scalar("SELECT count(*) FROM po_db.sefer WHERE sefer_no = 'H8-800931'"));
        }

        [Fact]
        public void SeferNoMukerrerTespitFindsALiveTripNumberOnly()
        {
            TestDatabase.Execute("INSERT INTO po_db.sefer (id, sefer_no, ls_firma_id) VALUES (800951, 'H8-800951', 800); INSERT INTO po_db.sefer (id, sefer_no, ls_firma_id, iptal_tarihi) VALUES (800952, 'H8-800952', 800, '2026-06-01')");
            // A live trip number is found. A cancelled one and an unknown one are not.
            Assert.True(Bl().SeferNoMukerrerTespit("H8-800951"));
            Assert.False(Bl().SeferNoMukerrerTespit("H8-800952"));
            Assert.False(Bl().SeferNoMukerrerTespit("H8-800959"));
        }

        [Fact]
        public void GetDatTerminalNakliyeciRaporMergesTheOrdersSharingACompartment()
        {
            // The tanker's terminal_kodu is the code the report is asked for.
            TestDatabase.Execute("INSERT INTO po_db.araclar (id, plaka, terminal_kodu, istihap_haddi, goz_adeti) VALUES (800961, '80 K 961', 'H8DT', 20000, 4)");
            Talep(800961, 800961, 800961, 870161, 8000, 1);
            Talep(800962, 800962, 800962, 870162, 5000, 1);
            Talep(800963, 800963, 800963, 870163, 3000, 1);
            Plan(800961, 800961);
            PlanSiparis(800961, 800961, 800961, 800961, 1, 8000);
            PlanSiparis(800962, 800961, 800961, 800962, 2, 5000);
            // Two demands share compartment 2, with 5000 and 3000.
            PlanSiparis(800963, 800961, 800961, 800963, 2, 3000);

            // Exactly one report row, for the one tanker with terminal code H8DT.
            DAT_TERMINAL_NAKLIYECI_RAPOR rapor = Assert.Single(Bl().GetDatTerminalNakliyeciRapor(Gun, "H8DT"));

            Assert.Equal("80 K 961", rapor.PLAKA);
            Assert.Equal("01.06.2026", rapor.YUKLEME_TARIHI);
            // Three planned orders give two report orders, because the two orders in compartment 2
            // are merged.
            Assert.Equal(2, rapor.SIPARISLER.Length);
            // The first order's station number is istasyon_no 800961, then " / ", then its order
            // number.
            Assert.Equal("800961 / 870161", rapor.SIPARISLER[0].ISTASYON_NO);
            // The merged compartment 2 order carries 5000 + 3000 = 8000 and both order numbers.
            Assert.Equal(8000, rapor.SIPARISLER[1].MIKTAR2);
            Assert.Contains("870162", rapor.SIPARISLER[1].ISTASYON_NO);
            Assert.Contains("870163", rapor.SIPARISLER[1].ISTASYON_NO);
        }
    }
}

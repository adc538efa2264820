/*
 * Exercises the business layer behind ISoldalorSapServisleriBL against a real database. Each test
 * seeds rows with raw SQL through TestDatabase, calls one or more BL methods, and reads the result
 * back with a scalar query. That query joins several columns into one string, so a single
 * Assert.Equal checks them all. Fixed IDs and ID-range filters on every returned list keep each
 * test to its own rows, since the lists also carry anything else the database holds. The session
 * runs under company 411 while the seeded rows belong to 96, so a stored ls_firma_id shows which
 * company a write used.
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
    /// <summary>The SAP service (SoldalorSapServisleriBL). It works on the SAP company, LS_FIRMA_ID 96,
    /// written into its SQL; these tests tell their rows apart by ID. The queue rows that GetSiparisler, GetSiparislerH
    /// and GetSatisIrsaliyeData read must be above the ID floors in their SQL (3158941, 3185613): 34000xx.</summary>
    public class SapServiceTests
    {
        /// <summary>
        /// Every test reaches the BL only through this factory, so every call runs under company
        /// 411 and user 4001.
        /// </summary>
        private static ISoldalorSapServisleriBL Bl()
        {
            return (ISoldalorSapServisleriBL)Program.CreateClass("SoldalorSapServisleriBL", new LsSession { LS_FIRMA_ID = 411, KULLANICI_ID = 4001 });
        }

        /// <summary>
        /// The checks compare this result straight to strings, which is why their queries build one
        /// text value with ||.
        /// </summary>
        private static object Q(string sql) { return TestDatabase.Scalar(sql); }

        private static void Sql(string sql) { TestDatabase.Execute(sql); }

        // ---- master data

        [Fact]
        public void GetAnaVeriDatasetListsTheSapCompanysActiveDealersAndTerminals()
        {
            // Two dealers and two terminals of company 96, with one of each cancelled through
            // iptal_tarihi. The Assert.Single filters below then prove the cancelled rows are left
            // out of the dataset.
            Sql(@"DELETE FROM po_db.musteriler WHERE id IN (400501, 400502); DELETE FROM po_db.terminaller WHERE id IN (400501, 400502);
                INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, sehir, dbs, sevk_yeri_kodu, ls_firma_id, iptal_tarihi) OVERRIDING SYSTEM VALUE VALUES
                  (400501, 400501, 'H4 SAP BAYI', 'IZMIR', 1, 4501, 96, NULL), (400502, 400502, 'H4 IPTAL', 'IZMIR', 0, 0, 96, '2026-01-01');
                INSERT INTO po_db.terminaller (id, kodu, kodu2, adi, tur, ls_firma_id, iptal_tarihi) OVERRIDING SYSTEM VALUE VALUES
                  (400501, 'H4T1', 'H4T1-2', 'H4 TERMINAL', 2, 96, NULL), (400502, 'H4T2', '', 'H4 IPTAL', 1, 96, '2026-01-01')");
            CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET data = Bl().GetAnaVeriDataset();
            CUSTOM_SOLDALOR_SAP_MUSTERILER dealer = Assert.Single(data.MUSTERILER, m => m.ID >= 400501 && m.ID <= 400502);
            // The trailing 0 is ISTASYON_NO, which the seed never sets.
            Assert.Equal("400501 H4 SAP BAYI IZMIR 1 4501 0", $"{dealer.BAYI_KODU} {dealer.UNVAN} {dealer.SEHIR} {dealer.DBS} {dealer.SEVK_YERI_KODU} {dealer.ISTASYON_NO}");
            CUSTOM_SOLDALOR_SAP_TERMINALLER terminal = Assert.Single(data.TERMINALLER, t => t.ID >= 400501 && t.ID <= 400502);
            Assert.Equal("H4T1 H4T1-2 H4 TERMINAL 2", $"{terminal.KODU} {terminal.KODU2} {terminal.ADI} {terminal.TUR}");
        }

        [Fact]
        public void SaveMusterilerAndSaveTerminallerInsertUpdateAndCancel()
        {
            Sql("DELETE FROM po_db.musteriler WHERE bayi_kodu = 400503; DELETE FROM po_db.terminaller WHERE kodu = 'H4T3'");
            ISoldalorSapServisleriBL bl = Bl();
            // With no ID, SaveMusteriler inserts. The new row lands under company 96 although the
            // session is 411, as the lookup on the next line requires.
            Assert.True(bl.SaveMusteriler(new CUSTOM_SOLDALOR_SAP_MUSTERILER { BAYI_KODU = 400503, UNVAN = "YENI", SEHIR = "BURSA", BK = 1, SAP_UPDATE_TIME = new DateTime(2026, 12, 1) }));
            int id = Convert.ToInt32(Q("SELECT id FROM po_db.musteriler WHERE bayi_kodu = 400503 AND ls_firma_id = 96"));
            // With the ID set, the row is updated in place; the check below shows iptal_tarihi
            // still empty.
            Assert.True(bl.SaveMusteriler(new CUSTOM_SOLDALOR_SAP_MUSTERILER { ID = id, BAYI_KODU = 400503, UNVAN = "DEGISTI", SEHIR = "BURSA", BK = 1, ILCE = "NILUFER" }));
            Assert.Equal("DEGISTI NILUFER 1 ", Q($"SELECT unvan || ' ' || ilce || ' ' || bk || ' ' || coalesce(iptal_tarihi::text, '') FROM po_db.musteriler WHERE id = {id}"));
            // With IPTAL_TARIHI set, only the cancel date is applied. The UNVAN passed here is not
            // written, so the title stays DEGISTI.
            Assert.True(bl.SaveMusteriler(new CUSTOM_SOLDALOR_SAP_MUSTERILER { ID = id, UNVAN = "YOK SAYILIR", IPTAL_TARIHI = new DateTime(2026, 12, 2) }));
            Assert.Equal("DEGISTI 2026-12-02", Q($"SELECT unvan || ' ' || to_char(iptal_tarihi, 'YYYY-MM-DD') FROM po_db.musteriler WHERE id = {id}"));

            // Same insert, update and cancel sequence for terminals; TUR 3 is given only in this
            // call.
            Assert.True(bl.SaveTerminaller(new CUSTOM_SOLDALOR_SAP_TERMINALLER { KODU = "H4T3", ADI = "YENI", TUR = 3, OPERASYON_ID = 1 }));
            id = Convert.ToInt32(Q("SELECT id FROM po_db.terminaller WHERE kodu = 'H4T3' AND ls_firma_id = 96"));
            // This update sends no TUR, yet the final check still reads tur 3, so the omitted
            // value does not overwrite the stored one; KODU2 and ADI do change.
            Assert.True(bl.SaveTerminaller(new CUSTOM_SOLDALOR_SAP_TERMINALLER { ID = id, KODU = "H4T3", KODU2 = "K2", ADI = "DEGISTI" }));
            Assert.True(bl.SaveTerminaller(new CUSTOM_SOLDALOR_SAP_TERMINALLER { ID = id, ADI = "YOK SAYILIR", IPTAL_TARIHI = new DateTime(2026, 12, 2) }));
            Assert.Equal("K2 DEGISTI 3 2026-12-02", Q($"SELECT kodu2 || ' ' || adi || ' ' || tur || ' ' || to_char(iptal_tarihi, 'YYYY-MM-DD') FROM po_db.terminaller WHERE id = {id}"));
        }

        [Fact]
        public void IptalNedenleriAreListedInsertedUpdatedAndCancelled()
        {
            // Only the LPG_SIPARIS_IPTAL_NEDENLERI row should come back from GetIptalNedenleri.
            // The BASKA_TABLO row of the same company is the control that proves the table filter.
            Sql(@"DELETE FROM po_db.tablo_aciklama WHERE id IN (400501, 400502) OR kodu = 'H4N';
                INSERT INTO po_db.tablo_aciklama (id, tablo, aciklama, kodu, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES
                  (400501, 'LPG_SIPARIS_IPTAL_NEDENLERI', 'H4 NEDEN', 'H4A', 96), (400502, 'BASKA_TABLO', 'H4 BASKA', 'H4B', 96)");
            ISoldalorSapServisleriBL bl = Bl();
            Assert.Equal("H4 NEDEN", Assert.Single(bl.GetIptalNedenleri(), t => t.ID >= 400501 && t.ID <= 400502).ACIKLAMA);
            // Saved under a DAT table name, yet the next line still finds it through
            // GetIptalNedenleri by KODU.
            Assert.True(bl.SaveIptalNedenleri(new TABLO_ACIKLAMA { TABLO = "DAT_SIPARIS_IPTAL_NEDENLERI", ACIKLAMA = "YENI", KODU = "H4N" }));
            int id = Assert.Single(bl.GetIptalNedenleri(), t => t.KODU == "H4N").ID;
            Assert.True(bl.SaveIptalNedenleri(new TABLO_ACIKLAMA { ID = id, ACIKLAMA = "DEGISTI" }));
            // Renaming and cancelling are separate calls. The final check shows both took effect
            // and that the row got company 96, not the session's 411.
            Assert.True(bl.SaveIptalNedenleri(new TABLO_ACIKLAMA { ID = id, IPTAL_TARIHI = DateTime.Now }));
            Assert.Equal("DEGISTI 96 1", Q($"SELECT aciklama || ' ' || ls_firma_id || ' ' || (iptal_tarihi IS NOT NULL)::int FROM po_db.tablo_aciklama WHERE id = {id}"));
        }

        // ---- order message exchange

        private static void Queue(int id, string columns, string values)
        {
            // Clears any earlier message with this ID and its product lines, then inserts one
            // queue row for company 96. The caller's column list and SQL literals go into the
            // statement verbatim.
            Sql($@"DELETE FROM po_db.soldalor_entegrasyon_siparis WHERE id = {id}; DELETE FROM po_db.soldalor_entegrasyon_siparis_urunler WHERE entegrasyon_siparis_id = {id};
                INSERT INTO po_db.soldalor_entegrasyon_siparis (id, ls_firma_id, {columns}) OVERRIDING SYSTEM VALUE VALUES ({id}, 96, {values})");
        }

        [Fact]
        public void GetSiparislerHandsSapThePendingMessagesWithTheirProducts()
        {
            // The trip's second driver and tractor supply the TCKN and plate expected later as
            // SURUCU_TCKN2 and C_PLAKA.
            Sql(@"DELETE FROM po_db.sefer WHERE id = 400601; DELETE FROM po_db.suruculer WHERE id = 400601; DELETE FROM po_db.araclar WHERE id = 400601;
                INSERT INTO po_db.suruculer (id, tckn) OVERRIDING SYSTEM VALUE VALUES (400601, 12345678901);
                INSERT INTO po_db.araclar (id, plaka) OVERRIDING SYSTEM VALUE VALUES (400601, '06 H4 01');
                INSERT INTO po_db.sefer (id, surucu2_id, kamyon_cekici_id, romork_id) OVERRIDING SYSTEM VALUE VALUES (400601, 400601, 400601, 5)");
            // The five messages each change one condition. 3400001 is the pending LPG case and
            // 3400002 is completed. 3400003 has priority H and erp_statu 1. 3400004 is DAT and an
            // hour old, while 3400005 is DAT but created now.
            string cols = "is_tipi, oncelikli, erp_statu, tamamlandi, bayi_kodu, miktar, order_number, sefer_id, p_siparis_id, odeme_kosulu, kayit_tarihi";
            Queue(3400001, cols, "'LPG', 'E', 0, 0, 400501, 16000, 7001, 400601, 400201, 'DBS', now() - interval '1 hour'");
            Queue(3400002, cols, "'LPG', 'E', 0, 1, 400501, 16000, 7002, 400601, 400202, 'DBS', now() - interval '1 hour'");
            Queue(3400003, cols, "'LPG', 'H', 1, 0, 400501, 16000, 7003, 400601, 400203, 'DBS', now() - interval '1 hour'");
            Queue(3400004, cols, "'DAT', 'E', 0, 0, 400501, 16000, 7004, 0, 400204, 'Peşin', now() - interval '1 hour'");
            Queue(3400005, cols, "'DAT', 'E', 0, 0, 400501, 16000, 7005, 0, 400205, 'Peşin', now()");
            // Two compartment lines for the first message; 10000 + 6000 matches its miktar of
            // 16000.
            Sql(@"INSERT INTO po_db.soldalor_entegrasyon_siparis_urunler (entegrasyon_siparis_id, sira_no, miktar, urun_kodu, goz_no) VALUES
                (3400001, 1, 10000, 'LPG-D', 1), (3400001, 2, 6000, 'LPG-D', 2)");
            ISoldalorSapServisleriBL bl = Bl();
            // Among the LPG priority-E messages only 3400001 is returned, so the completed 3400002
            // is excluded.
            CUSTOM_SOLDALOR_SAP_SIPARIS_LIST lpg = Assert.Single(bl.GetSiparisler("LPG", "E"), s => s.ID > 3400000 && s.ID < 3400010);
            // SAP_ORDER_NR is order_number, SIPARIS_ID is p_siparis_id, and ODEME_TIPI comes back
            // D for odeme_kosulu 'DBS'. The product lines are rendered as goz_no/miktar.
            Assert.Equal("3400001 400201 7001 D 12345678901 06 H4 01 16000 1/10000 2/6000", $"{lpg.ID} {lpg.SIPARIS_ID} {lpg.SAP_ORDER_NR} {lpg.ODEME_TIPI} {lpg.SURUCU_TCKN2} {lpg.C_PLAKA} {lpg.MIKTAR} "
                + string.Join(" ", lpg.SIPARISLER.Select(u => u.GOZ_NO + "/" + u.MIKTAR)));
            // 3400003 is not returned under priority H either.
            Assert.Empty(bl.GetSiparisler("LPG", "H").Where(s => s.ID > 3400000 && s.ID < 3400010));
            // 3400005, created at now(), is not yet listed, while the hour-old 3400004 is; 'Peşin'
            // comes back as P.
            Assert.Equal("3400004 P", string.Join(",", bl.GetSiparisler("DAT", "E").Where(s => s.ID > 3400000 && s.ID < 3400010).Select(s => s.ID + " " + s.ODEME_TIPI)));
        }

        [Fact]
        public void SaveSiparisAppliesSapsAnswerToThePlanTheTripAndTheMessage()
        {
            // The plan, planned trip and trip-order rows share ID 400211 with the message. A hold
            // already exists for 400811, the order number the answer below carries.
            Sql(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id = 400211; DELETE FROM po_db.sefer_planlanan WHERE id = 400211; DELETE FROM po_db.sefer_siparisler WHERE id = 400211;
                DELETE FROM po_db.soldalor_entegrasyon_siparis_durdurmalar WHERE order_number = 400811;
                INSERT INTO po_db.sefer_planlanan_siparisler (id, order_number) OVERRIDING SYSTEM VALUE VALUES (400211, 0);
                INSERT INTO po_db.sefer_planlanan (id, onay) OVERRIDING SYSTEM VALUE VALUES (400211, 0);
                INSERT INTO po_db.sefer_siparisler (id) OVERRIDING SYSTEM VALUE VALUES (400211);
                INSERT INTO po_db.soldalor_entegrasyon_siparis_durdurmalar (order_number, sevkiyat, ls_firma_id) VALUES (400811, 0, 96)");
            // The message starts with order number 0 and not completed, so every value in the
            // check after the call comes from SaveSiparis.
            Queue(400211, "p_siparis_id, sefer_id, siparis_id, order_number, tamamlandi", "400211, 400211, 400211, 0, 0");
            // For an answer with ERP_STATU 1, the check expects the order number copied to the
            // plan and onay set to -1. It also expects erp_statu and tamamlandi on the message and
            // the three document numbers on sefer_siparisler.
            Assert.True(Bl().SaveSiparis(new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST { ID = 400211, SAP_ORDER_NR = "400811", ERP_STATU = 1, TAMAMLANDI = 1, GONDERILDI = 1, GONDERIM_SAYISI = 2,
                TESLIMAT_BELGESI_NO = "T1", MALZEME_BELGESI_NO = "M1", FATURA_NO = "F1" }));
            Assert.Equal("400811 -1 400811 1 1 T1 M1 F1", Q(@"SELECT (SELECT order_number FROM po_db.sefer_planlanan_siparisler WHERE id = 400211) || ' ' || (SELECT onay FROM po_db.sefer_planlanan WHERE id = 400211)
                || ' ' || e.order_number || ' ' || e.erp_statu || ' ' || e.tamamlandi || ' ' || s.teslimat_belgesi_no || ' ' || s.malzeme_belgesi_no || ' ' || s.fatura_no
                FROM po_db.soldalor_entegrasyon_siparis e, po_db.sefer_siparisler s WHERE e.id = 400211 AND s.id = 400211"));
            // no order number from SAP: the one on record stays; ERP_STATU 2 approves the plan
            Assert.True(Bl().SaveSiparis(new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST { ID = 400211, SAP_ORDER_NR = null, ERP_STATU = 2 }));
            Assert.Equal("400811 2 400811", Q("SELECT (SELECT order_number FROM po_db.sefer_planlanan_siparisler WHERE id = 400211) || ' ' || (SELECT onay FROM po_db.sefer_planlanan WHERE id = 400211) || ' ' || order_number FROM po_db.soldalor_entegrasyon_siparis WHERE id = 400211"));
        }

        [Fact]
        public void SaveSiparislogWritesTheLogRow()
        {
            Sql("DELETE FROM po_db.soldalor_entegrasyon_log WHERE siparis_id = 400221");
            // Each field of the log entity maps to the column of the same name; SAP_SERVIS_SURESI
            // 1.5 reads back as the text 1.5.
            Assert.True(Bl().SaveSiparislog(new SOLDALOR_ENTEGRASYON_LOG { SIPARIS_ID = 400221, TARIH = new DateTime(2026, 12, 11, 10, 0, 0), MESAJ = "OK", LS_FIRMA_ID = 96, TABLO = "SIPARIS", SAP_SERVIS_SURESI = 1.5, SAP_SERVIS_ADI = "ZSD", DATA = "{}" }));
            Assert.Equal("2026-12-11 10:00 OK 96 SIPARIS 1.5 ZSD {}", Q("SELECT to_char(tarih, 'YYYY-MM-DD HH24:MI') || ' ' || mesaj || ' ' || ls_firma_id || ' ' || tablo || ' ' || sap_servis_suresi || ' ' || sap_servis_adi || ' ' || data FROM po_db.soldalor_entegrasyon_log WHERE siparis_id = 400221"));
        }

        [Fact]
        public void LpgSiparisTeslimatGuncelleListsDeliveriesWithoutSapDocumentsAndStoresThem()
        {
            // Two deliveries of company 96 on one trip, unloaded a day ago; only 400231 lacks a
            // teslimat_belgesi_no.
            Sql(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id IN (400231, 400232); DELETE FROM po_db.sefer_siparisler WHERE id IN (400231, 400232); DELETE FROM po_db.sefer WHERE id = 400231;
                INSERT INTO po_db.sefer (id) OVERRIDING SYSTEM VALUE VALUES (400231);
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, tahliye_tarihi, teslimat_belgesi_no, malzeme_belgesi_no, fatura_no) OVERRIDING SYSTEM VALUE VALUES
                  (400231, 400231, now() - interval '1 day', NULL, 'M', 'F'), (400232, 400231, now() - interval '1 day', 'T', 'M', 'F');
                INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_siparis_id, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (400231, 400231, 96), (400232, 400232, 96)");
            ISoldalorSapServisleriBL bl = Bl();
            // The list holds IDs as strings, and only the delivery missing its document appears.
            Assert.Equal(new[] { "400231" }, bl.GetLpgSiparisTeslimatGuncelle().Where(id => id.StartsWith("4002")).ToArray());
            // The call answers with the string "ok", not a bool. The empty MALZEME_BELGESI_NO is
            // stored as NULL, as the coalesce below shows, while the other two replace the seeded
            // values.
            Assert.Equal("ok", bl.SaveLpgSiparisTeslimatGuncelle(new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST { ID = 400231, TESLIMAT_BELGESI_NO = "T9", MALZEME_BELGESI_NO = "", FATURA_NO = "F9" }));
            Assert.Equal("T9 null F9", Q("SELECT teslimat_belgesi_no || ' ' || coalesce(malzeme_belgesi_no, 'null') || ' ' || fatura_no FROM po_db.sefer_siparisler WHERE id = 400231"));
        }

        [Fact]
        public void UrgentOrdersAreFlaggedListedAndAnswered()
        {
            // The plan starts with durumu -1 and order number 0, both of which SaveSiparisHH must
            // change.
            Sql(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id = 400241;
                INSERT INTO po_db.sefer_planlanan_siparisler (id, order_number, durumu) OVERRIDING SYSTEM VALUE VALUES (400241, 0, -1)");
            string cols = "is_tipi, oncelikli, erp_statu, tamamlandi, iptal, p_siparis_id";
            // Three urgent LPG messages (oncelikli H), none of them sent, completed or cancelled.
            Queue(3400011, cols, "'LPG', 'H', 0, 0, 0, 400241");
            Queue(3400012, cols, "'LPG', 'H', 0, 0, 0, 400242");
            Queue(3400013, cols, "'LPG', 'H', 0, 0, 0, 400243");
            ISoldalorSapServisleriBL bl = Bl();
            // The argument is a comma-separated list of message IDs.
            Assert.True(bl.SaveSiparisH("3400011,3400012"));
            // GetSiparislerH returns plan IDs (p_siparis_id) as strings, not message IDs. 400243
            // is absent because its message was never flagged.
            Assert.Equal(new[] { "400241", "400242" }, bl.GetSiparislerH().Where(id => id.StartsWith("4002")).OrderBy(id => id).ToArray());
            // A list with a non-numeric entry returns false. The final check shows 3400013 kept
            // erp_statu 0, so no part of that list was applied.
            Assert.False(bl.SaveSiparisH("3400013,x"));
            // Here ID is the plan ID, which reaches the message through p_siparis_id, as in the
            // join below.
            Assert.True(bl.SaveSiparisHH(new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST { ID = 400241, SAP_ORDER_NR = "400841", ERP_STATU = 1, TAMAMLANDI = 1 }));
            // Expected: the plan has order number 400841 and durumu -2, and the message has the
            // same number with erp_statu 1 and tamamlandi 1. The unflagged 3400013 is still at 0.
            Assert.Equal("400841 -2 | 400841 1 1 | 0", Q(@"SELECT p.order_number || ' ' || p.durumu || ' | ' || e.order_number || ' ' || e.erp_statu || ' ' || e.tamamlandi
                || ' | ' || (SELECT erp_statu FROM po_db.soldalor_entegrasyon_siparis WHERE id = 3400013)
                FROM po_db.sefer_planlanan_siparisler p JOIN po_db.soldalor_entegrasyon_siparis e ON e.p_siparis_id = p.id WHERE p.id = 400241"));
        }

        // ---- stock postings and e-waybills

        private static void Trip()
        {
            // Trip 400611 exists in both sefer and sefer_depolar_arasi. The sefer row has tractor
            // 400611 and trailer 400612 and a driver with TCKN 11111111111. The depot-transfer row
            // has no trailer (0) and its own loading and unloading codes, H4TS and H4TD.
            Sql(@"DELETE FROM po_db.sefer WHERE id = 400611; DELETE FROM po_db.sefer_depolar_arasi WHERE id = 400611; DELETE FROM po_db.suruculer WHERE id = 400611;
                DELETE FROM po_db.araclar WHERE id IN (400611, 400612); DELETE FROM po_db.terminaller WHERE id = 400611;
                DELETE FROM po_db.soldalor_entegrasyon_stok WHERE id BETWEEN 400611 AND 400619;
                INSERT INTO po_db.suruculer (id, tckn) OVERRIDING SYSTEM VALUE VALUES (400611, 11111111111);
                INSERT INTO po_db.araclar (id, plaka) OVERRIDING SYSTEM VALUE VALUES (400611, '06 H4 11'), (400612, '06 H4 12');
                INSERT INTO po_db.terminaller (id, rid, kodu, tur) OVERRIDING SYSTEM VALUE VALUES (400611, 400611, 'H4TS', 2);
                INSERT INTO po_db.sefer (id, terminal_id, surucu_id, kamyon_cekici_id, romork_id) OVERRIDING SYSTEM VALUE VALUES (400611, 400611, 400611, 400611, 400612);
                INSERT INTO po_db.sefer_depolar_arasi (id, yukleme_kod1, tahliye_kod1, surucu_id, kamyon_cekici_id, romork_id) OVERRIDING SYSTEM VALUE VALUES (400611, 'H4TS', 'H4TD', 400611, 400611, 0)");
        }

        /// <summary>
        /// Adds a stock posting on trip 400611 with par_e_irsaliye = par. uuid is spliced in as
        /// SQL, so callers pass a quoted literal or NULL. Only par 4 gets a malzeme_belgesi_no
        /// ('MB'), and more is extra SQL run after the insert.
        /// </summary>
        private static void Stock(int id, int par, string uuid, string more = "")
        {
            // Weights: full 40000, empty 16000, tare 15000. The surucu column holds a name and a
            // TCKN split by a pipe.
            Sql($@"INSERT INTO po_db.soldalor_entegrasyon_stok (id, sefer_id, par_e_irsaliye, uuid, ls_firma_id, tamamlandi, yukleme_tarihi, surucu, arac_dara, dolu_kantar_kg, bos_kantar_kg, terminal_kodu, malzeme_belgesi_no, malzeme_belgesi_yili)
                OVERRIDING SYSTEM VALUE VALUES ({id}, 400611, {par}, {uuid}, 96, 0, now() - interval '1 day', 'ALI|22222222222', 15000, 40000, 16000, 'H4TS', {(par == 4 ? "'MB'" : "NULL")}, '2026'); {more}");
        }

        [Fact]
        public void GetStoklarListsThePostingsSapIsWaitingFor()
        {
            Trip();
            // Four cases: par 1 with a uuid, par 1 without one, par 5 without one, and a completed
            // par 4.
            Stock(400611, 1, "'U1'");
            Stock(400612, 1, "NULL");
            Stock(400613, 5, "NULL");
            Stock(400614, 4, "NULL", "UPDATE po_db.soldalor_entegrasyon_stok SET tamamlandi = 1 WHERE id = 400614");
            string[] rows = Bl().GetStoklar().Where(s => s.ID >= 400611 && s.ID <= 400619).OrderBy(s => s.ID)
                .Select(s => $"{s.ID} {s.TERMINAL_TURU} {s.TCKN} {s.CEKICI_PLAKA} {s.DOLU_KANTAR_KG}").ToArray();
            // 400612 (par 1, no uuid) and 400614 (completed) are left out. TCKN here is
            // 22222222222, the part of surucu after the pipe, not the driver row's 11111111111.
            // The par 5 row has TERMINAL_TURU 3 and no plate.
            Assert.Equal(new[] { "400611 2 22222222222 06 H4 11 40000", "400613 3 22222222222  40000" }, rows);
        }

        [Fact]
        public void SaveStokStoresTheSapDocumentsOnThePostingAndItsTrip()
        {
            Trip();
            Stock(400615, 1, "'U1'");
            Stock(400616, 4, "NULL");
            ISoldalorSapServisleriBL bl = Bl();
            // This par 4 posting writes its document to
            // sefer_depolar_arasi.yukleme_malzeme_belgesi_no and leaves tahliye_malzeme_belgesi_no
            // empty.
            Assert.True(bl.SaveStok(new CUSTOM_SOLDALOR_SAP_STOK_LIST { ID = 400616, TAMAMLANDI = 1, MALZEME_BELGESI_NO = "MB4" }));
            // This par 1 posting stores every document field on itself and copies
            // malzeme_belgesi_no to the sefer row.
            Assert.True(bl.SaveStok(new CUSTOM_SOLDALOR_SAP_STOK_LIST { ID = 400615, TAMAMLANDI = 1, GONDERILDI = 1, GONDERIM_SAYISI = 1, SATIN_ALMA_SIPARIS_NO = "SA1", TESLIMAT_BELGESI_NO = "TB1", MALZEME_BELGESI_NO = "MB1", MALZEME_BELGESI_YILI = "2026" }));
            Assert.Equal("1 SA1 TB1 MB1 2026 | MB1 | MB4 ", Q(@"SELECT (SELECT tamamlandi || ' ' || satin_alma_siparis_no || ' ' || teslimat_belgesi_no || ' ' || malzeme_belgesi_no || ' ' || malzeme_belgesi_yili FROM po_db.soldalor_entegrasyon_stok WHERE id = 400615)
                || ' | ' || (SELECT malzeme_belgesi_no FROM po_db.sefer WHERE id = 400611) || ' | ' || yukleme_malzeme_belgesi_no || ' ' || coalesce(tahliye_malzeme_belgesi_no, '') FROM po_db.sefer_depolar_arasi WHERE id = 400611"));
        }

        [Fact]
        public void GetMuhtelifIrsaliyelerListsTheDispatchWaybillsToIssue()
        {
            Trip();
            Stock(400617, 1, "NULL");
            Stock(400618, 4, "NULL");
            Stock(400619, 1, "'U1'");
            string[] rows = Bl().GetMuhtelifIrsaliyeler().Where(s => s.ID >= 400611 && s.ID <= 400619).OrderBy(s => s.ID)
                .Select(s => $"{s.ID} {s.MIKTAR} {s.TERMINAL_TURU} {s.TCKN} {s.PLAKA2} {s.MALZEME_BELGE} {s.TAHLIYE_KOD}").ToArray();
            // MIKTAR for 400617 (par 1) is 40000 − tare 15000 = 25000, and for 400618 (par 4) it
            // is 40000 − empty 16000 = 24000. Par 1 joins the sefer tractor and trailer plates
            // with a slash. Par 4 uses sefer_depolar_arasi, so it has no trailer and gets
            // MALZEME_BELGE 'MB' + '2026' and TAHLIYE_KOD H4TD. 400619 already has a uuid and is
            // not listed.
            Assert.Equal(new[] { "400617 25000 2 11111111111 06 H4 11/06 H4 12  ", "400618 24000 2 11111111111 06 H4 11 MB2026 H4TD" }, rows);
        }

        [Fact]
        public void SaveMuhtelifIrsaliyeStoresTheWaybillOnThePostingAndItsTripOrResetsIt()
        {
            Trip();
            Stock(400617, 1, "NULL");
            Stock(400618, 4, "NULL");
            ISoldalorSapServisleriBL bl = Bl();
            // Arguments are file name, uuid, waybill number, posting ID and par; the file name is
            // stored with .pdf appended.
            Assert.True(bl.SaveMuhtelifIrsaliye("D1", "U1", "IRS1", 400617, 1));
            Assert.True(bl.SaveMuhtelifIrsaliye("D4", "U4", "IRS4", 400618, 4));
            // Par 1 writes the posting (gibe_gonderildi Y) and the sefer row; par 4 writes
            // sefer_depolar_arasi.
            Assert.Equal("U1 IRS1 Y | U1 IRS1 D1.pdf | U4 IRS4 D4.pdf", Q(@"SELECT (SELECT uuid || ' ' || despatch_number || ' ' || gibe_gonderildi FROM po_db.soldalor_entegrasyon_stok WHERE id = 400617)
                || ' | ' || (SELECT uuid || ' ' || terminal_irsaliye_no || ' ' || irsaliye_dosya_adi FROM po_db.sefer WHERE id = 400611)
                || ' | ' || uuid || ' ' || terminal_irsaliye_no || ' ' || irsaliye_dosya_adi FROM po_db.sefer_depolar_arasi WHERE id = 400611"));
            // Par -1 resets the posting: the check expects uuid '-1' and par_e_irsaliye 0.
            Assert.True(bl.SaveMuhtelifIrsaliye(null, null, null, 400617, -1));
            Assert.Equal("-1 0", Q("SELECT uuid || ' ' || par_e_irsaliye FROM po_db.soldalor_entegrasyon_stok WHERE id = 400617"));
        }

        [Fact]
        public void SatisIrsaliyeListsDeliveredLpgOrdersWithoutAnEWaybillAndStoresIt()
        {
            // Two trip orders on one trip: 400621 has a delivery document, 400622 has an empty
            // string.
            Sql(@"DELETE FROM po_db.sefer_siparisler WHERE id IN (400621, 400622); DELETE FROM po_db.sefer WHERE id = 400621; DELETE FROM po_db.suruculer WHERE id = 400621;
                INSERT INTO po_db.suruculer (id, tckn) OVERRIDING SYSTEM VALUE VALUES (400621, 33333333333);
                INSERT INTO po_db.sefer (id, surucu_id) OVERRIDING SYSTEM VALUE VALUES (400621, 400621);
                INSERT INTO po_db.sefer_siparisler (id, teslimat_belgesi_no, oracle_fatura_aciklama) OVERRIDING SYSTEM VALUE VALUES (400621, 'TB', 'ACK'), (400622, '', 'ACK')");
            string cols = "siparis_id, sefer_id, order_number, plaka, p_siparis_id, par_e_irsaliye, teslimat, tamamlandi, is_tipi, tahliye_tarihi";
            // Both messages are completed, delivered LPG with par 1; only their linked
            // sefer_siparisler rows differ.
            Queue(3400021, cols, "400621, 400621, 7021, '06 H4 21', 400251, 1, 1, 1, 'LPG', now() - interval '1 day'");
            Queue(3400022, cols, "400622, 400621, 7022, '06 H4 21', 400252, 1, 1, 1, 'LPG', now() - interval '1 day'");
            ISoldalorSapServisleriBL bl = Bl();
            // 3400022 is left out, so an empty teslimat_belgesi_no counts as missing.
            SATIS_IRSALIE_DATA row = Assert.Single(bl.GetSatisIrsaliyeData(), s => s.ID > 3400020 && s.ID < 3400030);
            // TCKN comes from the trip's driver, PSIP_ID is p_siparis_id and ACIKLAMA is
            // oracle_fatura_aciklama.
            Assert.Equal("3400021 7021 33333333333 400251 1 ACK", $"{row.ID} {row.ORDER_NUMBER} {row.TCKN} {row.PSIP_ID} {row.MATBU} {row.ACIKLAMA}");
            // Arguments are file, uuid, waybill number, message ID and the par value to store,
            // here 2.
            Assert.True(bl.SaveSatisIrsaliye("D21", "U21", "IRS21", 3400021, 2));
            // The message gets the uuid, the number, par 2 and error count 999. The trip order
            // gets the number as operator_irsaliye_no, the .pdf file name, the uuid and a creation
            // time.
            Assert.Equal("U21 IRS21 2 999 | IRS21 D21.pdf U21 1", Q(@"SELECT e.e_irsaliye_uuid || ' ' || e.e_irsaliye_despatch_number || ' ' || e.par_e_irsaliye || ' ' || e.e_irsaliye_hata_sayisi
                || ' | ' || s.operator_irsaliye_no || ' ' || s.irsaliye_dosya_adi || ' ' || s.uuid || ' ' || (s.e_irsaliye_olusturma_tarihi IS NOT NULL)::int
                FROM po_db.soldalor_entegrasyon_siparis e JOIN po_db.sefer_siparisler s ON s.id = e.siparis_id WHERE e.id = 3400021"));
            // Once saved, the message no longer qualifies for the list.
            Assert.Empty(bl.GetSatisIrsaliyeData().Where(s => s.ID > 3400020 && s.ID < 3400030));
        }

        // ---- order holds

        [Fact]
        public void DurdurmalarAreCheckedListedAddedAndLifted()
        {
            // Plan 400701 was loaded 2 days ago and is linked to trip order 400701; plan 400702
            // was loaded 30 days ago and has no trip order. A dealer request carries order 400703
            // from a day ago, and both 400701 and 400702 have open KREDI holds.
            Sql(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id IN (400701, 400702); DELETE FROM po_db.sefer_bayi_talepleri WHERE id = 400701;
                DELETE FROM po_db.soldalor_entegrasyon_siparis_durdurmalar WHERE order_number BETWEEN 400700 AND 400799; DELETE FROM po_db.sefer_siparisler WHERE id = 400701;
                INSERT INTO po_db.sefer_siparisler (id) OVERRIDING SYSTEM VALUE VALUES (400701);
                INSERT INTO po_db.sefer_planlanan_siparisler (id, order_number, ls_firma_id, iptal, yukleme_tarihi, sefer_siparis_id) OVERRIDING SYSTEM VALUE VALUES
                  (400701, 400701, 96, 0, now() - interval '2 day', 400701), (400702, 400702, 96, 0, now() - interval '30 day', 0);
                INSERT INTO po_db.sefer_bayi_talepleri (id, order_number, siparis_tarihi) OVERRIDING SYSTEM VALUE VALUES (400701, 400703, now() - interval '1 day');
                INSERT INTO po_db.soldalor_entegrasyon_siparis_durdurmalar (order_number, durdurma_kodu, ls_firma_id, sevkiyat, is_tipi) VALUES
                  (400701, 'KREDI', 96, 0, 'LPG'), (400702, 'KREDI', 96, 0, 'LPG')");
            // This queue row supplies the dealer code that GetDurdurmalar reports for 400701.
            Queue(400701, "order_number, bayi_kodu", "400701, 400501");
            ISoldalorSapServisleriBL bl = Bl();
            // 400701 comes from the plans as LPG and 400703 from the dealer requests as DAT; the
            // 30-day-old 400702 is not included.
            Assert.Equal(new[] { "400701 LPG", "400703 DAT" }, bl.GetDurdurmaKontrol().Where(d => d.ORDER_NUMBER > 400700 && d.ORDER_NUMBER < 400800)
                .Select(d => d.ORDER_NUMBER + " " + d.IS_TIPI).OrderBy(d => d).ToArray());
            // Of the two KREDI holds, only 400701's is listed.
            DURDURMALAR hold = Assert.Single(bl.GetDurdurmalar(), d => d.ORDER_NUMBER > 400700 && d.ORDER_NUMBER < 400800);
            Assert.Equal("400701 KREDI 400501", $"{hold.ORDER_NUMBER} {hold.DURDURMA_KODU} {hold.BAYI_KODU}");

            Assert.True(bl.SaveDurdurma(new DURDURMALAR { ORDER_NUMBER = 400701, DURDURMA_KODU = "LISANS", SEVKIYAT = 1, IS_TIPI = "LPG", LISANS = 1 }));
            // Expected: two open holds, the newer one stored under the session's company 411 (the
            // max of 96 and 411), and the plan cancelled with iptal 1. The trip order is marked
            // tahliye_iptal 1 with status SAP and the hold code as its reason.
            Assert.Equal("2 411 | 1 | 1 SAP LISANS", Q(@"SELECT (SELECT count(*) || ' ' || max(ls_firma_id) FROM po_db.soldalor_entegrasyon_siparis_durdurmalar WHERE order_number = 400701 AND kaldirildigi_tarih IS NULL)
                || ' | ' || (SELECT iptal FROM po_db.sefer_planlanan_siparisler WHERE id = 400701) || ' | ' || tahliye_iptal || ' ' || tahliye_iptal_statu || ' ' || tahliye_iptal_aciklama FROM po_db.sefer_siparisler WHERE id = 400701"));
            // Given an existing ID and a code, only the hold with that code is lifted, and LISANS
            // stays open.
            Assert.True(bl.SaveDurdurma(new DURDURMALAR { ID = hold.ID, ORDER_NUMBER = 400701, DURDURMA_KODU = "KREDI" }));
            Assert.Equal("LISANS", Q("SELECT string_agg(durdurma_kodu, ',') FROM po_db.soldalor_entegrasyon_siparis_durdurmalar WHERE order_number = 400701 AND kaldirildigi_tarih IS NULL"));
            // The literal string "null" as the code lifts every remaining open hold of the order,
            // LISANS included, even though hold.ID names the already lifted KREDI hold.
            Assert.True(bl.SaveDurdurma(new DURDURMALAR { ID = hold.ID, ORDER_NUMBER = 400701, DURDURMA_KODU = "null" }));
            Assert.Equal(0, Q("SELECT count(*) FROM po_db.soldalor_entegrasyon_siparis_durdurmalar WHERE order_number = 400701 AND kaldirildigi_tarih IS NULL"));
        }

        // ---- DAT orders and invoices

        [Fact]
        public void GetDatSiparisListesiListsRecentDatOrdersWithTheirProduct()
        {
            // Four DAT dealer requests. Two DAT-A rows share order 400901, and one carries
            // e_order_siparis_no 400902. One DAT-B row has oracle 10, and another shipped 30 days
            // ago.
            Sql(@"DELETE FROM po_db.sefer_bayi_talepleri WHERE id BETWEEN 400901 AND 400904;
                INSERT INTO po_db.sefer_bayi_talepleri (id, order_number, e_order_siparis_no, urun_kodu, sevkiyat_tarihi, oracle) OVERRIDING SYSTEM VALUE VALUES
                  (400901, 400901, '400902', 'DAT-A', now() - interval '1 day', 0), (400902, 400901, NULL, 'DAT-A', now() - interval '2 day', 1),
                  (400903, 400903, NULL, 'DAT-B', now() - interval '1 day', 10), (400904, 400904, NULL, 'DAT-B', now() - interval '30 day', 0)");
            // Entries take the form order#product, and neither DAT-B request appears.
            Assert.Equal(new[] { "400901#DAT-A", "400902#DAT-A" }, Bl().GetDatSiparisListesi().Where(s => s.StartsWith("4009")).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void GetDatSapSiparislerFaturaListsDatOrdersWithoutAnInvoice()
        {
            // One request with three plans: 400911 is operasyon 2 without an invoice, 400912 is
            // operasyon 2 and invoiced, and 400913 is operasyon 1 without an invoice.
            Sql(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id BETWEEN 400911 AND 400913; DELETE FROM po_db.sefer_bayi_talepleri WHERE id = 400911;
                INSERT INTO po_db.sefer_bayi_talepleri (id, order_number) OVERRIDING SYSTEM VALUE VALUES (400911, 400911);
                INSERT INTO po_db.sefer_planlanan_siparisler (id, talep_id, operasyon_id, fatura_no, yukleme_tarihi) OVERRIDING SYSTEM VALUE VALUES
                  (400911, 400911, 2, NULL, now() - interval '1 day'), (400912, 400911, 2, 'F1', now() - interval '1 day'), (400913, 400911, 1, NULL, now() - interval '1 day')");
            // Only the uninvoiced operasyon-2 plan qualifies.
            Assert.Equal(new[] { "400911" }, Bl().GetDatSapSiparislerFatura().Where(s => s.StartsWith("4009")).ToArray());
        }
    }
}

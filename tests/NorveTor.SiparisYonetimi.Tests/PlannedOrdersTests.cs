/*
 * Drives the order business layer against a real test database. Each test seeds rows with fixed
 * ids through raw SQL and calls one planned-order method on a layer built for its own firm id. It
 * then reads the outcome back as one concatenated string, so a single assertion checks many
 * columns at once. Each test uses a different firm id, so the firm-scoped queries do not see rows
 * left by other tests. Dealer and PlanOrder delete their ids before inserting, so the tests can be
 * rerun on the same database. Cancellations are checked both on the plan order and on the rows
 * queued in the SAP integration table.
 */
using System;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Planned LPG order entry and cancellation, and the stored-procedure pushes.</summary>
    public class PlannedOrdersTests
    {
        /// <summary>
        /// Creates the layer by name through the host, with a session that carries the firm id;
        /// user 4001 is the kullanici_id that the plan rows show later.
        /// </summary>
        private static ISiparisBL Bl(int firma)
        {
            return (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = firma, KULLANICI_ID = 4001 });
        }

        /// <summary>
        /// Runs one query and returns its single value as an object for the assertions.
        /// </summary>
        private static object Q(string sql) { return TestDatabase.Scalar(sql); }

        /// <summary>Dealer 400101 (region 400001, pays by DBS) and a planned order 4002xx of firm 402 for it.</summary>
        private static void Dealer()
        {
            // Deleting first lets a rerun start from the same dealer, and OVERRIDING SYSTEM VALUE
            // lets fixed ids go into identity columns. The region belongs to firm 401, yet the
            // theory below still finds it for firm 403. The dealer's dbs flag of 1 is what later
            // turns into the DBS payment term.
            TestDatabase.Execute(@"DELETE FROM po_db.musteriler WHERE bayi_kodu BETWEEN 400100 AND 400199;
                DELETE FROM po_db.bolgeler WHERE id = 400001; DELETE FROM po_db.tmp_siparis_olusturma WHERE bayi_kodu = 400101;
                INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (400001, 'H4 BOLGE', 401);
                INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, adres, sehir, bolge_id, dbs, dts, bk, sevk_yeri_kodu)
                OVERRIDING SYSTEM VALUE VALUES (400101, 400101, 'H4 BAYI', 'ADRES 1', 'ANKARA', 400001, 1, 0, 0, 4101)");
        }

        /// <summary>
        /// Inserts one uncancelled plan order of firm 402 for dealer 400101: 12000, order number
        /// 7001, no trip order, payment Havale. It first removes that order and any integration
        /// rows pointing at it, and extra runs in the same batch so a test can add linked rows.
        /// </summary>
        private static void PlanOrder(int id, string extra = "")
        {
            TestDatabase.Execute($@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE id = {id};
                DELETE FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = {id};
                INSERT INTO po_db.sefer_planlanan_siparisler (id, istasyon_no, miktar, yukleme_tarihi, ls_firma_id, iptal, order_number, sefer_siparis_id, odeme_kosulu)
                OVERRIDING SYSTEM VALUE VALUES ({id}, 400101, 12000, '2026-12-11', 402, 0, 7001, 0, 'Havale'); {extra}");
        }

        /// <summary>
        /// The two rows give the same dealer window in two encodings: fields separated by
        /// semicolons, and a JSON array. The leading date is dd.MM.yyyy. Each expected delivery
        /// hour is the window hour minus nine: 10:00-14:00 gives 1 and 5, and 09:00-17:00 gives 0
        /// and 8.
        /// </summary>
        [Theory]
        [InlineData("10.12.2026 08:00$2$400101;16000;11.12.2026 10:00;11.12.2026 14:00", 401, "2026-12-11", 1, 5)]
        [InlineData("10.12.2026 08:00$1$[{\"BAYI_KODU\":\"400101\",\"MIKTAR\":\"16000\",\"IKMAL_BASLANGIC\":\"11.12.2026 09:00\",\"IKMAL_BITIS\":\"11.12.2026 17:00\"}]", 403, "2026-12-11", 0, 8)]
        public void SaveSiparisBayilerPlansTheDealersOrdersAndLogsThem(string data, int firma, string tarih, int ilk, int son)
        {
            Dealer();
            // A null return means no error message came back.
            Assert.Null(Bl(firma).SaveSiparisBayiler(data));
            // Exactly one plan exists for the firm, dated on the window's day, with the dealer's
            // region, the session user and operation 1.
            Assert.Equal($"{tarih} H4 BOLGE 400001 4001 1", Q($"SELECT to_char(tarih, 'YYYY-MM-DD') || ' ' || bolge_adi || ' ' || bolge_id || ' ' || kullanici_id || ' ' || operasyon_id FROM po_db.sefer_planlanan WHERE ls_firma_id = {firma}"));
            // The order takes the dealer's name and city and durumu -1. It gets DBS because the
            // dealer's dbs flag is set, and exactly one log row with the selection message.
            Assert.Equal($"H4 BAYI ANKARA 16000 {tarih} -1 DBS {ilk} {son} 1", Q($@"SELECT s.istasyonun_adi || ' ' || s.istasyon_sehir || ' ' || s.miktar || ' ' || to_char(s.yukleme_tarihi, 'YYYY-MM-DD') || ' ' || s.durumu || ' ' || s.odeme_kosulu
                || ' ' || s.teslim_saati_ilk || ' ' || s.teslim_saati_son || ' ' || (SELECT count(*) FROM po_db.soldalor_entegrasyon_log l WHERE l.siparis_id = s.id AND l.mesaj = 'Sipariş Seçidi')
                FROM po_db.sefer_planlanan_siparisler s JOIN po_db.sefer_planlanan p ON p.id = s.sefer_planlanan_id WHERE s.ls_firma_id = {firma}"));
        }

        [Fact]
        public void SaveSiparisBayilerWithADateOutOfFormatWritesNothing()
        {
            Dealer();
            // An ISO date in front is rejected with a thrown processing error rather than a
            // returned message.
            CreaException error = Assert.Throws<CreaException>(() => Bl(404).SaveSiparisBayiler("2026-12-10 08:00$2$400101;16000;11.12.2026 10:00;11.12.2026 14:00"));
            Assert.Equal(EHataTipi.ISLEM_HATASI, error.HataTipi);
            // No plan row for firm 404 survives the failed call.
            Assert.Equal(0, Q("SELECT count(*) FROM po_db.sefer_planlanan WHERE ls_firma_id = 404"));
        }

        [Fact]
        public void PlanBayiIptalCancelsAndQueuesASapCancelOnlyForAnOrderSapHas()
        {
            // Order 400201 already has an integration row with crea_statu 1 and SAP order 7001;
            // order 400202 gets none.
            PlanOrder(400201, @"INSERT INTO po_db.soldalor_entegrasyon_siparis (id, p_siparis_id, iptal, crea_statu, order_number, ls_firma_id)
                OVERRIDING SYSTEM VALUE VALUES (400201, 400201, 0, 1, 7001, 402)");
            PlanOrder(400202);
            // Cancelling succeeds whether or not SAP knows the order.
            Assert.True(Bl(402).planBayiIptal(400201, 1, "BAYI ISTEMEDI"));
            Assert.True(Bl(402).planBayiIptal(400202, 1, "BAYI ISTEMEDI"));
            Assert.Equal("1 BAYI ISTEMEDI", Q("SELECT iptal || ' ' || iptal_aciklama_secim FROM po_db.sefer_planlanan_siparisler WHERE id = 400201"));
            // For 400201 a second integration row is queued with crea_statu 3, the SAP order
            // number, cancel code LA, system PORTAL-IPTAL and the firm. The leading subquery shows
            // that the first row is now marked cancelled too.
            Assert.Equal("1 3 7001 LA PORTAL-IPTAL 402", Q("SELECT (SELECT iptal FROM po_db.soldalor_entegrasyon_siparis WHERE id = 400201) || ' ' || crea_statu || ' ' || order_number || ' ' || iptal_kodu || ' ' || sistem || ' ' || ls_firma_id FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = 400201 AND id <> 400201"));
            // 400202 is cancelled locally, but nothing is queued for it.
            Assert.Equal("1 0", Q("SELECT iptal || ' ' || (SELECT count(*) FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = 400202) FROM po_db.sefer_planlanan_siparisler WHERE id = 400202"));
        }

        [Fact]
        public void SaveYeniPlanSiparisQueuesTheNewOrderForSapWithTheDealersTerminal()
        {
            Dealer();
            // Clearing the firm's plan and integration rows leaves only this test's two orders for
            // the ordered string_agg below.
            TestDatabase.Execute(@"DELETE FROM po_db.sefer_planlanan_siparisler WHERE ls_firma_id = 405;
                DELETE FROM po_db.soldalor_entegrasyon_siparis WHERE ls_firma_id = 405");
            // The first order is placed before any tmp_siparis_olusturma row exists for the
            // dealer. The second is placed after one is inserted and carries its H4T and 400301.
            Assert.True(Bl(405).SaveYeniPlanSiparis(400101, 16000, new DateTime(2026, 12, 11)));
            TestDatabase.Execute("INSERT INTO po_db.tmp_siparis_olusturma (bayi_kodu, terminal_id, terminal_kodu) VALUES (400101, 400301, 'H4T')");
            Assert.True(Bl(405).SaveYeniPlanSiparis(400101, 8000, new DateTime(2026, 12, 12)));
            // Each plan order is joined to its queued integration row. The checked values are
            // ekleme 1, operation 1, crea_statu 1, erp_statu 0, the dealer's sevk_yeri_kodu 4101,
            // DBS, the day, the quantity and system PLAN_KAYIT.
            Assert.Equal("H4 BAYI 16000 DBS 1 1 | 1 0 400101 4101 2026-12-11 DBS 16000 L16 148146 PLAN_KAYIT 1,H4 BAYI 8000 DBS 1 1 | 1 0 400101 4101 2026-12-12 DBS 8000 H4T 400301 PLAN_KAYIT 1",
                Q(@"SELECT string_agg(p.istasyonun_adi || ' ' || p.miktar || ' ' || p.odeme_kosulu || ' ' || p.ekleme || ' ' || p.operasyon_id || ' | ' || e.crea_statu || ' ' || e.erp_statu || ' ' || e.bayi_kodu || ' ' || e.sevk_yeri_kodu
                || ' ' || to_char(e.plan_yukleme_tarihi, 'YYYY-MM-DD') || ' ' || e.odeme_kosulu || ' ' || e.miktar || ' ' || e.terminal_kodu || ' ' || e.terminal_id || ' ' || e.sistem || ' ' || e.teslimat, ',' ORDER BY p.id)
                FROM po_db.sefer_planlanan_siparisler p JOIN po_db.soldalor_entegrasyon_siparis e ON e.p_siparis_id = p.id AND e.ls_firma_id = 405 WHERE p.ls_firma_id = 405"));
            // once SAP has answered with its order number, cancelling the order queues SAP's cancellation
            int siparis = Convert.ToInt32(Q("SELECT min(p_siparis_id) FROM po_db.soldalor_entegrasyon_siparis WHERE ls_firma_id = 405"));
            // SAP's answer is played back through the SAP service layer under a different firm
            // session. It writes order number 7405 and erp_statu 1 onto the first order's
            // integration row.
            ISoldalorSapServisleriBL sap = (ISoldalorSapServisleriBL)Program.CreateClass("SoldalorSapServisleriBL", new LsSession { LS_FIRMA_ID = 96, KULLANICI_ID = 4001 });
            Assert.True(sap.SaveSiparis(new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST { ID = Convert.ToInt32(Q($"SELECT id FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = {siparis}")), SAP_ORDER_NR = "7405", ERP_STATU = 1 }));
            Assert.True(Bl(405).planBayiIptal(siparis, 1, "BAYI ISTEMEDI"));
            // The queued cancel row, with crea_statu 3, carries SAP's number 7405.
            Assert.Equal("3 7405", Q($"SELECT crea_statu || ' ' || order_number FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = {siparis} AND crea_statu = 3"));
        }

        [Fact]
        public void SaveGuncellePlanSiparisSetsTheRevisedQuantity()
        {
            PlanOrder(400203);
            Assert.True(Bl(402).SaveGuncellePlanSiparis(400203, 9000));
            // The revised quantity lands in miktar_yeni.
            Assert.Equal(9000, Q("SELECT miktar_yeni FROM po_db.sefer_planlanan_siparisler WHERE id = 400203"));
        }

        [Fact]
        public void SaveIptalPlanSiparisCancelsAndQueuesASapCancel()
        {
            // The dealer must exist because the cancel row copies its sevk_yeri_kodu 4101.
            Dealer();
            PlanOrder(400204);
            Assert.True(Bl(402).SaveIptalPlanSiparis(400204, "STOK YOK"));
            // Unlike planBayiIptal, this call queues a cancel row even though the order had no
            // integration row. The row is filled from the plan order (7001, Havale, 12000, firm
            // 402) and the dealer, with terminal L16, crea_statu 3 and code LA.
            Assert.Equal("1 STOK YOK | 3 7001 400101 4101 Havale 12000 402 L16 3 LA", Q(@"SELECT p.iptal || ' ' || p.iptal_aciklama_secim || ' | ' || e.crea_statu || ' ' || e.order_number || ' ' || e.bayi_kodu || ' ' || e.sevk_yeri_kodu
                || ' ' || e.odeme_kosulu || ' ' || e.miktar || ' ' || e.ls_firma_id || ' ' || e.terminal_kodu || ' ' || e.teslimat || ' ' || e.iptal_kodu
                FROM po_db.sefer_planlanan_siparisler p JOIN po_db.soldalor_entegrasyon_siparis e ON e.p_siparis_id = p.id WHERE p.id = 400204"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("DELIVERED")]
        public void SaveIptalPlanSiparisRefusesWithoutAReasonOrOnceDelivered(string sebebi)
        {
            // In both cases the order is linked to a trip order with tahliye_miktar 5000, so it
            // counts as delivered; the empty reason and the DELIVERED reason are both refused.
            PlanOrder(400205, @"DELETE FROM po_db.sefer_siparisler WHERE id = 400205;
                INSERT INTO po_db.sefer_siparisler (id, tahliye_miktar) OVERRIDING SYSTEM VALUE VALUES (400205, 5000);
                UPDATE po_db.sefer_planlanan_siparisler SET sefer_siparis_id = 400205 WHERE id = 400205");
            Assert.False(Bl(402).SaveIptalPlanSiparis(400205, sebebi));
            // A refused call leaves iptal at 0 and queues nothing.
            Assert.Equal("0 0", Q("SELECT iptal || ' ' || (SELECT count(*) FROM po_db.soldalor_entegrasyon_siparis WHERE p_siparis_id = 400205) FROM po_db.sefer_planlanan_siparisler WHERE id = 400205"));
        }

        [Fact]
        public void SetSiparisOdemeSekliSetsThePaymentOnThePlanAndItsSapMessage()
        {
            // The integration row gets the same id as the plan order, which is how the check below
            // joins the two.
            PlanOrder(400206, @"INSERT INTO po_db.soldalor_entegrasyon_siparis (id, p_siparis_id, odeme_kosulu) OVERRIDING SYSTEM VALUE VALUES (400206, 400206, 'Havale')");
            Assert.True(Bl(402).SetSiparisOdemeSekli(400206, "BAYI_KARTI"));
            // The new payment term is written to both the plan order and its integration row.
            Assert.Equal("BAYI_KARTI BAYI_KARTI", Q("SELECT p.odeme_kosulu || ' ' || e.odeme_kosulu FROM po_db.sefer_planlanan_siparisler p JOIN po_db.soldalor_entegrasyon_siparis e ON e.id = p.id WHERE p.id = 400206"));
        }

        [Fact]
        public void GetSeferPlanlananCountsTheOrdersOfTheFirmsPlans()
        {
            // Plan 400401 has three orders: one already turned into a trip (sefer_siparis_id 5),
            // one cancelled and one plain. The only order of plan 400402 has ekleme 1.
            TestDatabase.Execute(@"DELETE FROM po_db.sefer_planlanan WHERE id IN (400401, 400402); DELETE FROM po_db.sefer_planlanan_siparisler WHERE id BETWEEN 400411 AND 400414;
                DELETE FROM ixdetec.ls_kullanici WHERE kullanici_id = 400001;
                INSERT INTO ixdetec.ls_kullanici (kullanici_id, adi, soyadi) VALUES (400001, 'Ayse', 'Kaya');
                INSERT INTO po_db.sefer_planlanan (id, tarih, kullanici_id, bolge_adi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES
                  (400401, '2026-12-11', 400001, 'H4 BOLGE', 406), (400402, '2026-12-12', 400001, 'H4 BOLGE', 406);
                INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_planlanan_id, sefer_siparis_id, iptal, ekleme) OVERRIDING SYSTEM VALUE VALUES
                  (400411, 400401, 0, 0, 0), (400412, 400401, 5, 0, 0), (400413, 400401, 0, 1, 0), (400414, 400402, 0, 0, 1)");
            CUSTOM_SEFER_PLANLANAN[] plans = Bl(406).GetSeferPlanlanan();
            // Plan 400402, whose only order has ekleme 1, is not returned.
            CUSTOM_SEFER_PLANLANAN plan = Assert.Single(plans);
            // KULLANICI joins the user's first and last name. The counts are 3 orders, 1 turned
            // into a trip and 1 cancelled, so the cancelled order still counts in the total.
            Assert.Equal("400401 2026-12-11 Ayse Kaya H4 BOLGE 3 1 1", $"{plan.ID} {plan.TARIH:yyyy-MM-dd} {plan.KULLANICI} {plan.BOLGE_ADI} {plan.TOPLAM_SIPARIS_SAYISI} {plan.TOPLAM_SEFERE_DONUSEN} {plan.TOPLAM_IPTAL_EDILEN}");
        }

        [Fact]
        public void SaveSeferPlanlananSavesThePlansWithTheirOrdersAndReadsThemBack()
        {
            TestDatabase.Execute(@"DELETE FROM po_db.bolgeler WHERE id = 400002;
                INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id) OVERRIDING SYSTEM VALUE VALUES (400002, 'H4 BOLGE 2', 407)");
            ISiparisBL bl = Bl(407);
            SEFER_PLANLANAN plan = new SEFER_PLANLANAN
            {
                TARIH = new DateTime(2026, 12, 11), BOLGE_ADI = "H4 BOLGE 2", LS_FIRMA_ID = 407,
                PLANLANAN_SIPARISLER = new[] { new SEFER_PLANLANAN_SIPARISLER { ISTASYON_NO = 400101, MIKTAR = 5000, LS_FIRMA_ID = 407 },
                                               new SEFER_PLANLANAN_SIPARISLER { ISTASYON_NO = 400102, MIKTAR = 7000, LS_FIRMA_ID = 407 } },
            };
            Assert.True(bl.SaveSeferPlanlanan(new[] { plan }));
            // The plan is stored under the region found by BOLGE_ADI, here bolge_id 400002.
            int planId = Convert.ToInt32(Q("SELECT id FROM po_db.sefer_planlanan WHERE ls_firma_id = 407 AND bolge_id = 400002"));
            SEFER_PLANLANAN_SIPARISLER[] orders = bl.GetSeferPlanlananSiparisler(planId);
            // The orders come back in the order they were given.
            Assert.Equal(new double?[] { 5000, 7000 }, Array.ConvertAll(orders, o => o.MIKTAR));

            SEFER_PLANLANAN unknown = new SEFER_PLANLANAN { TARIH = new DateTime(2026, 12, 11), BOLGE_ADI = "H4 YOK", LS_FIRMA_ID = 408 };
            SEFER_PLANLANAN known = new SEFER_PLANLANAN { TARIH = new DateTime(2026, 12, 11), BOLGE_ADI = "H4 BOLGE 2", LS_FIRMA_ID = 408 };
            // One unknown region fails the whole batch: the known plan for firm 408 is not saved
            // either.
            Assert.False(bl.SaveSeferPlanlanan(new[] { known, unknown }));
            Assert.Equal(0, Q("SELECT count(*) FROM po_db.sefer_planlanan WHERE ls_firma_id = 408"));
        }

        [Fact]
        public void SaveSeferPlanSiparisInsertsANewRowAndUpdatesAnExistingOne()
        {
            ISiparisBL bl = Bl(409);
            // An order without an ID is inserted and returned with its new ID.
            SEFER_PLANLANAN_SIPARISLER order = bl.SaveSeferPlanSiparis(new SEFER_PLANLANAN_SIPARISLER { ISTASYON_NO = 400101, MIKTAR = 5000, LS_FIRMA_ID = 409 });
            Assert.True(order.ID > 0);
            order.MIKTAR = 6000;
            // Passing the order back with its ID updates the same row instead of adding one.
            bl.SaveSeferPlanSiparis(order);
            Assert.Equal("6000 409", Q($"SELECT miktar || ' ' || ls_firma_id FROM po_db.sefer_planlanan_siparisler WHERE id = {order.ID}"));
        }

        /// <summary>The plan IDs go to stored procedures on SQL Server through the code's own SqlConnection; an ID list
        /// that is not numbers is refused before that.</summary>
        [Fact]
        public void StoredProcedurePushesRefuseIdsThatAreNotNumbers()
        {
            ISiparisBL bl = Bl(410);
            foreach (Func<string, bool> push in new Func<string, bool>[] { bl.SaveSiparisBayilerSefer, bl.SaveSiparisBayilerSeferOracle, bl.SaveSiparisBayilerSeferPlanlama })
            {
                // For all three pushes, the parse failure on the ID list comes out as the inner
                // exception of CreaException.
                Assert.IsType<FormatException>(Assert.Throws<CreaException>(() => push("400201*x")).InnerException);
            }
        }
    }
}

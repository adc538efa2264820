/*
 * Exercises the order service's terminal portal, carrier payment and invoice control jobs end to
 * end against the test database. Each test inserts its own rows through raw SQL, runs one job on
 * an ISiparisBL for company 800, and checks the result both in the returned objects and by
 * querying tables directly. The helpers Terminal, Sefer, HakedisSeferleri and FaturaSeferi lay
 * down the terminals, vehicles, trips, prices and orders the jobs read. Each test uses its own
 * 800xxx id range, and several assertions also filter by trip id, so rows left by other tests do
 * not change what is checked.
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
    /// <summary>The loading-terminal portal, carrier payment and invoice control jobs.</summary>
    public class TerminalPaymentInvoiceTests
    {
        /// <summary>
        /// Builds the business object through the host's class factory with a session for company
        /// 800. The user id defaults to 800001; terminal tests pass the terminal's own user id
        /// instead.
        /// </summary>
        private static ISiparisBL Bl(int kullaniciId = 800001)
        {
            return (ISiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 800, KULLANICI_ID = kullaniciId });
        }

        /// <summary>
        /// Returns null for SQL NULL, because TestDatabase.Scalar maps DBNull to null, so
        /// Assert.Null and Assert.NotNull can check optional columns.
        /// </summary>
        private static object Scalar(string sql) => TestDatabase.Scalar(sql);

        // ---- terminal portal. The terminal user (LS_KULLANICI) is the terminal's code; trips point at TERMINALLER.RID.
        private static void Terminal(int kullaniciId, string kodu, int rid)
        {
            // Creates a login named with the terminal code and a terminal row whose id and RID are
            // both rid. It also adds a tractor at id rid, a trailer at rid + 1 and a driver at
            // rid. Sefer points a trip at exactly these ids, so callers must leave rid + 1 free.
            TestDatabase.Execute($@"INSERT INTO ixdetec.ls_kullanici (kullanici_id, kullanici_adi) VALUES ({kullaniciId}, '{kodu}');
                INSERT INTO po_db.terminaller (id, rid, kodu, kodu2, ls_firma_id, tablet_dogrulama, adres) VALUES ({rid}, {rid}, '{kodu}', '{kodu}-2', 800, 1, '{kodu} ADRES');
                INSERT INTO po_db.araclar (id, plaka, tablet_ariza) VALUES ({rid}, '80 C {rid}', 0), ({rid + 1}, '80 D {rid}', 0);
                INSERT INTO po_db.suruculer (id, adi, soyadi, tckn) VALUES ({rid}, 'ALI', 'VELI', 12345678901)");
        }

        private static void Sefer(long id, int rid, string more = "", string values = "")
        {
            // Inserts one trip at the terminal's vehicles with verification code 4321 and
            // weighings of 15000 kg empty, 29000 kg full and a tare of 14800 kg. The more argument
            // must begin with a comma and name extra columns, and values must give the same number
            // of comma-led values in the same order.
            TestDatabase.Execute($@"INSERT INTO po_db.sefer (id, ls_firma_id, terminal_id, kamyon_cekici_id, romork_id, surucu_id, yukleme_tarihi, terminal_kontrol_kod,
                kantar_bos_kg, kantar_dolu_kg, arac_dara{more}) VALUES ({id}, 800, {rid}, {rid}, {rid + 1}, {rid}, '2026-05-01 09:00', 4321, 15000, 29000, 14800{values})");
        }

        [Fact]
        public void GetTerminalPortalDataSortsTheTerminalsTripsIntoItsThreeQueues()
        {
            // Creates three trips at one terminal. Trip 800401 has neither a weighbridge entry nor
            // a printed waybill. Trip 800402 has the entry plus a completed e-waybill integration
            // row, and trip 800403 also has its waybill printed. The assertions expect exactly one
            // trip in each queue, in that order.
            Terminal(800401, "H8T1", 800401);
            Sefer(800401, 800401);
            Sefer(800402, 800401, ", terminal_kantar_giris_tarihi", ", '2026-05-01 10:00'");
            Sefer(800403, 800401, ", terminal_kantar_giris_tarihi, terminal_irsaliye_yazdirma_tarihi, terminal_irsaliye_no", ", '2026-05-01 10:00', '2026-05-01 11:00', 'IR-1'");
            TestDatabase.Execute("INSERT INTO po_db.soldalor_entegrasyon_stok (sefer_id, par_e_irsaliye, terminal_kodu2, uuid, tamamlandi) VALUES (800402, 1, 'H8T1', 'U-800402', 1)");

            CUSTOM_TERMINAL_PORTAL portal = Bl(800401).GetTerminalPortalData();

            Assert.Equal(800401, Assert.Single(portal.ISLEMI_DEVAM_EDEN).ID);
            Assert.Equal("80 C 800401", portal.ISLEMI_DEVAM_EDEN[0].PLAKA);
            Assert.Equal("#96ffc5", portal.ISLEMI_DEVAM_EDEN[0].RENK);
            CUSTOM_TERMINAL_PORTAL_DATA irsaliye = Assert.Single(portal.IRSALIYE);
            Assert.Equal(800402, irsaliye.ID);
            Assert.Equal("İrsaliye oluşturuldu.", irsaliye.E_IRSALIYE_SONUC);
            CUSTOM_TERMINAL_PORTAL_DATA tamam = Assert.Single(portal.TAMAMLANAN);
            Assert.Equal(800403, tamam.ID);
            // The loaded amount is the full weighing less the empty one, 29000 - 15000 = 14000.
            // The waybill amount is the full weighing less the vehicle tare, 29000 - 14800 =
            // 14200.
            Assert.Equal(14000, tamam.YUKLEME_MIKTARI);
            Assert.Equal(14200, tamam.IRSALIYE_MIKTARI);
            Assert.Equal("01.05.2026 09:00", tamam.YUKLEME_TARIHI);
        }

        [Fact]
        public void SaveTerminalPortalDataRecordsTheWeighbridgeAndQueuesTheStockPosting()
        {
            Terminal(800411, "H8T2", 800411);
            Sefer(800411, 800411);

            // The empty weight, full weight and code 4321 all equal what Sefer stored, so the save
            // is accepted.
            Assert.Equal("Kaydedildi", Bl(800411).SaveTerminalPortalData(800411, 15000, 29000, "4321", "BAYI"));

            Assert.NotNull(Scalar("SELECT terminal_kantar_giris_tarihi FROM po_db.sefer WHERE id = 800411"));
            // concat_ws joins the integration row's columns with '|'. The expected row has the
            // terminal's kodu2 as terminal_kodu and its kodu as terminal_kodu2, and it carries the
            // trailer's plate rather than the tractor's. It also holds the driver's name and id
            // number, company 800 and status 1.
            Assert.Equal("H8T2-2|80 D 800411|ALI VELI|12345678901|H8T2|800|1",
                Scalar("SELECT concat_ws('|', terminal_kodu, plaka, surucu, terminal_kodu2, ls_firma_id, crea_statu) FROM po_db.soldalor_entegrasyon_stok WHERE sefer_id = 800411"));
        }

        [Theory]
        [InlineData(800421, "9999", 29000, "Doğrulama Kodu Hatalı !")]
        [InlineData(800423, "4321", 28000, "Kantar Bilgileri Hatalı !")]
        public void SaveTerminalPortalDataRefusesAWrongCodeOrWeighing(int id, string kod, double dolu, string message)
        {
            Terminal(id, "H8T" + id, id);
            Sefer(id, id);

            Assert.Equal(message, Bl(id).SaveTerminalPortalData(id, 15000, dolu, kod, "BAYI"));
            // A refused save must leave the trip without a weighbridge date and must queue no
            // stock posting.
            Assert.Null(Scalar($"SELECT terminal_kantar_giris_tarihi FROM po_db.sefer WHERE id = {id}"));
            Assert.Equal(0, Scalar($"SELECT count(*) FROM po_db.soldalor_entegrasyon_stok WHERE sefer_id = {id}"));
        }

        [Fact]
        public void SaveTerminalPortalDataIrsaliyeTakesThePlateAsCodeAndRefusesAWrongOne()
        {
            Terminal(800431, "H8T4", 800431);
            Sefer(800431, 800431);

            // Here the tractor's plate, not the numeric code, is the verification value. A
            // different plate is refused and leaves no print date; then the right plate is
            // accepted.
            Assert.Equal("Doğrulama Kodu Hatalı !", Bl(800431).SaveTerminalPortalDataIrsaliye(800431, "80 X 1", "BAYI"));
            Assert.Null(Scalar("SELECT terminal_irsaliye_yazdirma_tarihi FROM po_db.sefer WHERE id = 800431"));
            Assert.Equal("Kaydedildi", Bl(800431).SaveTerminalPortalDataIrsaliye(800431, "80 C 800431", "BAYI"));
            Assert.NotNull(Scalar("SELECT terminal_irsaliye_yazdirma_tarihi FROM po_db.sefer WHERE id = 800431"));
        }

        [Fact]
        public void GetTerminalTasimaEvrakiGivesTheTripsTransportDocument()
        {
            Terminal(800441, "H8T5", 800441);
            Sefer(800441, 800441);
            TestDatabase.Execute("INSERT INTO po_db.soldalor_entegrasyon_stok (sefer_id, satin_alma_siparis_no, teslimat_belgesi_no) VALUES (800441, 'ERP-800441', 'TB-1')");

            TERMINAL_TASIMA_EVRAKI_DATA evrak = Bl(800441).GetTerminalTasimaEvraki(800441, "BAYI");

            Assert.Equal("ERP-800441", evrak.ERP_NO);
            // 14200 is the full weighing less the vehicle tare, 29000 - 14800.
            Assert.Equal(14200, evrak.MIKTAR_KG);
            // The plate joins tractor and trailer with " - ", and the date is given as
            // day-month-year.
            Assert.Equal("80 C 800441 - 80 D 800441", evrak.PLAKA);
            Assert.Equal("ALI VELI", evrak.SURUCU);
            Assert.Equal("01-05-2026", evrak.TARIH);
            Assert.Equal("H8T5 ADRES", evrak.ADRES);
            // With "GEMI" in place of "BAYI", the document comes back without a plate.
            Assert.Null(Bl(800441).GetTerminalTasimaEvraki(800441, "GEMI").PLAKA);
        }

        // ---- carrier payment. Two trips of one truck in April 2026: 500 km - 20 cut + 30 added, and 100 km.
        private static void HakedisSeferleri(int b)
        {
            // Fixture for carrier b: one TIR tractor with a tank of volume 20 and two trips. Trip
            // b runs on 3 April from km 1000 to 1500 and is unlocked; trip b + 1 runs on 10 April
            // from km 2000 to 2100 and is locked. Trip b has 20 km cut on its order and 30 km
            // added. For operation 1 there is a freight price of 2.5 for April and a rent of 1000;
            // a 9999 rent belongs to operation 2 only. The vehicle has status rows on 5 and 6
            // April under a status whose kira is 0.
            TestDatabase.Execute($@"
                INSERT INTO po_db.operator_firma (id, unvan) VALUES ({b}, 'H8 NAKLIYAT {b}');
                INSERT INTO po_db.tanklar (id, hacmi) VALUES ({b}, 20);
                INSERT INTO po_db.araclar (id, plaka, tur, tank_id) VALUES ({b}, '80 H {b}', 'TIR', {b});
                INSERT INTO po_db.sefer (id, ls_firma_id, operasyon_id, nakliyeci_id, bolge_id, bolge_adi, kamyon_cekici_id, yukleme_km, donus_km, yukleme_tarihi, donus_tarihi,
                    donus_bolge, terminal_id, ats_km, toplam_yukleme_miktari, kilitle) VALUES
                    ({b}, 800, 1, {b}, {b}, 'H8 BOLGE', {b}, 1000, 1500, '2026-04-03 06:00', '2026-04-03 18:00', {b}, {b}, 505.5, 20000, 0),
                    ({b + 1}, 800, 1, {b}, {b}, 'H8 BOLGE', {b}, 2000, 2100, '2026-04-10 06:00', '2026-04-10 18:00', NULL, {b}, 99, 10000, 1);
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, duzeltme_km) VALUES ({b}, {b}, 20);
                INSERT INTO po_db.sefer_ilave_km (sefer_baslangic, sefer_bitis, km) VALUES ({b}, {b}, 30);
                INSERT INTO po_db.birim_fiyatlar (bolge_id, nakliyeci_id, operasyon_id, tank_hacmi, tur, fiyat, baslangic_tarih, bitis_tarih) VALUES
                    ({b}, {b}, 1, 20, 'NAVLUN', 2.5, '2026-04-01', '2026-04-30'), ({b}, {b}, 1, 20, 'KIRA', 1000, '2026-04-01', '2026-05-31'),
                    ({b}, {b}, 2, 20, 'KIRA', 9999, '2026-03-01', '2026-05-31');
                INSERT INTO po_db.arac_durum_tanimlari (id, kira) VALUES ({b}, 0);
                INSERT INTO po_db.gunluk_arac_durumlari (arac_id, durum_id, tarih) VALUES ({b}, {b}, '2026-04-05'), ({b}, {b}, '2026-04-06')");
        }

        [Fact]
        public void GetHakedisSeferlerComputesEachTripsKmAndFreight()
        {
            HakedisSeferleri(800501);

            // The carrier list and the region list both hold 800501, the dates span April, and the
            // operation is 1.
            CUSTOM_HAKEDIS_SEFER[] seferler = Bl().GetHakedisSeferler(new[] { 800501 }, new[] { 800501 }, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), 1);

            Assert.Equal(new long?[] { 800501, 800502 }, seferler.Select(s => s.ID).OrderBy(i => i).ToArray());
            CUSTOM_HAKEDIS_SEFER s1 = seferler.Single(s => s.ID == 800501);
            // Carrier km is 1500 - 1000 = 500, and trip km is 500 - 20 cut + 30 added = 510.
            Assert.Equal(new int?[] { 500, 20, 30, 510 }, new[] { s1.NAKLIYECI_KM, s1.KESILEN_KM, s1.EKLENEN_KM, s1.SEFER_KM });
            Assert.Equal(2.5, s1.NAVLUN_BIRIM_UCRET);
            // Freight is trip km times the unit price: 510 × 2.5 = 1275.
            Assert.Equal(1275, s1.NAVLUN_UCRET);
            Assert.Equal("TAMAMLANDI", s1.STATU);
            Assert.Equal("H8 NAKLIYAT 800501", s1.NAKLIYECI);
            Assert.Equal("80 H 800501", s1.PLAKA);
            // The second trip's lock flag comes through as stored.
            Assert.Equal(1, seferler.Single(s => s.ID == 800502).KILITLE);
        }

        [Fact]
        public void GetHakedisSeferlerKeepsToTheChosenCarrierRegionDatesAndOperation()
        {
            HakedisSeferleri(800511);
            DateTime ilk = new DateTime(2026, 4, 1), son = new DateTime(2026, 4, 30);
            // Each call changes one filter: an unknown carrier, an unknown region, operation 2,
            // and an end date of 5 April that keeps only the 3 April trip. The region case filters
            // by trip id because that call has no carrier filter and may return trips from other
            // tests.
            Assert.Empty(Bl().GetHakedisSeferler(new[] { 800599 }, null, ilk, son, 1));
            Assert.Empty(Bl().GetHakedisSeferler(null, new[] { 800599 }, ilk, son, 1).Where(s => s.ID == 800511));
            Assert.Empty(Bl().GetHakedisSeferler(new[] { 800511 }, null, ilk, son, 2));
            Assert.Single(Bl().GetHakedisSeferler(new[] { 800511 }, null, ilk, new DateTime(2026, 4, 5), 1));
        }

        [Fact]
        public void GetHakedisHaftalikIncelemeSumsTheTruckWeeksAndRent()
        {
            HakedisSeferleri(800521);

            COMPLEX_HAKKEDIS_HAFTALIK_INCELEME hafta = Assert.Single(Bl().GetHakedisHaftalikInceleme(new[] { 800521 }, null, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), 1));

            Assert.Equal("80 H 800521", hafta.PLAKA);
            // The 3 April trip falls in days 1–7 with 510 km and the 10 April trip in days 8–14
            // with 100 km, giving 610 in total.
            Assert.Equal(new int?[] { 510, 100, 0, 0, 0, 610 }, new[] { hafta.BIR_YEDI, hafta.SEKIZ_ONDORT, hafta.ONBES_YIRMIBIR, hafta.YIRMIIKI_YIRMISEKIZ, hafta.YIRMIDOKUS_OTUZBIR, hafta.TOPLAM_KM });
            // The freight total is 610 × 2.5 = 1525.
            Assert.Equal(1525, hafta.NAVLUN_TOPLAM_UCRET);
            // The expected 28 rent days match April's 30 days less the two days recorded under the
            // kira-0 status, and 28 × 1000 gives the rent total.
            Assert.Equal(28, hafta.KIRA_GUN);
            Assert.Equal(28000, hafta.KIRA_TOPLAM_UCRET);
        }

        [Fact]
        public void SaveHakedisCreatesThePaymentAndLinksItsTripsOrNothing()
        {
            HakedisSeferleri(800531);
            HAKEDIS hakedis = new HAKEDIS { NAKLIYECI_ID = 800531, FATURA_NO = "H8-F800531", TOPLAM_NAVLUN = 1525, LS_FIRMA_ID = 800, ILK_TARIH = new DateTime(2026, 4, 1), SON_TARIH = new DateTime(2026, 4, 30) };

            // Both fixture trips are linked to the new payment, checked by joining on hakedis_id
            // and picking the payment by its invoice number.
            Assert.True(Bl().SaveHakedis(new long[] { 800531, 800532 }, hakedis));
            Assert.Equal(2, Scalar("SELECT count(*) FROM po_db.sefer s JOIN po_db.hakedis h ON h.id = s.hakedis_id WHERE h.fatura_no = 'H8-F800531'"));

            // A null trip list must throw and leave no payment row with that invoice number, so
            // creating the payment and linking its trips succeed or fail together.
            Assert.ThrowsAny<Exception>(() => Bl().SaveHakedis(null, new HAKEDIS { FATURA_NO = "H8-F800539", LS_FIRMA_ID = 800 }));
            Assert.Equal(0, Scalar("SELECT count(*) FROM po_db.hakedis WHERE fatura_no = 'H8-F800539'"));
        }

        [Fact]
        public void SaveSeferKilitleLocksAndUnlocksTrips()
        {
            HakedisSeferleri(800541);
            Assert.True(Bl().SaveSeferKilitle(new long[] { 800541, 800542 }, 1));
            Assert.Equal(2, Scalar("SELECT count(*) FROM po_db.sefer WHERE id IN (800541, 800542) AND kilitle = 1"));
            Assert.True(Bl().SaveSeferKilitle(new long[] { 800542 }, 0));
            Assert.Equal(0, Scalar("SELECT kilitle FROM po_db.sefer WHERE id = 800542"));
            // A null id list throws.
            Assert.ThrowsAny<Exception>(() => Bl().SaveSeferKilitle(null, 1));
        }

        [Fact]
        public void GetHakedisSabitlerGivesTheUsersRegionsCarriersAndOperations()
        {
            // User 800551 is linked to one of two regions, one carrier and one of two operations;
            // only the linked ones are expected back.
            TestDatabase.Execute(@"
                INSERT INTO po_db.bolgeler (id, bolge_adi, ls_firma_id) VALUES (800551, 'H8 SABIT BOLGE', 800), (800552, 'H8 BASKA BOLGE', 800);
                INSERT INTO po_db.kullanici_bolge (kullanici_id, bolge_id) VALUES (800551, 800551);
                INSERT INTO po_db.operator_firma (id, unvan) VALUES (800551, 'H8 SABIT NAKLIYAT');
                INSERT INTO po_db.kullanici_nakliyeci (kullanici_id, nakliyeci_id) VALUES (800551, 800551);
                INSERT INTO po_db.operasyonlar (id, adi, ls_firma_id) VALUES (800551, 'H8 DAT', 800), (800552, 'H8 LPG', 800);
                INSERT INTO po_db.kullanici_operasyon (kullanici_id, operasyon_id) VALUES (800551, 800551)");

            COMPLEX_HAKEDIS_SABITLER sabit = Bl(800551).GetHakedisSabitler();

            Assert.Equal("H8 SABIT BOLGE", Assert.Single(sabit.BOLGELER).BOLGE_ADI);
            Assert.Equal("H8 SABIT NAKLIYAT", Assert.Single(sabit.OPERATOR_FIRMALAR).UNVAN);
            Assert.Equal("H8 DAT", Assert.Single(sabit.OPERASYONLAR).ADI);
        }

        // ---- invoice control.
        private static void FaturaSeferi(int id, string faturaKontrol = "NULL")
        {
            // Invoice-control fixture: one trip loaded on 10 March at 08:30, with one order
            // delivered on 11 March. faturaKontrol is pasted into the SQL as written, so the
            // default "NULL" leaves the trip unchecked and "1" marks it checked. The weighings are
            // 16000 kg empty and 30000 kg full, with a tare of 15000 kg.
            TestDatabase.Execute($@"
                INSERT INTO likid_soft_db.map_bolge (id, sevk_yeri_kodu) VALUES ({id}, 'LK{id}');
                INSERT INTO po_db.araclar (id, plaka) VALUES ({id}, '80 F {id}');
                INSERT INTO po_db.musteriler (id, bayi_kodu) VALUES ({id}, 8001);
                INSERT INTO po_db.sefer (id, ls_firma_id, terminal_adi, terminal_id, kamyon_cekici_id, yukleme_tarihi, fatura_kontrol, kantar_bos_kg, kantar_dolu_kg, arac_dara, toplam_yukleme_miktari)
                    VALUES ({id}, 800, 'H8 DOLUM', {id}, {id}, '2026-03-10 08:30', {faturaKontrol}, 16000, 30000, 15000, 14000);
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, musteri_unvan, yukleme_miktar, tahliye_tarihi, tahliye_miktar)
                    VALUES ({id}, {id}, {id}, 'H8 ISTASYON', 7000, '2026-03-11 10:00', 6900)");
        }

        [Fact]
        public void GetFaturaKontrolListsTheTripsOrdersLoadedThatDay()
        {
            FaturaSeferi(800601, "1");

            COMPLEX_FATURA_KONTROL row = Assert.Single(Bl().GetFaturaKontrol(new DateTime(2026, 3, 10), new DateTime(2026, 3, 10), "YUKLEME_GUNU"), r => r.SEFER_ID == 800601);

            Assert.True(row._FATURA_KONTROL);
            Assert.Equal(800601, row.SIPARIS_ID);
            Assert.Equal("LK800601", row.LOKASYON_KODU);
            Assert.Equal("80 F 800601", row.CEKICI_KAMYON_PLAKA);
            Assert.Equal(8001, row.ORACLE_BAYI_KODU);
            // 1000 matches the empty weighing less the tare, 16000 - 15000. 15000 matches the full
            // weighing less the tare, 30000 - 15000.
            Assert.Equal(1000, row.ARACTAKI_MIKTAR);
            Assert.Equal(15000, row.MUHTELIF_IRSALIYE_MIKTARI);
            Assert.Equal("2026-03-10 08:30:00", row.MUHTELIF_IRSALIYE_TARIHI);
            Assert.Equal("HAYIR", row.TAHLIYE_IPTAL);
        }

        [Theory]
        [InlineData(800612, "YUKLEME_TARIHI", 10, 10, false)]
        [InlineData(800613, "TESLIM_TARIHI", 11, 11, true)]
        [InlineData(800614, "TESLIM_TARIHI", 10, 10, false)]
        [InlineData(800615, "SEFERE_CIKIS_TARIHI", 1, 31, false)]
        public void GetFaturaKontrolFiltersOnTheChosenDate(int id, string tarihStatu, int ilkGun, int sonGun, bool listed)
        {
            FaturaSeferi(id);
            // A null result is treated as an empty list.
            COMPLEX_FATURA_KONTROL[] rows = Bl().GetFaturaKontrol(new DateTime(2026, 3, ilkGun), new DateTime(2026, 3, sonGun), tarihStatu) ?? new COMPLEX_FATURA_KONTROL[0];
            Assert.Equal(listed, rows.Any(r => r.SEFER_ID == id));
            // Any row listed for this trip must be unchecked, since the fixture left
            // fatura_kontrol NULL.
            Assert.All(rows.Where(r => r.SEFER_ID == id), r => Assert.False(r._FATURA_KONTROL));
        }

        [Fact]
        public void SetFaturaKontrolMarksTheTripChecked()
        {
            FaturaSeferi(800651);
            Assert.True(Bl().SetFaturaKontrol(800651, 1));
            // Setting the flag also stamps fatura_kontrol_tarihi.
            Assert.Equal(1, Scalar("SELECT fatura_kontrol FROM po_db.sefer WHERE id = 800651"));
            Assert.NotNull(Scalar("SELECT fatura_kontrol_tarihi FROM po_db.sefer WHERE id = 800651"));
        }

        [Fact]
        public void FaturaKontrolSatisFaturaImportTakesTheFileAsBase64()
        {
            // The file content travels as a Base64 string; a valid string encoding four bytes
            // returns "OK".
            Assert.Equal("OK", Bl().FaturaKontrolSatisFaturaImport(Convert.ToBase64String(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 })));
            // Text that is not valid Base64 fails with a CreaException of type UNKNOWN.
            CreaException ex = Assert.Throws<CreaException>(() => Bl().FaturaKontrolSatisFaturaImport("not base64!"));
            Assert.Equal(EHataTipi.UNKNOWN, ex.HataTipi);
        }
    }
}

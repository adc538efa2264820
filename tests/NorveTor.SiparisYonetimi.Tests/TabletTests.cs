/*
 * Drives the driver-tablet endpoints of SiparisBL and eOrderBL. Each test seeds devices, vehicles,
 * drivers, dealers and trips with raw SQL, calls an endpoint as a tablet would, and checks both
 * the returned trip object and the rows written. The Trip helper gives every table's row the same
 * ID, so the order number, ship-to code and plate can all be worked out from that ID. SiparisBL
 * runs under company 701 and eOrderBL under 96 unless overridden, and several checks turn on that
 * difference. Returned plates and dealer names come back upper-cased with Turkish letters replaced
 * by ASCII.
 */
using System;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.BusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.Host;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>The driver tablet: its trip, its loading, delivery and return reports, its logs and positions.</summary>
    public class TabletTests
    {
        /// <summary>
        /// The user ID is a parameter because SaveOtomasyonSeferLog keys the latest position by the
        /// session user.
        /// </summary>
        private static SiparisBL Siparis(int kullanici = 700001) => (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 701, KULLANICI_ID = kullanici });
        private static eOrderBL EOrder(int firma = 96) => (eOrderBL)Program.CreateClass("eOrderBL", new LsSession { LS_FIRMA_ID = firma, KULLANICI_ID = 700001 });

        [Fact]
        public void SaveCihazSeferLogWritesTheMessageWithTheDevicesPlate()
        {
            // The plate is found through the device row by cihaz_id.
            TestDatabase.Execute("INSERT INTO ixdetec.ls_cihazlar (id, cihaz_id, plaka) VALUES (700001, 'H7-LOG-1', '06 H7 001')");
            // The log row takes the session's company 701 and the current time, which the
            // one-minute window in the check requires.
            Assert.True(Siparis().SaveCihazSeferLog("H7-LOG-1", "yola cikti"));
            Assert.Equal("06 H7 001", TestDatabase.Scalar("SELECT plaka FROM po_db.cihaz_sefer_log WHERE cihaz_id = 'H7-LOG-1' AND msj = 'yola cikti' AND ls_firma_id = 701 AND tarih > now() - interval '1 minute'"));
            // an unknown device is logged without a plate
            Assert.True(Siparis().SaveCihazSeferLog("H7-LOG-X", "?"));
            Assert.Equal(1L, Convert.ToInt64(TestDatabase.Scalar("SELECT count(*) FROM po_db.cihaz_sefer_log WHERE cihaz_id = 'H7-LOG-X' AND plaka IS NULL")));
        }

        [Fact]
        public void SaveOtomasyonSeferLogKeepsEveryPointAndTheUsersLatestPosition()
        {
            // Local factory for points on trip 700010 that differ only in latitude and minute.
            OTOMASYON_SEFER_LOG Nokta(double enlem, int dakika) => new OTOMASYON_SEFER_LOG { SEFER_ID = 700010, ENLEM = enlem, BOYLAM = 32.5, HIZ = 60, TARIH = new DateTime(2026, 12, 11, 10, dakika, 0) };
            // Two calls with three points in all. Every point is stored, while otomasyon_guncel
            // keeps one row per user holding the last point, 39.3.
            Assert.True(Siparis(700011).SaveOtomasyonSeferLog(new[] { Nokta(39.1, 0), Nokta(39.2, 1) }));
            Assert.True(Siparis(700011).SaveOtomasyonSeferLog(new[] { Nokta(39.3, 2) }));
            Assert.Equal(3L, Convert.ToInt64(TestDatabase.Scalar("SELECT count(*) FROM po_db.otomasyon_sefer_log WHERE sefer_id = 700010 AND ls_firma_id = 701")));
            Assert.Equal(39.3, TestDatabase.Scalar("SELECT enlem FROM po_db.otomasyon_guncel WHERE kullanici_id = 700011"));
        }

        [Fact]
        public void GetOtomasyonGuncelListsTheLatestPositions()
        {
            // A position row of company 701, the company of the SiparisBL session.
            TestDatabase.Execute("INSERT INTO po_db.otomasyon_guncel (kullanici_id, sefer_id, enlem, boylam, ls_firma_id) VALUES (700012, 700012, 40.5, 30.5, 701)");
            var konum = Assert.Single(Siparis().GetOtomasyonGuncel(), k => k.KULLANICI_ID == 700012);
            // SEFER_ID, ENLEM and BOYLAM are nullable and come back as stored.
            Assert.Equal((700012, 40.5, 30.5), (konum.SEFER_ID.Value, konum.ENLEM.Value, konum.BOYLAM.Value));
        }
            /// <summary>A loaded trip of company 96 (the tablet's company) on the truck that device cihaz is in, with one order.</summary>
        private static void Trip(int id, string cihaz)
        {
            // For ID n the ship-to code is n+1, the order number n+2 and the plate '06 ŞÇ n'. The
            // weights are full 30000, empty 15000 and tare 14000. The tablo_aciklama row is a
            // cancel reason whose text ends with n.
            TestDatabase.Execute($@"INSERT INTO ixdetec.ls_cihazlar (id, cihaz_id, arac_id) VALUES ({id}, '{cihaz}', {id});
                INSERT INTO po_db.araclar (id, plaka) VALUES ({id}, '06 ŞÇ {id}');
                INSERT INTO po_db.suruculer (id, adi, soyadi, tckn) VALUES ({id}, 'Ali', 'Çelik', '12345678901');
                INSERT INTO po_db.musteriler (id, bayi_kodu, unvan, ilce, sevk_yeri_kodu) VALUES ({id}, {id}, 'BAYI ŞEN', 'Keçiören', {id} + 1);
                INSERT INTO po_db.sefer (id, ls_firma_id, kamyon_cekici_id, surucu_id, yukleme_tarihi, sefere_cikis_tarihi, terminal_irsaliye_no, kantar_dolu_kg, kantar_bos_kg, arac_dara)
                    VALUES ({id}, 96, {id}, {id}, '2026-12-11 08:00', '2026-12-11 09:00', 'IRS-{id}', 30000, 15000, 14000);
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, planlanan_tahliye_miktar, operator_irsaliye_no, oncelik) VALUES ({id}, {id}, {id}, 5000, 'OPR-{id}', 1);
                INSERT INTO po_db.sefer_planlanan_siparisler (id, sefer_siparis_id, istasyon_no, order_number, ls_firma_id) VALUES ({id}, {id}, {id}, {id} + 2, 96);
                INSERT INTO po_db.tablo_aciklama (id, aciklama, tablo, ls_firma_id) VALUES ({id}, 'Bayi kapali {id}', 'LPG_SIPARIS_IPTAL_NEDENLERI', 96)");
        }

        /// <summary>
        /// Loads the base64 image and returns the barcode text ZXing finds in it, or null when it
        /// finds none.
        /// </summary>
        private static string QrText(string base64)
        {
            using (var bitmap = new System.Drawing.Bitmap(new System.IO.MemoryStream(Convert.FromBase64String(base64))))
                return new ZXing.BarcodeReader().Decode(bitmap)?.Text;
        }

        [Fact]
        public void GetOtomasyonSeferReturnsTheDevicesTripOrdersAndQrCodes()
        {
            Trip(700201, "H7-TAB-1");
            var sefer = EOrder().GetOtomasyonSefer("H7-TAB-1");
            // TOPLAM_YUKLEME_MIKTARI is 30000 − 15000 from the scale weights, not from the 14000
            // tare; the plate comes back folded to '06 SC'.
            Assert.Equal((700201L, "06 SC 700201", 15000.0), (sefer.ID, sefer.PLAKA, sefer.TOPLAM_YUKLEME_MIKTARI));
            // The trip's barcode encodes terminal_irsaliye_no.
            Assert.Equal("IRS-700201", QrText(sefer.BARKOD));
            var siparis = Assert.Single(sefer.SIPARISLER);
            // BAYI_UNVANI is the folded, upper-cased district, then a pipe, then the dealer title.
            Assert.Equal((700201L, "KECIOREN |  BAYI SEN", 5000.0), (siparis.ID, siparis.BAYI_UNVANI, siparis.PLANLANAN_TAHLIYE_MIKTAR));
            // Each order's barcode encodes its operator_irsaliye_no.
            Assert.Equal("OPR-700201", QrText(siparis.BARKOD));
            Assert.Contains(sefer.ACIKLAMALAR, a => a.ACIKLAMA == "Bayi kapali 700201");
            // an unknown device has no trip; the tablet job is company 96's only
            Assert.Equal(0L, EOrder().GetOtomasyonSefer("H7-TAB-X").ID);
            // Under company 701 the same device gives null rather than an empty trip.
            Assert.Null(EOrder(701).GetOtomasyonSefer("H7-TAB-1"));
        }

        [Fact]
        public void SaveOtomasyonSeferDolumRecordsTheLoadingOfTheDevicesTrip()
        {
            Trip(700202, "H7-TAB-2");
            // Arguments after the device: trip ID, loading time, full weight 31000, empty weight
            // 15500, latitude, longitude and km 1200.
            var sefer = EOrder().SaveOtomasyonSeferDolum("H7-TAB-2", 700202, new DateTime(2026, 12, 11, 8, 30, 0), 31000, 15500, 40.1, 32.1, 1200);
            // TOPLAM is 31000 − 15500 = 15500. The time comes back as dd.MM.yyyy HH:mm text and
            // the latitude as text.
            Assert.Equal((15500.0, 1200, "11.12.2026 08:30", "40.1"), (sefer.TOPLAM_YUKLEME_MIKTARI, sefer.YUKLEME_KM, sefer.YUKLEME_TARIHI, sefer.TERMINAL_CIKIS_ISLEM_ENLEM));
            // another trip than the device's is not touched
            Assert.Null(EOrder().SaveOtomasyonSeferDolum("H7-TAB-2", 700201, DateTime.Now, 1, 1, 0, 0, 1));
            // Trip 700201 keeps its seeded full weight of 30000.
            Assert.Equal(30000.0, TestDatabase.Scalar("SELECT kantar_dolu_kg FROM po_db.sefer WHERE id = 700201"));
        }

        [Fact]
        public void SaveOtomasyonSeferDonusClosesTheDevicesTrip()
        {
            Trip(700203, "H7-TAB-3");
            // 700299 is not the device's trip, so nothing is closed and null comes back.
            Assert.Null(EOrder().SaveOtomasyonSeferDonus("H7-TAB-3", 700299, 39.9, 32.8, DateTime.Now, 1500));
            var sonra = EOrder().SaveOtomasyonSeferDonus("H7-TAB-3", 700203, 39.9, 32.8, new DateTime(2026, 12, 11, 18, 0, 0), 1500);
            // After closing, the device has no open trip, so the answer is the empty trip with ID
            // 0.
            Assert.Equal(0L, sonra.ID);
            // The return's km, time and latitude are stored on the sefer row.
            Assert.Equal(1500, TestDatabase.Scalar("SELECT donus_km FROM po_db.sefer WHERE id = 700203 AND donus_tarihi = '2026-12-11 18:00' AND terminal_varis_islem_enlem = 39.9"));
        }

        [Fact]
        public void SaveOtomasyonSeferSiparisRecordsTheDeliveryAndQueuesItForTheErpOnce()
        {
            Trip(700204, "H7-TAB-4");
            // Arguments: device, trip, order, position, unload time, amount 4800, then further
            // readings.
            var sefer = EOrder().SaveOtomasyonSeferSiparis("H7-TAB-4", 700204, 700204, 39.9, 32.8, new DateTime(2026, 12, 11, 11, 0, 0), 4800, 1234, 15.5, 0.51, 7.2, 1100);
            var siparis = Assert.Single(sefer.SIPARISLER);
            // TESLIM_FIS_NO comes back as the order ID.
            Assert.Equal((4800.0, "11.12.2026 11:00", "700204"), (siparis.TAHLIYE_MIKTAR, siparis.TAHLIYE_TARIHI, siparis.TESLIM_FIS_NO));
            // The plan is marked with e_irsaliye_statu 1.
            Assert.Equal(1, TestDatabase.Scalar("SELECT e_irsaliye_statu FROM po_db.sefer_planlanan_siparisler WHERE id = 700204"));
            // The queue row holds order number 700206 (n+2), dealer code 700204, ship-to 700205
            // (n+1), the plate and the amount. It also holds the driver's first and last name
            // joined by a space, the TCKN and teslimat 1. The replace calls let the plate match
            // with or without Turkish letters.
            Assert.Equal("700206|700204|700205|06 SC 700204|4800|Ali Çelik|12345678901|1", TestDatabase.Scalar(@"SELECT concat_ws('|', order_number, bayi_kodu, sevk_yeri_kodu,
                replace(replace(plaka, 'Ş', 'S'), 'Ç', 'C'), miktar, surucu, surucu_tckn, teslimat) FROM po_db.soldalor_entegrasyon_siparis WHERE siparis_id = 700204 AND sefer_id = 700204 AND ls_firma_id = 96"));
            // a second report of the same delivery is not queued again
            EOrder().SaveOtomasyonSeferSiparis("H7-TAB-4", 700204, 700204, 39.9, 32.8, new DateTime(2026, 12, 11, 11, 5, 0), 4800, 1234, 15.5, 0.51, 7.2, 1100);
            Assert.Equal(1L, Convert.ToInt64(TestDatabase.Scalar("SELECT count(*) FROM po_db.soldalor_entegrasyon_siparis WHERE siparis_id = 700204")));
        }
        [Fact]
        public void GetOtomasyonSeferlerGivesTheTrucksOpenTripAndSaveOtomasyonSeferlerWritesItBack()
        {
            // A company-701 trip whose shipment uses tractor 700301, the ARAC_ID asked for. The
            // tracing row supplies the truck's position, km and tank level. The map_bolge rows in
            // two schemas share their ID with the trip's terminal_id.
            TestDatabase.Execute(@"INSERT INTO likid_soft_db.map_bolge (id, cinsi, data) VALUES (700301, 1, NULL);
                INSERT INTO fenberio_soft_db.map_bolge (id, data) VALUES (700301, 'POLYGON ((32 39, 33 39, 33 40, 32 40, 32 39))');
                INSERT INTO po_db.sefer (id, ls_firma_id, terminal_id, terminal_irsaliye_no, kantar_bos_kg, kantar_dolu_kg, arac_dara, yukleme_tarihi)
                    VALUES (700301, 701, 700301, 'IRS-1', 15000, 30000, 14000, '2026-12-11 08:00');
                INSERT INTO po_db.sefer_sevkiyatlar (id, sefer_id, kamyon_cekici_id, cikis_tesis_id, cikis_km) VALUES (700301, 700301, 700301, 700301, 100);
                INSERT INTO po_db.musteriler (id, bayi_kodu, adres) VALUES (700301, 700301, 'Kızılay');
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, musteri_unvan, ls_firma_id, oncelik) VALUES (700301, 700301, 700301, 'ŞEN GAZ', 701, 1);
                INSERT INTO tracing_db.arac_takip_gelen_mesajlar_guncel (araclar_id, ls_firma_id, enlem, boylam, can_km, can_yakit_depo_seviye) VALUES (700301, 701, 39.5, 32.5, 1234, 55)");
            var sonuc = Siparis().GetOtomasyonSeferler(new COMLEX_OTOMASYON_SEFERLER_SONUC { ARAC_ID = 700301 });
            var sefer = Assert.Single(sonuc.SEFERLER);
            // ENLEM, KILOMETRE and DEPO_SEVIYE come from the tracing row.
            Assert.Equal((39.5, 1234, 55, false), (sonuc.ENLEM, sonuc.KILOMETRE, sonuc.DEPO_SEVIYE, sonuc.BOS));
            // TERMINAL_IRSALIYE_NO packs the waybill number, kantar_bos_kg, kantar_dolu_kg and 55
            // (the tank level) joined by @. CIKIS_KM comes from the shipment. MERKEZI holds two
            // coordinates separated by %20, a URL-encoded space.
            Assert.Equal(("IRS-1@15000@30000@55", 100, "2026-12-11 08:00", "39.500000%2032.5000000"), (sefer.TERMINAL_IRSALIYE_NO, sefer.CIKIS_KM.Value, sefer.CIKIS_TARIHI, sefer.MERKEZI));
            // Both the title and the address come back upper-cased with Turkish letters folded.
            Assert.Equal(("SEN GAZ", "KIZILAY"), (sefer.SIPARISLER.Single().MUSTERI_UNVAN, sefer.SIPARISLER.Single().ADRES));
            // a trip the tablet already holds is left out
            Assert.True(Siparis().GetOtomasyonSeferler(new COMLEX_OTOMASYON_SEFERLER_SONUC { ARAC_ID = 700301, COMPLEX_OTOMASYON_SEFER = new[] { sefer } }).SEFERLER.Length == 0);

            // The tablet edits the packed field with new weights.
            sefer.TERMINAL_IRSALIYE_NO = "IRS-2@15500@31000@60";
            sefer.CIKIS_KM = 150;
            sefer.SIPARISLER[0].TAHLIYE_MIKTAR = 4000;
            sefer.SIPARISLER[0].TAHLIYE_TARIHI = "2026-12-11 10:00";
            Assert.True(Siparis().SaveOtomasyonSeferler(new COMLEX_OTOMASYON_SEFERLER_SONUC { COMPLEX_OTOMASYON_SEFER = new[] { sefer } }));
            // The packed field is unpacked into number IRS-2, empty 15500 and full 31000. toplam
            // is 31000 − 15500 = 15500 and irsaliye_miktar is 31000 − tare 14000 = 17000.
            // yukleme_km takes CIKIS_KM 150, and the trailing 60 is not checked.
            Assert.Equal("IRS-2|15500|31000|15500|17000|150", TestDatabase.Scalar("SELECT concat_ws('|', terminal_irsaliye_no, kantar_bos_kg, kantar_dolu_kg, toplam_yukleme_miktari, irsaliye_miktar, yukleme_km) FROM po_db.sefer WHERE id = 700301"));
            // The shipment's cikis_km is updated as well.
            Assert.Equal(150, TestDatabase.Scalar("SELECT cikis_km FROM po_db.sefer_sevkiyatlar WHERE id = 700301"));
            Assert.Equal(4000.0, TestDatabase.Scalar("SELECT tahliye_miktar FROM po_db.sefer_siparisler WHERE id = 700301 AND tahliye_tarihi = '2026-12-11 10:00'"));
            // a waybill field without its weights is refused and nothing is written
            sefer.TERMINAL_IRSALIYE_NO = "IRS-3";
            // A value without its @ parts throws CreaException.
            Assert.Throws<CreaException>(() => Siparis().SaveOtomasyonSeferler(new COMLEX_OTOMASYON_SEFERLER_SONUC { COMPLEX_OTOMASYON_SEFER = new[] { sefer } }));
            Assert.Equal("IRS-2", TestDatabase.Scalar("SELECT terminal_irsaliye_no FROM po_db.sefer WHERE id = 700301"));
        }

        [Fact]
        public void SaveOtomasyonSeferRecordsTheTabletsLoadingAndReturnsItsTrip()
        {
            Trip(700302, "H7-TAB-5");
            var sip = (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = 96, KULLANICI_ID = 700001 });
            // Builds the tablet's JSON for a loading report; only the empty weight varies.
            string Veri(double bos) => "{\"ID\":700302,\"YUKLEME\":1,\"E_IRSALIYE\":0,\"TERMINAL_IRSALIYE_NO\":\"IRS-N\",\"KANTAR_DOLU_KG\":32000,\"KANTAR_BOS_KG\":" + bos + ",\"YUKLEME_TARIHI\":\"11.12.2026 08:45\",\"YUKLEME_KM\":1300,\"TERMINAL_CIKIS_ISLEM_ENLEM\":\"40.2\",\"TERMINAL_CIKIS_ISLEM_BOYLAM\":\"32.2\"}";
            // Arguments: 0, the tablet version, the trip, the device, a time and the JSON.
            var sefer = sip.SaveOtomasyonSefer(0, "2.1", 700302, "H7-TAB-5", DateTime.Now, Veri(15000));
            // TOPLAM is 32000 − 15000 = 17000.
            Assert.Equal((1, "HATA_YOK", 700302L, 17000.0, "11.12.2026 08:45", "IRS-N"), (sefer.TABLET, sefer.HATA, sefer.ID, sefer.TOPLAM_YUKLEME_MIKTARI, sefer.YUKLEME_TARIHI, sefer.TERMINAL_IRSALIYE_NO));
            // The version string is written to the device row.
            Assert.Equal("2.1", TestDatabase.Scalar("SELECT versiyon_tablet FROM ixdetec.ls_cihazlar WHERE cihaz_id = 'H7-TAB-5'"));
            // without the empty weight the loading is refused with a message, and the trip keeps its weights
            sefer = sip.SaveOtomasyonSefer(0, "2.2", 700302, "H7-TAB-5", DateTime.Now, Veri(0));
            // The refusal comes as MSJ_TIPI 2 with a text, and KANTAR_BOS_KG is still 15000 from
            // the first report.
            Assert.Equal((2, "Kantar bilgilerinde eksiklik var, lütfen tekrar deneyin.", 15000.0), (sefer.MSJ_TIPI, sefer.MSJ, sefer.KANTAR_BOS_KG));
            // "null" only reads the trip (from the host, as the tablet sends it); a device without one gets TABLET -1
            Assert.Equal(700302L, ((CUSTOM_OTOMASYON_SEFER)Program.Call("SiparisBL", "SaveOtomasyonSefer", new[] { "0", "2.1", "700302", "H7-TAB-5", "2026-12-11", "null" })).ID);
            Assert.Equal(-1, sip.SaveOtomasyonSefer(0, "2.1", 700399, "H7-TAB-X", DateTime.Now, "null").TABLET);
        }
        [Fact]
        public void SaveOtomasyonSeferlerGuncelRecordsTheLoadingOnceAndCachesTheTrip()
        {
            TestDatabase.Execute(@"INSERT INTO ixdetec.ls_cihazlar (id, cihaz_id, arac_id) VALUES (700401, 'H7-GNC-1', 700401);
                INSERT INTO po_db.araclar (id, plaka) VALUES (700401, '06 ÇŞ 401');
                INSERT INTO po_db.sefer (id, ls_firma_id, kamyon_cekici_id, sefere_cikis_tarihi, kantar_bos_kg, arac_dara) VALUES (700401, 701, 700401, '2026-12-11 07:00', 15000, 14000);
                INSERT INTO po_db.musteriler (id, bayi_kodu, unvan) VALUES (700401, 700401, 'GAZ');
                INSERT INTO po_db.sefer_siparisler (id, sefer_id, musteri_id, musteri_unvan, oncelik, planlanan_tahliye_miktar) VALUES (700401, 700401, 700401, 'ŞEN', 1, 5000);
                INSERT INTO po_db.tablo_aciklama (id, aciklama, tablo, ls_firma_id) VALUES (700401, 'Kapali', 'TAHLIYE_IPTAL', 701)");
            // The waybill number contains a unit-separator control character.
            var yukleme = new SEFER { ID = 700401, CIHAZ_ID = "H7-GNC-1", YUKLEME = 1, TERMINAL_IRSALIYE_NO = "IRS\u001f9", YUKLEME_KM = 1300, YUKLEME_TARIHI = new DateTime(2026, 12, 11, 8, 0, 0), KANTAR_BOS_KG = 15500, KANTAR_DOLU_KG = 31000, TERMINAL_CIKIS_ISLEM_ENLEM = 40.1 };
            var sefer = Siparis().SaveOtomasyonSeferlerGuncel(yukleme, "{}");
            // The control character is dropped (IRS9). KANTAR_DOLU_KG takes 31000, but
            // KANTAR_BOS_KG comes back as the seeded 15000, not the 15500 sent.
            Assert.Equal((700401L, "06 CS 401", 31000.0, 15000.0, "IRS9", "SEN"), (sefer.ID, sefer.PLAKA, sefer.KANTAR_DOLU_KG.Value, sefer.KANTAR_BOS_KG.Value, sefer.TERMINAL_IRSALIYE_NO, Assert.Single(sefer.SIPARISLER).MUSTERI_UNVAN));
            // The explanations come from company 701's TAHLIYE_IPTAL rows.
            Assert.Equal("Kapali", Assert.Single(sefer.ACIKLAMALAR).ACIKLAMA);
            // The loading flag, km and time are written to the trip.
            Assert.Equal("1|1300|2026-12-11 08:00:00", TestDatabase.Scalar("SELECT concat_ws('|', yukleme, yukleme_km, yukleme_tarihi) FROM po_db.sefer WHERE id = 700401"));
            // a plain poll is answered from the cache; a device-less call gives null
            TestDatabase.Execute("UPDATE po_db.sefer SET kantar_dolu_kg = 1 WHERE id = 700401");
            // The row now holds 1, yet the poll returns 31000.
            Assert.Equal(31000.0, Siparis().SaveOtomasyonSeferlerGuncel(new SEFER { CIHAZ_ID = "H7-GNC-1" }, "{}").KANTAR_DOLU_KG);
            Assert.Null(Siparis().SaveOtomasyonSeferlerGuncel(new SEFER { ID = 700401, YUKLEME = 1 }, "{}"));
        }
        [Fact]
        public void SaveOtomasyonSeferDeliveryQueuesItForTheErpOfItsCompany()
        {
            // JSON for a delivery report with one order. A cancelled report sets TAHLIYE_IPTAL 1
            // with a reason text that matches the tablo_aciklama row written by Trip.
            string Teslim(long id, double miktar, int iptal = 0) => "{\"ID\":" + id + ",\"SIPARISLER\":[{\"ID\":" + id + ",\"IKMAL\":1,\"TAHLIYE_MIKTAR\":" + miktar + ",\"TAHLIYE_TARIHI\":\"11.12.2026 11:00\",\"OPERATOR_IRSALIYE_NO\":\"OPR-" + id + "\",\"TAHLIYE_IPTAL\":" + iptal + ",\"TAHLIYE_IPTAL_ACIKLAMA\":\"Bayi kapali " + id + "\",\"VARIS_KM\":1400}]}";
            SiparisBL Firma(int firma) => (SiparisBL)Program.CreateClass("SiparisBL", new LsSession { LS_FIRMA_ID = firma, KULLANICI_ID = 700001 });
            Trip(700501, "H7-ERP-1");
            // A company-96 delivery answers TABLET 1.
            Assert.Equal(1, Firma(96).SaveOtomasyonSefer(0, "2", 700501, "H7-ERP-1", DateTime.Now, Teslim(700501, 4800)).TABLET);
            // Two queue rows are written. One has crea_statu 2 and teslimat 1, the other
            // crea_statu 4 and teslimat 2. Both carry order 700503 (n+2), dealer 700501, the
            // operator waybill and amount 4800.
            Assert.Equal("2|700503|700501|OPR-700501|4800|1;4|700503|700501|OPR-700501|4800|2", TestDatabase.Scalar(@"SELECT string_agg(concat_ws('|', crea_statu, order_number, bayi_kodu, bayi_irsaliye_no, miktar, teslimat), ';' ORDER BY crea_statu)
                FROM po_db.soldalor_entegrasyon_siparis WHERE siparis_id = 700501 AND sefer_id = 700501 AND ls_firma_id = 96"));
            // The trip order is stored with otomasyon 1, the amount and the time.
            Assert.Equal(4800.0, TestDatabase.Scalar("SELECT tahliye_miktar FROM po_db.sefer_siparisler WHERE id = 700501 AND otomasyon = 1 AND tahliye_tarihi = '2026-12-11 11:00'"));
            // a cancelled delivery is queued as a cancellation with its reason's code
            Trip(700502, "H7-ERP-2");
            // Gives trip 700502's reason row a code; its text matches the report's
            // TAHLIYE_IPTAL_ACIKLAMA.
            TestDatabase.Execute("UPDATE po_db.tablo_aciklama SET kodu = 'BK' WHERE id = 700502");
            Firma(96).SaveOtomasyonSefer(0, "2", 700502, "H7-ERP-2", DateTime.Now, Teslim(700502, 0, 1));
            // Expected: crea_statu 3, iptal 1, code BK and the fixed text IXDETEC_IPTALETTI.
            Assert.Equal("3|1|BK|IXDETEC_IPTALETTI", TestDatabase.Scalar("SELECT concat_ws('|', crea_statu, iptal, iptal_kodu, iptal_aciklama) FROM po_db.soldalor_entegrasyon_siparis WHERE siparis_id = 700502"));
            // company 3817 sends its sale to the TELDETIX transfer table once
            Trip(700503, "H7-ERP-3");
            // Moves the trip to company 3817 and gives the dealer an account code with two price
            // rows. The later-dated row has price 10.5 and VAT 20.
            TestDatabase.Execute(@"UPDATE po_db.sefer SET ls_firma_id = 3817 WHERE id = 700503; UPDATE po_db.musteriler SET muhasebe_hesap_kodu = 'C700503' WHERE id = 700503;
                INSERT INTO po_db.musteriler_birim_fiyat (musteri_cari_kodu, fiyat, kdv, tarih) VALUES ('C700503', 10.5, 20, '2026-01-01'), ('C700503', 9, 18, '2025-01-01')");
            // The same report is sent twice, and the check expects one row.
            Firma(3817).SaveOtomasyonSefer(0, "2", 700503, "H7-ERP-3", DateTime.Now, Teslim(700503, 4700));
            Firma(3817).SaveOtomasyonSefer(0, "2", 700503, "H7-ERP-3", DateTime.Now, Teslim(700503, 4700));
            // The price 10.5 and VAT 20 come from the later price row, and the plate keeps its
            // Turkish letters here.
            Assert.Equal("700503|OPR-700503|C700503|4700|10.5|20|Ali|12345678901|06 ŞÇ 700503", TestDatabase.Scalar(@"SELECT string_agg(concat_ws('|', crorderid, irsaliyeno, customercode, amount, price, vat, surucuadi, surucutckno, plakano), ';')
                FROM po_db.teldetix_md_dispatch_transfer_020 WHERE crseferid = 700503"));
            // more than a tanker holds is refused
            Assert.Equal("Tahliye miktarı geçerli değil !!!", Firma(96).SaveOtomasyonSefer(0, "2", 700501, "H7-ERP-1", DateTime.Now, Teslim(700501, 24501)).MSJ);
        }
    }
}

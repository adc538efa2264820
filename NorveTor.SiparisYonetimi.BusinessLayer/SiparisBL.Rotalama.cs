/*
 * Turns a '#'-separated planning request into a saved ROTALAMA master record and keeps the stop
 * legs of user solutions in step with a shared distance table. GetRotalama parses orders and
 * vehicles, tightens time windows against hub distances, flags each order row, builds hub-first
 * strings plus a matrix from GetRotalamaMatrix, and saves one record whose SONUC and HATA mark
 * matrix failure, capacity overflow or success, all in one transaction. GetRotalamaDataUser calls
 * GetMasterRotaKopyala for a master with no user rows and hands the returned record to
 * GetUserCozumGuncelle, which rewrites each stop's ROTA_ID and ULASIM_KM and appends a return leg.
 * Distances come from Sabitler.bayilerArasi for the session's LS_FIRMA_ID.
 */
using System;
using System.Collections.Generic;
using MirolorFramework.BLBase;
using MirolorFramework.BLBase.ServerToolkit;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using System.Linq;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Expects data as '#'-separated fields: index 1 the region (hub) id, 2 the loading date, 3
        /// the orders, each "bayiKodu,start,end,quantity,orderId" joined by ';', and 4 the vehicle
        /// groups, each "count,capacity" joined by ';'; index 5 is parsed as an int too. Any parse
        /// or index error lands in the catch, which rolls back every order-row update made so far.
        /// Returns a COMLEX_ROTALAMA_DATA holding the saved record, or only a VALIDATION_MESSAGE
        /// when the distance table is unavailable.
        /// </summary>
        public COMLEX_ROTALAMA_DATA GetRotalama(string data)
        {
            try
            {
                // The order-row updates, SaveEntity and the read-back share this transaction;
                // every return path commits or rolls back before leaving.
                Db.BeginTransaction();

                COMLEX_ROTALAMA_DATA _ret = new COMLEX_ROTALAMA_DATA();

                List<CUSTOM_BAYILER_ARASI> _bayilerArasiList = new List<CUSTOM_BAYILER_ARASI>();

                // The distance table holds directed legs (CIKIS_BAYI_KODU to VARIS_BAYI_KODU with
                // MESAFE); its entries are added to a local list so the lookups below can use
                // List.Find.
                var _bayilerArasiData = Sabitler.bayilerArasi(LsSession.LS_FIRMA_ID);
                if(_bayilerArasiData == null)
                {
                    Db.RollbackTransaction();
                    return new COMLEX_ROTALAMA_DATA { VALIDATION_MESSAGE = "Bayiler arası veri çekilemedi !!!" };
                }
                else
                {
                    _bayilerArasiList.AddRange(_bayilerArasiData);
                }

                string[] _veriler = data.Split('#');
                string _ulasimMesafeleri = string.Empty;
                string _araclar = string.Empty;
                string _bayiKodlari = string.Empty;
                string _siparisMiktarlari = string.Empty;
                string _aracEtiketleri = string.Empty;
                string _siparisIdleri = string.Empty;
                string _araclarMax = string.Empty;
                string _siparisMiktarKisitlama = string.Empty;
                int _toplamMiktar = 0;
                int _toplamAracMiktar = 0;

                // Orders come from field 3; the same array is split again per vehicle below to
                // build the permission rows, so both loops see the orders in the same sequence.
                string[] _siparisler = _veriler[3].Split(';');
                int _bolgeId = Convert.ToInt32(_veriler[1]);
                int _planTipi = Convert.ToInt32(_veriler[5]);

                // Position 0 of the time-window, quantity and limit strings belongs to the hub,
                // with window 0,0 and zero quantity, so order k sits at position k+1, matching the
                // hub-first id list handed to GetRotalamaMatrix.
                _ulasimMesafeleri += "0,0;"; //hub-hub arasi 
                _siparisMiktarlari += "0,";
                _siparisMiktarKisitlama += "0,";
                int _revizyon = 0;

                // Each non-cancelled row of MUSTERILER_ARAC_TIPLERI pairs a BAYI_KODU with a
                // vehicle type; ARAC_TIPI is stored in ARAC_KAPASITE so it can be compared with a
                // vehicle's capacity value from the request. NULL values become 0.
                List<ROTALAMA_ARAC_BAYI_IZINLER> _aracIzinleri = new List<ROTALAMA_ARAC_BAYI_IZINLER>();
                using (var siparisReader = Db.GetDataReader(@"select
                    ma.BAYI_KODU,
                    ma.ARAC_TIPI
                    from PO_DB.dbo.MUSTERILER_ARAC_TIPLERI ma
                    where 
                    ma.IPTAL_TARIHI is null"))
                {
                    while (siparisReader.Read())
                    {
                        ROTALAMA_ARAC_BAYI_IZINLER _ozellik = new ROTALAMA_ARAC_BAYI_IZINLER();
                        _ozellik.BAYI_KODU = siparisReader["BAYI_KODU"] == DBNull.Value ? 0 : Convert.ToInt32(siparisReader["BAYI_KODU"]);
                        _ozellik.ARAC_KAPASITE = siparisReader["ARAC_TIPI"] == DBNull.Value ? 0 : Convert.ToInt32(siparisReader["ARAC_TIPI"]);
                        _aracIzinleri.Add(_ozellik);
                    }
                }
                Db.CloseConnection();

                // Reuses ROTALAMA_ARAC_BAYI_IZINLER to carry each MUSTERILER row's
                // SIPARIS_DUSUK_ORAN in the ARAC_KAPASITE field; this list feeds only the
                // per-order limit string.
                List<ROTALAMA_ARAC_BAYI_IZINLER> _aracIzinleri2 = new List<ROTALAMA_ARAC_BAYI_IZINLER>();
                using (var siparisReader = Db.GetDataReader(@"select
                    ma.BAYI_KODU,
                    ma.SIPARIS_DUSUK_ORAN
                    from PO_DB.dbo.MUSTERILER ma
                    where 
                    ma.IPTAL_TARIHI is null"))
                {
                    while (siparisReader.Read())
                    {
                        ROTALAMA_ARAC_BAYI_IZINLER _ozellik = new ROTALAMA_ARAC_BAYI_IZINLER();
                        _ozellik.BAYI_KODU = siparisReader["BAYI_KODU"] == DBNull.Value ? 0 : Convert.ToInt32(siparisReader["BAYI_KODU"]);
                        _ozellik.ARAC_KAPASITE = siparisReader["SIPARIS_DUSUK_ORAN"] == DBNull.Value ? 0 : Convert.ToInt32(siparisReader["SIPARIS_DUSUK_ORAN"]);
                        _aracIzinleri2.Add(_ozellik);
                    }
                }
                Db.CloseConnection();

                // One pass per order: adjust its time window, append its fields to the parallel
                // strings, and mark its SEFER_PLANLANAN_SIPARISLER row as routed together with the
                // revision flag.
                for (int i = 0; i < _siparisler.Length; i++)
                {
                    _revizyon = 0;
                    string[] _data2 = _siparisler[i].Split(',');
                    // Window bounds are multiplied by 60 to match the minute travel times below;
                    // "3" becomes 180, while a literal "0" stays 0.
                    int _zaman1 = _data2[1] == "0" ? 0 : Convert.ToInt32(_data2[1]) * 60;
                    int _zaman2 = _data2[2] == "0" ? 0 : Convert.ToInt32(_data2[2]) * 60;

                    var _calculatedData = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == _bolgeId && x.VARIS_BAYI_KODU == Convert.ToInt32(_data2[0])); //bolge - bayi arası
                    if (_calculatedData != null)
                    {
                        // Travel time in minutes, taking MESAFE / 1000 as distance covered at 40
                        // per hour; for MESAFE 80000, 80 / 40 = 2, times 60 gives 120.
                        var _calculatedTime = Convert.ToInt32(Math.Ceiling((((_calculatedData.MESAFE) / 1000) / 40) * 60));
                        // Two adjustments, in order: a window opening at or after the travel time
                        // is moved to open 30 minutes before it (start 180, travel 120 gives 90);
                        // a window closing at or before the travel time is widened to 0..2880.
                        // Either sets the revision flag to 1.
                        if (_zaman1 >= _calculatedTime)
                        {
                            _zaman1 = _calculatedTime - 30; //eksi 30 dkla
                            _revizyon = 1;
                        }
                        if (_calculatedTime >= _zaman2)
                        {
                            _zaman1 = 0;
                            _zaman2 = 2880;
                            _revizyon = 1;
                        }
                    }

                    // The same two checks repeat with the leg from the bayi back to the hub,
                    // applied to the window as already changed by the outbound check, so a window
                    // moved or widened above can be changed again.
                    var _calculatedData2 = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == Convert.ToInt32(_data2[0]) && x.VARIS_BAYI_KODU == _bolgeId); //bayi - bolge arası
                    if (_calculatedData2 != null)
                    {
                        var _calculatedTime = Convert.ToInt32(Math.Ceiling((((_calculatedData2.MESAFE) / 1000) / 40) * 60));
                        if (_zaman1 >= _calculatedTime)
                        {
                            _zaman1 = _calculatedTime - 30; //eksi 30 dkla
                            _revizyon = 1;
                        }
                        if (_calculatedTime >= _zaman2)
                        {
                            _zaman1 = 0;
                            _zaman2 = 2880;
                            _revizyon = 1;
                        }
                    }

                    // Appends "start,end;" for this order; the trailing separator on this and the
                    // other lists is cut after the loop.
                    _ulasimMesafeleri += _zaman1.ToString() + "," + _zaman2.ToString() + ";";
                    _bayiKodlari += _data2[0] + ",";
                    _siparisMiktarlari += _data2[3] + ",";
                    _siparisIdleri += _data2[4] + ",";
                    // Takes the first SIPARIS_DUSUK_ORAN found for this bayi, or "0" when none
                    // exists, so the limit list keeps exactly one entry per order.
                    _siparisMiktarKisitlama += _aracIzinleri2.Where(x => x.BAYI_KODU == Convert.ToInt32(_data2[0])).Select(x => x.ARAC_KAPASITE.ToString()).DefaultIfEmpty("0").First() + ",";
                    _toplamMiktar += Convert.ToInt32(_data2[3]);

                    // Each order row is flagged ROTALAMA=1 inside the transaction, so a later
                    // exception rolls the flags back, while the matrix-error and capacity branches
                    // commit them together with the failed record.
                    Db.ExecuteNonQuery("update SEFER_PLANLANAN_SIPARISLER set ROTALAMA=1, ROTALAMA_ZAMAN_REVIZYON = @ROTALAMA_ZAMAN_REVIZYON where ID=@ID",
                     new CreaParameter("@ID", _data2[4]), new CreaParameter("@ROTALAMA_ZAMAN_REVIZYON", _revizyon));
                }

                // Drops the last separator from each list; since splitting always yields at least
                // one order entry, these strings are not empty when this point is reached.
                _ulasimMesafeleri = _ulasimMesafeleri.Substring(0, _ulasimMesafeleri.Length - 1);
                _bayiKodlari = _bayiKodlari.Substring(0, _bayiKodlari.Length - 1);
                _siparisMiktarlari = _siparisMiktarlari.Substring(0, _siparisMiktarlari.Length - 1);
                _siparisIdleri = _siparisIdleri.Substring(0, _siparisIdleri.Length - 1);
                _siparisMiktarKisitlama = _siparisMiktarKisitlama.Substring(0, _siparisMiktarKisitlama.Length - 1);

                // Each vehicle group "count,capacity" expands into count separate vehicles;
                // "2,1000" yields labels ARAC-1000-1 and ARAC-1000-2, capacities "1000,1000", and
                // adds 2000 to the total capacity.
                string[] _araclarData = _veriler[4].Split(';');
                for (int i = 0; i < _araclarData.Length; i++)
                {
                    string[] _data4 = _araclarData[i].Split(',');
                    for (int j = 0; j < Convert.ToInt32(_data4[0]); j++)
                    {
                        _aracEtiketleri += "ARAC-" + _data4[1] + "-" + (j + 1) + ","; //hub labeldan farklı
                        _araclar += _data4[1] + ",";
                        _toplamAracMiktar += Convert.ToInt32(_data4[1]);

                        // Each vehicle gets one row of per-order flags in IZINLI_ARACLAR, rows
                        // joined by ';' and flags by ','; the ';' is added before every row except
                        // the first.
                        _araclarMax += string.IsNullOrEmpty(_araclarMax) ? "" : ";";
                        for (int k = 0; k < _siparisler.Length; k++)
                        { 
                            string[] _data2 = _siparisler[k].Split(',');
                            int _bayiKodu = Convert.ToInt32(_data2[0]);
                            int _aracKapasite = Convert.ToInt32(_data4[1]);
                            // An order is allowed on this vehicle only when
                            // MUSTERILER_ARAC_TIPLERI pairs its bayi with an ARAC_TIPI equal to
                            // this capacity; the flag is written as bool text, "True" or "False".
                            bool _izin = _aracIzinleri.Find(x => x.BAYI_KODU == _bayiKodu && x.ARAC_KAPASITE == _aracKapasite) != null;
                            _araclarMax += _izin + ",";
                        }
                        _araclarMax = _araclarMax.Substring(0, _araclarMax.Length - 1);
                    }
                }

                // A request whose groups add no vehicle leaves these strings empty, and the
                // Substring then throws, ending in the catch and a rollback.
                _araclar = _araclar.Substring(0, _araclar.Length - 1);
                _aracEtiketleri = _aracEtiketleri.Substring(0, _aracEtiketleri.Length - 1);

                // The id list starts with the hub, then each order's bayi code in order, just like
                // position 0 of the window and quantity strings.
                string _matrix = GetRotalamaMatrix(_bolgeId.ToString() + "," + _bayiKodlari, _bayilerArasiList);

                // A result starting with "Matrix Hata" is saved as a failed record with SONUC -1
                // and the message in both HATA and MATRIX; the transaction still commits, so the
                // record and the order flags persist.
                if (_matrix.Substring(0, 11) == "Matrix Hata")
                {
                    ROTALAMA _rotalama = new ROTALAMA();
                    _rotalama.ID = 0;
                    _rotalama.BOLGE_ID = _bolgeId;
                    _rotalama.YUKLEME_TARIHI = _veriler[2].GetDateTime();
                    _rotalama.TALEP_TARIHI = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    _rotalama.COZUM_TARIHI = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    _rotalama.SONUC = -1;
                    _rotalama.HATA = _matrix;
                    _rotalama.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                    _rotalama.MASTER = 1;
                    _rotalama.MASTER_COZUM_ID = 0;
                    _rotalama.SIPARIS_SAYISI = _siparisler.Length;
                    _rotalama.TOPLAM_MIKTAR = _toplamMiktar;
                    _rotalama.TOPLAM_ARAC_MIKTAR = _toplamAracMiktar;
                    _rotalama.ARACLAR = _aracEtiketleri;
                    _rotalama.ARAC_BILGILERI = _araclar;
                    _rotalama.BAYILER = _bayiKodlari;
                    _rotalama.SIPARISLER = _siparisIdleri;
                    _rotalama.SIPARIS_MIKTARLARI = _siparisMiktarlari;
                    _rotalama.SIPARIS_ZAMANLARI = _ulasimMesafeleri;
                    _rotalama.MATRIX = _matrix;
                    _rotalama.IZINLI_ARACLAR = _araclarMax;
                    _rotalama.SIPARIS_MIKTAR_KISITLAMA = _siparisMiktarKisitlama;

                    var _returnedData = SaveEntity(_rotalama);

                    // Reads the saved record back by its new ID with MASTER 1 and MASTER_COZUM_ID
                    // 0, and returns the first match.
                    _ret.MASTER_COZUM = GetRotalamaData((int)_returnedData.BOLGE_ID, (DateTime)_returnedData.YUKLEME_TARIHI, _returnedData.ID)[0];
                    Db.CommitTransaction();
                    return _ret;
                }

                // Total ordered quantity above total vehicle capacity is saved as a failure;
                // orders of 1500 and 800 against two 1000 vehicles give 2300 > 2000. Equal totals
                // pass on to the success record.
                if (_toplamMiktar > _toplamAracMiktar)
                {
                    ROTALAMA _rotalama = new ROTALAMA();
                    _rotalama.ID = 0;
                    _rotalama.BOLGE_ID = _bolgeId;
                    _rotalama.YUKLEME_TARIHI = _veriler[2].GetDateTime();
                    _rotalama.TALEP_TARIHI = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    _rotalama.COZUM_TARIHI = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    _rotalama.SONUC = -1;
                    _rotalama.HATA = "Araç Kapasite Aşımı";
                    _rotalama.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                    _rotalama.MASTER = 1;
                    _rotalama.MASTER_COZUM_ID = 0;
                    _rotalama.SIPARIS_SAYISI = _siparisler.Length;
                    _rotalama.TOPLAM_MIKTAR = _toplamMiktar;
                    _rotalama.TOPLAM_ARAC_MIKTAR = _toplamAracMiktar;
                    _rotalama.ARACLAR = _aracEtiketleri;
                    _rotalama.ARAC_BILGILERI = _araclar;
                    _rotalama.BAYILER = _bayiKodlari;
                    _rotalama.SIPARISLER = _siparisIdleri;
                    _rotalama.SIPARIS_MIKTARLARI = _siparisMiktarlari;
                    _rotalama.SIPARIS_ZAMANLARI = _ulasimMesafeleri;
                    _rotalama.MATRIX = _matrix;
                    _rotalama.IZINLI_ARACLAR = _araclarMax;
                    _rotalama.SIPARIS_MIKTAR_KISITLAMA = _siparisMiktarKisitlama;

                    var _returnedData = SaveEntity(_rotalama);

                    _ret.MASTER_COZUM = GetRotalamaData((int)_returnedData.BOLGE_ID, (DateTime)_returnedData.YUKLEME_TARIHI, _returnedData.ID)[0];
                    Db.CommitTransaction();
                    return _ret;
                }

                // The success record has SONUC 0 and HATA "OK" and, unlike the two failure
                // records, leaves COZUM_TARIHI unset; it carries every string built above.
                ROTALAMA _rotalama2 = new ROTALAMA();
                _rotalama2.BOLGE_ID = _bolgeId;
                _rotalama2.YUKLEME_TARIHI = _veriler[2].GetDateTime();
                _rotalama2.ARACLAR = _aracEtiketleri;
                _rotalama2.ARAC_BILGILERI = _araclar;
                _rotalama2.BAYILER = _bayiKodlari;
                _rotalama2.SIPARISLER = _siparisIdleri;
                _rotalama2.SIPARIS_MIKTARLARI = _siparisMiktarlari;
                _rotalama2.SIPARIS_ZAMANLARI = _ulasimMesafeleri;
                _rotalama2.MATRIX = _matrix;
                _rotalama2.ID = 0;
                _rotalama2.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                _rotalama2.TALEP_TARIHI = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                _rotalama2.SONUC = 0;
                _rotalama2.HATA = "OK";
                _rotalama2.MASTER = 1;
                _rotalama2.MASTER_COZUM_ID = 0;
                _rotalama2.SIPARIS_SAYISI = _siparisler.Length;
                _rotalama2.TOPLAM_MIKTAR = _toplamMiktar;
                _rotalama2.TOPLAM_ARAC_MIKTAR = _toplamAracMiktar;
                _rotalama2.IZINLI_ARACLAR = _araclarMax;
                _rotalama2.SIPARIS_MIKTAR_KISITLAMA = _siparisMiktarKisitlama;


                var _returnedData2 = SaveEntity(_rotalama2);
                _ret.MASTER_COZUM = GetRotalamaData((int)_returnedData2.BOLGE_ID, (DateTime)_returnedData2.YUKLEME_TARIHI, _returnedData2.ID)[0];
                Db.CommitTransaction();

                return _ret;
            }
            catch (Exception ex)
            {
                // Rolls back the order-row flags and any saved record before wrapping the error as
                // a SISTEMSEL exception.
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.SISTEMSEL, "GetRotalama");
            }
        }

        /// <summary>
        /// Rebuilds the legs of user solution _userCozumId from the distance table: each stop gets
        /// the ROTA_ID of the leg that reaches it and ULASIM_KM as MESAFE / 1000 converted to int,
        /// and each vehicle's last stop gets an added return row to the hub. Returns false only
        /// when the distance table cannot be read, and opens no transaction of its own.
        /// </summary>
        public bool GetUserCozumGuncelle(int _userCozumId, int _bolgeId, DateTime _yuklemeTarihi)
        {
            try
            {
                List<CUSTOM_BAYILER_ARASI> _bayilerArasiList = new List<CUSTOM_BAYILER_ARASI>();

                var _bayilerArasiData = Sabitler.bayilerArasi(LsSession.LS_FIRMA_ID);
                if (_bayilerArasiData == null)
                {
                    return false;
                }
                else
                {
                    _bayilerArasiList.AddRange(_bayilerArasiData);
                }

                // Runs before the vehicles are read, so GetRotalamaAraclarData2 returns the stops
                // as this call leaves them; the inserts below can add one return row per vehicle
                // each time this method runs.
                GetRotalamaSonSatirlariSil(_userCozumId);
                var _araclar = GetRotalamaAraclarData2(_userCozumId);
                if (_araclar != null && _araclar.Length > 0)
                {
                    // Stops are taken in array order, which the code treats as visiting order: the
                    // leg into stop j starts at the hub when j is 0 and at stop j-1 otherwise.
                    for (int i = 0; i < _araclar.Length; i++)
                    {
                        if (_araclar[i].ROTALAMA_ARACLAR_SIPARISLER != null && _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length > 0)
                        {
                            for (int j = 0; j < _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length; j++)
                            {
                                CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK _siparis = _araclar[i].ROTALAMA_ARACLAR_SIPARISLER[j];
                                if(_siparis != null)
                                {
                                    //ilk siparis - hub to bayi arasi
                                    if(j == 0)
                                    {
                                        // The first stop's leg runs from the hub (_bolgeId) to its
                                        // bayi; when the table has no such entry the row keeps its
                                        // existing ROTA_ID and ULASIM_KM.
                                        var _calculatedData = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == _bolgeId && x.VARIS_BAYI_KODU == _siparis.BAYI_KODU.Value); //bolge - bayi arası
                                        if (_calculatedData != null)
                                        {
                                            Db.ExecuteNonQuery("update ROTALAMA_ARACLAR_SIPARISLER set ROTA_ID=@ROTA_ID, ULASIM_KM=@ULASIM_KM where ID=@ID",
                                             new CreaParameter("ID", _siparis.ID), new CreaParameter("ROTA_ID", _calculatedData.ID), new CreaParameter("ULASIM_KM", Convert.ToInt32((_calculatedData.MESAFE / 1000))));
                                        }

                                        //son siparis - bayi to hub arasi
                                        if (j == _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length - 1) 
                                        {
                                            var _calculatedData2 = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == _siparis.BAYI_KODU.Value && x.VARIS_BAYI_KODU == _bolgeId); //bayi - bolge arası
                                            if (_calculatedData2 != null)
                                            {
                                                // The return row has no BAYI_KODU, quantity 0 and
                                                // IKMAL_SIRA_NO one past the stop count, so after
                                                // three stops it becomes 4. This branch covers a
                                                // vehicle with a single stop, which is both first
                                                // and last.
                                                Db.ExecuteNonQuery(@"insert into ROTALAMA_ARACLAR_SIPARISLER(ROTALAMA_ARACLAR_ID, BAYI_KODU, IKMAL_SIRA_NO, SIPARIS_MIKTARI, ULASIM_KM, ROTA_ID, LS_FIRMA_ID)
                                                    values(@ROTALAMA_ARACLAR_ID, null, @IKMAL_SIRA_NO, @SIPARIS_MIKTARI, @ULASIM_KM, @ROTA_ID, @LS_FIRMA_ID)",
                                               new CreaParameter("ROTALAMA_ARACLAR_ID", _araclar[i].ID), new CreaParameter("IKMAL_SIRA_NO", _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length + 1), new CreaParameter("SIPARIS_MIKTARI", 0),
                                               new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("ROTA_ID", _calculatedData2.ID), new CreaParameter("ULASIM_KM", Convert.ToInt32(_calculatedData2.MESAFE / 1000)));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK _oncekiSiparis = _araclar[i].ROTALAMA_ARACLAR_SIPARISLER[j - 1];

                                        //aynı bayi kodu tekrar ediyorsa hub-bayii mesafesi olmayacak
                                        if (_oncekiSiparis.BAYI_KODU == _siparis.BAYI_KODU)
                                        {
                                            // Consecutive stops at the same bayi have no travel
                                            // between them, so this leg gets ROTA_ID 0 and
                                            // ULASIM_KM 0.
                                            Db.ExecuteNonQuery("update ROTALAMA_ARACLAR_SIPARISLER set ROTA_ID=0, ULASIM_KM=0 where ID=@ID",
                                             new CreaParameter("ID", _siparis.ID));
                                        }
                                        else
                                        {
                                            // Otherwise the leg runs from the previous stop's bayi
                                            // to this one, and is left unchanged when the table
                                            // has no entry for that pair.
                                            var _calculatedData = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == _oncekiSiparis.BAYI_KODU && x.VARIS_BAYI_KODU == _siparis.BAYI_KODU.Value);
                                            if (_calculatedData != null)
                                            {
                                                Db.ExecuteNonQuery("update ROTALAMA_ARACLAR_SIPARISLER set ROTA_ID=@ROTA_ID, ULASIM_KM=@ULASIM_KM where ID=@ID",
                                                 new CreaParameter("ID", _siparis.ID), new CreaParameter("ROTA_ID", _calculatedData.ID), new CreaParameter("ULASIM_KM", Convert.ToInt32((_calculatedData.MESAFE / 1000))));
                                            }
                                        }

                                        //son siparis - bayi to hub arasi
                                        if (j == _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length - 1) 
                                        {
                                            // Same return-leg insert as for a single-stop vehicle,
                                            // taken from this last stop's bayi back to the hub.
                                            var _calculatedData2 = _bayilerArasiList.Find(x => x.CIKIS_BAYI_KODU == _siparis.BAYI_KODU.Value && x.VARIS_BAYI_KODU == _bolgeId); //bayi - bolge arası
                                            if (_calculatedData2 != null)
                                            {
                                                Db.ExecuteNonQuery(@"insert into ROTALAMA_ARACLAR_SIPARISLER(ROTALAMA_ARACLAR_ID, BAYI_KODU, IKMAL_SIRA_NO, SIPARIS_MIKTARI, ULASIM_KM, ROTA_ID, LS_FIRMA_ID)
                                                             values(@ROTALAMA_ARACLAR_ID, null, @IKMAL_SIRA_NO, @SIPARIS_MIKTARI, @ULASIM_KM, @ROTA_ID, @LS_FIRMA_ID)",
                                                new CreaParameter("ROTALAMA_ARACLAR_ID", _araclar[i].ID), new CreaParameter("IKMAL_SIRA_NO", _araclar[i].ROTALAMA_ARACLAR_SIPARISLER.Length + 1), new CreaParameter("SIPARIS_MIKTARI", 0),
                                                new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("ROTA_ID", _calculatedData2.ID), new CreaParameter("ULASIM_KM", Convert.ToInt32(_calculatedData2.MESAFE / 1000)));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Also true when the solution has no vehicles or stops; then nothing beyond
                // GetRotalamaSonSatirlariSil has changed.
                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEMSEL, "GetUserCozumGuncelle");
            }
        }

        /// <summary>
        /// Fetches master solutions (MASTER 1, MASTER_COZUM_ID 0) for the session's LS_FIRMA_ID by
        /// region, loading date and ID; GetRotalama reads element 0 of the result right after
        /// saving.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA[] GetRotalamaData(int bolgeId, DateTime yuklemeTarihi, int id)
        {
            try
            {
                return GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA>(new CreaParameter("ID", id), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("BOLGE_ID", bolgeId),
                  new CreaParameter("YUKLEME_TARIHI", yuklemeTarihi), new CreaParameter("MASTER", 1), new CreaParameter("MASTER_COZUM_ID", 0));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEMSEL, "GetRotalamaData");
            }
        }

        /// <summary>
        /// Returns the user solutions tied to master masterCozumId. GetMasterRotaKopyala is called
        /// only when no ROTALAMA row has this master as MASTER_COZUM_ID and the master's COZUM is
        /// filled in, so a master without COZUM gets no new user record.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA[] GetRotalamaDataUser(int masterCozumId)
        {
            try
            {
                var _masterData = GetEntities<ROTALAMA>("ID=@ID", new CreaParameter("ID", masterCozumId));
                var _data = GetEntities<ROTALAMA>("MASTER_COZUM_ID=@MASTER_COZUM_ID", new CreaParameter("MASTER_COZUM_ID", masterCozumId));
                // A null result from GetEntities is taken as "no user records yet"; the new
                // record's legs are then rebuilt against the master's region and loading date
                // before the query below.
                if (_data == null && !string.IsNullOrEmpty(_masterData[0].COZUM))
                {
                    var _newRota = GetMasterRotaKopyala(masterCozumId);
                    GetUserCozumGuncelle((int)_newRota.ID, (int)_masterData[0].BOLGE_ID, (DateTime)_masterData[0].YUKLEME_TARIHI);
                }

                // Queries with ID 0 and MASTER 0, filtered by the master's region, loading date
                // and MASTER_COZUM_ID equal to the master's ID.
                return GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA>(new CreaParameter("ID", 0), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("BOLGE_ID", _masterData[0].BOLGE_ID),
                   new CreaParameter("YUKLEME_TARIHI", _masterData[0].YUKLEME_TARIHI), new CreaParameter("MASTER", 0), new CreaParameter("MASTER_COZUM_ID", _masterData[0].ID));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEMSEL, "GetRotalamaData");

            }
        }
    }
}

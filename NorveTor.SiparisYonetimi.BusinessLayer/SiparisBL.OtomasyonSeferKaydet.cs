/*
 * Processes a tablet automation trip submission. The JSON trip is deserialized, and a per-trip
 * busy flag in the shared _siparisIslemListesi is claimed under the static lock. The loading,
 * per-order replenishment and return stages are then validated and saved. Finally the device's
 * current trip is reloaded to send back. The flag must be claimed before any save and is released
 * in the finally block, so a second concurrent call for the same seferId is turned away instead of
 * saving twice.
 */
using System;
using MirolorFramework.IDatabase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.BLBase;
using System.Collections.Generic;
using Newtonsoft.Json;
using MirolorFramework.CacheManager;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        // DESC: Tablet otomasyonda sefer uc noktaları için eklendi

        private static readonly object _otomasyonSeferKilit = new object();

        /// <summary>
        /// The reply's TABLET field is 1 when a trip was reloaded for the device, -1 when none
        /// exists, and 0 when the request is rejected. HATA becomes "HATA_VAR" only when the last
        /// save call reports failure.
        /// </summary>
        public CUSTOM_OTOMASYON_SEFER SaveOtomasyonSefer(int yenile, string vs, int seferId, string cihazId, DateTime guncellemeTarihi, string data)
        {
            // This is set only once this call owns the busy flag, so the finally block never
            // clears a flag that another in-flight call still holds.
            bool kontrolAlindi = false;
            try
            {
                // The literal text "null", which is the JSON null, means there is nothing to save.
                // That path only reads back state and never touches the busy flag.
                if (data != "null")
                {
                    bool result = true;

                    CUSTOM_OTOMASYON_SEFER oSefer = JsonConvert.DeserializeObject<CUSTOM_OTOMASYON_SEFER>(data);

                    // The check and the set happen under one lock, so two threads cannot both see
                    // KONTROL as 0 and both proceed.
                    lock (_otomasyonSeferKilit)
                    {
                        COMPLEX_YENI_TABLET_GUNCELLE_KONTROL sipIslemKontrol = GetsiparisIslemKontrol(seferId);
                        // This early return happens before kontrolAlindi is set, so the other
                        // caller's flag stays at 1.
                        if (sipIslemKontrol != null && sipIslemKontrol.KONTROL == 1)
                        {
                            oSefer.TABLET = 0;
                            oSefer.HATA = "HATA_YOK";
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Aynı anda birden fazla sorgulama yapamazsınız !!!";
                            return oSefer;
                        }
                        else if (sipIslemKontrol == null)
                        {
                            // On the first request for a trip, a list entry is created already
                            // marked busy. Later requests reuse that entry by flipping KONTROL.
                            COMPLEX_YENI_TABLET_GUNCELLE_KONTROL yeniTGK = new COMPLEX_YENI_TABLET_GUNCELLE_KONTROL();
                            yeniTGK.SEFER_ID = seferId;
                            yeniTGK.ZAMAN = DateTime.Now;
                            yeniTGK.KONTROL = 1;
                            _siparisIslemListesi.Add(yeniTGK);
                        }
                        else
                        {
                            sipIslemKontrol.KONTROL = 1;
                        }
                        kontrolAlindi = true;
                    }

                    // Each validation below sets MSJ_TIPI to 2 and overwrites MSJ, so when several
                    // checks fail, the last failing check's message is the one returned.
                    if (oSefer.YUKLEME == 1)
                    {
                        if (oSefer.E_IRSALIYE == 0)
                        {
                            if (string.IsNullOrEmpty(oSefer.TERMINAL_IRSALIYE_NO))
                            {
                                oSefer.MSJ_TIPI = 2;
                                oSefer.MSJ = "Muhtelif irsaliye numarası alınamadı, lütfen tekrar deneyin.";
                            }
                        }

                        if (oSefer.KANTAR_DOLU_KG == 0 || oSefer.KANTAR_BOS_KG == 0)
                        {
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Kantar bilgilerinde eksiklik var, lütfen tekrar deneyin.";
                        }

                        // The save runs only if no check flagged a problem. It is also skipped
                        // when the incoming JSON already carried a nonzero MSJ_TIPI.
                        if (oSefer.MSJ_TIPI == 0)
                        {
                            result = SaveOtomasyonSeferYukleme(oSefer);
                            otomasyonVersiyonGuncelle(cihazId, vs);
                        }
                    }

                    // This loop is not gated on MSJ_TIPI, so orders marked IKMAL are saved even
                    // when the loading checks failed.
                    if (oSefer.SIPARISLER != null && oSefer.SIPARISLER.Length > 0)
                    {
                        for (int si = 0; si < oSefer.SIPARISLER.Length; si++)
                        {
                            if (oSefer.SIPARISLER[si].IKMAL == 1)
                            {
                                //DESC: Tahliye miktarı Tanker Dolucant Max. Kapasitesinden büyük ise mesaj ver
                                if (oSefer.SIPARISLER[si].TAHLIYE_MIKTAR > 24500)
                                {
                                    oSefer.TABLET = 0;
                                    oSefer.HATA = "HATA_YOK";
                                    oSefer.MSJ_TIPI = 2;
                                    oSefer.MSJ = "Tahliye miktarı geçerli değil !!!";
                                    // Orders earlier in the array have already been saved by
                                    // previous iterations when this return fires. Later orders are
                                    // not processed.
                                    return oSefer;
                                }

                                // result is overwritten on every save, so after the loop it
                                // reflects only the last order saved.
                                result = SaveOtomasyonSiparis(oSefer.E_IRSALIYE, oSefer.SIPARISLER[si], oSefer);
                                otomasyonVersiyonGuncelle(cihazId, vs);
                            }
                        }
                    }

                    // MSJ_TIPI may already be 2 from the loading stage, and in that case the
                    // return save below is skipped too.
                    if (oSefer.DONUS == 1)
                    {
                        if (string.IsNullOrEmpty(oSefer.TERMINAL_IRSALIYE_NO))
                        {
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Muhtelif irsaliye numarası alınamadı, lütfen tekrar deneyin.";
                        }

                        if (oSefer.KANTAR_DOLU_KG == 0 || oSefer.KANTAR_BOS_KG == 0)
                        {
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Kantar bilgilerinde eksiklik var, lütfen tekrar deneyin.";
                        }

                        if (oSefer.SIPARISLER == null)
                        {
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Seferinizde kayıtlı sipariş bulunmuyor, Seferi kapatamazsınız.";
                        }
                        else if (oSefer.SIPARISLER.Length == 0)
                        {
                            oSefer.MSJ_TIPI = 2;
                            oSefer.MSJ = "Seferinizde kayıtlı sipariş bulunmuyor, Seferi kapatamazsınız.";
                        }

                        if (oSefer.SIPARISLER != null && oSefer.SIPARISLER.Length > 0)
                        {
                            for (int si = 0; si < oSefer.SIPARISLER.Length; si++)
                            {
                                // An order counts as delivered if it has a nonzero discharge
                                // amount or is cancelled. For example, TAHLIYE_MIKTAR 0 with
                                // TAHLIYE_IPTAL 0 blocks closing, while 0 with 1 does not.
                                if (oSefer.SIPARISLER[si].TAHLIYE_MIKTAR == 0 && oSefer.SIPARISLER[si].TAHLIYE_IPTAL == 0)
                                {
                                    oSefer.MSJ_TIPI = 2;
                                    oSefer.MSJ = "Teslim edilmemiş siaprişler var, Seferi kapatamazsınız.";
                                }
                            }
                        }
                        
                        if (oSefer.MSJ_TIPI == 0)
                        {
                            result = SaveOtomasyonSeferDonus(oSefer);
                            otomasyonVersiyonGuncelle(cihazId, vs);
                        }
                    }

                    // result stays true when no save ran. In that case a rejected request still
                    // returns the reloaded trip along with the validation message.
                    if (result)
                    {
                        CUSTOM_OTOMASYON_SEFER otomasyonSefer = GetOtomasyonSefer(cihazId);

                        if (otomasyonSefer == null)
                        {
                            // TABLET -1 tells the device there is no current trip for cihazId.
                            return new CUSTOM_OTOMASYON_SEFER() { HATA = "HATA_YOK", TABLET = -1 };
                        }
                        else
                        {
                            otomasyonSefer.TABLET = 1;
                            otomasyonSefer.HATA = "HATA_YOK";
                            // The trip is re-read from storage, so the validation outcome is
                            // copied over from the submitted object.
                            otomasyonSefer.MSJ_TIPI = oSefer.MSJ_TIPI;
                            otomasyonSefer.MSJ = oSefer.MSJ;
                            return otomasyonSefer;
                        }
                    }
                    else
                    {
                        return new CUSTOM_OTOMASYON_SEFER() { TABLET = 0, HATA = "HATA_VAR" };
                    }
                }
                else
                {
                    // No flag is claimed on this path, and the device's current trip is returned
                    // as stored.
                    CUSTOM_OTOMASYON_SEFER otomasyonSefer = GetOtomasyonSefer(cihazId);

                    if (otomasyonSefer == null)
                    {
                        return new CUSTOM_OTOMASYON_SEFER() { HATA = "HATA_YOK", TABLET = -1 };
                    }
                    else
                    {
                        otomasyonSefer.HATA = "HATA_YOK";
                        otomasyonSefer.TABLET = 1;
                        return otomasyonSefer;
                    }
                }
            }
            catch (Exception exp)
            {
                // The connection is closed before the wrapped exception is rethrown. The finally
                // block still runs afterwards and releases the flag.
                Db.CloseConnection();
                throw CreateException(exp, EHataTipi.ERROR_MESSAGE, "SaveOtomasyonSefer", true);
            }
            finally
            {
                // This also runs after every early return inside the try. It resets KONTROL to 0
                // so the next request for this seferId is accepted.
                if (kontrolAlindi)
                {
                    lock (_otomasyonSeferKilit)
                    {
                        COMPLEX_YENI_TABLET_GUNCELLE_KONTROL otomasyonListKontrol = GetsiparisIslemKontrol(seferId);
                        if (otomasyonListKontrol != null)
                        {
                            otomasyonListKontrol.KONTROL = 0;
                        }
                    }
                }
            }
        }
    }
}

using System;
using System.Linq;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.CommonClasses;
using MessagingToolkit.QRCode.Codec;
using MirolorFramework.BLBase;
using MirolorFramework.BLBase.ServerToolkit;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System.Data;
using System.ServiceModel;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns the vehicles of solution cozumId matching id, each with its order stops attached
        /// and reshaped for display; line is passed only to the stop query.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR[] GetRotalamaAraclarData(int cozumId, int line, int id)
        {
            try
            {
                // The id filter lets callers fetch a single vehicle, which is why the edit methods
                // below take element [0] of the result.
                var zrGelenler = GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA_ARACLAR>(new CreaParameter("ROTALAMA_ID", cozumId), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("ID", id));
                var rotalama = GetEntities<ROTALAMA>("ID=@ID", new CreaParameter("ID", cozumId))[0];

                for (int i = 0; i < zrGelenler.Length; i++)
                {
                    // Stops are loaded per vehicle, so a solution with N vehicles costs N extra
                    // queries.
                    var siparisler = GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER>(new CreaParameter("ROTALAMA_ARACLAR_ID", zrGelenler[i].ID), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("LINE", line));
                    if (siparisler != null && siparisler.Length > 0)
                    {
                        for (int y = 0; y < siparisler.Length; y++)
                        {
                            var item = siparisler[y];
                            // Quote-comma-quote separators inside ROTA become
                            // quote-semicolon-quote, e.g. "a","b" becomes "a";"b".
                            item.ROTA = item.ROTA.Replace("\",\"", "\";\"");
                            if (item.BAYI_SEVIYE != null)
                            {
                                // Turns a fraction into a whole percentage, e.g. 0.456 becomes
                                // 45.6 and rounds to 46; a null value is left null.
                                item.BAYI_SEVIYE = Math.Round((Double)item.BAYI_SEVIYE * 100, 0);
                            }
                        }
                    }
                    // Assigned even when the query returned null or an empty array, so callers see
                    // exactly what the stop query returned.
                    zrGelenler[i].ROTALAMA_ARACLAR_SIPARISLER = siparisler;
                }
                return zrGelenler;
            }
            catch (Exception ex)
            {
                // The connection is closed before rethrowing, which none of the other methods here
                // do.
                Db.CloseConnection();
                throw CreateException(ex, EHataTipi.Normal, "GetRotalamaAraclar");
            }
        }

        /// <summary>
        /// Overwrites the first and last delivery hour of one planned order row; the two values are
        /// stored as given, with no check that ilkSaat precedes sonSaat.
        /// </summary>
        public bool SaveRotalamaPlanSiparisZaman(int id, int ilkSaat, int sonSaat)
        {
            try
            {
                Db.ExecuteNonQuery("update SEFER_PLANLANAN_SIPARISLER set TESLIM_SAATI_ILK = @TESLIM_SAATI_ILK, TESLIM_SAATI_SON = @TESLIM_SAATI_SON where ID=@ID",
                    new CreaParameter("TESLIM_SAATI_ILK", ilkSaat),
                    new CreaParameter("TESLIM_SAATI_SON", sonSaat),
                    new CreaParameter("ID", id));

                return true;
            }
            catch (Exception ex)
            {
                 throw CreateException(ex,EHataTipi.Normal,"SaveRotalamaPlanSiparisZaman");
            }
        }

        /// <summary>
        /// Makes a user copy of solution cozumId with all its vehicles and stops, refusing when a
        /// copy already points back to it through MASTER_COZUM_ID.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA GetMasterRotaKopyala(int cozumId)
        {
            try
            {
                //tekrar kopyalanmamasi icin
                var zrMaster = GetEntities<ROTALAMA>("MASTER_COZUM_ID=@MASTER_COZUM_ID", new CreaParameter("MASTER_COZUM_ID", cozumId));
                // Any non-null result is taken as an existing copy, and the caller gets an object
                // whose VALIDATION_MESSAGE is set instead of a solution.
                if (zrMaster != null)
                {
                    return new CUSTOM_SOLDALOR_ROTALAMA { VALIDATION_MESSAGE = "Daha önce user çözüm oluşturulmuş !" };
                }

                var zrRota = GetEntities<ROTALAMA>("ID=@ID", new CreaParameter("ID", cozumId));
                if (zrRota != null && zrRota.Length>0)
                {
                    var zrRotaSaki = zrRota[0];
                    // Vehicles are read with the source ID before that ID is cleared on the next
                    // lines; reading them afterwards would look up ID 0.
                    var zrRotaArac = GetEntities<ROTALAMA_ARACLAR>("ROTALAMA_ID=@ROTALAMA_ID",new CreaParameter("ROTALAMA_ID", zrRotaSaki.ID));
                    
                    zrRotaSaki.MASTER = 0;
                    // Zeroing ID and then saving yields a separate solution row, whose ID the
                    // saved entity carries for the vehicle copies below.
                    zrRotaSaki.ID = 0;
                    zrRotaSaki.MASTER_COZUM_ID = cozumId;

                    var cozumSaki = SaveEntity(zrRotaSaki);
                    if (zrRotaArac != null && zrRotaArac.Length > 0)
                    {
                        for (int i = 0; i < zrRotaArac.Length; i++)
                        {
                            var item = zrRotaArac[i];
                            // Stops are read while item.ID still holds the source vehicle ID;
                            // stops with a null BAYI_KODU are left out of the copy.
                            var zrRotaAracSiparisler = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID=@ROTALAMA_ARACLAR_ID and BAYI_KODU is not null", 
                                new CreaParameter("ROTALAMA_ARACLAR_ID", item.ID));

                            item.ROTALAMA_ID = cozumSaki.ID;
                            item.ID = 0;

                            var arac = SaveEntity(item);

                            if (zrRotaAracSiparisler != null && zrRotaAracSiparisler.Length > 0)
                            {
                                for (int y = 0; y < zrRotaAracSiparisler.Length; y++)
                                {
                                    var itemSiparis = zrRotaAracSiparisler[y];

                                    // Each copied stop is attached to the newly saved vehicle, and
                                    // its ROTA_ID and ULASIM_KM are reset to 0 instead of keeping
                                    // the source values.
                                    itemSiparis.ROTALAMA_ARACLAR_ID = arac.ID;
                                    itemSiparis.ID = 0;
                                    itemSiparis.ROTA_ID = 0;
                                    itemSiparis.ULASIM_KM = 0;

                                    SaveEntity(itemSiparis);
                                }
                            }
                        }
                    }
                    // Runs on the new copy, not on the source solution.
                    GetRotalamaSonSatirlariSil(cozumSaki.ID);
                    // The result is looked up with the source ID cozumId, not the copy's ID.
                    return GetRotalamaDataUser(cozumId)[0];
                }
                // Reached when no ROTALAMA row has the given ID.
                return null;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "GetRotalama");
            }
        }

        /// <summary>
        /// Lists planned dealer orders for one region and loading date with their count and total
        /// weight; the ROTALAMA parameter is fixed to 0 and statu is passed through unchanged.
        /// </summary>
        public COMPLEX_ROTALAMA_SIPARISLER GetSeferPlanBayilerRotalama(int bolgeId, string yuklemeTarihi,string statu)
        {
            
            try
            {
                COMPLEX_ROTALAMA_SIPARISLER zr = new COMPLEX_ROTALAMA_SIPARISLER();
                var l = GetCustomEntities<COMPLEX_SEFER_PLAN_BAYILER_ROTALAMA>(
                    new CreaParameter("BOLGE_ID", bolgeId),
                    new CreaParameter("YUKLEME_TARIHI", Araclar.GetDateTime(yuklemeTarihi)),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("ROTALAMA", 0),
                    new CreaParameter("STATU", statu)
                    );
                int count = 0;
                double miktar = 0d;
                if (l != null && l.Length > 0){
                    count = l.Length;
                    // Sum skips null MIKTAR values, so the total only covers orders that have an
                    // amount.
                    miktar = l.Sum(x => x.MIKTAR).Value;
                }
                zr.SIPARISLER = l;
                // The "0,0" format always prints at least two digits with group separators from
                // the current culture, e.g. three orders of 1200, 800 and 500 give count 3 and a
                // grouped 2500, and an empty list gives count 0 and "00".
                zr.SIPARISLER_BILGI = String.Format("Toplam sipariş Adeti: {0} Miktarı: {1} KG",count,String.Format("{0:0,0}",miktar));
                return zr;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "GetSeferPlanBayilerRotalama");
            }
        }

        /// <summary>
        /// Adds one dealer order to vehicle aracId, marks planned order planId as routed and
        /// returns the refreshed vehicle.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR SaveRotaSiparis(int cozumId, int aracId,
            int bayiKodu, int miktar, int planId)
        {
            try
            {
                //tüm detaylari siliyoruz
                GetRotalamaSonSatirlariSil(cozumId);
                var sevkEdilenler = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID=@ROTALAMA_ARACLAR_ID", 
                        new CreaParameter("ROTALAMA_ARACLAR_ID", aracId));

                ROTALAMA_ARACLAR_SIPARISLER rot = new ROTALAMA_ARACLAR_SIPARISLER();
                rot.BAYI_KODU = bayiKodu;
                rot.ID = 0;
                rot.IKMAL_SIRA_NO = 0;
                rot.IPTAL_TARIHI = null;
                rot.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                rot.PSIP_ID = planId;
                rot.ROTALAMA_ARACLAR_ID = aracId;
                rot.ROTA_ID = 0;
                rot.SIPARIS_MIKTARI = miktar;
                // Overrides the 0 set above: no existing stops gives 1, otherwise existing count
                // plus 2, e.g. 3 stops give sequence 5.
                rot.IKMAL_SIRA_NO = (sevkEdilenler == null ? 1 : sevkEdilenler.Length + 2);
                rot.ULASIM_KM = 0;
                // Fixed requested delivery window string for every stop added this way.
                rot.TALEP_EDILEN_TESLIM_ZAMANI = "0,168";
                rot.GAZ_CEKIMI = 0;
                SaveEntity(rot);
                // Sets the routed flag so the planned order is no longer treated as unrouted;
                // GetRotalamaAraclarSiparisGeriAl clears it again.
                Db.ExecuteNonQuery("update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set ROTALAMA = 1 where ID=@ID", new CreaParameter("@ID", planId));

                return (GetRotalamaAraclarData(cozumId, 0, aracId))[0];
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "SaveRotaSiparis");
            }
        }

        /// <summary>
        /// Renumbers the stops of one vehicle from a semicolon-separated list of dealer codes,
        /// where each code's position becomes its sequence number.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR SaveRotaAracSiparisSiralama(int cozumId, int aracId, string bayiler)
        {
            try
            {
                //tüm detaylari siliyoruz
                GetRotalamaSonSatirlariSil(cozumId);
                string[] _bayiler = bayiler.Split(';');

                var tasimalar = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID=@ROTALAMA_ARACLAR_ID",
                    new CreaParameter("ROTALAMA_ARACLAR_ID", aracId)).ToList();

                for (int i = 0; i < _bayiler.Length; i++)
                {
                    // Empty entries are skipped but still use up a position, e.g. "12;;7" gives
                    // dealer 12 sequence 1 and dealer 7 sequence 3.
                    if (!string.IsNullOrEmpty(_bayiler[i]))
                    {
                        // A code that is not numeric makes Convert.ToInt32 throw, and a code with
                        // no stop on this vehicle makes Find return null so the next line throws;
                        // stops saved before that point stay saved, since no transaction is used.
                        var zr = tasimalar.Find(x => x.BAYI_KODU == Convert.ToInt32(_bayiler[i]));
                        zr.IKMAL_SIRA_NO = i + 1;
                        SaveEntity(zr);
                    }
                }

                return (GetRotalamaAraclarData(cozumId, 0, aracId))[0];
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "SaveRotaAracSiparisSiralama");
            }
        }

        //siparisi bir araçtan diğer araca direk taşır
       public COMPLEX_ROTA_SIRA_DEGISIMI SaveRotaSiraDegisimi(int cozumId, int oncekiAracId, int oncekiSiparisId, int sonrakiAracId, int sonrakiBayiKodu, int sira)
        {
            try
            {
                Db.BeginTransaction();
                //tüm detaylari siliyoruz
                GetRotalamaSonSatirlariSil(cozumId);
                var oncekilerSiparis = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ID=@ID",
                         new CreaParameter("ID", oncekiSiparisId));

                ROTALAMA_ARACLAR_SIPARISLER rot = new ROTALAMA_ARACLAR_SIPARISLER();
                rot.BAYI_KODU = sonrakiBayiKodu;
                rot.ID = 0;
                rot.IKMAL_SIRA_NO = sira;
                rot.IPTAL_TARIHI = null;
                rot.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                // Plan link, quantity and delivery window come from the original stop; a missing
                // oncekiSiparisId makes this indexing fail and rolls everything back.
                rot.PSIP_ID = oncekilerSiparis[0].PSIP_ID;
                rot.ROTALAMA_ARACLAR_ID = sonrakiAracId;
                rot.ROTA_ID = 0;
                rot.SIPARIS_MIKTARI = oncekilerSiparis[0].SIPARIS_MIKTARI;
                rot.TALEP_EDILEN_TESLIM_ZAMANI = oncekilerSiparis[0].TALEP_EDILEN_TESLIM_ZAMANI;
                rot.ULASIM_KM = 0;                

                SaveEntity(rot);


                //yeni aracdaki degerlerin sirasi dizayn edilecek
                var sonrakiler = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID=@ROTALAMA_ARACLAR_ID",
                      new CreaParameter("ROTALAMA_ARACLAR_ID", sonrakiAracId)).OrderBy(x=>x.IKMAL_SIRA_NO).ThenByDescending(x=>x.ID)    
                    .ToArray();

                for (int i = 0; i < sonrakiler.Length; i++)
                {
                    var item = sonrakiler[i];
                    item.IKMAL_SIRA_NO = i + 1;
                    SaveEntity(item);
                }

                //ilk araçtaki bayi silinecek
                Db.ExecuteNonQuery("delete ROTALAMA_ARACLAR_SIPARISLER where ID=@ID",
                    new CreaParameter("ID", oncekiSiparisId));

                //ilk araç dizayn edilecek
                var oncekiler = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID=@ROTALAMA_ARACLAR_ID",
                        new CreaParameter("ROTALAMA_ARACLAR_ID", oncekiAracId));
                if (oncekiler != null && oncekiler.Length > 0)
                {
                    // The same ordering closes the gap left by the deletion, e.g. 1,3,4 becomes
                    // 1,2,3.
                    var oncekilerList = oncekiler.OrderBy(x => x.IKMAL_SIRA_NO).ThenByDescending(x => x.ID).ToArray();

                    for (int i = 0; i < oncekilerList.Length; i++)
                    {
                        var item = oncekilerList[i];
                        item.IKMAL_SIRA_NO = i + 1;
                        SaveEntity(item);
                    }
                }


                var zrDegisim = new COMPLEX_ROTA_SIRA_DEGISIMI();
                // Both vehicles are read back before commit, so the returned pair reflects the
                // uncommitted writes on the same connection.
                var oncekiObject = GetRotalamaAraclarData(cozumId, 0, oncekiAracId);
                zrDegisim.ONCEKI = oncekiObject == null ? null : oncekiObject[0];
                zrDegisim.SONRAKI = GetRotalamaAraclarData(cozumId, 0, sonrakiAracId)[0];
                Db.CommitTransaction();
                return zrDegisim;
                
            }
            catch (Exception ex)
            {

                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Normal, "SaveRotaSiraDegisimi");
            }
        }

        /// <summary>
        /// Cancels a solution by stamping IPTAL_TARIHI, and returns false without changes when any
        /// of its vehicles already has a SEFER_ID above 0.
        /// </summary>
        public Boolean GetCozumSil(int cozumId)
        {
            try
            {
                Db.BeginTransaction();
                var zrGelen = GetEntities<ROTALAMA>("ID=@ID", new CreaParameter("ID", cozumId))[0];

                //sefer kontrol
                var zrAraclar = GetEntities<ROTALAMA_ARACLAR>("ROTALAMA_ID=@ROTALAMA_ID and SEFER_ID > 0",
                    new CreaParameter("ROTALAMA_ID", zrGelen.ID));
                // Any non-null result is taken to mean at least one vehicle is already tied to a
                // trip.
                if (zrAraclar != null)
                {
                    Db.RollbackTransaction();
                    return false;
                }
                // For a MASTER solution, the copies pointing to it are cancelled too and its
                // planned orders are released.
                if (zrGelen.MASTER == 1)
                {
                    Db.ExecuteNonQuery(@"
                        update ROTALAMA set IPTAL_TARIHI = GETDATE() where ID=@ID
                        update ROTALAMA set IPTAL_TARIHI = GETDATE() where MASTER_COZUM_ID=@ID
                        ", new CreaParameter("ID", cozumId));
                    if (zrGelen.SIPARISLER != null)
                    {
                        // SIPARISLER is read as a comma-separated list of planned order IDs, and
                        // each is reset to unrouted with its time-revision flag cleared, one
                        // statement per ID.
                        string[] aSiparisler = zrGelen.SIPARISLER.Split(',');
                        for (int i = 0; i < aSiparisler.Length; i++)
                        {
                            Db.ExecuteNonQuery(@"
                                update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set ROTALAMA = 0, ROTALAMA_ZAMAN_REVIZYON = 0
                                where ID=@ID
                                ", new CreaParameter("@ID", aSiparisler[i]));
                        }
                    }

                    // Stamps vehicles whose ROTALAMA row no longer exists, then stops whose
                    // vehicle row no longer exists; the vehicle pass runs first, but the stop pass
                    // only checks that a vehicle row exists.
                    Db.ExecuteNonQuery(@"

                        update PO_DB.dbo.ROTALAMA_ARACLAR set IPTAL_TARIHI = GETDATE()
                        where not exists(select 1 from PO_DB.dbo.ROTALAMA as r where r.ID = PO_DB.dbo.ROTALAMA_ARACLAR.ROTALAMA_ID)

                        update PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER set IPTAL_TARIHI = GETDATE()
                        where not exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as r where r.ID = PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER.ROTALAMA_ARACLAR_ID)
                        ");
                }
                else
                {
                    // A non-master solution is cancelled alone, followed by the same orphan
                    // cleanup as the master branch.
                    Db.ExecuteNonQuery("update ROTALAMA set IPTAL_TARIHI = GETDATE() where ID=@ID",
                        new CreaParameter("@ID", cozumId));
                    Db.ExecuteNonQuery(@"

                        update PO_DB.dbo.ROTALAMA_ARACLAR set IPTAL_TARIHI = GETDATE()
                        where not exists(select 1 from PO_DB.dbo.ROTALAMA as r where r.ID = PO_DB.dbo.ROTALAMA_ARACLAR.ROTALAMA_ID)

                        update PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER set IPTAL_TARIHI = GETDATE()
                        where not exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as r where r.ID = PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER.ROTALAMA_ARACLAR_ID)
                        ");
                }

                Db.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Normal, "SaveCozumSil");
            }
        }

        /// <summary>
        /// Only clears the routed flag on the planned order row; stops already placed on vehicles
        /// are not removed here.
        /// </summary>
        public Boolean GetRotalamaAraclarSiparisGeriAl(int psipId)
        {
            try
            {
                Db.ExecuteNonQuery("update SEFER_PLANLANAN_SIPARISLER set ROTALAMA=0 where ID=@ID",
                    new CreaParameter("ID", psipId));


                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "GetRotalamaAraclarSiparisGeriAl");
            }
        }

        /// <summary>
        /// Changes the quantity of one stop and returns its vehicle refreshed; unlike the other
        /// edits it does not call GetRotalamaSonSatirlariSil first.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR SaveRotaSiparisGuncelle(int cozumId, int aracId, int id, int miktar)
        {
            try
            { 
                var zrDb = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ID=@ID", new CreaParameter("ID", id))[0];
                zrDb.SIPARIS_MIKTARI = miktar;
                SaveEntity(zrDb);
                return (GetRotalamaAraclarData(cozumId, 0, aracId))[0];
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "SaveRotaSiparisGuncelle");
            }
        }
    }
}

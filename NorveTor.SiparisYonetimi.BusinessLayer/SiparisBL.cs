/*
 * Reads and saves trips and planned trips for the firm and user held in LsSession, which scopes
 * most queries here. Planned trips are saved together with their planned orders inside one Db
 * transaction: each parent is saved first so its returned ID can be stamped on the children. Other
 * methods assemble composite results for screens, such as a trip with its shipments, orders,
 * product lines, images and log, or the lookup lists a new-trip form needs. SaveSefer derives
 * weight and tare fields before saving. Each data method passes failures through CreateException.
 */
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using MirolorFramework.IDatabase;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : MirolorFramework.BLBase.BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Read once per instance from the application settings; the indexer yields null when the
        /// key is absent.
        /// </summary>
        string sqlPO_DB = ConfigurationManager.AppSettings["CONN_STRING_SIPARIS_YONETIMI"];

        public SiparisBL(MirolorFramework.CommonClasses.LsSession session) : base(session) { }

        /// <summary>
        /// Lets the caller supply the database instance, for example so several business objects
        /// can share one connection or transaction.
        /// </summary>
        public SiparisBL(MirolorFramework.CommonClasses.LsSession session, IMirolorDatabase db) : base(session, db) { }

        public CUSTOM_SEFER_PLANLANAN[] GetSeferPlanlanan()
        {
            try
            {
                // The custom query is scoped only by the session's firm ID.
                CUSTOM_SEFER_PLANLANAN[] result = GetCustomEntities<CUSTOM_SEFER_PLANLANAN>
                    (new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetSeferPlanlanan", true);
            }
        }

        /// <summary>
        /// Returns false and rolls back everything when a region lookup returns null, for example
        /// when the second of two plans names an unknown region, the first plan's inserts are
        /// undone too. Exceptions also roll back and are rethrown wrapped.
        /// </summary>
        public bool SaveSeferPlanlanan(SEFER_PLANLANAN[] sefer)
        {
            try
            {
                // Opened before the loop so that all plans and their orders are committed together
                // or not at all.
                Db.BeginTransaction();
                for (int i = 0; i < sefer.Length; i++)
                {
                    // Regions are matched by name, so BOLGE_ADI on each incoming plan must be
                    // filled in.
                    BOLGELER[] bolgeler = GetEntities<BOLGELER>("BOLGE_ADI = @BOLGE_ADI", new MirolorFramework.CommonClasses.CreaParameter("BOLGE_ADI", sefer[i].BOLGE_ADI));
                    if (bolgeler == null)
                    {
                        Db.RollbackTransaction();
                        return false;
                    }
                    else
                    {
                        // When several regions share the name, the first returned row's ID is
                        // used.
                        sefer[i].BOLGE_ID = bolgeler != null ? bolgeler[0].ID : 0;
                        // The returned entity is read for its ID below, which is why the parent is
                        // saved before its orders.
                        SEFER_PLANLANAN seferPlanlanan = SaveEntity<SEFER_PLANLANAN>(sefer[i]);

                        // A plan with no order array, or an empty one, is saved alone.
                        if (sefer[i].PLANLANAN_SIPARISLER != null && sefer[i].PLANLANAN_SIPARISLER.Length > 0)
                        {
                            for (int j = 0; j < sefer[i].PLANLANAN_SIPARISLER.Length; j++)
                            {
                                // Links each child order to the parent just saved, overwriting any
                                // ID it arrived with.
                                sefer[i].PLANLANAN_SIPARISLER[j].SEFER_PLANLANAN_ID = seferPlanlanan.ID;
                                SaveEntity<SEFER_PLANLANAN_SIPARISLER>(sefer[i].PLANLANAN_SIPARISLER[j]);
                            }
                        }
                    }
                }

                // Reached only after every plan and child order has been saved without error.
                Db.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                // Undoes the partial work before the wrapped exception is rethrown.
                Db.RollbackTransaction();
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "SaveSeferPlanlanan", true);
            }
        }

        public SEFER_PLANLANAN_SIPARISLER[] GetSeferPlanlananSiparisler(int seferPlanlananID)
        {
            try
            {
                // Returns the planned orders belonging to one planned trip.
                return GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_PLANLANAN_ID = @SEFER_PLANLANAN_ID",
                    new MirolorFramework.CommonClasses.CreaParameter("SEFER_PLANLANAN_ID", seferPlanlananID));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetSeferPlanlanan", true);
            }
        }

        public SEFER_PLANLANAN_SIPARISLER SaveSeferPlanSiparis(SEFER_PLANLANAN_SIPARISLER sefer)
        {
            try
            {
                // Saves a single planned order without opening a transaction of its own, so it
                // joins whatever transaction Db already has open.
                return SaveEntity<SEFER_PLANLANAN_SIPARISLER>(sefer);
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "SaveSeferPlanSiparis", true);
            }
        }

        public CUSTOM_SEFER[] GetCustomSefer(DateTime ilkTarih, DateTime sonTarih, int operasyonId)
        {
            try
            {
                // Filters by firm, user, operation and a date range; the dates are sent as
                // year.month.day strings, so any time of day on the arguments is dropped, for
                // example 15:30 on a day counts the same as midnight.
                var result = GetCustomEntities<CUSTOM_SEFER>
                  (new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                     new MirolorFramework.CommonClasses.CreaParameter("OPERASYON_ID", operasyonId),
                     new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
                     new MirolorFramework.CommonClasses.CreaParameter("ILK_TARIH", ilkTarih.ToString("yyy.MM.dd")),
                     new MirolorFramework.CommonClasses.CreaParameter("SON_TARIH", sonTarih.ToString("yyy.MM.dd")));

                // The null-conditional passes a null query result straight through; otherwise rows
                // come back newest load date first.
                return result?.OrderByDescending(x => x.YUKLEME_TARIHI).ToArray();

            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetCustomSefer", true);
            }
        }

        public COMPLEX_SEFER GetCustomSeferAltFormlar(int seferId)
        {
            try
            {
                // Sections whose query finds nothing stay unset on the result rather than becoming
                // empty arrays.
                COMPLEX_SEFER result = new COMPLEX_SEFER();
                SEFER_SEVKIYATLAR[] seferSevkiyatlar = GetEntities<SEFER_SEVKIYATLAR>
                                                           ("SEFER_ID=@SEFER_ID",
                                                           new MirolorFramework.CommonClasses.CreaParameter("SEFER_ID", seferId));
                if (seferSevkiyatlar != null && seferSevkiyatlar.Length > 0)
                    result.SEVKIYATLAR = seferSevkiyatlar.OrderBy(x => x.ID).ToArray();

                result.SIPARISLER = GetEntities<SEFER_SIPARISLER>
                                                ("SEFER_ID=@SEFER_ID",
                                              new MirolorFramework.CommonClasses.CreaParameter("SEFER_ID", seferId));

                if(result.SIPARISLER != null)
                {
                    List<CUSTOM_OPTIMIZASYON_BOLGE> siparisBolgeler = new List<CUSTOM_OPTIMIZASYON_BOLGE>();
                    for (int i = 0; i < result.SIPARISLER.Length; i++)
                    {
                        // The integer columns are turned into booleans for the UI: only 1 gives
                        // true, so 0 and any other value give false.
                        if (result.SIPARISLER[i].TAHLIYE_IPTAL == 1)
                            result.SIPARISLER[i].TAHLIYE_IPTAL_ = true;
                        else result.SIPARISLER[i].TAHLIYE_IPTAL_ = false;

                        if (result.SIPARISLER[i].ILAVE_FATURA == 1)
                            result.SIPARISLER[i].ILAVE_FATURA_ = true;
                        else result.SIPARISLER[i].ILAVE_FATURA_ = false;

                        result.SIPARISLER[i].SEFER_RESIMLER = new SEFER_RESIMLER[1] { new SEFER_RESIMLER { KONU = "DENEME" } };

                        // One extra query runs per order, keyed by the order's ID, to load its
                        // product lines.
                        COSTUM_SIPARIS_URUNLER[] seferSiparisUrunler = GetCustomEntities<COSTUM_SIPARIS_URUNLER>(new MirolorFramework.CommonClasses.CreaParameter("SIPARIS_ID", result.SIPARISLER[i].ID));

                        // An order with no product lines keeps whatever SEFER_SIPARIS_URUNLER it
                        // had.
                        if(seferSiparisUrunler != null)
                            result.SIPARISLER[i].SEFER_SIPARIS_URUNLER = seferSiparisUrunler?.ToArray();
                    }
                    result.SIPARIS_BOLGELER = siparisBolgeler.ToArray();
                }

                // Images are loaded for the whole trip, not per order.
                SEFER_RESIMLER[] sr = GetEntities<SEFER_RESIMLER>
                    ("SEFER_ID = @SEFER_ID",
                    new MirolorFramework.CommonClasses.CreaParameter("SEFER_ID", seferId));

                if (sr != null && sr.Length > 0)
                {
                    List<COMPLEX_SEFERLER_RESIMLER> liste = new List<COMPLEX_SEFERLER_RESIMLER>();
                    for (int i = 0; i < sr.Length; i++)
                    {
                        // An image whose conversion throws is left out, and the remaining images
                        // still load.
                        try
                        {
                            COMPLEX_SEFERLER_RESIMLER resim = new COMPLEX_SEFERLER_RESIMLER();
                            resim.KONU = sr[i].KONU;
                            // The region ID is carried as text in the composite image record.
                            resim.BOLGE = sr[i].BOLGE_ID.ToString();
                            // The stored image is base64 text and is converted back to bytes here.
                            resim.RESIM = MirolorFramework.BLBase.ServerToolkit.Araclar.Base64ToByte(sr[i].RESIM);
                            liste.Add(resim);
                        }
                        catch { }
                    }
                    result.RESIMLER = liste.ToArray();
                }

                // Only log rows with EYLEM equal to 1 are returned.
                result.SEFER_LOG = GetEntities<OTOMASYON_SEFER_LOG>
                    ("SEFER_ID = @SEFER_ID AND EYLEM = 1",
                    new MirolorFramework.CommonClasses.CreaParameter("SEFER_ID", seferId));

                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetCustomSeferAltFormlar", true);
            }
        }

        public COMPLEX_SEFER_YONETIMI_YENI_SEFER GetSeferYonetimiYeniSeferSabitler()
        {
            try
            {
                // Gathers every lookup list the new-trip form needs in one call, most of them
                // scoped by the session's firm and user.
                COMPLEX_SEFER_YONETIMI_YENI_SEFER result = new COMPLEX_SEFER_YONETIMI_YENI_SEFER();

                result.BOLGELER = GetCustomEntities<CUSTOM_SEFER_BOLGELER>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                result.OPERATOR_FIRMALAR = GetCustomEntities<CUSTOM_SEFER_NAKLIYECILER>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                result.TERMINALLER = GetCustomEntities<CUSTOM_MAP_BOLGE_TERMINALLER>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                // Carriers linked to the session user; vehicles and drivers are then collected
                // across all of them.
                var naklicilerArac = GetEntities<KULLANICI_NAKLIYECI>("KULLANICI_ID = @KULLANICI_ID", new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));
                if (naklicilerArac != null && naklicilerArac.Length > 0)
                {
                    List<ARACLAR> aracListesi = new List<ARACLAR>();
                    List<SURUCULER> suruculerListesi = new List<SURUCULER>();

                    for (int i = 0; i < naklicilerArac.Length; i++)
                    {   
                        // The ?? guard keeps AddRange from receiving null when a carrier has no
                        // vehicles or drivers, so that carrier simply adds nothing.
                        aracListesi.AddRange( GetEntities<ARACLAR>("OPERATOR_FIRMA = @OPERATOR_FIRMA", new MirolorFramework.CommonClasses.CreaParameter("OPERATOR_FIRMA", naklicilerArac[i].NAKLIYECI_ID)) ?? Enumerable.Empty<ARACLAR>());
                        suruculerListesi.AddRange(GetEntities<SURUCULER>("OPERATOR_FIRMA = @OPERATOR_FIRMA", new MirolorFramework.CommonClasses.CreaParameter("OPERATOR_FIRMA", naklicilerArac[i].NAKLIYECI_ID)) ?? Enumerable.Empty<SURUCULER>());
                    }

                    // ARACLAR and SURUCULER stay unset when no carrier contributed any rows.
                    if(aracListesi != null && aracListesi.Count > 0)
                        result.ARACLAR = aracListesi.ToArray();

                    if(suruculerListesi != null && suruculerListesi.Count > 0)
                        result.SURUCULER = suruculerListesi.ToArray();

                }

                // Called with no filter and no parameters, unlike the other lookups.
                result.ACIKLAMALAR = GetEntities<TABLO_ACIKLAMA>(null, null);
                result.OPTIMIZASYON_BASLANGIC_BITIS = GetCustomEntities<CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                result.OPERASYONLAR = GetCustomEntities<CUSTOM_OPERASYONLAR>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new MirolorFramework.CommonClasses.CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));
                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetSeferYonetimiYeniSeferSabitler", true);
            }
        }

        public COMPLEX_SEFER_YONETIMI_YENI_SEFER_SECIM GetSeferYonetimiYeniSeferSabitlerSecim(int operatorFirma)
        {
            try
            {
                // Narrower variant used once a carrier is chosen: vehicles and drivers are
                // filtered to that one operator firm, not to the user's carriers.
                COMPLEX_SEFER_YONETIMI_YENI_SEFER_SECIM result = new COMPLEX_SEFER_YONETIMI_YENI_SEFER_SECIM();
                result.ARACLAR = GetEntities<ARACLAR>("OPERATOR_FIRMA = @OPERATOR_FIRMA", new MirolorFramework.CommonClasses.CreaParameter("OPERATOR_FIRMA", operatorFirma));
                result.SURUCULER = GetEntities<SURUCULER>("OPERATOR_FIRMA = @OPERATOR_FIRMA", new MirolorFramework.CommonClasses.CreaParameter("OPERATOR_FIRMA", operatorFirma));
                var aciklamalar = GetEntities<TABLO_ACIKLAMA>(null, null);
                result.ACIKLAMALAR = aciklamalar;
                result.OPTIMIZASYON_BASLANGIC_BITIS = GetCustomEntities<CUSTOM_OPTIMIZASYON_BASLANGIC_BITIS_BOLGE>(new MirolorFramework.CommonClasses.CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
               

                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "GetSeferYonetimiYeniSeferSabitlerSecim", true);
            }
        }

        public SEFER SaveSefer(SEFER sefer)
        {
            try
            {
                // A fresh GID is assigned on every call, updates included, so an existing trip's
                // GID changes each time it is saved.
                sefer.GID = Guid.NewGuid().ToString();
                // The firm always comes from the session, whatever the caller set.
                sefer.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                // ID 0 marks a new trip, which starts with HAKEDIS_ID 0.
                if (sefer.ID == 0)
                {
                    sefer.HAKEDIS_ID = 0;
                }

                // The trailer's tare wins over the tractor's: with both IDs set, only the
                // trailer's DARA is used.
                if (sefer.ROMORK_ID != null)
                {
                    ARACLAR[] romork = GetEntities<ARACLAR>("ID = @ID", new MirolorFramework.CommonClasses.CreaParameter("ID", sefer.ROMORK_ID));
                    sefer.ARAC_DARA = romork[0].DARA;
                }
                else if (sefer.KAMYON_CEKICI_ID != null)
                {
                    ARACLAR[] cekici = GetEntities<ARACLAR>("ID = @ID", new MirolorFramework.CommonClasses.CreaParameter("ID", sefer.KAMYON_CEKICI_ID));
                    sefer.ARAC_DARA = cekici[0].DARA;
                }

                // Both scale readings are needed: for example 40000 full and 14000 empty give a
                // total load of 26000, and with a tare of 15000 the waybill quantity is 40000
                // minus 15000, that is 25000.
                if (sefer.KANTAR_DOLU_KG != null && sefer.KANTAR_BOS_KG != null)
                {
                    ARACLAR[] cekici = GetEntities<ARACLAR>("ID = @ID", new MirolorFramework.CommonClasses.CreaParameter("ID", sefer.KAMYON_CEKICI_ID));
                    sefer.TOPLAM_YUKLEME_MIKTARI = sefer.KANTAR_DOLU_KG - sefer.KANTAR_BOS_KG;

                    sefer.IRSALIYE_MIKTAR = sefer.KANTAR_DOLU_KG - sefer.ARAC_DARA;
                }

                // A cancellation date unlinks this trip's orders from their planned orders by
                // setting SEFER_SIPARIS_ID to 0, one UPDATE per order, before the trip itself is
                // saved.
                if (sefer.IPTAL_TARIHI != null)
                {
                    SEFER_SIPARISLER[] seferSiparisler = GetEntities<SEFER_SIPARISLER>
                        ("SEFER_ID=@SEFER_ID",
                        new MirolorFramework.CommonClasses.CreaParameter("SEFER_ID", sefer.ID));
                    
                    if (seferSiparisler != null)
                    {
                        for (int i = 0; i < seferSiparisler.Length; i++)
                        {
                            Db.ExecuteNonQuery(@"UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = 0 WHERE SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID", 
                                new MirolorFramework.CommonClasses.CreaParameter("SEFER_SIPARIS_ID", seferSiparisler[i].ID));
                        }
                    }
                }

                // Returns the saved entity, so callers should use it rather than their argument to
                // read database-assigned values.
                return SaveEntity<SEFER>(sefer);
            }
            catch (Exception ex)
            {
                throw CreateException(ex, (MirolorFramework.CommonClasses.EHataTipi.Hata), "SaveSefer", true);
            }
        }


    }
}

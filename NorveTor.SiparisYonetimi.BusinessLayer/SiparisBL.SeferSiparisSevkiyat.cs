/*
 * Saves trips, the orders attached to trips and their shipments, and loads the lookup bundles that
 * the trip, order and payment screens need. Each save method opens a Db transaction, commits at
 * the end, and on any exception rolls back and rethrows through CreateException. The batch savers
 * call the single-item savers inside their own open transaction. Planned orders are tied to trip
 * orders through SEFER_PLANLANAN_SIPARISLER.SEFER_SIPARIS_ID, where 0 means unassigned. Saving a
 * trip order sets that link, and cancelling a trip or trip order resets it to 0, so the order
 * shows up again in the unassigned lists that the Sabitler getters return.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        #region Sefer

        /// <summary>
        /// Prepares and saves every trip in one transaction, so one failing trip rolls back the
        /// whole batch. For each trip it stamps identity and firm fields, takes the tare from the
        /// chosen vehicle, derives the loaded and waybill quantities, and releases planned orders
        /// when the trip is cancelled.
        /// </summary>
        public Boolean SaveSeferler(SEFER[] sefer)
        {
            try
            {
                this.Db.BeginTransaction();

                for (int i = 0; i < sefer.Length; i++)
                {
                    // A fresh GID is written on every call, including for trips that already have
                    // an ID, and HAKEDIS_ID and KILITLE are reset to 0 each time.
                    sefer[i].GID = Guid.NewGuid().ToString();
                    sefer[i].LS_FIRMA_ID = this.LsSession.LS_FIRMA_ID;
                    sefer[i].HAKEDIS_ID = 0;
                    sefer[i].KILITLE = 0;

                    // ekleme sirasinda araclama dara mik dustuk
                    if ((sefer[i].ROMORK_ID == null || sefer[i].ROMORK_ID == 0) && (sefer[i].KAMYON_CEKICI_ID == null || sefer[i].KAMYON_CEKICI_ID == 0))
                    {
                        // With neither a trailer nor a tractor, no tare is known, and the quantity
                        // step below then clears both quantities.
                        sefer[i].ARAC_DARA = null;
                    }
                    else if (sefer[i].ROMORK_ID != null && sefer[i].ROMORK_ID != 0)
                    {
                        // The trailer's tare takes priority: with ROMORK_ID 5 and KAMYON_CEKICI_ID
                        // 7, the tare comes from vehicle 5. If no vehicle row matches, entity[0]
                        // throws and the whole batch rolls back.
                        ARACLAR[] entity = this.GetEntities<ARACLAR>("ID = @ID", new CreaParameter("ID", sefer[i].ROMORK_ID));
                        sefer[i].ARAC_DARA = entity[0].DARA;
                    }
                    else if (sefer[i].KAMYON_CEKICI_ID != null && sefer[i].KAMYON_CEKICI_ID != 0)
                    {
                        ARACLAR[] entity = this.GetEntities<ARACLAR>("ID = @ID", new CreaParameter("ID", sefer[i].KAMYON_CEKICI_ID));
                        sefer[i].ARAC_DARA = entity[0].DARA;
                    }

                    // toplam yukleme miktari ve irsaliye miktari degerlerini girilen degerlere gore doldur //
                    if (sefer[i].KANTAR_DOLU_KG != null && sefer[i].KANTAR_BOS_KG != null && sefer[i].ARAC_DARA != null && sefer[i].ARAC_DARA != 0)
                    {
                        ARACLAR[] entity = this.GetEntities<ARACLAR>("ID = @ID", new CreaParameter("ID", sefer[i].KAMYON_CEKICI_ID));

                        // Only runs when full weight, empty weight and a nonzero tare are all
                        // present. For example, full 40000, empty 15000 and tare 14000 give a
                        // loaded quantity of 25000 and a waybill quantity of 26000.
                        sefer[i].TOPLAM_YUKLEME_MIKTARI = sefer[i].KANTAR_DOLU_KG - sefer[i].KANTAR_BOS_KG;
                        sefer[i].IRSALIYE_MIKTAR = sefer[i].KANTAR_DOLU_KG - sefer[i].ARAC_DARA;
                    }
                    else
                    {
                        // A missing weight or a zero tare clears both quantities instead of
                        // leaving stale values.
                        sefer[i].TOPLAM_YUKLEME_MIKTARI = null;
                        sefer[i].IRSALIYE_MIKTAR = null;
                    }
                    // toplam yukleme miktari ve irsaliye miktari degerlerini girilen degerlere gore doldur //

                    if (sefer[i].IPTAL_TARIHI.HasValue)
                    {
                        // A cancelled trip frees the planned orders of each of its trip orders by
                        // setting their link back to 0. These updates run before the trip row is
                        // saved, inside the same transaction.
                        SEFER_SIPARISLER[] seferSiparis = this.GetEntities<SEFER_SIPARISLER>("SEFER_ID=@SEFER_ID",
                           new CreaParameter("SEFER_ID", sefer[i].ID));
                        if (seferSiparis != null)
                        {
                            for (int j = 0; j < seferSiparis.Length; j++)
                            {
                                this.Db.ExecuteNonQuery("UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = 0 WHERE SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID",
                                    new CreaParameter("SEFER_SIPARIS_ID", seferSiparis[j].ID));
                            }
                        }
                    }

                    this.SaveEntity(sefer[i]);
                }

                this.Db.CommitTransaction();

                return true;
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferler", true);
            }
        }

        #endregion

        #region Sefer Siparis

        /// <summary>
        /// Builds the order screen bundle for one region. It holds all customers sorted by UNVAN,
        /// the region's unassigned planned orders split into active and cancelled lists, and the
        /// cancellation descriptions. It runs without a transaction, and a null result from
        /// GetEntities stays null.
        /// </summary>
        public COMPLEX_SEFER_SIPARIS_SABITLER GetSeferSiparisSabitler(int bolgeID)
        {
            try
            {
                COMPLEX_SEFER_SIPARIS_SABITLER sSabitler = new COMPLEX_SEFER_SIPARIS_SABITLER();

                MUSTERILER[] musteriler = this.GetEntities<MUSTERILER>(null);
                sSabitler.MUSTERILER = musteriler == null ? null :musteriler.OrderBy(x => x.UNVAN).ToArray();
                // Keeps planned orders that have no trip order yet (SEFER_SIPARIS_ID 0) and whose
                // parent plan has no cancel date and belongs to the requested region. The next
                // query differs only in IPTAL = 1.
                SEFER_PLANLANAN_SIPARISLER[] seferPlanlanan = this.GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_SIPARIS_ID = 0 AND IPTAL = 0 AND EXISTS(SELECT 1 FROM SEFER_PLANLANAN AS P WHERE P.ID = SEFER_PLANLANAN_ID AND P.IPTAL_TARIHI IS NULL AND P.BOLGE_ID = @BOLGE_ID)",
                    new CreaParameter("BOLGE_ID", bolgeID));
                sSabitler.PLANLANAN_SIPARISLER = seferPlanlanan;
                SEFER_PLANLANAN_SIPARISLER[] seferPlanlananIptal = this.GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_SIPARIS_ID = 0 AND IPTAL = 1 AND EXISTS(SELECT 1 FROM SEFER_PLANLANAN AS P WHERE P.ID = SEFER_PLANLANAN_ID AND P.IPTAL_TARIHI IS NULL AND P.BOLGE_ID = @BOLGE_ID)",
                   new CreaParameter("BOLGE_ID", bolgeID));
                sSabitler.PLANLANAN_SIPARISLER_IPTAL = seferPlanlananIptal;


                TABLO_ACIKLAMA[] Aciklamalar = this.GetEntities<TABLO_ACIKLAMA>(null);
                // Loads every description row and keeps only those whose TABLO is SIPARIS_IPTAL,
                // filtering in memory.
                sSabitler.ACIKLAMALAR = Aciklamalar == null ? null : Aciklamalar.Where(x => x.TABLO == "SIPARIS_IPTAL").ToArray();

                return sSabitler;
            }
            catch (Exception e)
            {
                throw this.CreateException(e, EHataTipi.Error, "GetSeferSiparisSabitler", true);
            }
        }

        /// <summary>
        /// Returns only the two planned-order lists from GetSeferSiparisSabitler. The customer and
        /// description members of the bundle are left unset.
        /// </summary>
        public COMPLEX_SEFER_SIPARIS_SABITLER GetSeferSiparisSabitlerPlanlananlar(int bolgeID)
        {
            try
            {
                COMPLEX_SEFER_SIPARIS_SABITLER sSabitler = new COMPLEX_SEFER_SIPARIS_SABITLER();
                SEFER_PLANLANAN_SIPARISLER[] seferPlanlanan = this.GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_SIPARIS_ID = 0 AND IPTAL = 0 AND EXISTS(SELECT 1 FROM SEFER_PLANLANAN AS P WHERE P.ID = SEFER_PLANLANAN_ID AND P.IPTAL_TARIHI IS NULL AND P.BOLGE_ID = @BOLGE_ID)",
                    new CreaParameter("BOLGE_ID", bolgeID));
                sSabitler.PLANLANAN_SIPARISLER = seferPlanlanan;
                SEFER_PLANLANAN_SIPARISLER[] seferPlanlananIptal = this.GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_SIPARIS_ID = 0 AND IPTAL = 1 AND EXISTS(SELECT 1 FROM SEFER_PLANLANAN AS P WHERE P.ID = SEFER_PLANLANAN_ID AND P.IPTAL_TARIHI IS NULL AND P.BOLGE_ID = @BOLGE_ID)",
                   new CreaParameter("BOLGE_ID",bolgeID));
                sSabitler.PLANLANAN_SIPARISLER_IPTAL = seferPlanlananIptal;

                return sSabitler;
            }
            catch (Exception e)
            {
                throw this.CreateException(e, EHataTipi.Error, "GetSeferSiparisSabitler", true);
            }
        }


        /// <summary>
        /// Passes the facility code and the session's firm id as parameters to GetCustomEntities
        /// and returns its rows unchanged.
        /// </summary>
        public CUSTOM_MAP_BOLGE[] GetSeferSiparisSevkYerleri(int tesisKodu)
        {
            try
            {
                CreaParameter[] parameters = new CreaParameter[] 
                {
                    new CreaParameter("TESIS_KODU", tesisKodu),
                    new CreaParameter("LS_FIRMA_ID", this.LsSession.LS_FIRMA_ID),
                };

                return this.GetCustomEntities<CUSTOM_MAP_BOLGE>(parameters);
            }
            catch (Exception e)
            {
                throw this.CreateException(e, EHataTipi.Error, "GetSeferSiparisSevkYerleri", true);
            }
        }

        /// <summary>
        /// Saves one trip order and then adjusts the planned-order link. SaverGid is called with
        /// the trip id before the save, all within one transaction.
        /// </summary>
        public SEFER_SIPARISLER SaveSeferSiparis(SEFER_SIPARISLER seferSiparis)
        {
            try
            {
                this.Db.BeginTransaction();

                SaverGid(seferSiparis.SEFER_ID);

                SEFER_SIPARISLER item = this.SaveEntity<SEFER_SIPARISLER>(seferSiparis);

                // arac seferlerindeki verilerin sadece gercekten iptal edilenlere dokunuyorum //
                // yeni ekleme durumunda   
                if (seferSiparis.PLANLANAN_SIPARIS_ID != 0 && seferSiparis.ID == 0 && !seferSiparis.IPTAL_TARIHI.HasValue)
                {
                    // This branch applies when the caller sent a new (ID 0), uncancelled trip
                    // order that names a planned order. That planned order is pointed at item.ID,
                    // the id returned by the save. The condition reads the object that was passed
                    // in, not item.
                    this.Db.ExecuteNonQuery("UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID WHERE ID = @ID",
                        new CreaParameter("ID", seferSiparis.PLANLANAN_SIPARIS_ID),
                        new CreaParameter("SEFER_SIPARIS_ID", item.ID));
                }
                else if (seferSiparis.ID != 0 && seferSiparis.IPTAL_TARIHI.HasValue)
                {
                    // This branch applies when an existing trip order is being cancelled. Every
                    // planned order linked to it is reset to 0. Any other combination leaves the
                    // links untouched.
                    this.Db.ExecuteNonQuery("UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = 0 WHERE SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID",
                        new CreaParameter("SEFER_SIPARIS_ID", seferSiparis.ID));
                }

                this.Db.CommitTransaction();

                return item;
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferSiparis", true);
            }
        }

        /// <summary>
        /// Converts the boolean TAHLIYE_IPTAL_ and ILAVE_FATURA_ flags to 1/0 and stamps the firm
        /// id, then saves each item through SaveSeferSiparis. Because PLANLANAN_SIPARIS_ID is
        /// forced to 0 here, only the cancellation branch of SaveSeferSiparis can fire from this
        /// path. SaverGid runs once here and again inside SaveSeferSiparis for each item.
        /// </summary>
        public Boolean SaveSeferSiparisler(SEFER_SIPARISLER[] seferSiparisler)
        {
            try
            {
                this.Db.BeginTransaction();

                for (int i = 0; i < seferSiparisler.Length; i++)
                {

                    SaverGid(seferSiparisler[i].SEFER_ID);

                    seferSiparisler[i].TAHLIYE_IPTAL = seferSiparisler[i].TAHLIYE_IPTAL_ ? 1 : 0;
                    seferSiparisler[i].ILAVE_FATURA = seferSiparisler[i].ILAVE_FATURA_ ? 1 : 0;
                    seferSiparisler[i].PLANLANAN_SIPARIS_ID = 0;
                    seferSiparisler[i].LS_FIRMA_ID = this.LsSession.LS_FIRMA_ID;

                    this.SaveSeferSiparis(seferSiparisler[i]);
                }

                this.Db.CommitTransaction();

                return true;
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferSiparisler", true);
            }
        }

        #endregion


        #region Sefer Sevkiyat

        /// <summary>
        /// Loads all vehicles, drivers and descriptions without filtering, plus the map regions for
        /// the session's firm and the given trip. These reads are wrapped in a transaction that is
        /// committed before returning.
        /// </summary>
        public COMPLEX_SEFER_SEVKIYAT_SABITLER GetSeferSevkiyatSabitler(int seferId)
        {
            try
            {

                this.Db.BeginTransaction();

                
                COMPLEX_SEFER_SEVKIYAT_SABITLER sb = new COMPLEX_SEFER_SEVKIYAT_SABITLER();
                sb.ARACLAR = this.GetEntities<ARACLAR>(null);
                sb.SURUCULER = this.GetEntities<SURUCULER>(null);
                sb.MAP_BOLGELER = this.GetCustomEntities<CUSTOM_MAP_BOLGE_SEVKIYAT>(new CreaParameter("LS_FIRMA_ID", this.LsSession.LS_FIRMA_ID), new CreaParameter("SEFER_ID", seferId));
                sb.ACIKLAMALAR = this.GetEntities<TABLO_ACIKLAMA>(null);
                this.Db.CommitTransaction();

                return sb;

            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "GetSeferSevkiyatSabitler", true);
            }
        }

        public SEFER_SEVKIYATLAR SaveSeferSevkiyat(SEFER_SEVKIYATLAR seferSevkiyat)
        {
            try
            {
                this.Db.BeginTransaction();

                this.SaverGid(seferSevkiyat.SEFER_ID);

                IOptimizasyonBL optimizasyonBL = new OptimizasyonBL(this.LsSession);

                // Fills IXDETEC_KM with the distance between the exit and arrival facilities,
                // using an OptimizasyonBL built on the same session and a third argument of 0. If
                // either facility id is null, .Value throws and the save is rolled back.
                seferSevkiyat.IXDETEC_KM = optimizasyonBL.GetBolgelerArasiKmBul(seferSevkiyat.CIKIS_TESIS_ID.Value, seferSevkiyat.VARIS_TESIS_ID.Value, 0);

                SEFER_SEVKIYATLAR item = this.SaveEntity<SEFER_SEVKIYATLAR>(seferSevkiyat);
                this.Db.CommitTransaction();

                return item;
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferSevkiyat", true);
            }
        }

        /// <summary>
        /// Saves each shipment through SaveSeferSevkiyat, so every item gets its distance
        /// recalculated. SaverGid is called both here and inside SaveSeferSevkiyat.
        /// </summary>
        public Boolean SaveSeferSevkiyatlar(SEFER_SEVKIYATLAR[] seferSevkiyatlar)
        {
            try
            {
                this.Db.BeginTransaction();

                for (int i = 0; i < seferSevkiyatlar.Length; i++)
                {

                    SaverGid(seferSevkiyatlar[i].SEFER_ID);

                    this.SaveSeferSevkiyat(seferSevkiyatlar[i]);
                }

                this.Db.CommitTransaction();

                return true;
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferSevkiyatlar", true);
            }
        }

        /// <summary>
        /// Replaces all shipments of one trip. The trip id comes from the first element, so every
        /// element is expected to belong to that trip. An empty array fails at [0] and rolls back.
        /// </summary>
        public SEFER_SEVKIYATLAR[] SaveSeferSevkiyatToplu(SEFER_SEVKIYATLAR[] seferSevkiyat)
        {
            try
            {
                this.Db.BeginTransaction();

                // Before inserting, the trip's existing shipments and its TAKIP_VERI rows are
                // deleted, and ATS_KM and ATS_DENEME on SEFER are reset to 0. All of this happens
                // in the same transaction as the inserts.
                this.Db.ExecuteNonQuery("DELETE SEFER_SEVKIYATLAR WHERE SEFER_ID = @SEFER_ID", new CreaParameter("SEFER_ID", seferSevkiyat[0].SEFER_ID));
                this.Db.ExecuteNonQuery("UPDATE SEFER SET ATS_KM = 0, ATS_DENEME = 0 WHERE ID = @ID", new CreaParameter("ID", seferSevkiyat[0].SEFER_ID));
                this.Db.ExecuteNonQuery("DELETE TAKIP_VERI WHERE SEFER_ID = @SEFER_ID", new CreaParameter("SEFER_ID",  seferSevkiyat[0].SEFER_ID));

                List<SEFER_SEVKIYATLAR> liste = new List<SEFER_SEVKIYATLAR>();

                for (int i = 0; i < seferSevkiyat.Length; i++)
                {
                    seferSevkiyat[i].LS_FIRMA_ID = this.LsSession.LS_FIRMA_ID;
                    // Unlike SaveSeferSevkiyat, this path computes no distance and does not call
                    // SaverGid. It only stamps the firm id before saving, and results are returned
                    // in input order.
                    SEFER_SEVKIYATLAR item = this.SaveEntity<SEFER_SEVKIYATLAR>(seferSevkiyat[i]);
                    liste.Add(item);
                }

                this.Db.CommitTransaction();

                return liste.ToArray();
            }
            catch (Exception e)
            {
                this.Db.RollbackTransaction();
                throw this.CreateException(e, EHataTipi.Error, "SaveSeferSevkiyat", true);
            }
        }
        #endregion

        #region optimizasyonda bolge bilgilerini GetSeferSiparisSabitlerOptimizasyon icin arac json da gondeririyiorum 
        /// <summary>
        /// Runs one custom query per region id, scoped to the session's firm, and keeps its first
        /// row. The output follows the order of the input ids, and an id with no row makes the
        /// whole call throw.
        /// </summary>
        public CUSTOM_OPTIMIZASYON_BOLGE[] GetBolgeler(int[] bolgeIdler)
        {
            try
            {
                List<CUSTOM_OPTIMIZASYON_BOLGE> liste = new List<CUSTOM_OPTIMIZASYON_BOLGE>();
                for (int i = 0; i < bolgeIdler.Length; i++)
                {
                    CUSTOM_OPTIMIZASYON_BOLGE bolge = this.GetCustomEntities<CUSTOM_OPTIMIZASYON_BOLGE>(
                        new CreaParameter("LS_FIRMA_ID", this.LsSession.LS_FIRMA_ID),
                        new CreaParameter("ID", bolgeIdler[i]))[0];

                    liste.Add(bolge);
                }

                return liste.ToArray();
            }
            catch (Exception e)
            {
                throw this.CreateException(e, EHataTipi.Error, "GetBolgeler", true);
            }
        }
        #endregion

        #region Hakedis Sabitler
        /// <summary>
        /// Collects regions and operator firms filtered by the session user, and operations
        /// filtered by both the firm and the user. No transaction is opened.
        /// </summary>
        public COMPLEX_HAKEDIS_SABITLER GetHakedisSabitler()
        {
            try
            {
                COMPLEX_HAKEDIS_SABITLER hakedisSabit = new COMPLEX_HAKEDIS_SABITLER();
                hakedisSabit.BOLGELER = this.GetCustomEntities<COSTUM_BOLGELER>(
                    new CreaParameter("KULLANICI_ID", this.LsSession.KULLANICI_ID));

                hakedisSabit.OPERATOR_FIRMALAR = this.GetCustomEntities<COSTUM_NAKLIYECILER_TUMU>(
                    new CreaParameter("KULLANICI_ID", this.LsSession.KULLANICI_ID));

                hakedisSabit.OPERASYONLAR = this.GetCustomEntities<CUSTOM_OPERASYONLAR>(
                    new CreaParameter("LS_FIRMA_ID", this.LsSession.LS_FIRMA_ID),
                    new CreaParameter("KULLANICI_ID", this.LsSession.KULLANICI_ID));
                                             
                return hakedisSabit;
            }
            catch (Exception e)
            {
                throw this.CreateException(e, EHataTipi.Error, "GetHakedisSabitler", true);
            }
        }
        #endregion
    }
}

/*
 * Serves order management for the firm in LsSession.LS_FIRMA_ID. It loads the lookup lists an
 * order form needs, saves orders and their action rows, reorders those actions, and reads one
 * order or a date-ranged pool of orders with their actions sorted by SIRA. Each data-reader query
 * is read to the end, then its reader is closed, then the connection is closed, before the next
 * query starts. GetSiparisDataset rethrows errors through CreateException. The other public
 * methods report errors as a result: an object carrying VALIDATION_MESSAGE, or false.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public class LysBL : BusinessLayerBase, ILysBL
    {
        #region Constructors
        /// <summary>
        /// Both constructors only forward their arguments to BusinessLayerBase; the second also
        /// passes an explicit IMirolorDatabase.
        /// </summary>
        public LysBL(LsSession session) : base(session) { }
        public LysBL(LsSession session, IMirolorDatabase db) : base(session, db) { }
        #endregion

        #region SİPARİŞ TABLOLARI
        /// <summary>
        /// Runs seven lookup queries one after another, all scoped to the session's firm, and maps
        /// every row to an ID/TANIM pair. The four CARI_HESAPLAR queries differ only in which
        /// OPERASYON_* flag column must equal 1, so one account can appear in several lists.
        /// </summary>
        public CUSTOM_SIPARIS_DATASET GetSiparisDataset()
        {
            try
            {
                var output = new CUSTOM_SIPARIS_DATASET();

                var operatorler = new List<CUSTOM_SELECT_BOX_DATA>();
                // Operators are the firm's accounts whose OPERASYON_OPERATOR flag is 1.
                var rdrOperatorler = this.Db.GetDataReader(@"SELECT 
                        CAR.KISA_TANIM,
                        CAR.ID
                        FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR
                        WHERE CAR.OPERASYON_OPERATOR = 1 and CAR.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrOperatorler.Read())
                {
                    // A NULL ID becomes 0 and a NULL name becomes "". The direct (int) and
                    // (string) casts throw InvalidCastException if the columns hold other types;
                    // the catch below wraps and rethrows that.
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrOperatorler["ID"] == DBNull.Value ? 0 : (int)rdrOperatorler["ID"],
                        TANIM = rdrOperatorler["KISA_TANIM"] == DBNull.Value ? "" : (string)rdrOperatorler["KISA_TANIM"],
                    };
                    operatorler.Add(temp);
                }
                // The reader is closed before the connection, and both happen before the next
                // GetDataReader call, which opens a fresh reader.
                rdrOperatorler.Close();
                this.Db.CloseConnection();
                output.OPERATORLER = operatorler.ToArray();

                var musteriler = new List<CUSTOM_SELECT_BOX_DATA>();
                // Customers are accounts with OPERASYON_MUSTERI = 1.
                var rdrMusteriler = this.Db.GetDataReader(@"SELECT 
                        CAR.KISA_TANIM, 
                        CAR.ID 
                        FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR 
                        WHERE CAR.OPERASYON_MUSTERI = 1 and CAR.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrMusteriler.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrMusteriler["ID"] == DBNull.Value ? 0 : (int)rdrMusteriler["ID"],
                        TANIM = rdrMusteriler["KISA_TANIM"] == DBNull.Value ? "" : (string)rdrMusteriler["KISA_TANIM"],
                    };
                    musteriler.Add(temp);
                }
                rdrMusteriler.Close();
                this.Db.CloseConnection();
                output.MUSTERILER = musteriler.ToArray();

                var gonderiler = new List<CUSTOM_SELECT_BOX_DATA>();
                // Senders are accounts with OPERASYON_GONDERICI = 1; they fill GONDERICILER.
                var rdrGonderiler = this.Db.GetDataReader(@"SELECT 
                        CAR.KISA_TANIM, 
                        CAR.ID 
                        FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR 
                        WHERE CAR.OPERASYON_GONDERICI = 1 and CAR.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrGonderiler.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrGonderiler["ID"] == DBNull.Value ? 0 : (int)rdrGonderiler["ID"],
                        TANIM = rdrGonderiler["KISA_TANIM"] == DBNull.Value ? "" : (string)rdrGonderiler["KISA_TANIM"],
                    };
                    gonderiler.Add(temp);
                }
                rdrGonderiler.Close();
                this.Db.CloseConnection();
                output.GONDERICILER = gonderiler.ToArray();

                var alicilar = new List<CUSTOM_SELECT_BOX_DATA>();
                // Receivers are accounts with OPERASYON_ALICI = 1.
                var rdrAlicilar = this.Db.GetDataReader(@"SELECT 
                        CAR.KISA_TANIM, 
                        CAR.ID 
                        FROM IXDETEC_LYS.DBO.CARI_HESAPLAR AS CAR 
                        WHERE CAR.OPERASYON_ALICI = 1 and CAR.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrAlicilar.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrAlicilar["ID"] == DBNull.Value ? 0 : (int)rdrAlicilar["ID"],
                        TANIM = rdrAlicilar["KISA_TANIM"] == DBNull.Value ? "" : (string)rdrAlicilar["KISA_TANIM"],
                    };
                    alicilar.Add(temp);
                }
                rdrAlicilar.Close();
                this.Db.CloseConnection();
                output.ALICILAR = alicilar.ToArray();

                var yukCinsleri = new List<CUSTOM_SELECT_BOX_DATA>();
                // Load types come from YUK_TANIMLARI, with YUK_ADI as the label, and are stored
                // under MAL_CINSLERI rather than a load-named property.
                var rdrYukCinsleri = this.Db.GetDataReader(@"SELECT 
                        YUK.YUK_ADI, 
                        YUK.ID 
                        FROM IXDETEC_LYS.DBO.YUK_TANIMLARI AS YUK 
                        WHERE YUK.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrYukCinsleri.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrYukCinsleri["ID"] == DBNull.Value ? 0 : (int)rdrYukCinsleri["ID"],
                        TANIM = rdrYukCinsleri["YUK_ADI"] == DBNull.Value ? "" : (string)rdrYukCinsleri["YUK_ADI"],
                    };
                    yukCinsleri.Add(temp);
                }
                rdrYukCinsleri.Close();
                this.Db.CloseConnection();
                output.MAL_CINSLERI = yukCinsleri.ToArray();

                var tankOlculeri = new List<CUSTOM_SELECT_BOX_DATA>();
                // Tank sizes are the REFERANS_TABLOLAR rows whose TUR text is
                // 'SIPARISLER.KONTEYNER_OLCU_ID'; the label comes from ADI.
                var rdrTankOlculeri = this.Db.GetDataReader(@"SELECT 
                        RF.ADI, 
                        RF.ID 
                        FROM IXDETEC_LYS.DBO.REFERANS_TABLOLAR AS RF 
                        WHERE RF.TUR = 'SIPARISLER.KONTEYNER_OLCU_ID' and RF.LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrTankOlculeri.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrTankOlculeri["ID"] == DBNull.Value ? 0 : (int)rdrTankOlculeri["ID"],
                        TANIM = rdrTankOlculeri["ADI"] == DBNull.Value ? "" : (string)rdrTankOlculeri["ADI"],
                    };
                    tankOlculeri.Add(temp);
                }
                rdrTankOlculeri.Close();
                this.Db.CloseConnection();
                output.TANK_OLCULERI = tankOlculeri.ToArray();

                var eylemler = new List<CUSTOM_SELECT_BOX_DATA>();
                // Only action definitions with no IPTAL_TARIHI are listed, so cancelled
                // definitions drop out of the list.
                var rdrEylemler = this.Db.GetDataReader(@"select
                        s.ADI,
                        s.ID
                        from IXDETEC_LYS.dbo.SIPARIS_EYLEM_TANIMLAR s
                        where s.LS_FIRMA_ID = @LS_FIRMA_ID and s.IPTAL_TARIHI is null",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                while (rdrEylemler.Read())
                {
                    var temp = new CUSTOM_SELECT_BOX_DATA
                    {
                        ID = rdrEylemler["ID"] == DBNull.Value ? 0 : (int)rdrEylemler["ID"],
                        TANIM = rdrEylemler["ADI"] == DBNull.Value ? "" : (string)rdrEylemler["ADI"],
                    };
                    eylemler.Add(temp);
                }
                rdrEylemler.Close();
                this.Db.CloseConnection();
                output.EYLEMLER = eylemler.ToArray();

                return output;
            }
            catch(Exception ex)
            {
                // Unlike the other methods here, this one throws; the exception built by
                // CreateException propagates to the caller.
                throw this.CreateException(ex,EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// An id of 0 builds a new order. Any other id first confirms that the order exists for
        /// this firm, then saves a full replacement built from the arguments.
        /// </summary>
        public SIPARIS SaveSiparis(int id, int operatorId, int gondericiId, int musteriId, int aliciId, string operatorReferans, string gondericiReferans, string musteriReferans, string aliciReferans, string siparisReferans, int malCinsiId, string tankcontainerNo, int tankcontainerOlcuNoId)
        {
            try
            {
                if (id == 0)
                {
                    // In this branch the entity keeps ID 0, and SIPARIS_TARIHI is stamped with the
                    // server's local DateTime.Now.
                    SIPARIS entity = new SIPARIS();
                    entity.ID = id;
                    entity.OPERATOR_ID = operatorId;
                    entity.GONDERICI_ID = gondericiId;
                    entity.MUSTERI_ID = musteriId;
                    entity.ALICI_ID = aliciId;
                    entity.OPERATOR_REFERANS = operatorReferans;
                    entity.GONDERICI_REFERANS = gondericiReferans;
                    entity.MUSTERI_REFERANS = musteriReferans;
                    entity.ALICI_REFERANS = aliciReferans;
                    entity.SIPARIS_REFERANS = siparisReferans;
                    entity.MAL_CINSI_ID = malCinsiId;
                    entity.TANKCONTAINER_NO = tankcontainerNo;
                    entity.TANKCONTAINER_OLCU_ID = tankcontainerOlcuNoId;
                    entity.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                    entity.SIPARIS_TARIHI = DateTime.Now;

                    return this.SaveEntity(entity);
                }
                else
                {
                    // The lookup is scoped by both ID and firm, so an id that belongs to another
                    // firm ends in the not-found result.
                    var lstSiparis = this.GetEntities<SIPARIS>("ID=@ID and LS_FIRMA_ID=@LS_FIRMA_ID",
                        new CreaParameter("ID", id),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    if(lstSiparis != null && lstSiparis.Length > 0)
                    {
                        // A new entity is filled from the arguments rather than changing the
                        // loaded row. Every field is overwritten except SIPARIS_TARIHI, which is
                        // copied from the stored row so the original order date survives edits.
                        SIPARIS entity = new SIPARIS();
                        entity.ID = id;
                        entity.OPERATOR_ID = operatorId;
                        entity.GONDERICI_ID = gondericiId;
                        entity.MUSTERI_ID = musteriId;
                        entity.ALICI_ID = aliciId;
                        entity.OPERATOR_REFERANS = operatorReferans;
                        entity.GONDERICI_REFERANS = gondericiReferans;
                        entity.MUSTERI_REFERANS = musteriReferans;
                        entity.ALICI_REFERANS = aliciReferans;
                        entity.SIPARIS_REFERANS = siparisReferans;
                        entity.MAL_CINSI_ID = malCinsiId;
                        entity.TANKCONTAINER_NO = tankcontainerNo;
                        entity.TANKCONTAINER_OLCU_ID = tankcontainerOlcuNoId;
                        entity.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                        entity.SIPARIS_TARIHI = lstSiparis[0].SIPARIS_TARIHI;

                        return this.SaveEntity(entity);
                    }
                    else
                    {
                        // Not-found is returned as a SIPARIS whose only meaningful field is
                        // VALIDATION_MESSAGE; callers must check that field rather than expect an
                        // exception.
                        return new SIPARIS { VALIDATION_MESSAGE = "Sipariş Bulunamadı !" };
                    }
                }
            }
            catch (Exception ex)
            {
                // The value returned by CreateException is discarded. The failure reaches the
                // caller only as the error message on the returned SIPARIS.
                this.CreateException(ex, EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
                return new SIPARIS { VALIDATION_MESSAGE = "Hata oluştu !!!" };
            }
        }

        #endregion

        #region SIPARIS EYLEM
        /// <summary>
        /// Saves one action row of an order. It checks that the order belongs to this firm, and for
        /// a non-zero id it also checks that the action row exists for this firm. It then saves an
        /// entity built from eylemId and siparisId.
        /// </summary>
        public SIPARIS_EYLEMLER SaveSiparisEylem(int id, int siparisId, int eylemId)
        {
            try
            {
                var lstSiparis = this.GetEntities<SIPARIS>("ID=@ID and LS_FIRMA_ID=@LS_FIRMA_ID",
                    new CreaParameter("ID", siparisId),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                if (lstSiparis == null || lstSiparis.Length == 0)
                {
                    // No order matched siparisId for this firm, so nothing is saved.
                    return new SIPARIS_EYLEMLER { VALIDATION_MESSAGE = "Sipariş Bulunamadı !" };
                }
                // Stays null when id is 0, so a new row is saved without a SIRA value set here.
                SIPARIS_EYLEMLER[] lstMevcut = null;
                if (id != 0)
                {
                    lstMevcut = this.GetEntities<SIPARIS_EYLEMLER>("ID=@ID and LS_FIRMA_ID=@LS_FIRMA_ID",
                        new CreaParameter("ID", id),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    if (lstMevcut == null || lstMevcut.Length == 0)
                    {
                        // The existing action row was not found for this firm; the message text is
                        // the same one used for a missing order.
                        return new SIPARIS_EYLEMLER { VALIDATION_MESSAGE = "Sipariş Bulunamadı !" };
                    }
                }

                SIPARIS_EYLEMLER entity = new SIPARIS_EYLEMLER();
                entity.ID = id;
                entity.EYLEM_ID = eylemId;
                entity.SIPARIS_ID = siparisId;
                entity.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                if (lstMevcut != null)
                {
                    // For an existing row the stored SIRA is carried over. Changing the action
                    // type therefore does not move the row in the order's sequence.
                    entity.SIRA = lstMevcut[0].SIRA;
                }

                return this.SaveEntity(entity);
            }
            catch (Exception ex)
            {
                this.CreateException(ex, EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
                return new SIPARIS_EYLEMLER { VALIDATION_MESSAGE = "Hata oluştu !!!" };
            }
        }

        /// <summary>
        /// data lists SIPARIS_EYLEMLER IDs separated by ';' in the wanted order, and each row gets
        /// its 1-based position as SIRA. For example, "15;9;22" sets 15 to 1, 9 to 2 and 22 to 3.
        /// </summary>
        public bool SaveSiparisEylemSiralama(string data, long siparisId)
        {
            try
            {
                var arrData = data.Split(';');
                for (int i = 0; i < arrData.Length; i++)
                {
                    // Each update is also filtered by siparisId and firm, so an ID from another
                    // order or firm matches no row while its position number is still used up.
                    // Each statement runs on its own. If one throws, the earlier updates stay
                    // applied and the method returns false. A null data throws at Split and also
                    // ends in false.
                    Db.ExecuteNonQuery("update SIPARIS_EYLEMLER set SIRA = @SIRA where ID = @ID and SIPARIS_ID = @SIPARIS_ID and LS_FIRMA_ID = @LS_FIRMA_ID",
                        new CreaParameter("@SIRA", (i + 1)),
                        new CreaParameter("@ID", arrData[i]),
                        new CreaParameter("@SIPARIS_ID", siparisId),
                        new CreaParameter("@LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                }
                return true;
            }
            catch(Exception ex)
            {
                this.CreateException(ex, EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
                return false;
            }
        }

        /// <summary>
        /// Loads one order of this firm and attaches its actions sorted ascending by SIRA. When the
        /// order has no actions, EYLEMLER is left as the entity has it.
        /// </summary>
        public SIPARIS GetSiparis(long siparisId)
        {
            try
            {
                var lstSiparis = this.GetEntities<SIPARIS>("ID=@ID and LS_FIRMA_ID=@LS_FIRMA_ID",
                    new CreaParameter("@ID", siparisId),
                    new CreaParameter("@LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                if (lstSiparis != null && lstSiparis.Length > 0)
                {
                    var siparis = lstSiparis[0];
                    // The actions are fetched by SIPARIS_ID alone; the firm is checked only by the
                    // order lookup above.
                    var lstEylemler = this.GetEntities<SIPARIS_EYLEMLER>("SIPARIS_ID=@SIPARIS_ID", new CreaParameter("@SIPARIS_ID", siparisId));
                    if (lstEylemler != null && lstEylemler.Length > 0)
                    {
                        siparis.EYLEMLER = lstEylemler.OrderBy(x => x.SIRA).ToArray();
                    }
                    return siparis;
                }
                // A missing order is returned as a placeholder SIPARIS carrying
                // VALIDATION_MESSAGE, not as null.
                return new SIPARIS { VALIDATION_MESSAGE = "Sipariş Bulunamadı !" };
            }
            catch (Exception ex)
            {
                this.CreateException(ex, EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
                return new SIPARIS { VALIDATION_MESSAGE = "Hata Oluştu !!!" };
            }
        }

        /// <summary>
        /// Returns the firm's orders whose SIPARIS_TARIHI lies between ilkTarih and sonTarih, with
        /// both ends included. Each returned order gets its actions sorted by SIRA. eylemler is
        /// either the literal text "null", meaning no action filter, or a comma-separated list of
        /// action definition IDs.
        /// </summary>
        public SIPARIS[] GetSiparisHavuzu(DateTime ilkTarih, DateTime sonTarih, string eylemler)
        {
            try
            {
                // This compares against the four-letter text "null", not a null reference. A real
                // null goes to the else branch, where Split throws, and the caller gets the error
                // array.
                if (eylemler == "null")
                {
                    var lstSiparis = this.GetEntities<SIPARIS>("SIPARIS_TARIHI>=@ILK_TARIH and SIPARIS_TARIHI<=@SON_TARIH and LS_FIRMA_ID=@LS_FIRMA_ID",
                        new CreaParameter("ILK_TARIH", ilkTarih),
                        new CreaParameter("SON_TARIH", sonTarih),
                        new CreaParameter("EYLEMLER", eylemler),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );
                    if (lstSiparis != null && lstSiparis.Length > 0)
                    {
                        // Loading the actions costs one query per returned order, on top of the
                        // order query.
                        for (int i = 0; i < lstSiparis.Length; i++)
                        {
                            var lstEylemler = this.GetEntities<SIPARIS_EYLEMLER>("SIPARIS_ID=@SIPARIS_ID", new CreaParameter("@SIPARIS_ID", lstSiparis[i].ID));
                            if (lstEylemler != null && lstEylemler.Length > 0)
                            {
                                lstSiparis[i].EYLEMLER = lstEylemler.OrderBy(x => x.SIRA).ToArray();
                            }
                        }
                        return lstSiparis;
                    }
                }
                else
                {
                    // Each ID gets its own named parameter. For example, "3, 7" gives @EYLEM0=3
                    // and @EYLEM1=7, and the filter becomes IN (@EYLEM0,@EYLEM1). Only parameter
                    // names enter the SQL text. int.Parse throws on empty or non-numeric items,
                    // such as a trailing comma, and that ends in the error array.
                    var arrEylemler = eylemler.Split(',');
                    var parametreler = new List<CreaParameter>
                    {
                        new CreaParameter("ILK_TARIH", ilkTarih),
                        new CreaParameter("SON_TARIH", sonTarih),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    };
                    var eylemParametreleri = new List<string>();
                    for (int j = 0; j < arrEylemler.Length; j++)
                    {
                        eylemParametreleri.Add("@EYLEM" + j);
                        parametreler.Add(new CreaParameter("EYLEM" + j, int.Parse(arrEylemler[j].Trim())));
                    }
                    // EXISTS keeps an order once if any of its action rows has one of the listed
                    // EYLEM_ID values. An order matching several listed actions is therefore not
                    // duplicated.
                    var lstSiparis = this.GetEntities<SIPARIS>(@"SIPARIS_TARIHI>=@ILK_TARIH and SIPARIS_TARIHI<=@SON_TARIH and LS_FIRMA_ID=@LS_FIRMA_ID and
                    exists(select 1 from SIPARIS_EYLEMLER se where se.EYLEM_ID in (" + string.Join(",", eylemParametreleri) + @") and se.SIPARIS_ID = SIPARIS.ID)",
                        parametreler.ToArray()
                        );
                    if (lstSiparis != null && lstSiparis.Length > 0)
                    {
                        for (int i = 0; i < lstSiparis.Length; i++)
                        {
                            var lstEylemler = this.GetEntities<SIPARIS_EYLEMLER>("SIPARIS_ID=@SIPARIS_ID", new CreaParameter("@SIPARIS_ID", lstSiparis[i].ID));
                            if (lstEylemler != null && lstEylemler.Length > 0)
                            {
                                lstSiparis[i].EYLEMLER = lstEylemler.OrderBy(x => x.SIRA).ToArray();
                            }
                        }
                        return lstSiparis;
                    }
                }
                // No match in either branch returns a one-element array holding a placeholder with
                // VALIDATION_MESSAGE, not an empty array. Callers must tell it apart from a real
                // single result.
                return new SIPARIS[] { new SIPARIS { VALIDATION_MESSAGE = "Sipariş Bulunamadı !" } };
            }
            catch (Exception ex)
            {
                this.CreateException(ex, EHataTipi.WCFUygulamasi, MethodBase.GetCurrentMethod().Name, true);
                // Errors come back in the same one-element array shape, differing only in the
                // message text.
                return new SIPARIS[] { new SIPARIS { VALIDATION_MESSAGE = "Hata Oluştu !!!" } };
            }
        }
        #endregion
    }
}

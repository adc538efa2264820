/*
 * Business-layer operations for route planning and planned orders, all working directly against
 * the database through Db and the base-class entity loaders. Routing rows can be deleted, routing
 * results read vehicle by vehicle, and a vehicle's routed orders turned into a trip (SEFER) with
 * its trip orders inside one transaction. A distance string is built between dealer codes for a
 * route solver. Planned orders can be created, have their quantity changed or be cancelled, and
 * new and cancelled orders each also write a row to SOLDALOR_ENTEGRASYON_SIPARIS. Queries are
 * scoped by LsSession.LS_FIRMA_ID, and errors are passed through CreateException and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.BLBase;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.CommonClasses;
using System.Data.Common;
using System.Data;
using MirolorFramework.IDatabase;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {

        /// <summary>
        /// Removes one order from a routing vehicle and returns that vehicle's refreshed data. The
        /// routing row is loaded first because its PSIP_ID is needed to reset the planned order's
        /// ROTALAMA flag to 0, and that value is gone once the row is deleted. After the delete,
        /// the solution is recalculated through GetUserCozumGuncelle and the vehicle is read back
        /// through GetRotalamaAraclarData.
        /// </summary>
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR SaveRotaSiparisSil(int cozumId, int aracId, int id)
        {

            try
            {
                // Indexing [0] throws when no row has this ID; the error is wrapped by the catch
                // below.
                var rotaSiparis = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ID=@ID", new CreaParameter("ID", id))[0];
                Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set ROTALAMA = 0
                        where ID=@ID", new CreaParameter("ID", rotaSiparis.PSIP_ID));



                Db.ExecuteNonQuery("delete ROTALAMA_ARACLAR_SIPARISLER where ID=@ID", new CreaParameter("ID", id));
                var rotalama = GetEntities<ROTALAMA>("ID=@ID", new CreaParameter("ID", cozumId));
                // BOLGE_ID and YUKLEME_TARIHI are nullable, so .Value throws if the solution row
                // lacks either of them.
                GetUserCozumGuncelle(rotalama[0].ID, rotalama[0].BOLGE_ID.Value, rotalama[0].YUKLEME_TARIHI.Value);
                return GetRotalamaAraclarData(cozumId, 0, aracId).ToList()[0];
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveRotaSiparisGuncelle", true);
            }
        }

        /// <summary>
        /// Builds a square matrix from a comma-separated list of dealer codes. Cells are separated
        /// by ',' and rows by ';', and each cell is the rounded-up value derived from the stored
        /// MESAFE of the ordered pair. If any pair is missing, the method returns "Matrix Hata: "
        /// followed by dealer codes instead of the matrix. On an exception it returns the same
        /// prefix with the message rather than throwing, so the caller gets a string either way.
        /// </summary>
        private string GetRotalamaMatrix(string data, List<CUSTOM_BAYILER_ARASI> listBayilerArasi)
        {
            try
            {
                List<int> p_list = new List<int>();
                string[] dataSplit = data.Split(',');
                List<int> dlist = new List<int>();
                for (int i = 0; i < dataSplit.Length; i++)
                {
                    // Convert.ToInt32 throws on a non-numeric or empty item, for example a
                    // trailing comma, and that lands in the catch below as an error string.
                    dlist.Add(Convert.ToInt32(dataSplit[i]));
                }
                string matrix = String.Empty;
                string matrixHataKodlar = "Matrix Hata: ";
                bool hataOldu = false;
                for (int i = 0; i < dlist.Count; i++)
                {
                    for (int j = 0; j < dlist.Count; j++)
                    {
                        double mesafe = 0;
                        // Equal codes give 0, including duplicate codes away from the diagonal.
                        // The diagonal always adds a cell, so no row is empty.
                        if (dlist[i] == dlist[j])
                        {
                            mesafe = 0;
                            matrix = matrix + mesafe + ",";
                        }
                        else
                        {
                            // The lookup is directional: a row for 5→7 does not serve 7→5.
                            var bayiMesafeBul = listBayilerArasi.Find(x => x.CIKIS_BAYI_KODU == dlist[i] && x.VARIS_BAYI_KODU == dlist[j]);
                            if (bayiMesafeBul == null)
                            {
                                hataOldu = true;
                                // List<int>.Find returns 0 when nothing matches, so this is true
                                // only when neither code is already listed. Only the origin code
                                // is added. Example: codes 5 and 7 with no rows either way: the
                                // pair (5,7) records 5, and (7,5) is skipped because 5 is now
                                // listed, which gives "Matrix Hata: 5".
                                if (p_list.Find(x => x == dlist[i]) == 0 && p_list.Find(x => x == dlist[j]) == 0)
                                {
                                    p_list.Add(dlist[i]);
                                    var bulunamayan = dlist[i];
                                    matrixHataKodlar = matrixHataKodlar + bulunamayan + ",";
                                }
                            }
                            else
                            {
                                // Worked example: MESAFE 25000 gives 25000/1000 = 25, /40 = 0.625,
                                // *60 = 37.5, and Math.Ceiling makes it 38.
                                mesafe = Math.Ceiling(bayiMesafeBul.MESAFE / 1000d / 40d * 60d);
                                matrix = matrix + mesafe + ",";
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(matrix))
                    {
                        // Replaces the row's trailing comma with the row separator. For codes
                        // "5,7" the matrix reads "0,38;41,0;" after the last row.
                        matrix = matrix.Substring(0, matrix.Length - 1) + ";";
                    }
                }

                if (!string.IsNullOrEmpty(matrix))
                {
                    // Drops the final ';' so the result is, for example, "0,38;41,0".
                    matrix = matrix.Substring(0, matrix.Length - 1);
                }
                // Any missing pair discards the whole matrix. The trailing comma of the code list
                // is trimmed.
                var del = hataOldu ? matrixHataKodlar.Substring(0, matrixHataKodlar.Length - 1) : matrix;
                return del;
            }
            catch (Exception ex)
            {
                string del = "Matrix Hata: " + "Bilinmeyen bir hata oluştu..." + ex.Message;
                return del;
            }
        }

        /// <summary>
        /// Deletes the routing order rows that have no BAYI_KODU and are active, where the vehicle
        /// they belong to is also active and in this solution. IDs are read fully and the reader
        /// and connection are closed before any delete runs, so the deletes do not share the open
        /// reader. It returns true whenever no exception occurs, even when nothing matched.
        /// </summary>
        private bool GetRotalamaSonSatirlariSil(int cozumId)
        {
            try
            {
                List<int> rotalama_araclar_siparisler = new List<int>();
                DbDataReader dr = Db.GetDataReader(@"
                    select
                    rs.ID
                    from ROTALAMA_ARACLAR_SIPARISLER as rs
                    where 
                    rs.IPTAL_TARIHI is null
                    and exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.ID = rs.ROTALAMA_ARACLAR_ID and ra.ROTALAMA_ID = @COZUM_ID and ra.IPTAL_TARIHI is null)
                    and rs.BAYI_KODU is null", new CreaParameter("COZUM_ID", cozumId));
                while (dr.Read())
                {
                    // A null ID is stored as 0, and the delete for it then targets ID 0.
                    rotalama_araclar_siparisler.Add(dr["ID"] == DBNull.Value ? 0 : (int)dr["ID"]);
                }
                dr.Close();
                Db.CloseConnection();
                if (rotalama_araclar_siparisler.Count > 0)
                {
                    for (int i = 0; i < rotalama_araclar_siparisler.Count; i++)
                    {
                        Db.ExecuteNonQuery("delete ROTALAMA_ARACLAR_SIPARISLER where ID=@ID", new CreaParameter("ID", rotalama_araclar_siparisler[i]));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the solution's vehicles and then, for each vehicle, queries its orders and
        /// attaches them to ROTALAMA_ARACLAR_SIPARISLER. That makes one query plus one per vehicle,
        /// and every query is filtered by the session's LS_FIRMA_ID.
        /// </summary>
        private CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_DONUS_YOK[] GetRotalamaAraclarData2(int cozumId)
        {
            try
            {
                CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_DONUS_YOK[] customRotalamaAraclar = GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_DONUS_YOK>(
                                                                  new CreaParameter("ROTALAMA_ID", cozumId),
                                                                  new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                for (int i = 0; i < customRotalamaAraclar.Length; i++)
                {
                    CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK[] customRotalamaAraclarSiparisler = GetCustomEntities<CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK>(
                                                                        new CreaParameter("ROTALAMA_ARACLAR_ID", customRotalamaAraclar[i].ID),
                                                                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    customRotalamaAraclar[i].ROTALAMA_ARACLAR_SIPARISLER = customRotalamaAraclarSiparisler;
                }

                return customRotalamaAraclar;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "GetRotalamaAraclar", true);
            }
        }

        /// <summary>
        /// Expects records separated by ';' and fields by ',' in the order ID, TERMINAL_ID,
        /// DONUS_BOLGE, NAKLIYECI_ID. For example, "12,3,5,9;13,4,6,9" updates trips 12 and 13.
        /// Each record runs its own update without a transaction, so records before a failing one
        /// stay saved.
        /// </summary>
        public bool SaveSeferTerminalDonusYeri(string data)
        {
            try
            {
                string[] arrData = data.Split(';');
                for (int i = 0; i < arrData.Length; i++)
                {
                    // A record with fewer than four fields, including the one produced by an empty
                    // input string, throws IndexOutOfRangeException, which the catch wraps.
                    string[] arrDataDetay = arrData[i].Split(',');
                    // The terminal name and carrier title are looked up inside the same statement,
                    // so they follow the IDs given. Either becomes NULL when no matching row
                    // exists.
                    Db.ExecuteNonQuery(@"
                update PO_DB.dbo.SEFER set 
                TERMINAL_ID = @TERMINAL_ID, 
                TERMINAL_ADI = (select top 1 M.ADI from PO_DB.DBO.TERMINALLER as M WHERE M.RID = @TERMINAL_ID and M.IPTAL_TARIHI is null),
                DONUS_BOLGE = @DONUS_BOLGE,
                NAKLIYECI_ID = @NAKLIYECI_ID,
                NAKLIYECI_ADI = (select top 1 f.UNVAN from PO_DB.dbo.OPERATOR_FIRMA f where f.ID = @NAKLIYECI_ID)
                where ID = @ID
                ", new CreaParameter("ID", arrDataDetay[0]),
                                        new CreaParameter("TERMINAL_ID", arrDataDetay[1]),
                                        new CreaParameter("DONUS_BOLGE", arrDataDetay[2]),
                                        new CreaParameter("NAKLIYECI_ID", arrDataDetay[3])
                                        );
                }
                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveSeferTerminalDonusYeri", true);
            }

        }

        /// <summary>
        /// Returns the plan dealers of a region for the session's firm. The query is the one bound
        /// to CUSTOM_PLAN_BAYILER.
        /// </summary>
        public CUSTOM_PLAN_BAYILER[] GetPlanBayiler(int bolgeID)
        {
            try
            {
                return GetCustomEntities<CUSTOM_PLAN_BAYILER>(
                    new CreaParameter("BOLGE_ID", bolgeID),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "GetPlanBayiler", true);
            }
        }

        /// <summary>
        /// Same pattern as GetPlanBayiler, reading the CUSTOM_SEFER_ON_DOLUM rows for the region
        /// and firm.
        /// </summary>
        public CUSTOM_SEFER_ON_DOLUM[] GetSeferOnDolum(int bolgeID)
        {
            try
            {
                return GetCustomEntities<CUSTOM_SEFER_ON_DOLUM>(
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("BOLGE_ID", bolgeID));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "GetSeferOnDolum", true);
            }
        }

        /// <summary>
        /// Turns a routing vehicle's orders into a trip inside one transaction. A seferId of 0
        /// creates a new SEFER first. Each routed order with a dealer code becomes a
        /// SEFER_SIPARISLER row, the planned order and integration row are linked to it, and the
        /// vehicle is stamped with the trip. It returns the given or newly created trip ID, and any
        /// failure rolls back every step.
        /// </summary>
        public int SaveSefereDonustur(int bolgeID, int rotalamaAracId, int seferId, DateTime yuklemeTarihi)
        {
            try
            {
                Db.BeginTransaction();

                // @O_ID is bound as an output parameter, so SCOPE_IDENTITY hands the new trip ID
                // back to C#.
                string sql_insert_sefer = @"
insert into PO_DB.dbo.SEFER
(
 BOLGE_ID
,BOLGE_ADI
,OPERASYON_ID
,LS_FIRMA_ID
,YUKLEME_TARIHI
)
values
(
@BOLGE_ID
,(select b.BOLGE_ADI from PO_DB.dbo.BOLGELER b where b.ID = @BOLGE_ID and b.IPTAL_TARIHI is null)
,1
,@LS_FIRMA_ID
,@YUKLEME_TARIHI
) SET @O_ID = SCOPE_IDENTITY()";

                // Here @O_ID is a local SQL variable. It carries the new trip order's identity to
                // the two updates in the same batch, linking
                // SEFER_PLANLANAN_SIPARISLER.SEFER_SIPARIS_ID and the integration row found by
                // P_SIPARIS_ID. The MUSTERILER subqueries have no TOP 1, so more than one active
                // customer with the dealer code makes the statement fail and the whole transaction
                // roll back.
                string sql_insert_sefer_siparisler = @"
declare @O_ID int

insert into PO_DB.dbo.SEFER_SIPARISLER
(
 [SEFER_ID]
,[MUSTERI_ID]
,[MUSTERI_UNVAN]
,[PLANLANAN_YUKLEME_MIKTAR]
,[YUKLEME_MIKTAR]
,[TAHLIYE_MIKTAR]
,[LS_FIRMA_ID]
,[IPTAL_TARIHI]
,[YUKLEME_TARIHI]
,[TAHLIYE_TARIHI]
,[ONCELIK]
,[PLANLANAN_TAHLIYE_MIKTAR]
,[TAHLIYE_IPTAL]
,[GAZ_CEKIMI]
)
values
(
 @SEFER_ID
,(select m.ID from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = @BAYI_KODU and m.IPTAL_TARIHI is null)
,(select m.UNVAN from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = @BAYI_KODU and m.IPTAL_TARIHI is null)
,0
,0
,0
,@LS_FIRMA_ID
,null
,null
,null
,@ONCELIK
,@PLANLANAN_TAHLIYE_MIKTAR
,0
,0
) SET @O_ID = SCOPE_IDENTITY()

update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set SEFER_SIPARIS_ID = @O_ID where ID = @PSIP_ID
update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS set SEFER_ID = @SEFER_ID, SIPARIS_ID = @O_ID where P_SIPARIS_ID = @PSIP_ID

";

                if (seferId == 0)
                {
                    CreaParameter paraO_ID = new CreaParameter("@O_ID", 0);
                    paraO_ID.Direction = System.Data.ParameterDirection.Output;
                    Db.ExecuteScaler(sql_insert_sefer, new CreaParameter("BOLGE_ID", bolgeID),
                                         new CreaParameter("YUKLEME_TARIHI", yuklemeTarihi),
                                         new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), paraO_ID);
                    // The output value is only available after the statement runs.
                    seferId = Convert.ToInt32(paraO_ID.Value);
                }

                // "BAYI_KODU <> 0" also excludes rows whose BAYI_KODU is NULL, since that
                // comparison is not true for NULL.
                ROTALAMA_ARACLAR_SIPARISLER[] siparisler = GetEntities<ROTALAMA_ARACLAR_SIPARISLER>("ROTALAMA_ARACLAR_ID = @ROTALAMA_ARACLAR_ID and BAYI_KODU <> 0",
                    new CreaParameter("ROTALAMA_ARACLAR_ID", rotalamaAracId));

                for (int i = 0; i < siparisler.Length; i++)
                {
                    Db.ExecuteNonQuery(
                        sql_insert_sefer_siparisler,
                        new CreaParameter("SEFER_ID", seferId),
                        new CreaParameter("BAYI_KODU", siparisler[i].BAYI_KODU),
                        new CreaParameter("PLANLANAN_TAHLIYE_MIKTAR", siparisler[i].SIPARIS_MIKTARI),
                        new CreaParameter("ONCELIK", siparisler[i].IKMAL_SIRA_NO),
                        new CreaParameter("PSIP_ID", siparisler[i].PSIP_ID),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                }

                // The vehicle is marked only after all its orders are inserted, and both are
                // committed together.
                Db.ExecuteNonQuery(@"update PO_DB.dbo.ROTALAMA_ARACLAR set SEFER_ID = @SEFER_ID where ID = @ID",
                                            new CreaParameter("ID", rotalamaAracId),
                                            new CreaParameter("SEFER_ID", seferId));
                Db.CommitTransaction();
                return seferId;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveSefereDonustur", true);
            }
        }

        /// <summary>
        /// Creates a manual planned order (EKLEME = 1) and its integration record in a single SQL
        /// batch. Customer title, address, city and payment condition come from the first active
        /// MUSTERILER row with the dealer code. Payment is 'DBS' or 'DTS' by flag, otherwise
        /// 'Havale'. It returns true whenever the batch runs without error.
        /// </summary>
        public bool SaveYeniPlanSiparis(int bayiKodu, int miktar, DateTime tarih)
        {
            try
            {
                // The integration insert reads its values back from the just-inserted planned
                // order through @PLAN_SIPARIS_ID. Terminal code and ID come from
                // TMP_SIPARIS_OLUSTURMA for the dealer, with the fixed literals used when no row
                // is found. CREA_STATU is 1 here, while the cancellation below writes 3.
                string sql_insert = @"
declare @PLAN_SIPARIS_ID int

INSERT INTO PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER(
ISTASYON_NO,
ISTASYONUN_ADI,
SEVK_ADRESI,
ISTASYON_SEHIR,
MIKTAR,
YUKLEME_TARIHI,
DURUMU,
SEFER_SIPARIS_ID,
LS_FIRMA_ID,
SEFER_PLANLANAN_ID,
IPTAL,
EKLEME,
ODEME_KOSULU,
OPERASYON_ID
)
VALUES
(
@BAYI_KODU,
(SELECT TOP 1 M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL),
(SELECT TOP 1 M.ADRES FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU  AND M.IPTAL_TARIHI IS NULL),
(SELECT TOP 1 M.SEHIR FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU  AND M.IPTAL_TARIHI IS NULL),
@MIKTAR,
@TARIH,
0,
0,
@LS_FIRMA_ID,
0,
0,
1,
(SELECT TOP 1 CASE WHEN M.DBS = 1 THEN 'DBS' WHEN M.DTS = 1 THEN 'DTS' ELSE 'Havale' END FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL),
1
) SET @PLAN_SIPARIS_ID = SCOPE_IDENTITY()



INSERT INTO PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS]
([CREA_STATU]
,[ERP_STATU]
,[ORDER_NUMBER]
,[GONDERILDI]
,[ONCELIKLI]
,[BAYI_KODU]
,[SEVK_YERI_KODU]
,[PLAN_YUKLEME_TARIHI]
,[ODEME_KOSULU]
,[TAHLIYE_TARIHI]
,[PLAKA]
,[MIKTAR]
,[LS_FIRMA_ID]
,[IPTAL_TARIHI]
,[P_SIPARIS_ID]
,[TERMINAL_KODU]
,[TERMINAL_ID]
,[SEFER_ID]
,[SIPARIS_ID]
,[SISTEM]
,[TESLIMAT])
VALUES
(
1
,0
,0
,0
,'E'
,(SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 MST.SEVK_YERI_KODU FROM PO_DB.dbo.MUSTERILER AS MST WHERE MST.IPTAL_TARIHI IS NULL AND MST.BAYI_KODU = (SELECT PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID))
,(SELECT TOP 1 PSIP.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,null
,null
,(SELECT TOP 1 PSIP.MIKTAR FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 PSIP.LS_FIRMA_ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,null
,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,ISNULL((SELECT TOP 1 PSIP.TERMINAL_KODU FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)),'L16')
,ISNULL((SELECT TOP 1 PSIP.TERMINAL_ID FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)),148146)
,0
,0
,'PLAN_KAYIT'
,1
)
";
                Db.ExecuteNonQuery(sql_insert,
                                new CreaParameter("BAYI_KODU", bayiKodu),
                                new CreaParameter("MIKTAR", miktar),
                                new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                new CreaParameter("TARIH", tarih));

                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveYeniPlanSiparis", true);
            }
        }

        /// <summary>
        /// Writes the new quantity to MIKTAR_YENI and leaves MIKTAR untouched. It returns true even
        /// when no row has the given ID.
        /// </summary>
        public bool SaveGuncellePlanSiparis(int planId, int miktar)
        {
            try
            {
                string sql_insert = @"update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set MIKTAR_YENI = @MIKTAR_YENI where ID=@ID";
                Db.ExecuteNonQuery(sql_insert,
                                new CreaParameter("ID", planId),
                                new CreaParameter("MIKTAR_YENI", miktar));
                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveGuncellePlanSiparis", true);
            }
        }

        /// <summary>
        /// Cancels a planned order and queues a cancellation record for integration. It returns
        /// false without changing anything when no reason is given (empty, or the text
        /// "undefined"). It also returns false when the linked active trip order already has an
        /// unloaded amount above 0.
        /// </summary>
        public bool SaveIptalPlanSiparis(int planId, string sebebi)
        {
            try
            {
                bool sonuc = true;
                if (string.IsNullOrEmpty(sebebi) || sebebi == "undefined")
                {
                    return false;
                }
                // The row is returned only if the planned order's SEFER_SIPARIS_ID points to an
                // active trip order with TAHLIYE_MIKTAR > 0. One row is enough to block the
                // cancellation.
                DbDataReader dr = Db.GetDataReader(@"
                select
                1
                from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip
                where 
                psip.ID = @ID
                and exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER sip where sip.IPTAL_TARIHI is null and sip.ID = psip.SEFER_SIPARIS_ID and sip.TAHLIYE_MIKTAR > 0)
                ", new CreaParameter("ID", planId));
                if (dr.Read())
                {
                    sonuc = false;
                }
                dr.Close();
                // The reader and connection are closed before the update and insert below use Db.
                Db.CloseConnection();

                if (!sonuc)
                {
                    return false;
                }

                // The update and the integration insert run as separate statements with no
                // transaction.
                string sql_update = @"update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set IPTAL = 1, IPTAL_ACIKLAMA_SECIM=@IPTAL_ACIKLAMA_SECIM where ID=@ID";
                Db.ExecuteNonQuery(sql_update,
                                new CreaParameter("ID", planId),
                                new CreaParameter("IPTAL_ACIKLAMA_SECIM", sebebi));

                // Same shape as the insert in SaveYeniPlanSiparis, but with CREA_STATU 3, TESLIMAT
                // 3 and IPTAL_KODU 'LA'. It also copies the planned order's ORDER_NUMBER instead
                // of 0. The values are read from the planned order after its IPTAL flag has been
                // set.
                string sql_insert_entegrasyon_siparis = @"
INSERT INTO PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS]
([CREA_STATU]
,[ERP_STATU]
,[ORDER_NUMBER]
,[GONDERILDI]
,[ONCELIKLI]
,[BAYI_KODU]
,[SEVK_YERI_KODU]
,[PLAN_YUKLEME_TARIHI]
,[ODEME_KOSULU]
,[TAHLIYE_TARIHI]
,[PLAKA]
,[MIKTAR]
,[LS_FIRMA_ID]
,[IPTAL_TARIHI]
,[P_SIPARIS_ID]
,[TERMINAL_KODU]
,[TERMINAL_ID]
,[SEFER_ID]
,[SIPARIS_ID]
,[SISTEM]
,[TESLIMAT]
,[IPTAL_KODU])
VALUES
(
3
,0
,(SELECT TOP 1 PSIP.ORDER_NUMBER FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,0
,'E'
,(SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 MST.SEVK_YERI_KODU FROM PO_DB.dbo.MUSTERILER AS MST WHERE MST.IPTAL_TARIHI IS NULL AND MST.BAYI_KODU = (SELECT PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID))
,(SELECT TOP 1 PSIP.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,null
,null
,(SELECT TOP 1 PSIP.MIKTAR FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,(SELECT TOP 1 PSIP.LS_FIRMA_ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,null
,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)
,ISNULL((SELECT TOP 1 PSIP.TERMINAL_KODU FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)),'L16')
,ISNULL((SELECT TOP 1 PSIP.TERMINAL_ID FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @PLAN_SIPARIS_ID)),148146)
,0
,0
,'PLAN_KAYIT'
,3
,'LA'
)
";
                Db.ExecuteNonQuery(sql_insert_entegrasyon_siparis,
                                    new CreaParameter("PLAN_SIPARIS_ID", planId));

                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BusinessLayer, "SaveGuncellePlanSiparis", true);
            }
        }
    }
}

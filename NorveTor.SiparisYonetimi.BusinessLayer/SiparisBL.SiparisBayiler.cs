/*
 * Turns delimited order text into planned-trip and planned-order rows in one transaction, sends
 * lists of IDs to stored procedures, logs device messages, builds a tank-level chart and clears
 * unloading data on a delivery. SaveSiparisBayiler parses its input and then, for each parsed
 * record, inserts a SEFER_PLANLANAN row, inserts a SEFER_PLANLANAN_SIPARISLER row linked to it,
 * and writes a log entry, all through the shared Db object. The three ID-list methods skip Db and
 * open their own SqlConnection from sqlPO_DB, so they run outside any Db transaction. Most methods
 * read LsSession for the user and firm IDs.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.IDatabase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Expects "date$type$payload". A type of 1 means the payload is a JSON array of
        /// LPG_SIPARIS_EXCEL_DATA. Any other type means '*'-separated groups of 'Ω'-separated
        /// records, each "dealerCode;amount;start;end". Every record becomes one plan row, one
        /// order row and one log entry. The method commits and returns null. Any failure, including
        /// a parse error, rolls back all inserts made so far and is rethrown wrapped.
        /// </summary>
        public CUSTOM_SIPARIS_ANALIZ_SEFER[] SaveSiparisBayiler(string data)
        {
            try
            {
                // The transaction is opened before parsing, so a malformed payload still reaches
                // the catch block and its rollback.
                Db.BeginTransaction();
                List<COMPLEX_SIPARIS_BAYILER> list = new List<COMPLEX_SIPARIS_BAYILER>();
                string[] initSplit = data.Split('$');

                // initSplit[0] is read with the dd.MM.yyyy HH:mm pattern. A string with fewer than
                // three '$' parts throws IndexOutOfRangeException on initSplit[2] below.
                DateTime date = MirolorFramework.BLBase.ServerToolkit.Araclar.GetDateTime(initSplit[0], "dd.MM.yyyy HH:mm");
                int type = Convert.ToInt32(initSplit[1]);

                if (type == 1)
                {
                    string excelDataJson = initSplit[2];
                    var excelData = JsonConvert.DeserializeObject<LPG_SIPARIS_EXCEL_DATA[]>(excelDataJson);
                    for (int j = 0; j < excelData.Length; j++)
                    {
                        // Delivery window bounds become hour offsets from 09:00 on the day after
                        // the given date. Example: date 14.03 14:00 gives a 15.03 09:00 reference,
                        // and IKMAL_BASLANGIC 15.03 13:30 gives 4.5 hours. Convert.ToInt32 rounds
                        // that half to even, giving 4. Times before the reference give negative
                        // offsets.
                        TimeSpan start = MirolorFramework.BLBase.ServerToolkit.Araclar.GetDateTime(excelData[j].IKMAL_BASLANGIC) - DateTime.Parse(date.AddDays(1).Year + "-" + date.AddDays(1).Month + "-" + date.AddDays(1).Day + " 09:00");
                        TimeSpan end = MirolorFramework.BLBase.ServerToolkit.Araclar.GetDateTime(excelData[j].IKMAL_BITIS) - DateTime.Parse(date.AddDays(1).Year + "-" + date.AddDays(1).Month + "-" + date.AddDays(1).Day + " 09:00");


                        COMPLEX_SIPARIS_BAYILER temp = new COMPLEX_SIPARIS_BAYILER();
                        // Orders are dated the day after the supplied date, matching the 09:00
                        // reference used for the offsets.
                        temp.TARIH = date.AddDays(1);
                        temp.BAYI_KODU = Convert.ToInt32(excelData[j].BAYI_KODU);
                        temp.MIKTAR = Convert.ToDouble(excelData[j].MIKTAR);
                        // ILK_TARIH and SON_TARIH hold whole-hour offsets, not dates. They are
                        // stored later as TESLIM_SAATI_ILK and TESLIM_SAATI_SON.
                        temp.ILK_TARIH = Convert.ToInt32(start.TotalHours);
                        temp.SON_TARIH = Convert.ToInt32(end.TotalHours);
                        list.Add(temp);
                    }
                }
                else
                {
                    // The nested splits flatten groups and records into one list in input order. A
                    // record with fewer than four ';' fields throws, and the whole call rolls
                    // back.
                    string[] dataSplit = initSplit[2].Split('*');
                    for (int j = 0; j < dataSplit.Length; j++)
                    {
                        string[] secondSplit = dataSplit[j].Split('Ω');
                        for (int t = 0; t < secondSplit.Length; t++)
                        {
                            string[] thirdSplit = secondSplit[t].Split(';');

                            TimeSpan start = MirolorFramework.BLBase.ServerToolkit.Araclar.GetDateTime(thirdSplit[2]) - DateTime.Parse(date.AddDays(1).Year + "-" + date.AddDays(1).Month + "-" + date.AddDays(1).Day + " 09:00");
                            TimeSpan end = MirolorFramework.BLBase.ServerToolkit.Araclar.GetDateTime(thirdSplit[3]) - DateTime.Parse(date.AddDays(1).Year + "-" + date.AddDays(1).Month + "-" + date.AddDays(1).Day + " 09:00");


                            COMPLEX_SIPARIS_BAYILER temp = new COMPLEX_SIPARIS_BAYILER();
                            temp.TARIH = date.AddDays(1);
                            temp.BAYI_KODU = Convert.ToInt32(thirdSplit[0]);
                            temp.MIKTAR = Convert.ToDouble(thirdSplit[1]);
                            temp.ILK_TARIH = Convert.ToInt32(start.TotalHours);
                            temp.SON_TARIH = Convert.ToInt32(end.TotalHours);
                            list.Add(temp);
                        }
                    }
                }

                // Collects the identity of each inserted order row in the same order as list.
                var planId = new List<int>();
                for (int j = 0; j < list.Count; j++)
                {
                    // plan_id is reset to 0 on every pass, so each record inserts its own
                    // SEFER_PLANLANAN row and no plan row is shared between records.
                    int plan_id = 0;
                    if (plan_id == 0)
                    {
                        var o_idPlan = new CreaParameter("@O_ID", 0);
                        o_idPlan.Direction = System.Data.ParameterDirection.Output;

                        // Region ID and name come from the first active MUSTERILER row for the
                        // dealer code; with no such row both are NULL. OPERASYON_ID is fixed at 1.
                        // SCOPE_IDENTITY returns the new plan ID through the output parameter. The
                        // date is sent as a "yyyy.MM.dd" string.
                        Db.ExecuteNonQuery(@"
                        INSERT INTO [dbo].[SEFER_PLANLANAN]
                       ([TARIH]
                       ,[KULLANICI_ID]
                       ,[BOLGE_ID]
                       ,[BOLGE_ADI]
                       ,[LS_FIRMA_ID]
                       ,[IPTAL_TARIHI]
                       ,OPERASYON_ID)
                        VALUES
                       (@TARIH
                       ,@KULLANICI_ID
                       ,(SELECT TOP 1 M.BOLGE_ID FROM MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL)
                       ,(SELECT TOP 1 B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = (SELECT TOP 1 M.BOLGE_ID FROM MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL))
                       ,@LS_FIRMA_ID
                       ,null
                       ,1) 
                       SET @O_ID = SCOPE_IDENTITY()
                        ",
               new CreaParameter("TARIH", list[j].TARIH.ToString("yyyy.MM.dd")),
               new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
               new CreaParameter("BAYI_KODU", list[j].BAYI_KODU),
               new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
               o_idPlan

                    );
                        // The output parameter holds a value only after ExecuteNonQuery has run.
                        plan_id = Convert.ToInt32(o_idPlan.Value);
                    }
                    int durum = -1;
                    // Firm 95 gets status -2; every other firm gets -1.
                    if (LsSession.LS_FIRMA_ID == 95)
                    {
                        durum = -2;
                    }

                    var o_id = new CreaParameter("@O_ID", 0);
                    o_id.Direction = System.Data.ParameterDirection.Output;
                    // Name, address and city are copied from the dealer's active customer row at
                    // insert time. ODEME_KOSULU takes the first flag set, checked in the order BK,
                    // DTS, DBS, and falls back to 'Havale'. SEFER_SIPARIS_ID and IPTAL start at 0,
                    // and the row links to the plan through @PLAN_ID.
                    Db.ExecuteNonQuery(@"
                    INSERT INTO [dbo].[SEFER_PLANLANAN_SIPARISLER]
                    ([ISTASYON_NO]
                    ,[ISTASYONUN_ADI]
                    ,[SEVK_ADRESI]
                    ,[ISTASYON_SEHIR]
                    ,[MIKTAR]
                    ,[YUKLEME_TARIHI]
                    ,[DURUMU]
                    ,[SEFER_SIPARIS_ID]
                    ,[LS_FIRMA_ID]
                    ,[IPTAL_TARIHI]
                    ,[SEFER_PLANLANAN_ID]
                    ,[IPTAL]
                    ,[IPTAL_ACIKLAMA]
                    ,[IPTAL_ACIKLAMA_SECIM]
                    ,[EKLEME]
                    ,[ODEME_KOSULU]
                    ,[TESLIM_SAATI_ILK]
                    ,[TESLIM_SAATI_SON])
                    VALUES
                    (@ISTASYON_NO
                    ,(SELECT TOP 1 M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO and M.IPTAL_TARIHI is null)
                    ,(SELECT TOP 1 M.ADRES FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO and M.IPTAL_TARIHI is null)
                    ,(SELECT TOP 1 M.SEHIR FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO and M.IPTAL_TARIHI is null)
                    ,@MIKTAR
                    ,@TARIH
                    ,@DURUMU
                    ,0
                    ,@LS_FIRMA_ID
                    ,null
                    ,@PLAN_ID
                    ,0
                    ,null
                    ,null
                    ,null
                    ,(SELECT TOP 1 (CASE WHEN M.BK = 1 THEN 'BAYI_KARTI' WHEN M.DTS = 1 THEN 'DTS' WHEN M.DBS = 1 THEN 'DBS' ELSE 'Havale' END) FROM MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO AND M.IPTAL_TARIHI IS NULL)
                    ,@TESLIM_SAATI_ILK
                    ,@TESLIM_SAATI_SON
                    ) SET @O_ID = SCOPE_IDENTITY()
                    ",
new CreaParameter("ISTASYON_NO", list[j].BAYI_KODU),
new CreaParameter("MIKTAR", list[j].MIKTAR),
new CreaParameter("TARIH", list[j].TARIH.ToString("yyyy.MM.dd")),
new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
new CreaParameter("PLAN_ID", plan_id),
new CreaParameter("TESLIM_SAATI_ILK", list[j].ILK_TARIH),
new CreaParameter("TESLIM_SAATI_SON", list[j].SON_TARIH),
new CreaParameter("DURUMU", durum),
o_id
                    );
                    // Stores the new order row's identity.
                    planId.Add(Convert.ToInt32(o_id.Value));


                    // The log service is built on this session and this Db object, so it shares
                    // the connection state of the open transaction.
                    ISoldalorSapServisleriBL dataLog = new SoldalorSapServisleriBL(this.LsSession, this.Db);
                    // The log entry records firm 0 whatever the session's firm is.
                    var parametreler = new SOLDALOR_ENTEGRASYON_LOG
                    {

                        SIPARIS_ID = Convert.ToInt32(o_id.Value),
                        TARIH = DateTime.Now,
                        LS_FIRMA_ID = 0,
                        MESAJ = "Sipariş Seçidi"
                    };

                    dataLog.SaveSiparislog(parametreler);

                }




                // Commit happens only after every record has been inserted and logged.
                Db.CommitTransaction();
                return null;

            }
            catch (Exception Ex)
            {
                // Rollback runs before wrapping, so no partial plans or orders remain. The wrapped
                // error has type ISLEM_HATASI.
                Db.RollbackTransaction();
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveSiparisBayiler");
            }
        }

        /// <summary>
        /// Parses '*'-separated order IDs and sends them to PROC_LPG_SIPARIS_ORACLE_IPTAL, each
        /// flagged ONCELIKLI = "E". An empty string splits into one empty item, and Convert.ToInt32
        /// throws FormatException on it. Each failure is rethrown wrapped.
        /// </summary>
        public bool SaveSiparisBayilerSefer(string data)
        {
            try
            {
                List<int> planId = new List<int>();
                List<CUSTOM_LPG_SIPARIS_ORACLE> planlar = new List<CUSTOM_LPG_SIPARIS_ORACLE>();
                string[] dataSplit = data.Split('*');

                for (int j = 0; j < dataSplit.Length; j++)
                {
                    planId.Add(Convert.ToInt32(dataSplit[j]));
                }


                for (int j = 0; j < planId.Count; j++)
                {
                    planlar.Add(new CUSTOM_LPG_SIPARIS_ORACLE { ID = planId[j], ONCELIKLI = "E" });
                }
                // This connection is separate from Db, so the procedure's work does not take part
                // in any Db transaction.
                using (SqlConnection conn1 = new SqlConnection(sqlPO_DB))
                {
                    conn1.Open();
                    using (SqlCommand command = new SqlCommand("PROC_LPG_SIPARIS_ORACLE_IPTAL", conn1))
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        // The list is sent as the @datatable table parameter, one row per ID
                        // carrying ID and ONCELIKLI.
                        command.Parameters.Add(new SqlParameter("@datatable", planlar.AsDataTable()));
                        command.ExecuteNonQuery();
                    }
                    conn1.Close();
                }

                return true;
            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveSiparisBayiler");
            }
        }
        /// <summary>
        /// Works like SaveSiparisBayilerSefer but calls PROC_LPG_SIPARIS_ORACLE.
        /// </summary>
        public bool SaveSiparisBayilerSeferOracle(string data)
        {
            try
            {
                List<int> planId = new List<int>();
                List<CUSTOM_LPG_SIPARIS_ORACLE> planlar = new List<CUSTOM_LPG_SIPARIS_ORACLE>();
                string[] dataSplit = data.Split('*');

                for (int j = 0; j < dataSplit.Length; j++)
                {
                    planId.Add(Convert.ToInt32(dataSplit[j]));
                }
                // The priority flag depends on batch size. Ten IDs give "E" and eleven give "H",
                // and the flag applies to every row in the batch.
                string oncelik = dataSplit.Length > 10 ? "H" : "E";

                for (int j = 0; j < planId.Count; j++)
                {
                    planlar.Add(new CUSTOM_LPG_SIPARIS_ORACLE { ID = planId[j], ONCELIKLI = oncelik });
                }
                using (SqlConnection conn1 = new SqlConnection(sqlPO_DB))
                {
                    conn1.Open();
                    using (SqlCommand command = new SqlCommand("PROC_LPG_SIPARIS_ORACLE", conn1))
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@datatable", planlar.AsDataTable()));
                        command.ExecuteNonQuery();
                    }
                    conn1.Close();
                }


                return true;
            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveSiparisBayilerSeferOracle");
            }
        }
        /// <summary>
        /// Works like SaveSiparisBayilerSefer but calls PROC_LPG_SIPARIS_PLAN, always with
        /// ONCELIKLI = "E".
        /// </summary>
        public bool SaveSiparisBayilerSeferPlanlama(string data)
        {
            try
            {
                List<int> planId = new List<int>();
                List<CUSTOM_LPG_SIPARIS_ORACLE> planlar = new List<CUSTOM_LPG_SIPARIS_ORACLE>();
                string[] dataSplit = data.Split('*');

                for (int j = 0; j < dataSplit.Length; j++)
                {
                    planId.Add(Convert.ToInt32(dataSplit[j]));
                }
                for (int j = 0; j < planId.Count; j++)
                {
                    planlar.Add(new CUSTOM_LPG_SIPARIS_ORACLE { ID = planId[j], ONCELIKLI = "E" });
                }
                using (SqlConnection conn1 = new SqlConnection(sqlPO_DB))
                {
                    conn1.Open();
                    using (SqlCommand command = new SqlCommand("PROC_LPG_SIPARIS_PLAN", conn1))
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@datatable", planlar.AsDataTable()));
                        command.ExecuteNonQuery();
                    }
                    conn1.Close();
                }

                return true;
            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveSiparisBayilerSeferPlanlama");
            }
        }
        /// <summary>
        /// Inserts one device log row, with the time taken from the SQL server's GETDATE and the
        /// firm from the session.
        /// </summary>
        public bool SaveCihazSeferLog(string cihazId, string msj)
        {
            try
            {
                // PLAKA comes from the LS_CIHAZLAR row whose CIHAZ_ID matches and is NULL when
                // none matches. This subquery has no TOP 1, so two matching rows would make SQL
                // Server raise an error.
                Db.ExecuteNonQuery(@"
                    INSERT INTO [PO_DB].DBO.[CIHAZ_SEFER_LOG]
                   ([PLAKA]
                   ,[CIHAZ_ID]
                   ,[TARIH]
                   ,[MSJ]
                   ,[LS_FIRMA_ID]
                   ,[IPTAL_TARIHI])
                    VALUES
                   ((SELECT C.PLAKA FROM IXDETEC.dbo.LS_CIHAZLAR AS C WHERE C.CIHAZ_ID = @CIHAZ_ID)
                   ,@CIHAZ_ID
                   ,GETDATE()
                   ,@MSJ
                   ,@LS_FIRMA_ID
                   ,null)"
  , new CreaParameter("CIHAZ_ID", cihazId)
  , new CreaParameter("MSJ", msj)
  , new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
  );
                return true;
            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveCihazSeferLog");
            }
        }

        /// <summary>
        /// Returns the last seven days of level readings for tank 1 and tank 2 of the station tied
        /// to the dealer code through MUSTERILER.ISTASYON_NO. Date labels are taken only from the
        /// tank 1 query. TARIH therefore lines up with TANK1, and TANK2 can differ in length when
        /// the tanks have different reading times.
        /// </summary>
        public COMPLEX_BAYI_TANK_SEVIYE_LINE_TANK GetBayiTankSeviyeriGrafigi(int bayiNo)
        {
            try
            {
                COMPLEX_BAYI_TANK_SEVIYE_LINE_TANK obj = new COMPLEX_BAYI_TANK_SEVIYE_LINE_TANK();

                List<string> tarihs = new List<string>();
                List<double> tank1 = new List<double>();
                List<double> tank2 = new List<double>();
                // DISTINCT works on the (TARIH, SEVIYE) pair, so repeated identical readings
                // appear once, while two levels at one time stay as two points.
                var reader = Db.GetDataReader(@"
SELECT DISTINCT
S.TARIH,
S.SEVIYE
FROM PO_DB.dbo.BAYI_TANK_SEVIYELERI AS S
WHERE 
S.IPTAL_TARIHI IS NULL 
AND S.TANK_NO = 1 
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.ISTASYON_NO = S.BAYI_KODU)
AND S.TARIH >= DATEADD(DAY,-7, GETDATE())
ORDER BY S.TARIH
                        ", new CreaParameter("BAYI_KODU", bayiNo));

                while (reader.Read())
                {
                    // A NULL level becomes 0 and a NULL date becomes an empty label, so TANK1 and
                    // TARIH keep the same length.
                    tank1.Add(reader["SEVIYE"] == DBNull.Value ? 0 : (double)reader["SEVIYE"]);
                    tarihs.Add(reader["TARIH"] == DBNull.Value ? "" : ((DateTime)reader["TARIH"]).ToString("dd.MM.yyyy HH:mm"));


                }
                reader.Close();
                // The first reader and the connection are closed before the second query runs.
                Db.CloseConnection();
                var reader2 = Db.GetDataReader(@"
SELECT DISTINCT
S.TARIH,
S.SEVIYE
FROM PO_DB.dbo.BAYI_TANK_SEVIYELERI AS S
WHERE 
S.IPTAL_TARIHI IS NULL 
AND S.TANK_NO = 2 
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.ISTASYON_NO = S.BAYI_KODU)
AND S.TARIH >= DATEADD(DAY,-7, GETDATE())
ORDER BY S.TARIH
                        ", new CreaParameter("BAYI_KODU", bayiNo));

                while (reader2.Read())
                {
                    // Only levels are read for tank 2; its timestamps are dropped.
                    tank2.Add(reader2["SEVIYE"] == DBNull.Value ? 0 : (double)reader2["SEVIYE"]);
                }
              
                reader2.Close();
                Db.CloseConnection();
                obj.TANK1 = tank1.ToArray();
                obj.TANK2 = tank2.ToArray();
                obj.TARIH = tarihs.ToArray();
                return obj;
            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "GetBayiTankSeviyeriGrafigi");
            }
        }


        /// <summary>
        /// Clears the unloading fields of one SEFER_SIPARISLER row and writes an update log. An
        /// unknown ID updates zero rows, but the log is still written and true is returned.
        /// </summary>
        public bool SaveBayiIkmalIptal(int siparisId)
        {
            try
            {

                // Resets the unloading date, amount, position, operator waybill, automation flag
                // and arrival km to empty or zero values.
                Db.ExecuteNonQuery("UPDATE PO_DB.dbo.SEFER_SIPARISLER SET TAHLIYE_TARIHI = null, TAHLIYE_MIKTAR = 0, ISLEM_ENLEM = 0, ISLEM_BOYLAM = 0, OPERATOR_IRSALIYE_NO = null, OTOMASYON = 0, VARIS_KM = 0 WHERE ID = @ID", new CreaParameter("ID", siparisId));


                // The log parameters carry the ID and the cleared values. The position fields are
                // not part of the logged list.
                List<CreaParameter> logData = new List<CreaParameter>();
                logData.Add(new CreaParameter("ID", siparisId));
                logData.Add(new CreaParameter("TAHLIYE_TARIHI", ""));
                logData.Add(new CreaParameter("TAHLIYE_MIKTARID", 0));
                logData.Add(new CreaParameter("OPERATOR_IRSALIYE_NO", ""));
                logData.Add(new CreaParameter("VARIS_KM", 0));
                logData.Add(new CreaParameter("OTOMASYON", 0));
                // The log is recorded as an Update on PO_DB's SEFER_SIPARISLER, keyed by the order
                // ID.
                Log((long)siparisId, "SEFER_SIPARISLER", "PO_DB", logData, EOperatorType.Update);
                return true;

            }
            catch (Exception Ex)
            {
                throw CreateException(Ex, EHataTipi.ISLEM_HATASI, "SaveBayiIkmalIptal");
            }
        }
    }
}

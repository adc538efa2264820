/*
 * Applies a device's trip update to a vehicle trip and then returns that device's current open
 * trip with its orders. When the incoming SEFER has an ID, it writes loading and return readings
 * into SEFER and each order flagged IKMAL = 1 into SEFER_SIPARISLER. For such an order it may also
 * queue rows in SOLDALOR_ENTEGRASYON_SIPARIS and store customer messages in SEFER_BILDIRIM. It
 * then returns either the SEFER cached under the device key or a fresh one built from the earliest
 * loaded, not yet returned trip of the vehicle linked to the device. Many column writes only fill
 * values that are still 0 or NULL, so repeated submissions keep the first reading. Any exception
 * closes the shared Db connection and is rethrown wrapped together with the raw data string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using NorveTor.SiparisYonetimi.DataClasses;
using System.Data.SqlClient;
using MirolorFramework.CommonClasses;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.CodeDom.Compiler;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MessagingToolkit.QRCode.Codec;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using MirolorFramework.IDatabase;
using System.Security.Principal;
using System.Net.NetworkInformation;
using CACHE = MirolorFramework.CacheManager.CacheLayer;
using System.Runtime.CompilerServices;
namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : MirolorFramework.BLBase.BusinessLayerBase, IBusinessLayer.ISiparisBL
    {
        /// <summary>
        /// Returns null when ss is null or has no CIHAZ_ID, a SEFER with ID 0 when the device has
        /// no open trip, and otherwise the rebuilt or cached trip. The data argument is used only
        /// in the exception message. Writes happen only when ss.ID &gt; 0, but the read and cache
        /// part runs for every non-null ss that has a CIHAZ_ID, so a call with ID 0 acts as a plain
        /// fetch.
        /// </summary>
        public SEFER SaveOtomasyonSeferlerGuncel(SEFER ss, string data)
        {
            // Most database work goes through the shared Db helper, whose connection the catch
            // block closes on failure. The order lookup opens its own SqlConnection, and its using
            // block disposes it.
            try
            {
                // Both guards return before any database or cache access; a missing CIHAZ_ID would
                // otherwise produce the cache key "SaveOtomasyonSeferler-" with no device part.
                if (ss == null) { return null; }
                if (string.IsNullOrEmpty(ss.CIHAZ_ID)) { return null; }

                #region Kayıt işlemleri

                // An ID of 0 or below skips every write in this region and goes straight to the
                // cache check and trip lookup.
                if (ss.ID > 0)
                {
                    #region Yükleme

                    // The loading block and the return block below are independent; both can run
                    // in one call, loading first.
                    if (ss.YUKLEME == 1)
                    {
                        // Most columns are first-write-wins: a stored nonzero value is kept and
                        // the parameter is used only when the column is 0 or NULL.
                        // TERMINAL_IRSALIYE_NO is overwritten on every call after CHAR(31) is
                        // stripped. YUKLEME_TARIHI is also overwritten: it takes the parameter, or
                        // GETDATE() when the parameter is NULL and @YUKLEME_KM > 0. SQL Server
                        // evaluates SET expressions against pre-update values, so YUKLEME becomes
                        // 1 only if YUKLEME_KM was empty before this statement. For example, a
                        // stored YUKLEME_KM of 0 with YUKLEME 0 gives YUKLEME 1, while a stored
                        // 120500 leaves YUKLEME unchanged.
                        string UPDATE = @"
                            UPDATE
                            PO_DB.dbo.SEFER SET
                            TERMINAL_IRSALIYE_NO = REPLACE(@TERMINAL_IRSALIYE_NO, CHAR(31), ''),
                            YUKLEME_KM = CASE WHEN (YUKLEME_KM = 0 OR YUKLEME_KM IS NULL) THEN  @YUKLEME_KM ELSE YUKLEME_KM END,
                            KANTAR_BOS_KG = CASE WHEN (KANTAR_BOS_KG = 0 OR KANTAR_BOS_KG IS NULL) THEN @KANTAR_BOS_KG ELSE KANTAR_BOS_KG END,
                            KANTAR_DOLU_KG = CASE WHEN (KANTAR_DOLU_KG = 0 OR KANTAR_DOLU_KG IS NULL) THEN @KANTAR_DOLU_KG ELSE KANTAR_DOLU_KG END,
                            SURUCU_ID = CASE WHEN (SURUCU_ID = 0 OR SURUCU_ID IS NULL) THEN  @SURUCU_ID ELSE SURUCU_ID END,
                            SURUCU2_ID = CASE WHEN (SURUCU2_ID = 0 OR SURUCU2_ID IS NULL) THEN @SURUCU2_ID ELSE SURUCU2_ID END,
                            YUKLEME_TARIHI = (CASE WHEN @YUKLEME_TARIHI IS NULL AND @YUKLEME_KM > 0 THEN GETDATE() ELSE @YUKLEME_TARIHI END),
                            TERMINAL_CIKIS_ISLEM_BOYLAM = CASE WHEN (TERMINAL_CIKIS_ISLEM_BOYLAM = 0 OR TERMINAL_CIKIS_ISLEM_BOYLAM IS NULL) THEN @TERMINAL_CIKIS_ISLEM_BOYLAM ELSE TERMINAL_CIKIS_ISLEM_BOYLAM END,
                            TERMINAL_CIKIS_ISLEM_ENLEM = CASE WHEN (TERMINAL_CIKIS_ISLEM_ENLEM = 0 OR TERMINAL_CIKIS_ISLEM_ENLEM IS NULL) THEN @TERMINAL_CIKIS_ISLEM_ENLEM ELSE TERMINAL_CIKIS_ISLEM_ENLEM END,
                            YUKLEME = CASE WHEN @YUKLEME = 0 THEN YUKLEME ELSE (CASE WHEN (YUKLEME_KM IS NULL OR YUKLEME_KM = 0) AND @YUKLEME = 1 THEN 1 ELSE YUKLEME END) END
                            WHERE ID = @ID
                            ";

                        // Parameter names match the @ placeholders without the prefix; the same
                        // list is also handed to Log as the record of what was written.
                        List<CreaParameter> cols = new List<CreaParameter>();


                        cols.Add(new CreaParameter("TERMINAL_IRSALIYE_NO", ss.TERMINAL_IRSALIYE_NO));
                        cols.Add(new CreaParameter("YUKLEME_KM", ss.YUKLEME_KM));
                        cols.Add(new CreaParameter("YUKLEME_TARIHI", ss.YUKLEME_TARIHI));
                        cols.Add(new CreaParameter("KANTAR_BOS_KG", ss.KANTAR_BOS_KG));
                        cols.Add(new CreaParameter("KANTAR_DOLU_KG", ss.KANTAR_DOLU_KG));
                        cols.Add(new CreaParameter("SURUCU_ID", ss.SURUCU_ID));
                        cols.Add(new CreaParameter("SURUCU2_ID", ss.SURUCU2_ID));
                        cols.Add(new CreaParameter("TERMINAL_CIKIS_ISLEM_BOYLAM", ss.TERMINAL_CIKIS_ISLEM_BOYLAM));
                        cols.Add(new CreaParameter("TERMINAL_CIKIS_ISLEM_ENLEM", ss.TERMINAL_CIKIS_ISLEM_ENLEM));
                        cols.Add(new CreaParameter("ID", ss.ID));
                        cols.Add(new CreaParameter("YUKLEME", ss.YUKLEME));


                        // The update and its log entry are not in a transaction: if the update
                        // succeeds and Log throws, the row stays changed while the exception
                        // propagates.
                        Db.ExecuteNonQuery(UPDATE, cols.ToArray());
                        // Logged against the trip ID with table SEFER in database PO_DB, using the
                        // parameter values sent, not the values the CASE expressions kept.
                        Log(ss.ID, "SEFER", "PO_DB", cols);
                    }

                    #endregion

                    #region Dönüş

                    // Runs whenever the incoming DONUS is 1, whether or not loading was handled in
                    // the same call.
                    if (ss.DONUS == 1)
                    {
                        // The arrival coordinates and DONUS_KM keep any stored nonzero value.
                        // DONUS_TARIHI is rewritten on every call, becoming GETDATE() when the
                        // parameter is NULL and @DONUS_KM > 0. DONUS is set to 1 only when
                        // DONUS_KM was empty before this statement, following the same pre-update
                        // rule as the loading block.
                        string UPDATE = @"
                            UPDATE
                            PO_DB.dbo.SEFER SET
                            TERMINAL_VARIS_ISLEM_BOYLAM = CASE WHEN (TERMINAL_VARIS_ISLEM_BOYLAM = 0 OR TERMINAL_VARIS_ISLEM_BOYLAM IS NULL) THEN @TERMINAL_VARIS_ISLEM_BOYLAM ELSE TERMINAL_VARIS_ISLEM_BOYLAM END,
                            TERMINAL_VARIS_ISLEM_ENLEM = CASE WHEN (TERMINAL_VARIS_ISLEM_ENLEM = 0 OR TERMINAL_VARIS_ISLEM_ENLEM IS NULL) THEN @TERMINAL_VARIS_ISLEM_ENLEM ELSE TERMINAL_VARIS_ISLEM_ENLEM END,
                            DONUS_TARIHI = (CASE WHEN @DONUS_TARIHI IS NULL AND @DONUS_KM > 0 THEN GETDATE() ELSE @DONUS_TARIHI END),
                            DONUS_KM = CASE WHEN (DONUS_KM = 0 OR DONUS_KM IS NULL) THEN @DONUS_KM ELSE DONUS_KM END,
                            DONUS = CASE WHEN @DONUS = 0 THEN DONUS ELSE (CASE WHEN (DONUS_KM IS NULL OR DONUS_KM = 0) AND @DONUS = 1 THEN 1 ELSE DONUS END) END
                            WHERE ID = @ID
                            ";

                        // Holds only the six values the return statement references, in no
                        // required order, because binding is by name.
                        List<CreaParameter> cols = new List<CreaParameter>();


                        cols.Add(new CreaParameter("TERMINAL_VARIS_ISLEM_BOYLAM", ss.TERMINAL_VARIS_ISLEM_BOYLAM));
                        cols.Add(new CreaParameter("TERMINAL_VARIS_ISLEM_ENLEM", ss.TERMINAL_VARIS_ISLEM_ENLEM));
                        cols.Add(new CreaParameter("DONUS_TARIHI", ss.DONUS_TARIHI));
                        cols.Add(new CreaParameter("DONUS_KM", ss.DONUS_KM));
                        cols.Add(new CreaParameter("ID", ss.ID));
                        cols.Add(new CreaParameter("DONUS", ss.DONUS));

                        // Executed and then logged under the trip ID, like the loading update.
                        Db.ExecuteNonQuery(UPDATE, cols.ToArray());
                        Log(ss.ID, "SEFER", "PO_DB", cols);
                    }

                    #endregion
                    #region YÜKLEME EDİLMİŞ SİPARİŞLER

                    // Order processing needs a non-empty SIPARISLER array; a null or empty array
                    // skips it without error.
                    if (ss.SIPARISLER != null && ss.SIPARISLER.Length > 0)
                    {

                        // TAHLIYE_TARIHI is filled only when still NULL, using the parameter or
                        // GETDATE() when the parameter is NULL and @VARIS_KM > 0. TAHLIYE_MIKTAR
                        // and VARIS_KM fill only when 0 or NULL. ISLEM_BOYLAM and ISLEM_ENLEM fill
                        // only when NULL, so a stored 0 is kept, unlike the trip coordinates. The
                        // cancellation fields, station masses, YOGUNLUK, SICAKLIK and BASINC are
                        // overwritten on every call. OTOMASYON becomes 1 only when TAHLIYE_MIKTAR
                        // was empty before the update.
                        string SEFER_SIPARSILER_UPDATE = @"
                        UPDATE
                        PO_DB.dbo.SEFER_SIPARISLER SET
                        TAHLIYE_TARIHI = CASE WHEN TAHLIYE_TARIHI IS NULL THEN (CASE WHEN @TAHLIYE_TARIHI IS NULL AND @VARIS_KM > 0 THEN GETDATE() ELSE @TAHLIYE_TARIHI END) ELSE TAHLIYE_TARIHI END,
                        TAHLIYE_MIKTAR = CASE WHEN (TAHLIYE_MIKTAR IS NULL OR TAHLIYE_MIKTAR = 0) THEN @TAHLIYE_MIKTAR ELSE TAHLIYE_MIKTAR END,
                        VARIS_KM = CASE WHEN (VARIS_KM = 0 OR VARIS_KM IS NULL) THEN @VARIS_KM ELSE VARIS_KM END,
                        OPERATOR_IRSALIYE_NO = REPLACE(@OPERATOR_IRSALIYE_NO, CHAR(31), ''),
                        ISLEM_BOYLAM =  CASE WHEN ISLEM_BOYLAM IS NULL THEN @ISLEM_BOYLAM ELSE ISLEM_BOYLAM END,
                        ISLEM_ENLEM = CASE WHEN ISLEM_ENLEM IS NULL THEN @ISLEM_ENLEM ELSE ISLEM_ENLEM END,
                        TAHLIYE_IPTAL = @TAHLIYE_IPTAL,
                        TAHLIYE_IPTAL_ACIKLAMA = @TAHLIYE_IPTAL_ACIKLAMA,
                        TAHLIYE_IPTAL_STATU = @TAHLIYE_IPTAL_STATU,
                        ISTASYON_CIKIS_MAS = @ISTASYON_CIKIS_MAS,
                        OTOMASYON = CASE WHEN @OTOMASYON = 0 THEN OTOMASYON ELSE (CASE WHEN (TAHLIYE_MIKTAR IS NULL OR TAHLIYE_MIKTAR = 0) AND @OTOMASYON = 1 THEN 1 ELSE OTOMASYON END) END,
                        ISTASYON_VARIS_MAS_HAM = @ISTASYON_VARIS_MAS_HAM,
                        YOGUNLUK = @YOGUNLUK,
                        SICAKLIK = @SICAKLIK,
                        BASINC = @BASINC
                        WHERE ID = @ID
                        ";
                        // Orders are handled one at a time, each with its own queries, so an
                        // exception on one order leaves earlier orders already written.
                        for (int k = 0; k < ss.SIPARISLER.Length; k++)
                        {
                            // Orders whose IKMAL is not 1 are skipped entirely: no update, no
                            // integration rows and no message.
                            if (ss.SIPARISLER[k].IKMAL == 1)
                            {
                                // These stay at their defaults when the lookup finds no row, for
                                // example when the order is cancelled or belongs to another trip.
                                // A BILDIRIM_IKMAL of 0 then still allows a delivery message.
                                int LS_FIRMA_ID = 0;
                                string PLAKA = string.Empty;
                                string SURUCU = string.Empty;
                                string TERMINAL_KODU = string.Empty;
                                string TERMINAL_ADI = string.Empty;
                                string MUSTERI_UNVAN = string.Empty;
                                int BAYI_KODU = 0;
                                int BILDIRIM_IKMAL = 0;
                                int BOLGE_ID = 0;
                                // The connection string sqlPO_DB is used directly here instead of
                                // the Db helper, so this lookup does not touch the shared
                                // connection.
                                using (SqlConnection connection = new SqlConnection(sqlPO_DB))
                                {
                                    // Returns at most one row: the trip joined to this order only
                                    // while the order's IPTAL_TARIHI is NULL. BILDIRIM_IKMAL is 1
                                    // when an active SEFER_BILDIRIM row of TUR 2 already exists
                                    // for this trip and order, and ISNULL turns no match into 0.
                                    using (SqlCommand command = new SqlCommand(@"
                                        SELECT
                                        S.*,
                                        (SELECT A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
                                        (SELECT A.ADI + ' ' + A.SOYADI FROM PO_DB.dbo.SURUCULER AS A WHERE A.ID = S.SURUCU_ID) AS SURUCU,
                                        (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) AS TERMINAL_KODU,
                                        (select top 1 t.ADI from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) AS TERMINAL_ADI,
                                        SIP.MUSTERI_UNVAN,
                                        (SELECT M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_KODU,
                                        ISNULL((SELECT TOP 1 1 FROM PO_DB.dbo.SEFER_BILDIRIM AS SB WHERE SB.IPTAL_TARIHI IS NULL AND SB.SEFER_ID = S.ID AND SB.SIPARIS_ID = SIP.ID AND SB.TUR = 2), 0) AS BILDIRIM_IKMAL
                                        FROM PO_DB.dbo.SEFER AS S INNER JOIN PO_DB.dbo.SEFER_SIPARISLER AS SIP ON SIP.SEFER_ID = S.ID AND SIP.IPTAL_TARIHI IS NULL AND SIP.ID = @SIP_ID
                                        WHERE S.ID = @ID
                                        ", connection))
                                    {
                                        // ss.ID and the order ID together pin the row; the trip ID
                                        // alone would return one row per active order.
                                        command.Parameters.Add(new SqlParameter("@ID", ss.ID));
                                        command.Parameters.Add(new SqlParameter("@SIP_ID", ss.SIPARISLER[k].ID));
                                        connection.Open();
                                        var r = command.ExecuteReader();
                                        // Only the first row is read; the casts that follow expect
                                        // int and string column types and throw
                                        // InvalidCastException on any other type, which reaches
                                        // the outer catch.
                                        if (r.Read())
                                        {
                                            // LS_FIRMA_ID comes from the stored trip and is later
                                            // written into the message rows, while message texts
                                            // are chosen by ss.LS_FIRMA_ID from the request.
                                            LS_FIRMA_ID = r["LS_FIRMA_ID"] == DBNull.Value ? 0 : (int)r["LS_FIRMA_ID"];
                                            PLAKA = r["PLAKA"] == DBNull.Value ? "" : (string)r["PLAKA"];
                                            SURUCU = r["SURUCU"] == DBNull.Value ? "" : (string)r["SURUCU"];
                                            TERMINAL_KODU = r["TERMINAL_KODU"] == DBNull.Value ? "" : (string)r["TERMINAL_KODU"];
                                            TERMINAL_ADI = r["TERMINAL_ADI"] == DBNull.Value ? "" : (string)r["TERMINAL_ADI"];
                                            MUSTERI_UNVAN = r["MUSTERI_UNVAN"] == DBNull.Value ? "" : (string)r["MUSTERI_UNVAN"];
                                            BAYI_KODU = r["BAYI_KODU"] == DBNull.Value ? 0 : (int)r["BAYI_KODU"];
                                            // The subquery yields the int literal 1 and ISNULL
                                            // supplies int 0, so the int cast matches both cases.
                                            BILDIRIM_IKMAL = r["BILDIRIM_IKMAL"] == DBNull.Value ? 0 : (int)r["BILDIRIM_IKMAL"];
                                            BOLGE_ID = r["BOLGE_ID"] == DBNull.Value ? 0 : (int)r["BOLGE_ID"];
                                        }
                                        // The reader is closed before the connection, and the
                                        // using blocks then dispose the command and connection.
                                        r.Close();
                                        r.Dispose();
                                    }
                                    connection.Close();
                                }

                                // True only when a non-cancelled integration row with CREA_STATU 1
                                // and a positive ORDER_NUMBER exists for this order, which gates
                                // all later integration inserts.
                                bool otomasyon_gonderildi = false;

                                // Runs on the shared Db connection, which is closed right after
                                // reading so the next Db call starts fresh.
                                var rdr_ = Db.GetDataReader("SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS PS WHERE PS.SIPARIS_ID = @SIPARIS_ID AND PS.IPTAL = 0 AND PS.CREA_STATU = 1 AND PS.ORDER_NUMBER > 0", new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID));

                                if (rdr_.Read())
                                {
                                    otomasyon_gonderildi = true;
                                }

                                // The reader is closed before CloseConnection, and a single Read
                                // is enough because only existence matters.
                                rdr_.Close();
                                Db.CloseConnection();


                                // Needs both an earlier send and a positive delivered amount; a
                                // null TAHLIYE_MIKTAR fails the check and no integration row is
                                // queued for that order.
                                if (otomasyon_gonderildi && ss.SIPARISLER[k].TAHLIYE_MIKTAR != null && ss.SIPARISLER[k].TAHLIYE_MIKTAR > 0)
                                {
                                    // Set from the query below, which selects between the
                                    // terminal-change path and the plain update path.
                                    bool terminal_degistirildi_ = false;

                                    // Returns a row when some active CREA_STATU 1 integration row,
                                    // linked through the order's planned order (P_SIPARIS_ID), has
                                    // a TERMINAL_ID different from the trip's current TERMINAL_ID.
                                    // In other words, the order was sent with a terminal the trip
                                    // no longer has.
                                    var rdr_terminal_degisimi_var_mi = Db.GetDataReader


(@"
                                            SELECT
                                            1
                                            FROM PO_DB.dbo.SEFER AS S 
                                            WHERE S.ID = @SEFER_ID
                                            AND EXISTS(SELECT 1
                                            FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS ESIP
                                            WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.IPTAL_TARIHI IS NULL AND PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID AND PSIP.ID = ESIP.P_SIPARIS_ID)
                                            AND ESIP.CREA_STATU = 1 
                                            AND (ESIP.IPTAL IS NULL OR ESIP.IPTAL = 0)
                                            AND ESIP.TERMINAL_ID <> S.TERMINAL_ID)
                                            "
  , new CreaParameter("SEFER_ID", ss.ID)
, new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID));

                                    // One row is enough; the query returns either nothing or a
                                    // single row because it filters on S.ID.
                                    if (rdr_terminal_degisimi_var_mi.Read())
                                    {
                                        terminal_degistirildi_ = true;
                                    }

                                    // Closed the same way as the earlier check, before the next
                                    // Db.ExecuteNonQuery.
                                    rdr_terminal_degisimi_var_mi.Close();
                                    Db.CloseConnection();



                                    // The three statements run in a fixed order. First a
                                    // CREA_STATU 3 cancellation row is inserted, then the existing
                                    // CREA_STATU 1 rows are flagged IPTAL = 1, and last a fresh
                                    // CREA_STATU 1 row is inserted with the trip's current
                                    // terminal. Both inserts copy ORDER_NUMBER from the newest row
                                    // with status 1 or 2 and do not filter on IPTAL, so flagging
                                    // the old rows does not change the number they copy.
                                    if (terminal_degistirildi_)
                                    {
                                        // The cancellation row takes LS_FIRMA_ID from the session,
                                        // not from the trip, and takes P_SIPARIS_ID from the first
                                        // planned order for this order.
                                        Db.ExecuteNonQuery(@"

INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
(
 [CREA_STATU]
,[ERP_STATU]
,[ORDER_NUMBER]
,[GONDERILDI]
,[ONCELIKLI]
,[LS_FIRMA_ID]
,[P_SIPARIS_ID]
,[IPTAL]
,[IPTAL_ACIKLAMA]
,[SEFER_ID]
,[SIPARIS_ID]
,[SISTEM]
,[IPTAL_KODU]
)
VALUES
(
 3
,0
,(select top 1 s.ORDER_NUMBER from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s where s.SIPARIS_ID = @SIPARIS_ID and (s.CREA_STATU = 1 or s.CREA_STATU = 2) and s.ORDER_NUMBER > 0 order by s.ID desc)
,0
,'E'
,@LS_FIRMA_ID
,(SELECT TOP 1 AB.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS AB WHERE AB.SEFER_SIPARIS_ID = @SIPARIS_ID)
,1
,'TERMINAL_DEGISIKLIGI'
,0
,0
,'OTOMASYON-TERMINAL-IPTAL'
,'LA'
)

"
, new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                                        // This UPDATE must stay between the two inserts: run after
                                        // the new CREA_STATU 1 insert, it would flag that new row
                                        // as cancelled too, since it matches every non-cancelled
                                        // status-1 row of the order.
                                        Db.ExecuteNonQuery(@"UPDATE SOLDALOR_ENTEGRASYON_SIPARIS SET IPTAL=1, IPTAL_ACIKLAMA='TERMINAL_DEGISIKLIGI' WHERE CREA_STATU = 1 AND IPTAL = 0 AND SIPARIS_ID = @SIPARIS_ID"
, new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID));


                                        // Most columns are filled by subqueries on the planned
                                        // order, customers, trip, vehicles, operator and
                                        // terminals. Only date, amount, waybill number, trip,
                                        // order and driver come from the request. A planned order
                                        // lookup that finds nothing leaves its column NULL. SURUCU
                                        // is the driver's full name, looked up by ss.SURUCU_ID.
                                        Db.ExecuteNonQuery(@"

INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
(
 [CREA_STATU]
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
,[SEVKIYAT_YONTEMI]
,[MUHTELIF_IRSALIYE_NO]
,[BAYI_IRSALIYE_NO]
,[TERMINAL_KODU]
,[TERMINAL_ID]
,[IPTAL]
,[SEFER_ID]
,[SIPARIS_ID]
,[SURUCU]
,[SISTEM])
VALUES
(
 1
,0
,(select top 1 s.ORDER_NUMBER from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s where s.SIPARIS_ID = @SIPARIS_ID and (s.CREA_STATU = 1 or s.CREA_STATU = 2) and s.ORDER_NUMBER > 0 order by s.ID desc)
,0
,'E'
,(select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(select top 1 s.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER s where s.IPTAL_TARIHI is null and s.BAYI_KODU = (select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID))
,(SELECT TOP 1 PSIP.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,@TAHLIYE_TARIHI
,(SELECT TOP 1 (SELECT TOP 1 A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,@MIKTAR
,(SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,null
,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(SELECT TOP 1 (SELECT TOP 1 OP.SEVKIYAT_YONTEMI FROM PO_DB.dbo.OPERATOR_FIRMA AS OP WHERE OP.ID = S.NAKLIYECI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,(SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,@BAYI_IRSALIYE_NO
,(SELECT TOP 1 (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,(SELECT TOP 1 S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,0
,@SEFER_ID
,@SIPARIS_ID
,(SELECT S.ADI + ' ' + S.SOYADI FROM PO_DB.dbo.SURUCULER AS S WHERE S.ID = @SURUCU)
,'OTOMASYON-TERMINAL-KAYIT'
)

"
, new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
, new CreaParameter("MIKTAR", ss.SIPARISLER[k].TAHLIYE_MIKTAR)
, new CreaParameter("BAYI_IRSALIYE_NO", ss.SIPARISLER[k].OPERATOR_IRSALIYE_NO)
, new CreaParameter("TAHLIYE_TARIHI", ss.SIPARISLER[k].TAHLIYE_TARIHI)
, new CreaParameter("SEFER_ID", ss.ID)
, new CreaParameter("SURUCU", ss.SURUCU_ID));
                                    }
                                    else
                                    {
                                        // Without a terminal change a CREA_STATU 2 row with the
                                        // same fields is added, and earlier status-1 rows stay
                                        // active. Each qualifying call adds another row, with
                                        // ORDER_NUMBER copied from the newest status 1 or 2 row.
                                        Db.ExecuteNonQuery(@"
INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
(
 [CREA_STATU]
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
,[SEVKIYAT_YONTEMI]
,[MUHTELIF_IRSALIYE_NO]
,[BAYI_IRSALIYE_NO]
,[TERMINAL_KODU]
,[TERMINAL_ID]
,[IPTAL]
,[SEFER_ID]
,[SIPARIS_ID]
,[SURUCU]
,[SISTEM])
VALUES
(
 2
,0
,(select top 1 s.ORDER_NUMBER from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s where s.SIPARIS_ID = @SIPARIS_ID and (s.CREA_STATU = 1 or s.CREA_STATU = 2) and s.ORDER_NUMBER > 0 order by s.ID desc)
,0
,'E'
,(select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(select top 1 s.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER s where s.IPTAL_TARIHI is null and s.BAYI_KODU = (select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID))
,(SELECT TOP 1 PSIP.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,@TAHLIYE_TARIHI
,(SELECT TOP 1 (SELECT TOP 1 A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,@MIKTAR
,(SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,null
,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,(SELECT TOP 1 (SELECT TOP 1 OP.SEVKIYAT_YONTEMI FROM PO_DB.dbo.OPERATOR_FIRMA AS OP WHERE OP.ID = S.NAKLIYECI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,(SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,@BAYI_IRSALIYE_NO
,(SELECT TOP 1 (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
,(SELECT TOP 1 S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
,0
,@SEFER_ID
,@SIPARIS_ID
,(SELECT S.ADI + ' ' + S.SOYADI FROM PO_DB.dbo.SURUCULER AS S WHERE S.ID = @SURUCU)
,'OTOMASYON-GUNCELLE'
)
                                        ", new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
               , new CreaParameter("MIKTAR", ss.SIPARISLER[k].TAHLIYE_MIKTAR)
               , new CreaParameter("BAYI_IRSALIYE_NO", ss.SIPARISLER[k].OPERATOR_IRSALIYE_NO)
               , new CreaParameter("TAHLIYE_TARIHI", ss.SIPARISLER[k].TAHLIYE_TARIHI)
               , new CreaParameter("SEFER_ID", ss.ID)
               , new CreaParameter("SURUCU", ss.SURUCU_ID));
                                    }



                                }

                                // OTOMASYON is bound to IKMAL, which is always 1 inside this
                                // branch, so the SQL's keep-existing case for @OTOMASYON = 0 is
                                // not reached from here.
                                List<CreaParameter> cols = new List<CreaParameter>();

                                cols.Add(new CreaParameter("TAHLIYE_TARIHI", ss.SIPARISLER[k].TAHLIYE_TARIHI));
                                cols.Add(new CreaParameter("TAHLIYE_MIKTAR", ss.SIPARISLER[k].TAHLIYE_MIKTAR));
                                cols.Add(new CreaParameter("VARIS_KM", ss.SIPARISLER[k].VARIS_KM));
                                cols.Add(new CreaParameter("OPERATOR_IRSALIYE_NO", ss.SIPARISLER[k].OPERATOR_IRSALIYE_NO));
                                cols.Add(new CreaParameter("ISLEM_BOYLAM", ss.SIPARISLER[k].ISLEM_BOYLAM));
                                cols.Add(new CreaParameter("ISLEM_ENLEM", ss.SIPARISLER[k].ISLEM_ENLEM));
                                cols.Add(new CreaParameter("TAHLIYE_IPTAL", ss.SIPARISLER[k].TAHLIYE_IPTAL));
                                cols.Add(new CreaParameter("TAHLIYE_IPTAL_ACIKLAMA", ss.SIPARISLER[k].TAHLIYE_IPTAL_ACIKLAMA));
                                cols.Add(new CreaParameter("TAHLIYE_IPTAL_STATU", ss.SIPARISLER[k].TAHLIYE_IPTAL_STATU));
                                cols.Add(new CreaParameter("OTOMASYON", ss.SIPARISLER[k].IKMAL));
                                cols.Add(new CreaParameter("ISTASYON_CIKIS_MAS", ss.SIPARISLER[k].ISTASYON_CIKIS_MAS));
                                cols.Add(new CreaParameter("ID", ss.SIPARISLER[k].ID));
                                cols.Add(new CreaParameter("ISTASYON_VARIS_MAS_HAM", ss.SIPARISLER[k].ISTASYON_VARIS_MAS_HAM));
                                cols.Add(new CreaParameter("YOGUNLUK", ss.SIPARISLER[k].YOGUNLUK));
                                cols.Add(new CreaParameter("SICAKLIK", ss.SIPARISLER[k].SICAKLIK));
                                cols.Add(new CreaParameter("BASINC", ss.SIPARISLER[k].BASINC));

                                // The order row is updated after the integration inserts, which
                                // take their amount and date from the request rather than from
                                // this row.
                                Db.ExecuteNonQuery(SEFER_SIPARSILER_UPDATE, cols.ToArray());

                                // Logged under the order ID with table SEFER_SIPARISLER,
                                // separately from the trip-level log entries.
                                Log(ss.SIPARISLER[k].ID, "SEFER_SIPARISLER", "PO_DB", cols);

                                // A cancelled delivery leads to a cancellation message and, when
                                // the order had been sent, cancellation integration rows. Any
                                // other delivery can lead to a delivery message.
                                if (ss.SIPARISLER[k].TAHLIYE_IPTAL == 1)
                                {
                                    // An empty cancellation reason stores no message, but the
                                    // integration cancellation below still runs.
                                    if (!string.IsNullOrEmpty(ss.SIPARISLER[k].TAHLIYE_IPTAL_ACIKLAMA))
                                    {
                                        // Placeholders: {0} dealer code and title, {1} send time,
                                        // {2} planned amount, {3} reason, {4} contact, {5} company
                                        // and {6} phone, all filled by string.Format.
                                        String _html = @"
                                                <p>Sayın <strong>{0}</strong>,</p>
                                                <p>Tarafınıza teslim edilmek üzere planlanan Otogaz sevkiyatınız <strong>iptal</strong> edilmiştir;</p>
                                                <hr/>
                                                <ul>
                                                <li><strong>Sevkiyat Tarihi :&nbsp;</strong><strong>{1}</strong></li>
                                                <li>Ürün Adı : Otogaz</li>
                                                <li><strong>Miktar : {2}</strong></li>
                                                <li><strong>İptal Nedeni : {3}</strong></li>
                                                </ul>
                                                <hr/>
                                                <p>Sipariş işlemleri için <a href=\""mailto: {4}\""><strong>{4}</strong></a> e-posta adresine bildirimde bulunabilirsiniz.</p>
                                                <p>&nbsp;</p>
                                                <p>Saygılarımızla,</p>
                                                <p>&nbsp;</p>
                                                <p><strong>{5}</strong></p>
                                                <p><strong>Hizmet Merkezi Müdürlüğü</strong><p>
                                                <p><strong>{6}</strong></p>
                                                ";

                                        // {1} is the current local time, not a delivery time. {2}
                                        // reads PLANLANAN_TAHLIYE_MIKTAR.Value, which throws if
                                        // that value is null. N0 formats with the current
                                        // culture's group separator, so 12500 becomes "12,500 Kg"
                                        // under an English culture. The last three values depend
                                        // on ss.LS_FIRMA_ID: 96 and 95 select fixed texts and any
                                        // other value gives empty strings.
                                        string MSJ = string.Format(_html, BAYI_KODU + " " + MUSTERI_UNVAN
                                        , DateTime.Now.ToString("dd.MM.yyyy HH:mm"),
                                        ss.SIPARISLER[k].PLANLANAN_TAHLIYE_MIKTAR.Value.ToString("N0") + " Kg", ss.SIPARISLER[k].TAHLIYE_IPTAL_ACIKLAMA,
                                        ss.LS_FIRMA_ID == 96 ? "lpgsiparis@ornekenerji.example" : ss.LS_FIRMA_ID == 95 ? "Deneme Akaryakıt Sipariş Mail Adresi" : "",
                                        ss.LS_FIRMA_ID == 96 ? "Örnek Enerji A.Ş." : ss.LS_FIRMA_ID == 95 ? "Deneme Akaryakıt A.Ş." : "",
                                        ss.LS_FIRMA_ID == 96 ? "444 0000" : ss.LS_FIRMA_ID == 95 ? "Hizmet Tel No" : "");

                                        // TUR 3 marks a cancellation message; the lookup's
                                        // BILDIRIM_IKMAL counts only TUR 2, so a cancellation
                                        // message does not block a later delivery message.
                                        Db.ExecuteNonQuery(@"
                                    INSERT INTO PO_DB.dbo.SEFER_BILDIRIM(SEFER_ID, SIPARIS_ID, OLUSTURMA_TARIHI, MSJ, LS_FIRMA_ID, MUSTERI_ID, KONU, TUR)
                                    VALUES(@SEFER_ID, @SIPARIS_ID, GETDATE(), @MSJ, @LS_FIRMA_ID, @MUSTERI_ID, 'Planlanan Otogaz Sevkiyat İptali Hk.', 3)
                                    ", new CreaParameter("SEFER_ID", ss.ID)
                                    , new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
                                    , new CreaParameter("MSJ", MSJ)
                                    , new CreaParameter("MUSTERI_ID", ss.SIPARISLER[k].MUSTERI_ID)
                                    , new CreaParameter("LS_FIRMA_ID", LS_FIRMA_ID));
                                    }

                                    // Independent of the message: an order that was sent is
                                    // cancelled in the integration table even without a reason
                                    // text. When TAHLIYE_MIKTAR was also positive, the insert rows
                                    // above have already been added in the same pass.
                                    if (otomasyon_gonderildi)
                                    {
                                        // The CREA_STATU 3 row carries reason ARACTA_IPTAL_EDILDI
                                        // and copies ORDER_NUMBER from the newest status 1 or 2
                                        // row, the same way as the terminal-change cancellation.
                                        Db.ExecuteNonQuery(@"
INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
(
 [CREA_STATU]
,[ERP_STATU]
,[ORDER_NUMBER]
,[GONDERILDI]
,[ONCELIKLI]
,[LS_FIRMA_ID]
,[P_SIPARIS_ID]
,[IPTAL]
,[IPTAL_ACIKLAMA]
,[SEFER_ID]
,[SIPARIS_ID]
,[SISTEM]
,[IPTAL_KODU]
)
VALUES
(
 3
,0
,(select top 1 s.ORDER_NUMBER from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s where s.SIPARIS_ID = @SIPARIS_ID and (s.CREA_STATU = 1 or s.CREA_STATU = 2) and s.ORDER_NUMBER > 0 order by s.ID desc)
,0
,'E'
,@LS_FIRMA_ID
,(SELECT TOP 1 SP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP WHERE SP.SEFER_SIPARIS_ID = @SIPARIS_ID)
,1
,'ARACTA_IPTAL_EDILDI'
,0
,0
,'OTOMASYON-IPTAL'
,'LA'
)
", new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                                        // Flags only status-1 rows, so the CREA_STATU 2 update
                                        // rows of this order keep IPTAL as it was.
                                        Db.ExecuteNonQuery(@"UPDATE SOLDALOR_ENTEGRASYON_SIPARIS SET IPTAL=1, IPTAL_ACIKLAMA='ARACTA_IPTAL_EDILDI' WHERE CREA_STATU = 1 AND IPTAL = 0 AND SIPARIS_ID = @SIPARIS_ID"
, new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID));
                                    }


                                }
                                else
                                {
                                    // A delivery message is stored only when no active TUR 2
                                    // message existed at lookup time and both the date and the
                                    // amount were sent. A repeated submission of the same delivery
                                    // therefore finds the earlier message and adds none.
                                    if (BILDIRIM_IKMAL == 0 && ss.SIPARISLER[k].TAHLIYE_TARIHI != null && ss.SIPARISLER[k].TAHLIYE_MIKTAR != null)
                                    {
                                        // Placeholders: {0} dealer code and title, {1} delivery
                                        // time, {2} plate, {3} driver, {4} amount, {5} waybill
                                        // number, {6} contact, {7} company and {8} phone.
                                        String _html = @"
                                            <p>Sayın <strong>{0}</strong>,</p>
                                            <p>Tarafınıza teslim edilen Otogaz sevkiyat bilgileri aşağıdadır;</p>
                                            <hr/>
                                            <ul>
                                            <li><strong>Teslim Tarihi :&nbsp;</strong><strong>{1}</strong></li>
                                            <li>İrsaliye No : {5}</li>
                                            <li>Araç Plaka No : {2}</li>
                                            <li>Sürücü Adı : {3}</li>
                                            <li>Ürün Adı : Otogaz</li>
                                            <li><strong>Miktar : {4}</strong></li>
                                            </ul>
                                            <hr/>
                                            <p>Sevkiyatın size ait olmadığını düşünüyorsanız <a href=\""mailto: {6}\""><strong>{6}</strong></a> e-posta adresine bildirimde bulunabilirsiniz.</p>
                                            <p>&nbsp;</p>
                                            <p>Saygılarımızla,</p>
                                            <p>&nbsp;</p>
                                            <p><strong>{7}</strong></p>
                                            <p><strong>Hizmet Merkezi Müdürlüğü</strong><p>
                                            <p><strong>{8}</strong></p>
                                            ";

                                        // Unlike the cancellation text, this one uses the reported
                                        // TAHLIYE_TARIHI: a delivery at 14:05 on the 3rd of March
                                        // 2024 prints as "03.03.2024 14:05". Plate and driver come
                                        // from the lookup and are empty strings when it found
                                        // nothing.
                                        string MSJ = string.Format(_html, BAYI_KODU + " " + MUSTERI_UNVAN
              , ss.SIPARISLER[k].TAHLIYE_TARIHI.Value.ToString("dd.MM.yyyy HH:mm"), PLAKA, SURUCU,
              ss.SIPARISLER[k].TAHLIYE_MIKTAR.Value.ToString("N0") + " Kg", ss.SIPARISLER[k].OPERATOR_IRSALIYE_NO,
              ss.LS_FIRMA_ID == 96 ? "perakende@ornekenerji.example" : ss.LS_FIRMA_ID == 95 ? "Deneme Akaryakıt Sipariş Mail Adresi" : "",
              ss.LS_FIRMA_ID == 96 ? "Örnek Enerji A.Ş." : ss.LS_FIRMA_ID == 95 ? "Deneme Akaryakıt A.Ş." : "",
              ss.LS_FIRMA_ID == 96 ? "444 0000" : ss.LS_FIRMA_ID == 95 ? "Hizmet Tel No" : "");

                                        // TUR 2 is the type the lookup's BILDIRIM_IKMAL tests,
                                        // which is what stops a second delivery message for the
                                        // same trip and order.
                                        Db.ExecuteNonQuery(@"
                                            INSERT INTO PO_DB.dbo.SEFER_BILDIRIM(SEFER_ID, SIPARIS_ID, OLUSTURMA_TARIHI, MSJ, LS_FIRMA_ID, MUSTERI_ID, KONU, TUR)
                                            VALUES(@SEFER_ID, @SIPARIS_ID, GETDATE(), @MSJ, @LS_FIRMA_ID, @MUSTERI_ID, 'Teslim Edilen Otogaz Sevkiyat Bilgisi Hk.', 2)
                                            "
                                            , new CreaParameter("SEFER_ID", ss.ID)
                                            , new CreaParameter("SIPARIS_ID", ss.SIPARISLER[k].ID)
                                            , new CreaParameter("MSJ", MSJ)
                                            , new CreaParameter("MUSTERI_ID", ss.SIPARISLER[k].MUSTERI_ID)
                                            , new CreaParameter("LS_FIRMA_ID", LS_FIRMA_ID));
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                }

                #endregion

                // The cache is read after all writes, keyed by device ID only, so every session of
                // the same device shares one entry.
                var res_ = CACHE.Get<SEFER>("SaveOtomasyonSeferler-" + ss.CIHAZ_ID);

                // Records whether any incoming order was flagged IKMAL = 1, meaning order rows may
                // have changed in this call.
                bool yukleme_olan_var = false;

                if (ss.SIPARISLER != null && ss.SIPARISLER.Length > 0)
                {
                    // Find returns the first match or null, so an array with no IKMAL = 1 order
                    // leaves the flag false.
                    var sip = ss.SIPARISLER.ToList().Find(x => x.IKMAL == 1);
                    if (sip != null)
                    {
                        yukleme_olan_var = true;
                    }
                }

                // The cached trip is returned only when this call flagged no loading, no return
                // and no order. For example, a polling call with YUKLEME 0, DONUS 0 and all IKMAL
                // 0 gets the cached object, while any flag set to 1 forces a rebuild and a fresh
                // cache entry.
                if (res_ != null && ss.YUKLEME == 0 && ss.DONUS == 0 && !yukleme_olan_var)
                {
                    return res_;
                }
                else
                {
                    // A new object that stays at ID 0 when no trip row is found, and ID 0 chooses
                    // the empty-result branch below.
                    SEFER rest_ = new SEFER();

                    // Picks the trip with the earliest YUKLEME_TARIHI among the firm's trips that
                    // are not cancelled, are loaded and have no DONUS_TARIHI. The trip's
                    // KAMYON_CEKICI_ID must be linked to this CIHAZ_ID in LS_CIHAZLAR of the
                    // IXDETEC database. Loading coordinates come from a TERMINALLER row of TUR 1,
                    // return coordinates from a row of TUR 2.
                    string cmd3 = @"

SELECT TOP 1
S.*,
(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU_ID) AS SURUCU_1_ISIM,
(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU2_ID) AS SURUCU_2_ISIM,
(SELECT ARC.PLAKA FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(select t.BOYLAM from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID and t.TUR = 1) AS YUKLEME_BOYLAM,
(select t.ENLEM from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID  and t.TUR = 1) AS YUKLEME_ENLEM,
(select t.BOYLAM from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE  and t.TUR = 2) AS DONUS_BOYLAM,
(select t.ENLEM from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE and t.TUR = 2) AS DONUS_ENLEM
FROM PO_DB.dbo.SEFER AS S
WHERE 
S.IPTAL_TARIHI IS NULL 
AND S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.DONUS_TARIHI IS NULL
AND S.YUKLEME_TARIHI IS NOT NULL
AND EXISTS(SELECT 1 FROM IXDETEC.dbo.LS_CIHAZLAR AS C WHERE C.CIHAZ_ID = @CIHAZ_ID AND C.ARAC_ID = S.KAMYON_CEKICI_ID)
ORDER BY S.YUKLEME_TARIHI

";

                    // The firm filter uses LsSession.LS_FIRMA_ID, not the incoming ss.LS_FIRMA_ID.
                    var rdr3 = Db.GetDataReader(cmd3, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("CIHAZ_ID", ss.CIHAZ_ID));

                    // No row means no open trip, so rest_.ID stays 0.
                    if (rdr3.Read())
                    {
                        rest_.SURUCU_1_ISIM = rdr3["SURUCU_1_ISIM"] == DBNull.Value ? "" : (string)rdr3["SURUCU_1_ISIM"];
                        rest_.SURUCU_2_ISIM = rdr3["SURUCU_2_ISIM"] == DBNull.Value ? "" : (string)rdr3["SURUCU_2_ISIM"];
                        rest_.PLAKA = rdr3["PLAKA"] == DBNull.Value ? "" : (string)rdr3["PLAKA"];
                        // Each cast must match the column's SQL type, float for double and bigint
                        // for the long ID, or an InvalidCastException reaches the catch block.
                        rest_.ARAC_DARA = rdr3["ARAC_DARA"] == DBNull.Value ? 0 : (double)rdr3["ARAC_DARA"];
                        rest_.DONUS_KM = rdr3["DONUS_KM"] == DBNull.Value ? 0 : (int)rdr3["DONUS_KM"];
                        rest_.DONUS_TARIHI = rdr3["DONUS_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)rdr3["DONUS_TARIHI"];
                        rest_.ID = rdr3["ID"] == DBNull.Value ? (long)0 : (long)rdr3["ID"];
                        rest_.IRSALIYE_MIKTAR = rdr3["IRSALIYE_MIKTAR"] == DBNull.Value ? 0 : (double)rdr3["IRSALIYE_MIKTAR"];
                        rest_.KANTAR_BOS_KG = rdr3["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)rdr3["KANTAR_BOS_KG"];
                        rest_.KANTAR_DOLU_KG = rdr3["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)rdr3["KANTAR_DOLU_KG"];
                        rest_.SURUCU2_ID = rdr3["SURUCU2_ID"] == DBNull.Value ? 0 : (int)rdr3["SURUCU2_ID"];
                        rest_.SURUCU_ID = rdr3["SURUCU_ID"] == DBNull.Value ? 0 : (int)rdr3["SURUCU_ID"];
                        rest_.TERMINAL_ADI = rdr3["TERMINAL_ADI"] == DBNull.Value ? "" : (string)rdr3["TERMINAL_ADI"];
                        rest_.TERMINAL_ID = rdr3["TERMINAL_ID"] == DBNull.Value ? 0 : (int)rdr3["TERMINAL_ID"];
                        rest_.TERMINAL_IRSALIYE_NO = rdr3["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)rdr3["TERMINAL_IRSALIYE_NO"];
                        rest_.TOPLAM_YUKLEME_MIKTARI = rdr3["TOPLAM_YUKLEME_MIKTARI"] == DBNull.Value ? 0 : (double)rdr3["TOPLAM_YUKLEME_MIKTARI"];
                        rest_.YUKLEME_KM = rdr3["YUKLEME_KM"] == DBNull.Value ? 0 : (int)rdr3["YUKLEME_KM"];
                        rest_.YUKLEME_TARIHI = rdr3["YUKLEME_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)rdr3["YUKLEME_TARIHI"];
                        rest_.TERMINAL_CIKIS_ISLEM_BOYLAM = rdr3["TERMINAL_CIKIS_ISLEM_BOYLAM"] == DBNull.Value ? 0 : (double)rdr3["TERMINAL_CIKIS_ISLEM_BOYLAM"];
                        rest_.TERMINAL_CIKIS_ISLEM_ENLEM = rdr3["TERMINAL_CIKIS_ISLEM_ENLEM"] == DBNull.Value ? 0 : (double)rdr3["TERMINAL_CIKIS_ISLEM_ENLEM"];
                        rest_.TERMINAL_VARIS_ISLEM_BOYLAM = rdr3["TERMINAL_VARIS_ISLEM_BOYLAM"] == DBNull.Value ? 0 : (double)rdr3["TERMINAL_VARIS_ISLEM_BOYLAM"];
                        rest_.TERMINAL_VARIS_ISLEM_ENLEM = rdr3["TERMINAL_VARIS_ISLEM_ENLEM"] == DBNull.Value ? 0 : (double)rdr3["TERMINAL_VARIS_ISLEM_ENLEM"];
                        // CIHAZ_ID and SESSION are copied from the request rather than read from
                        // the database.
                        rest_.CIHAZ_ID = ss.CIHAZ_ID;
                        rest_.SESSION = ss.SESSION;
                        // Both flags are returned as 0 whatever is stored, so a client that sends
                        // this object back unchanged triggers neither the loading nor the return
                        // update.
                        rest_.YUKLEME = 0;
                        rest_.DONUS = 0;
                        // double.ToString() uses the current culture, so a comma decimal separator
                        // is turned into a dot. For example "32,8597" becomes "32.8597", and NULL
                        // gives an empty string.
                        rest_.YUKLEME_BOYLAM = rdr3["YUKLEME_BOYLAM"] == DBNull.Value ? "" : ((double)rdr3["YUKLEME_BOYLAM"]).ToString().Replace(",", ".");
                        rest_.YUKLEME_ENLEM = rdr3["YUKLEME_ENLEM"] == DBNull.Value ? "" : ((double)rdr3["YUKLEME_ENLEM"]).ToString().Replace(",", ".");
                        rest_.DONUS_BOYLAM = rdr3["DONUS_BOYLAM"] == DBNull.Value ? "" : ((double)rdr3["DONUS_BOYLAM"]).ToString().Replace(",", ".");
                        rest_.DONUS_ENLEM = rdr3["DONUS_ENLEM"] == DBNull.Value ? "" : ((double)rdr3["DONUS_ENLEM"]).ToString().Replace(",", ".");

                        // Runs after the DBNull checks, so ingilizcelestir receives an empty
                        // string rather than null for missing names and plates.
                        rest_.SURUCU_1_ISIM = ingilizcelestir(rest_.SURUCU_1_ISIM).Trim();
                        rest_.SURUCU_2_ISIM = ingilizcelestir(rest_.SURUCU_2_ISIM).Trim();
                        rest_.PLAKA = ingilizcelestir(rest_.PLAKA).Trim();
                    }
                    // The trip reader must be closed and the connection released before the orders
                    // query, which goes through the same Db helper.
                    rdr3.Close();
                    Db.CloseConnection();

                    // The order and description queries run only when a trip row was found.
                    if (rest_.ID != 0)
                    {
                        #region Siparişler
                        List<SEFER_SIPARISLER> ress = new List<SEFER_SIPARISLER>();

                        // Lists the trip's non-cancelled orders when the trip has a
                        // SEFERE_CIKIS_TARIHI and the order is not a gas draw (GAZ_CEKIMI NULL or
                        // 0). An order is dropped while an active stop (no KALDIRILDIGI_TARIH)
                        // exists for the ORDER_NUMBER of a non-cancelled ERP_STATU 1 integration
                        // row. That row must be linked to the order's active planned order with
                        // EKLEME = 1. Customer fields come from the first non-cancelled customer
                        // row sharing the order customer's BAYI_KODU, and coordinates from the
                        // first active delivery site with that code.
                        string cmd2 = @"
SELECT
W.*,
(SELECT TOP 1 MSEV.BOYLAM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSEV WHERE MSEV.BAYI_KODU = W.BAYI_KODU AND MSEV.IPTAL_TARIHI IS NULL) AS BOYLAM,
(SELECT TOP 1 MSEV.ENLEM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSEV WHERE MSEV.BAYI_KODU = W.BAYI_KODU AND MSEV.IPTAL_TARIHI IS NULL) AS ENLEM
FROM
(
SELECT
SIP.*,
(SELECT TOP 1 M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS BAYI_KODU,
(SELECT TOP 1 M.ADRES FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS ADRES,
(SELECT TOP 1 M.LPG_LISANS_NO FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS LPG_LISANS_NO,
(SELECT TOP 1 M.VERGI_DAIRESI FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS VERGI_DAIRESI,
(SELECT TOP 1 M.VERGI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS VERGI_KODU,
(SELECT S.SEFERE_CIKIS_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.SEFERE_CIKIS_TARIHI IS NOT NULL) AS SEFERE_CIKIS_TARIHI,
(SELECT U.ADI FROM PO_DB.DBO.URUN_CINSI AS U WHERE U.ID = SIP.URUN_CINSI_ID) AS URUN_ADI
FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP
WHERE 
SIP.IPTAL_TARIHI IS NULL 
AND SIP.SEFER_ID = @SEFER_ID 
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.SEFERE_CIKIS_TARIHI IS NOT NULL)
AND (SIP.GAZ_CEKIMI IS NULL OR SIP.GAZ_CEKIMI = 0)
) AS W
WHERE 
NOT EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D 
WHERE D.KALDIRILDIGI_TARIH IS NULL
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS P WHERE P.IPTAL = 0 AND  
EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = W.ID AND PSIP.IPTAL_TARIHI IS NULL AND PSIP.IPTAL = 0 AND PSIP.EKLEME = 1 AND P.P_SIPARIS_ID = PSIP.ID) 
AND P.ERP_STATU = 1 AND P.ORDER_NUMBER = D.ORDER_NUMBER)
)
";

                        // Filters by the trip ID just read, not by ss.ID, so the orders always
                        // belong to the trip that is returned.
                        var rdr2 = Db.GetDataReader(cmd2, new CreaParameter("SEFER_ID", rest_.ID));

                        // Each row becomes one SEFER_SIPARISLER; the local named SEFER holds an
                        // order, not a trip.
                        while (rdr2.Read())
                        {
                            SEFER_SIPARISLER SEFER = new SEFER_SIPARISLER();
                            SEFER.DOLUM_ONCESI_SEVIYE = rdr2["DOLUM_ONCESI_SEVIYE"] == DBNull.Value ? 0 : (double)rdr2["DOLUM_ONCESI_SEVIYE"];
                            SEFER.DOLUM_SONRASI_SEVIYE = rdr2["DOLUM_SONRASI_SEVIYE"] == DBNull.Value ? 0 : (double)rdr2["DOLUM_SONRASI_SEVIYE"];
                            SEFER.ID = rdr2["ID"] == DBNull.Value ? (long)0 : (long)rdr2["ID"];
                            SEFER.BAYI_KODU = rdr2["BAYI_KODU"] == DBNull.Value ? 0 : (int)rdr2["BAYI_KODU"];
                            SEFER.MUSTERI_ID = rdr2["MUSTERI_ID"] == DBNull.Value ? 0 : (int)rdr2["MUSTERI_ID"];
                            SEFER.OPERATOR_IRSALIYE_NO = rdr2["OPERATOR_IRSALIYE_NO"] == DBNull.Value ? "" : (string)rdr2["OPERATOR_IRSALIYE_NO"];
                            SEFER.PLANLANAN_TAHLIYE_MIKTAR = rdr2["PLANLANAN_TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)rdr2["PLANLANAN_TAHLIYE_MIKTAR"];
                            SEFER.TAHLIYE_IPTAL = rdr2["TAHLIYE_IPTAL"] == DBNull.Value ? 0 : (int)rdr2["TAHLIYE_IPTAL"];
                            SEFER.TAHLIYE_IPTAL_ACIKLAMA = rdr2["TAHLIYE_IPTAL_ACIKLAMA"] == DBNull.Value ? "" : (string)rdr2["TAHLIYE_IPTAL_ACIKLAMA"];
                            SEFER.TAHLIYE_IPTAL_STATU = rdr2["TAHLIYE_IPTAL_STATU"] == DBNull.Value ? "" : (string)rdr2["TAHLIYE_IPTAL_STATU"];
                            SEFER.TAHLIYE_MIKTAR = rdr2["TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)rdr2["TAHLIYE_MIKTAR"];
                            SEFER.TAHLIYE_TARIHI = rdr2["TAHLIYE_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)rdr2["TAHLIYE_TARIHI"];
                            SEFER.VARIS_KM = rdr2["VARIS_KM"] == DBNull.Value ? 0 : (int)rdr2["VARIS_KM"];
                            SEFER.ISLEM_BOYLAM = rdr2["ISLEM_BOYLAM"] == DBNull.Value ? 0 : (double)rdr2["ISLEM_BOYLAM"];
                            SEFER.ISLEM_ENLEM = rdr2["ISLEM_ENLEM"] == DBNull.Value ? 0 : (double)rdr2["ISLEM_ENLEM"];
                            SEFER.ISTASYON_CIKIS_MAS = rdr2["ISTASYON_CIKIS_MAS"] == DBNull.Value ? (long)0 : (long)rdr2["ISTASYON_CIKIS_MAS"];
                            SEFER.ONCELIK = rdr2["ONCELIK"] == DBNull.Value ? 0 : (int)rdr2["ONCELIK"];
                            SEFER.ONCELIK_BOLGE = rdr2["ONCELIK_BOLGE"] == DBNull.Value ? 0 : (int)rdr2["ONCELIK_BOLGE"];
                            // ONCELIK wins when nonzero, otherwise ONCELIK_BOLGE is used. For
                            // example, ONCELIK 0 with ONCELIK_BOLGE 3 gives SIRA 3, and ONCELIK 2
                            // gives SIRA 2.
                            SEFER.SIRA = SEFER.ONCELIK == 0 ? SEFER.ONCELIK_BOLGE : SEFER.ONCELIK;
                            // Missing text fields get "." instead of an empty string; the checks
                            // below restore "." when conversion and trimming leave nothing.
                            SEFER.EPDK_LISANS_NO = rdr2["LPG_LISANS_NO"] == DBNull.Value ? "." : (string)rdr2["LPG_LISANS_NO"];
                            SEFER.VERGI_KODU = rdr2["VERGI_KODU"] == DBNull.Value ? "." : (string)rdr2["VERGI_KODU"];
                            SEFER.MUSTERI_UNVAN = rdr2["MUSTERI_UNVAN"] == DBNull.Value ? "." : (string)rdr2["MUSTERI_UNVAN"];
                            SEFER.ADRES = rdr2["ADRES"] == DBNull.Value ? "." : (string)rdr2["ADRES"];
                            SEFER.VERGI_DAIRESI = rdr2["VERGI_DAIRESI"] == DBNull.Value ? "." : (string)rdr2["VERGI_DAIRESI"];
                            SEFER.MUSTERI_UNVAN = ingilizcelestir(SEFER.MUSTERI_UNVAN).Trim();
                            SEFER.ADRES = ingilizcelestir(SEFER.ADRES).Trim();
                            SEFER.VERGI_DAIRESI = ingilizcelestir(SEFER.VERGI_DAIRESI).Trim();
                            SEFER.EPDK_LISANS_NO = ingilizcelestir(SEFER.EPDK_LISANS_NO).Trim();
                            SEFER.MUSTERI_UNVAN = string.IsNullOrEmpty(SEFER.MUSTERI_UNVAN) ? "." : SEFER.MUSTERI_UNVAN;
                            SEFER.ADRES = string.IsNullOrEmpty(SEFER.ADRES) ? "." : SEFER.ADRES;
                            SEFER.VERGI_DAIRESI = string.IsNullOrEmpty(SEFER.VERGI_DAIRESI) ? "." : SEFER.VERGI_DAIRESI;
                            SEFER.EPDK_LISANS_NO = string.IsNullOrEmpty(SEFER.EPDK_LISANS_NO) ? "." : SEFER.EPDK_LISANS_NO;
                            // Returned orders carry IKMAL 0, so sending the list back unchanged
                            // writes nothing for them.
                            SEFER.IKMAL = 0;
                            // ISTASYON_VARIS_MAS_HAM is read as a string and defaults to ".", and
                            // the value is bound back into the SEFER_SIPARISLER update on a later
                            // call.
                            SEFER.ISTASYON_VARIS_MAS_HAM = rdr2["ISTASYON_VARIS_MAS_HAM"] == DBNull.Value ? "." : (string)rdr2["ISTASYON_VARIS_MAS_HAM"];
                            SEFER.ENLEM = rdr2["ENLEM"] == DBNull.Value ? 0 : (double)rdr2["ENLEM"];
                            SEFER.BOYLAM = rdr2["BOYLAM"] == DBNull.Value ? 0 : (double)rdr2["BOYLAM"];
                            // A missing product row falls back to the name "LPG".
                            SEFER.URUN_ADI = rdr2["URUN_ADI"] == DBNull.Value ? "LPG" : (string)rdr2["URUN_ADI"];
                            // Both print flags are set to 1 for every returned order.
                            SEFER.K_YAZDIR = 1;
                            SEFER.M_YAZDIR = 1;

                            ress.Add(SEFER);
                        }

                        rdr2.Close();
                        Db.CloseConnection();
                        #endregion

                        // OrderBy is a stable sort, so orders with equal SIRA keep the order in
                        // which the query returned them.
                        rest_.SIPARISLER = ress.OrderBy(x => x.SIRA).ToArray();

                        if (rest_ != null && rest_.SIPARISLER != null && rest_.SIPARISLER.Length > 0)
                        {
                            // INDEX is the zero-based position after sorting, so the first order
                            // by SIRA gets 0.
                            for (int i = 0; i < rest_.SIPARISLER.Length; i++)
                            {
                                rest_.SIPARISLER[i].INDEX = i;
                            }
                        }
                    }
                    else
                    {
                        // The empty result is returned without touching the cache, so any entry
                        // stored earlier for this device stays and can still be served to later
                        // calls that flag nothing.
                        SEFER SEFER = new SEFER();
                        SEFER.ID = 0;
                        SEFER.CIHAZ_ID = ss.CIHAZ_ID;
                        SEFER.SESSION = ss.SESSION;
                        return SEFER;
                    }

                    #region Açıklamalar

                    // Loads the firm's active TAHLIYE_IPTAL descriptions, which are sent with the
                    // trip alongside its orders.
                    List<TABLO_ACIKLAMA> aciklamalar = new List<TABLO_ACIKLAMA>();
                    var rdr_acik = Db.GetDataReader(@"
SELECT
A.ID,
A.ACIKLAMA
FROM PO_DB.dbo.TABLO_ACIKLAMA AS A
WHERE A.IPTAL_TARIHI IS NULL AND A.TABLO = @TABLO AND A.LS_FIRMA_ID = @LS_FIRMA_ID
"
, new CreaParameter("TABLO", "TAHLIYE_IPTAL"), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    // Every matching row is added in the order the query returns it; no ORDER BY
                    // is given.
                    while (rdr_acik.Read())
                    {
                        TABLO_ACIKLAMA ACIKLAMA = new TABLO_ACIKLAMA();
                        ACIKLAMA.ID = rdr_acik["ID"] == DBNull.Value ? 0 : (int)rdr_acik["ID"];
                        ACIKLAMA.ACIKLAMA = rdr_acik["ACIKLAMA"] == DBNull.Value ? "" : (string)rdr_acik["ACIKLAMA"];

                        aciklamalar.Add(ACIKLAMA);
                    }
                    rdr_acik.Close();
                    Db.CloseConnection();
                    #endregion
                    // An empty array, not null, is set when the firm has no descriptions.
                    rest_.ACIKLAMALAR = aciklamalar.ToArray();

                    #region Log
                    // CIHAZ_LOG is always returned as an empty array.
                    List<CIHAZ_LOG> loglar = new List<CIHAZ_LOG>();
                    rest_.CIHAZ_LOG = loglar.ToArray();
                    #endregion

                    // The old entry is removed before the new one is added, so the next call that
                    // flags nothing receives this rebuilt object. The stored object is the same
                    // instance that is returned.
                    CACHE.Clear("SaveOtomasyonSeferler-" + ss.CIHAZ_ID);
                    CACHE.Add<SEFER>(rest_, "SaveOtomasyonSeferler-" + ss.CIHAZ_ID, 10); //Cache 10 dakika
                    return rest_;
                }



            }
            catch (Exception ex)
            {
                // Releases the shared connection that a failed Db call may have left open, then
                // wraps the exception with the raw request text from data so the failing payload
                // appears in the error.
                Db.CloseConnection();
                throw CreateException(ex, Messages.Hatatipi.Hata, "SaveOtomasyonSeferlerGuncel << " + data + " >>");
            }
        }
    }
}

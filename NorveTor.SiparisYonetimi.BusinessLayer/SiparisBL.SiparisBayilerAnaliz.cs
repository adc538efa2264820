/*
 * Reads dealer tank and delivery analytics for the firm in the current session, and stores a
 * chosen payment condition for a planned order. Each read method sends one parameterized SQL query
 * filtered by LsSession.LS_FIRMA_ID. It walks the DbDataReader into DTOs, turning DBNull into
 * empty strings, zero or false, then closes the reader and the shared Db connection and returns an
 * array. The write method sends two UPDATE statements in one batch. Every method wraps any
 * exception through CreateException as a technical error tagged with its own name.
 */
using System;
using System.Collections.Generic;
using MirolorFramework.BLBase;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.CommonClasses;
using System.Data.Common;
using System.Data.SqlClient;
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MessagingToolkit.QRCode.Codec;
using System.Drawing.Imaging;
using NorveTor.SiparisYonetimi.IBusinessLayer;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Lists the terminals from which the firm's active dealers were last supplied, one entry
        /// per terminal. The query finds each dealer's latest order by discharge date whose order,
        /// discharge and trip are not cancelled. It keeps only dealers whose last trip has
        /// OPERASYON_ID 1 and groups by terminal, so two dealers served from the same terminal
        /// yield one row. Dealers with no such order drop out.
        /// </summary>
        public CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER[] GetBayiYuklemeAnalizTerminaller()
        {
            try
            {
                List<CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER> records = new List<CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER>();

                // Terminal code and coordinates come from TERMINALLER by RID. The colour comes
                // from the non-cancelled TERMINAL_RENK_KODLARI row for that code, compared under
                // TURKISH_CI_AS; a terminal with no colour row still appears, with RENK NULL.
                DbDataReader dr = Db.GetDataReader(@"

SELECT
Z.*,
(SELECT TRK.RENK FROM PO_DB.dbo.TERMINAL_RENK_KODLARI AS TRK WHERE TRK.IPTAL_TARIHI IS NULL AND TRK.TERMINAL_KODU = Z.TERMINAL_KODU COLLATE TURKISH_CI_AS) AS RENK
FROM
(
SELECT
(select top 1 t.KODU2 from PO_DB.dbo.TERMINALLER as t where t.RID = Y.TERMINAL_ID) AS TERMINAL_KODU,
Y.TERMINAL_ADI,
(select top 1 t.BOYLAM from PO_DB.dbo.TERMINALLER as t where t.RID = y.TERMINAL_ID) AS BOYLAM,
(select top 1 t.ENLEM from PO_DB.dbo.TERMINALLER as t where t.RID = y.TERMINAL_ID) AS ENLEM
FROM
(
SELECT
W.BAYI_KODU,
CASE WHEN  LEN(W.UNVAN) >= 15 THEN SUBSTRING(W.UNVAN,0,15) + '...' ELSE W.UNVAN END AS UNVAN,
W.SON_SEFER_ID,
(SELECT S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = W.SON_SEFER_ID) AS TERMINAL_ID,
(SELECT S.TERMINAL_ADI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = W.SON_SEFER_ID) AS TERMINAL_ADI,
(SELECT S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = W.SON_SEFER_ID) AS SON_YUKLEME_TARIHI
FROM
(
SELECT
M.BAYI_KODU,
M.UNVAN,
(SELECT TOP 1 SIP.SEFER_ID FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.IPTAL_TARIHI IS NULL AND (SIP.TAHLIYE_IPTAL = 0 OR SIP.TAHLIYE_IPTAL IS NULL) AND SIP.MUSTERI_ID = M.ID AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.IPTAL_TARIHI IS NULL) ORDER BY SIP.TAHLIYE_TARIHI DESC) AS SON_SEFER_ID
FROM PO_DB.dbo.MUSTERILER AS M
WHERE M.IPTAL_TARIHI IS NULL AND M.LS_FIRMA_ID = @LS_FIRMA_ID
) AS W WHERE W.SON_SEFER_ID IS NOT NULL AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = W.SON_SEFER_ID AND S.OPERASYON_ID = 1)
) AS Y GROUP BY Y.TERMINAL_ID, Y.TERMINAL_ADI
) AS Z 

",
                       new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                while (dr.Read())
                {
                    CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER record = new CUSTOM_BAYI_YUKLEME_ANALIZ_TERMINALLER();

                    record.ADI = dr["TERMINAL_ADI"] == DBNull.Value ? "" : (string)dr["TERMINAL_ADI"];
                    record.KODU = dr["TERMINAL_KODU"] == DBNull.Value ? "" : (string)dr["TERMINAL_KODU"];
                    // The coordinate is rendered with the current culture and any comma turned
                    // into a dot, so 40,1234 under a comma-decimal culture becomes 40.1234.
                    record.ENLEM = dr["ENLEM"] == DBNull.Value ? "" : dr["ENLEM"].ToString().Replace(",", ".");
                    record.BOYLAM = dr["BOYLAM"] == DBNull.Value ? "" : dr["BOYLAM"].ToString().Replace(",", ".");
                    record.RENK = dr["RENK"] == DBNull.Value ? "" : (string)dr["RENK"];

                    records.Add(record);
                }
                // The reader is closed before the connection. Both closes run only on the success
                // path; the catch block closes just the connection.
                dr.Close();
                Db.CloseConnection();
                return records.ToArray();
            }
            catch (Exception ex)
            {
                Db.CloseConnection();
                throw CreateException(ex, EHataTipi.TeknikselHata, "GetBayiYuklemeAnalizTerminaller", true);
            }
        }

        /// <summary>
        /// Writes the payment condition for planId to SEFER_PLANLANAN_SIPARISLER by ID and to
        /// SOLDALOR_ENTEGRASYON_SIPARIS by P_SIPARIS_ID in one batch, so both tables carry the same
        /// text.
        /// </summary>
        public bool SetSiparisOdemeSekli(int planId, string odemeSekli)
        {
            try
            {
                Db.ExecuteNonQuery(@"UPDATE SEFER_PLANLANAN_SIPARISLER SET ODEME_KOSULU = @ODEME_KOSULU WHERE ID = @ID
                                     UPDATE SOLDALOR_ENTEGRASYON_SIPARIS set ODEME_KOSULU = @ODEME_KOSULU where P_SIPARIS_ID = @ID",
                       new CreaParameter("ID", planId),
                       new CreaParameter("ODEME_KOSULU", odemeSekli));

                // Returns true whenever the batch runs without an exception, even if no row
                // matched planId; failures surface only as exceptions.
                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.TeknikselHata, "SetSiparisOdemeSekli", true);
            }
        }
        /// <summary>
        /// Builds the order-planning table for delivery day tarih, with one row per active dealer
        /// that has an LPG licence number and a terminal distance. Rows arrive sorted by suggested
        /// order quantity, largest first. C# then adds a 1-based sequence number and the allowed
        /// payment options.
        /// </summary>
        public CUSTOM_SIPARIS_ANALIZ[] GetSiparisBayiler(DateTime tarih)
        {
            try
            {
                List<CUSTOM_SIPARIS_ANALIZ> records = new List<CUSTOM_SIPARIS_ANALIZ>();

                // In the innermost layer, tank level is TANK1, or the mean of TANK1 and TANK2 when
                // TANK2 is non-zero (60 and 40 give 50). Drop rate is SATIS_HIZI_KG / capacity *
                // 100 (500 over 10000 gives 5), or -1 when either is zero. RENK is green when a
                // non-cancelled planned order for the dealer sits on a plan dated the same day as
                // @TARIH. EN_SON_SIPARIS_ID is the highest order id with a positive, uncancelled
                // discharge on a live trip.
                string sqlText = @"
SELECT
Z.BOLGE,
Z.BOLGE_ID,
Z.BAYI_KODU,
Z.BAYI_SEHIR,
Z.BAYI_UNVAN,
Z.TERMINAL_KODU,
Z.DTS,
Z.DBS,
Z.TOPLAM_TANK_KAPASITE_KG,
Z.MAX_DOLUM_SEVIYESI,
Z.MAX_DOLUM_MIKTARI_KG,
Z.KIRITIK_SEVIYE,
Z.STOK_OUT_SEVIYE,
Z.TERMINALE_UZAKLIK_KM,
Z.DIREK_VARIS_SURESI_DK,
Z.SON_IKMAL_TARIHI,
Z.SON_IKMAL_MIKTARI,
ROUND((Z.SON_TOPLAM_TANK_SEVIYE/100),2) AS SON_TOPLAM_TANK_SEVIYE,
Z.TANK_SEVIYE_GUNCELLEME_TARIHI,
ROUND(CONVERT(float, (Z.SEVIYE_DUSUS_HIZI/100)),4) AS SEVIYE_DUSUS_HIZI,
Z.KRITIK_SEVIYEYE_GELME_SURESI,
Z.STOK_OUT_OLMA_SURESI,
Z.VARIS_SURESINE_GORE_KALACAK_KG,
Z.VARIS_SURESINE_GORE_KALACAK_SEVIYE,
ROUND((Z.SIPARIS_MIKTARI / 2),0) AS SIPARIS_MIKTARI,
Z.SATIS_HIZI_KG,


Z.RENK,
Z.KARA_LISTE_BAYI
FROM
(
SELECT
Y.*,
CASE WHEN Y.KRITIK_SEVIYEYE_GELME_SURESI_DK > 0 AND Y.SEVIYE_DUSUS_HIZI <> -1 THEN CAST(FLOOR(ROUND((Y.KRITIK_SEVIYEYE_GELME_SURESI_DK*60) / 60.0, 0) * 60 / 86400) AS VARCHAR(10)) + ' GUN ' + CONVERT(VARCHAR(5), DATEADD(SECOND, ROUND((Y.KRITIK_SEVIYEYE_GELME_SURESI_DK*60) / 60.0, 0) * 60, '19000101'), 8) ELSE '' END AS KRITIK_SEVIYEYE_GELME_SURESI,
CASE WHEN Y.STOK_OUT_OLMA_SURESI_DK > 0 AND Y.SEVIYE_DUSUS_HIZI <> -1 THEN CAST(FLOOR(ROUND((Y.STOK_OUT_OLMA_SURESI_DK*60) / 60.0, 0) * 60 / 86400) AS VARCHAR(10)) + ' GUN ' + CONVERT(VARCHAR(5), DATEADD(SECOND, ROUND((Y.STOK_OUT_OLMA_SURESI_DK*60) / 60.0, 0) * 60, '19000101'), 8) ELSE '' END AS STOK_OUT_OLMA_SURESI,
CASE WHEN Y.SEVIYE_DUSUS_HIZI = -1 OR Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE < 0 THEN 0 ELSE ROUND(Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE * Y.TOPLAM_TANK_KAPASITE_KG,0) END AS VARIS_SURESINE_GORE_KALACAK_KG,
CASE WHEN Y.SEVIYE_DUSUS_HIZI = -1 OR Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE < 0  THEN 0 ELSE Y.MAX_DOLUM_MIKTARI_KG - ROUND(Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE * Y.TOPLAM_TANK_KAPASITE_KG,0) END AS SIPARIS_MIKTARI,
CASE WHEN Y.TERMINAL_ID = 0 OR Y.TERMINAL_ID IS NULL THEN 'L16' ELSE (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = Y.TERMINAL_ID) END AS TERMINAL_KODU,
CASE WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERI_IZLEME_LISTESI AS MI WHERE MI.IPTAL_TARIHI IS NULL  AND MI.BAYI_KODU = Y.BAYI_KODU) THEN 1 ELSE 0 END AS KARA_LISTE_BAYI
FROM
(
SELECT
W.*,
CASE WHEN W.SEVIYE_DUSUS_HIZI = -1 THEN 0 ELSE ((((W.SON_TOPLAM_TANK_SEVIYE/100) - W.KIRITIK_SEVIYE)/W.SEVIYE_DUSUS_HIZI) * 100) * 60 END AS KRITIK_SEVIYEYE_GELME_SURESI_DK,
CASE WHEN W.SEVIYE_DUSUS_HIZI = -1 THEN 0 ELSE ((((W.SON_TOPLAM_TANK_SEVIYE/100) - W.STOK_OUT_SEVIYE)/W.SEVIYE_DUSUS_HIZI) * 100) * 60 END AS STOK_OUT_OLMA_SURESI_DK,
ROUND((CASE WHEN W.SEVIYE_DUSUS_HIZI = -1 THEN 0 ELSE (W.SON_TOPLAM_TANK_SEVIYE - ((W.SEVIYE_DUSUS_HIZI) * ((W.DIREK_VARIS_SURESI_DK/60) + (DATEDIFF(HOUR,GETDATE(), @TARIH))))) / 100  END),2) AS VARIS_SURESINE_GORE_KALACAK_SEVIYE,
(SELECT S.ID FROM PO_DB.dbo.SEFER AS S WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.SEFER_ID = S.ID AND SIP.ID = W.EN_SON_SIPARIS_ID)) AS SEFER_ID,
ISNULL((SELECT S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.SEFER_ID = S.ID AND SIP.ID = W.EN_SON_SIPARIS_ID)),148146) AS TERMINAL_ID,
(SELECT SIP.TAHLIYE_TARIHI FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = W.EN_SON_SIPARIS_ID) AS SON_IKMAL_TARIHI,
(SELECT SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = W.EN_SON_SIPARIS_ID) AS SON_IKMAL_MIKTARI
FROM
(
SELECT
M.ID,
M.BAYI_KODU,
(SELECT TOP 1 B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = M.BOLGE_ID) AS BOLGE,
M.BOLGE_ID,
M.DBS,
M.DTS,
M.UNVAN AS BAYI_UNVAN,
M.SEHIR AS BAYI_SEHIR,
M.TOPLAM_TANK_KAPASITE_KG,
M.MAX_DOLUM_SEVIYESI,
M.MAX_DOLUM_MIKTARI_KG,
M.SATIS_HIZI_KG,
M.KIRITIK_SEVIYE,
M.STOK_OUT_SEVIYE,
M.TERMINALE_UZAKLIK_KM,
M.DIREK_VARIS_SURESI_DK,
M.GENEL_VARIS_SURESI_DK,
ROUND((CASE WHEN ISNULL(M.TANK2,0) = 0 THEN ISNULL(M.TANK1,0) ELSE ((ISNULL(M.TANK1,0) + ISNULL(M.TANK2,0)) / 2) END),2)  AS SON_TOPLAM_TANK_SEVIYE,
M.TANK_UPDATE_TARIH AS TANK_SEVIYE_GUNCELLEME_TARIHI,
CASE WHEN M.SATIS_HIZI_KG = 0 OR M.TOPLAM_TANK_KAPASITE_KG = 0 THEN -1 ELSE ROUND(((M.SATIS_HIZI_KG / M.TOPLAM_TANK_KAPASITE_KG) * 100),2) END AS SEVIYE_DUSUS_HIZI,
CASE 
WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SPS WHERE SPS.ISTASYON_NO = M.BAYI_KODU AND SPS.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN AS P WHERE P.ID = SPS.SEFER_PLANLANAN_ID AND CONVERT(date, CONVERT(nvarchar, P.TARIH, 102)) = CONVERT(date, @TARIH))) THEN '#1e992a' 
ELSE '#ffffff' END AS RENK,
(SELECT MAX(SIPP.ID)
FROM PO_DB.DBO.SEFER_SIPARISLER AS SIPP 
WHERE 
EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS MM WHERE MM.ID = SIPP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU) 
AND SIPP.IPTAL_TARIHI IS NULL 
AND SIPP.TAHLIYE_IPTAL = 0
AND SIPP.TAHLIYE_MIKTAR > 0
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS SS WHERE SS.ID = SIPP.SEFER_ID AND SS.IPTAL_TARIHI IS NULL)) AS EN_SON_SIPARIS_ID
FROM PO_DB.dbo.MUSTERILER AS M
WHERE M.IPTAL_TARIHI IS NULL AND M.LS_FIRMA_ID = @LS_FIRMA_ID AND M.LPG_LISANS_NO IS NOT NULL AND M.TERMINALE_UZAKLIK_KM IS NOT NULL
) AS W
) AS Y
) AS Z ORDER BY Z.SIPARIS_MIKTARI DESC
";

                // Allowed payment options per account type. ToArray gives each record its own
                // copy, so changing one record's options leaves the others untouched.
                List<string> odemeKosullariDBS = new List<string>();
                odemeKosullariDBS.Add("DBS");
                odemeKosullariDBS.Add("Peşin");
                odemeKosullariDBS.Add("Havale");

                List<string> odemeKosullariDTS = new List<string>();
                odemeKosullariDTS.Add("DTS");
                odemeKosullariDTS.Add("Peşin");

                List<string> odemeKosullariBaskalari = new List<string>();
                odemeKosullariBaskalari.Add("Havale");
                odemeKosullariBaskalari.Add("Peşin");

                int siraNo = 1;

                // TARIH is tarih plus ten hours, so midnight becomes 10:00 that day. The
                // plan-colour test compares dates only, but the arrival forecast uses
                // DATEDIFF(HOUR, GETDATE(), @TARIH). Minutes to critical = ((level/100 -
                // critical)/rate)*100*60, so level 50, critical 0.2 and rate 5 give 360. Level at
                // arrival = (level - rate*(direct minutes/60 + hours until @TARIH))/100, so 50 -
                // 5*(1+5) gives 0.20.
                DbDataReader dr = Db.GetDataReader(sqlText,
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                        new CreaParameter("TARIH", tarih.AddHours(10)));

                while (dr.Read())
                {
                    CUSTOM_SIPARIS_ANALIZ record = new CUSTOM_SIPARIS_ANALIZ();
                    record.BAYI_KODU = dr["BAYI_KODU"] == DBNull.Value ? 0 : (int)dr["BAYI_KODU"];
                    record.BAYI_SEHIR = dr["BAYI_SEHIR"] == DBNull.Value ? "" : (string)dr["BAYI_SEHIR"];
                    record.BAYI_UNVAN = dr["BAYI_UNVAN"] == DBNull.Value ? "" : (string)dr["BAYI_UNVAN"];
                    record.BOLGE = dr["BOLGE"] == DBNull.Value ? "" : (string)dr["BOLGE"];
                    record.BOLGE_ID = dr["BOLGE_ID"] == DBNull.Value ? 0 : (int)dr["BOLGE_ID"];
                    record.DBS = dr["DBS"] == DBNull.Value ? 0 : (int)dr["DBS"];
                    // The column is read as int, so DIREK_VARIS_SURESI_DK/60 in the SQL is integer
                    // division: 90 minutes count as 1 hour in the arrival forecast.
                    record.DIREK_VARIS_SURESI_DK = dr["DIREK_VARIS_SURESI_DK"] == DBNull.Value ? 0 : (int)dr["DIREK_VARIS_SURESI_DK"];
                    record.DTS = dr["DTS"] == DBNull.Value ? 0 : (int)dr["DTS"];
                    record.KIRITIK_SEVIYE = dr["KIRITIK_SEVIYE"] == DBNull.Value ? 0 : (double)dr["KIRITIK_SEVIYE"];
                    // The text splits minutes into whole days (seconds / 86400) and a remainder
                    // shown as HH:MM, using DATEADD from 1900-01-01 with style 8 cut to five
                    // characters. So 360 minutes give 0 GUN 06:00 and 1500 give 1 GUN 01:00. It is
                    // empty when the minutes are not positive or the rate is -1.
                    record.KRITIK_SEVIYEYE_GELME_SURESI = dr["KRITIK_SEVIYEYE_GELME_SURESI"] == DBNull.Value ? "" : (string)dr["KRITIK_SEVIYEYE_GELME_SURESI"];
                    record.MAX_DOLUM_MIKTARI_KG = dr["MAX_DOLUM_MIKTARI_KG"] == DBNull.Value ? 0 : (int)dr["MAX_DOLUM_MIKTARI_KG"];
                    record.MAX_DOLUM_SEVIYESI = dr["MAX_DOLUM_SEVIYESI"] == DBNull.Value ? 0 : (double)dr["MAX_DOLUM_SEVIYESI"];
                    record.RENK = dr["RENK"] == DBNull.Value ? "" : (string)dr["RENK"];
                    record.SEVIYE_DUSUS_HIZI = dr["SEVIYE_DUSUS_HIZI"] == DBNull.Value ? 0 : (double)dr["SEVIYE_DUSUS_HIZI"];
                    // Order quantity is MAX_DOLUM_MIKTARI_KG minus the kilograms left on arrival
                    // (level fraction times capacity, 0.20 * 10000 = 2000). It is forced to 0 when
                    // the rate is -1 or the arrival level is negative, then halved and rounded, so
                    // an 8000 kg fill gives 3000.
                    record.SIPARIS_MIKTARI = dr["SIPARIS_MIKTARI"] == DBNull.Value ? 0 : (double)dr["SIPARIS_MIKTARI"];
                    record.SON_IKMAL_MIKTARI = dr["SON_IKMAL_MIKTARI"] == DBNull.Value ? 0 : (double)dr["SON_IKMAL_MIKTARI"];
                    record.SON_IKMAL_TARIHI = dr["SON_IKMAL_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["SON_IKMAL_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                    // The outer SELECT divides the level by 100 and rounds to two places, so 50
                    // arrives as 0.5; the drop rate is likewise divided by 100, so 5 arrives as
                    // 0.05.
                    record.SON_TOPLAM_TANK_SEVIYE = dr["SON_TOPLAM_TANK_SEVIYE"] == DBNull.Value ? 0 : (double)dr["SON_TOPLAM_TANK_SEVIYE"];
                    record.STOK_OUT_OLMA_SURESI = dr["STOK_OUT_OLMA_SURESI"] == DBNull.Value ? "" : (string)dr["STOK_OUT_OLMA_SURESI"];
                    record.STOK_OUT_SEVIYE = dr["STOK_OUT_SEVIYE"] == DBNull.Value ? 0 : (double)dr["STOK_OUT_SEVIYE"];
                    record.TANK_SEVIYE_GUNCELLEME_TARIHI = dr["TANK_SEVIYE_GUNCELLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["TANK_SEVIYE_GUNCELLEME_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                    record.TERMINALE_UZAKLIK_KM = dr["TERMINALE_UZAKLIK_KM"] == DBNull.Value ? 0 : (int)dr["TERMINALE_UZAKLIK_KM"];
                    // A fixed terminal id replaces a missing trip terminal in the SQL, and a
                    // terminal id of 0 yields the code L16.
                    record.TERMINAL_KODU = dr["TERMINAL_KODU"] == DBNull.Value ? "" : (string)dr["TERMINAL_KODU"];
                    record.TOPLAM_TANK_KAPASITE_KG = dr["TOPLAM_TANK_KAPASITE_KG"] == DBNull.Value ? 0 : (int)dr["TOPLAM_TANK_KAPASITE_KG"];
                    record.VARIS_SURESINE_GORE_KALACAK_KG = dr["VARIS_SURESINE_GORE_KALACAK_KG"] == DBNull.Value ? 0 : (double)dr["VARIS_SURESINE_GORE_KALACAK_KG"];
                    record.VARIS_SURESINE_GORE_KALACAK_SEVIYE = dr["VARIS_SURESINE_GORE_KALACAK_SEVIYE"] == DBNull.Value ? 0 : (double)dr["VARIS_SURESINE_GORE_KALACAK_SEVIYE"];
                    record.SATIS_HIZI_KG = dr["SATIS_HIZI_KG"] == DBNull.Value ? 0 : (double)dr["SATIS_HIZI_KG"];
                    record.KARA_LISTE_BAYI = dr["KARA_LISTE_BAYI"] == DBNull.Value ? false : (int)dr["KARA_LISTE_BAYI"] == 1 ? true : false;


                    // DTS is checked first, so a dealer with both flags at 1 gets the DTS options.
                    // If neither flag equals 1 and they are not both 0, ODEME_KOSULLARI keeps its
                    // default.
                    if (record.DTS == 1)
                    {
                        record.ODEME_KOSULLARI = odemeKosullariDTS.ToArray();
                    }
                    else if (record.DBS == 1)
                    {
                        record.ODEME_KOSULLARI = odemeKosullariDBS.ToArray();
                    }
                    else if (record.DTS == 0 && record.DBS == 0)
                    {
                        record.ODEME_KOSULLARI = odemeKosullariBaskalari.ToArray();
                    }

                    record.SIRA_NO = siraNo;
                    // A dealer with no qualifying last order has SON_IKMAL_MIKTARI NULL, which is
                    // read as 0, so it counts as new.
                    record.YENI_BAYI = record.SON_IKMAL_MIKTARI == 0 ? true : false;



                    records.Add(record);

                    siraNo = siraNo + 1;
                }
                dr.Close();
                Db.CloseConnection();
                return records.ToArray();
            }
            catch (Exception ex)
            {
                Db.CloseConnection();
                throw CreateException(ex, EHataTipi.TeknikselHata, "GetSiparisBayiler", true);
            }
        }
    }
}

/*
 * Reads, creates, updates and cancels planned-vehicle rows (SEFER_PLANLANAN_ARAC) for the firm
 * held in LsSession, and computes a tank-level analysis for one dealer. The two list readers load
 * vehicle rows through GetCustomEntities. They then run one more query per row to attach that
 * vehicle's dealers sorted by SIRA and to set a display string for the loading date. Insert
 * re-reads the new row by its identity and returns it in composite form. Update and delete run
 * their statements in one transaction on the shared Db, so a linked SEFER row changes together
 * with the plan row, and they roll back on failure. Errors are rethrown through CreateException as
 * technical errors, except in the dealer analysis, which returns null.
 */
using System;
using System.Collections.Generic;
using MirolorFramework.CommonClasses;
using MirolorFramework.BLBase;
using MirolorFramework.CacheManager;
using NorveTor.SiparisYonetimi.DataClasses;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NorveTor.SiparisYonetimi.IBusinessLayer;


namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns planned vehicles for a region, operation and vehicle id, always scoped to the
        /// session firm. Each returned row triggers its own dealer query, so N vehicles cost N+1
        /// round trips.
        /// </summary>
        public COMPLEX_SEFER_PLAN_ARAC[] GetSeferPlanAraclar(int bolgeId, int operasyonId, int seferPlanAracId)
        {
            try
            {
                COMPLEX_SEFER_PLAN_ARAC[] data = base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC>(
                    new CreaParameter("BOLGE_ID", bolgeId),
                    new CreaParameter("OPERASYON_ID", operasyonId),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("SEFER_PLAN_ARAC_ID", seferPlanAracId)
                    );
                // A null or empty result skips enrichment and is returned unchanged, so callers
                // can receive null.
                if (data != null && data.Length > 0)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        COMPLEX_SEFER_PLAN_ARAC_BAYILER[] dataBayi = base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC_BAYILER>(
                            new CreaParameter("SEFER_PLANLANAN_ARAC_ID", data[i].ID),
                            new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                            );

                        // When a vehicle has no dealers, BAYILER is not assigned and keeps
                        // whatever value the loaded entity already had.
                        if (dataBayi != null && dataBayi.Length > 0)
                        {
                            //sıralamaya gore sıralı sekılde bayileri set ediyorum
                            data[i].BAYILER = dataBayi.OrderBy(x => x.SIRA).ToArray();
                        }
                        if (data[i].YUKLEME_TARIHI.HasValue)
                        {
                            // Sets the display copy in year.month.day hour:minute form on a
                            // 24-hour clock; a null YUKLEME_TARIHI leaves _YUKLEME_TARIHI unset.
                            data[i]._YUKLEME_TARIHI = data[i].YUKLEME_TARIHI.Value.ToString("yyyy.MM.dd HH:mm");
                        }
                
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.TeknikHata, "GetSeferPlanlAraclar", true);
            }
        }

        /// <summary>
        /// Builds one dealer's tank analysis in nested SQL. W takes the tank level (TANK1 alone
        /// when TANK2 is 0, otherwise their average) and SEVIYE_DUSUS_HIZI = SATIS_HIZI_KG /
        /// capacity * 100, or -1 when either is zero. Y turns these into minutes to the critical
        /// and stock-out levels and a level at arrival. Z formats the results. Example: tank 60,
        /// sales 500 kg, capacity 10000 gives a rate of 5. With KIRITIK_SEVIYE 0.2:
        /// (0.6-0.2)/5*100*60 = 480 minutes, shown as "0 GUN 08:00".
        /// </summary>
        private CUSTOM_SEFER_PLAN_BAYI_ANALIZ GetSeferPlanBayiAnalizi(int bayiKodu, DateTime yuklemetarihi)
        {
            try
            {
                // Arrival level = (level - rate * (DIREK_VARIS_SURESI_DK/60 + hours from now to
                // @TARIH)) / 100. Example: 60 - 5*(2+2) = 40, giving 0.4 and 0.4*10000 = 4000 kg.
                // Rate -1 or a negative level yields 0 kg, and a non-positive minute count yields
                // an empty duration string.
                var br = Db.GetDataReader(@"
SELECT
Z.BAYI_KODU,
ROUND((Z.SON_TOPLAM_TANK_SEVIYE/100),2) AS SON_TOPLAM_TANK_SEVIYE,
Z.TANK_SEVIYE_GUNCELLEME_TARIHI,
Z.KRITIK_SEVIYEYE_GELME_SURESI,
Z.STOK_OUT_OLMA_SURESI,
CONVERT(int,Z.VARIS_SURESINE_GORE_KALACAK_KG) AS VARIS_SURESINE_GORE_KALACAK_KG,
Z.VARIS_SURESINE_GORE_KALACAK_SEVIYE
FROM
(
SELECT
Y.*,
CASE WHEN Y.KRITIK_SEVIYEYE_GELME_SURESI_DK > 0 AND Y.SEVIYE_DUSUS_HIZI <> -1 THEN CAST(FLOOR(ROUND((Y.KRITIK_SEVIYEYE_GELME_SURESI_DK*60) / 60.0, 0) * 60 / 86400) AS VARCHAR(10)) + ' GUN ' + CONVERT(VARCHAR(5), DATEADD(SECOND, ROUND((Y.KRITIK_SEVIYEYE_GELME_SURESI_DK*60) / 60.0, 0) * 60, '19000101'), 8) ELSE '' END AS KRITIK_SEVIYEYE_GELME_SURESI,
CASE WHEN Y.STOK_OUT_OLMA_SURESI_DK > 0 AND Y.SEVIYE_DUSUS_HIZI <> -1 THEN CAST(FLOOR(ROUND((Y.STOK_OUT_OLMA_SURESI_DK*60) / 60.0, 0) * 60 / 86400) AS VARCHAR(10)) + ' GUN ' + CONVERT(VARCHAR(5), DATEADD(SECOND, ROUND((Y.STOK_OUT_OLMA_SURESI_DK*60) / 60.0, 0) * 60, '19000101'), 8) ELSE '' END AS STOK_OUT_OLMA_SURESI,
CASE WHEN Y.SEVIYE_DUSUS_HIZI = -1 OR Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE < 0 THEN 0 ELSE ROUND(Y.VARIS_SURESINE_GORE_KALACAK_SEVIYE * Y.TOPLAM_TANK_KAPASITE_KG,0) END AS VARIS_SURESINE_GORE_KALACAK_KG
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
WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SPS WHERE SPS.ISTASYON_NO = M.BAYI_KODU AND SPS.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN AS P WHERE P.ID = SPS.SEFER_PLANLANAN_ID AND CONVERT(date, CONVERT(nvarchar, P.TARIH, 102)) = @TARIH)) THEN '#1e992a' 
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
WHERE M.IPTAL_TARIHI IS NULL AND M.LS_FIRMA_ID = 96 AND M.LPG_LISANS_NO IS NOT NULL AND M.TERMINALE_UZAKLIK_KM IS NOT NULL AND M.BAYI_KODU = @BAYI_KODU
) AS W
) AS Y
) AS Z 
",
new CreaParameter("BAYI_KODU", bayiKodu),
new CreaParameter("TARIH",yuklemetarihi));
                // A dealer code with no matching row still returns an object with default values;
                // null comes only from the catch.
                CUSTOM_SEFER_PLAN_BAYI_ANALIZ data = new CUSTOM_SEFER_PLAN_BAYI_ANALIZ();
                if (br.Read())
                {
                    // Each column falls back to 0 or "" on DBNull. The casts need the reader to
                    // return exactly int, double or string, otherwise they throw and the method
                    // returns null.
                    data.BAYI_KODU = br["BAYI_KODU"] == DBNull.Value ? 0 : (int)br["BAYI_KODU"];
                    data.KRITIK_SEVIYEYE_GELME_SURESI = br["KRITIK_SEVIYEYE_GELME_SURESI"] == DBNull.Value ? "" : (string)br["KRITIK_SEVIYEYE_GELME_SURESI"];
                    data.SON_TOPLAM_TANK_SEVIYE = br["SON_TOPLAM_TANK_SEVIYE"] == DBNull.Value ? 0 : (double)br["SON_TOPLAM_TANK_SEVIYE"];
                    data.STOK_OUT_OLMA_SURESI = br["STOK_OUT_OLMA_SURESI"] == DBNull.Value ? "" : (string)br["STOK_OUT_OLMA_SURESI"];
                    // The tank update time uses day.month.year order, unlike the year-first
                    // _YUKLEME_TARIHI strings.
                    data.TANK_SEVIYE_GUNCELLEME_TARIHI = br["TANK_SEVIYE_GUNCELLEME_TARIHI"] == DBNull.Value ? "" : ((DateTime?)br["TANK_SEVIYE_GUNCELLEME_TARIHI"]).Value.ToString("dd.MM.yyyy HH:mm");
                    data.VARIS_SURESINE_GORE_KALACAK_KG = br["VARIS_SURESINE_GORE_KALACAK_KG"] == DBNull.Value ? 0 : (int)br["VARIS_SURESINE_GORE_KALACAK_KG"];
                    data.VARIS_SURESINE_GORE_KALACAK_SEVIYE = br["VARIS_SURESINE_GORE_KALACAK_SEVIYE"] == DBNull.Value ? 0 : (double)br["VARIS_SURESINE_GORE_KALACAK_SEVIYE"];
                }
                br.Close();
                // The reader is closed before the shared connection, and both happen only when no
                // exception was thrown.
                base.Db.CloseConnection();
                return data;
            }
            catch
            {
                // Any failure, whether SQL or cast, becomes null, so callers must check for null
                // before using the analysis.
                return null;
            }
        }

        /// <summary>
        /// Works like GetSeferPlanAraclar but loads COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN and also
        /// passes the loading date as a filter parameter. Rows get the same per-vehicle dealer
        /// lookup and date string.
        /// </summary>
        public COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN[] GetSeferPlanAraclarTamamlanan(int bolgeId, int operasyonId, int seferPlanAracId, DateTime tarih)
        {
            try
            {
                COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN[] data = base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC_TAMAMLANAN>(
                    new CreaParameter("BOLGE_ID", bolgeId),
                    new CreaParameter("OPERASYON_ID", operasyonId),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("SEFER_PLAN_ARAC_ID", seferPlanAracId),
                    new CreaParameter("YUKLEME_TARIHI", tarih)
                    );
                if (data != null && data.Length > 0)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        COMPLEX_SEFER_PLAN_ARAC_BAYILER[] dataBayi = base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC_BAYILER>(
                            new CreaParameter("SEFER_PLANLANAN_ARAC_ID", data[i].ID),
                            new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                            );

                        // With no dealers found, BAYILER is left as loaded, as in
                        // GetSeferPlanAraclar.
                        if (dataBayi != null && dataBayi.Length > 0)
                        {
                            data[i].BAYILER = dataBayi.OrderBy(x => x.SIRA).ToArray();
                        }
                        if (data[i].YUKLEME_TARIHI.HasValue)
                        {
                            // Same year.month.day hour:minute display format as the open-vehicle
                            // list, so both lists show dates alike.
                            data[i]._YUKLEME_TARIHI = data[i].YUKLEME_TARIHI.Value.ToString("yyyy.MM.dd HH:mm");
                        }
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.TeknikHata, "GetSeferPlanlAraclarTamamlanan", true);
            }
        }

        /// <summary>
        /// Returns one planned vehicle's dealers ascending by SIRA. OrderBy is stable, so dealers
        /// with equal SIRA keep query order. If GetCustomEntities returns null, OrderBy throws and
        /// the error is rethrown through CreateException.
        /// </summary>
        public COMPLEX_SEFER_PLAN_ARAC_BAYILER[] GetSeferPlanAraclarBayiler(int seferPlanAracId)
        {
            try
            {
                return base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC_BAYILER>(
                    new CreaParameter("SEFER_PLANLANAN_ARAC_ID", seferPlanAracId),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    ).OrderBy(x => x.SIRA).ToArray();
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.TeknikHata, "GetSeferPlanAraclarBayiler", true);
            }
        }


        /// <summary>
        /// Inserts a plan row with SEFER_ID 0, meaning no trip is linked yet. It reads the new
        /// identity through the output parameter, reloads the row to get its stored BOLGE_ID and
        /// OPERASYON_ID, then runs the composite query for that id. It returns null if the
        /// composite result lacks the new ID.
        /// </summary>
        public COMPLEX_SEFER_PLAN_ARAC InsertSeferPlanArac(int bolgeId, int tankTipi, int aracId, string aciklama, int yuklemeYeri, int donusYeri, DateTime yuklemetarihi, int operasyonId, int nakliyeciID)
        {
            try
            {
                int oID = 0;
                // The output parameter starts at 0. SCOPE_IDENTITY fills it with the identity
                // created by this INSERT's scope only, so identities inserted by triggers are not
                // picked up.
                CreaParameter paramOID = new CreaParameter("@O_ID", oID);
                paramOID.Direction = ParameterDirection.Output;
                int res = Db.ExecuteNonQuery(@"
                        INSERT INTO SEFER_PLANLANAN_ARAC(
                        SEFER_ID,
                        BOLGE_ID,
                        TANK_TIPI,
                        ARAC_ID,
                        ACIKLAMA,
                        YUKLEME_YERI,
                        DONUS_YERI,
                        YUKLEME_TARIHI,
                        LS_FIRMA_ID,
                        OPERASYON_ID,
                        NAKLIYECI_ID
                        )
                        VALUES(
                        0,
                        @BOLGE_ID,
                        @TANK_TIPI,
                        @ARAC_ID,
                        @ACIKLAMA,
                        @YUKLEME_YERI,
                        @DONUS_YERI,
                        @YUKLEME_TARIHI,
                        @LS_FIRMA_ID,
                        @OPERASYON_ID,
                        @NAKLIYECI_ID
                        ) SET @O_ID = SCOPE_IDENTITY()", 

                    new CreaParameter("BOLGE_ID", bolgeId),
                     new CreaParameter("TANK_TIPI", tankTipi),
                     new CreaParameter("ARAC_ID", aracId),
                     new CreaParameter("ACIKLAMA", aciklama),
                     new CreaParameter("YUKLEME_YERI", yuklemeYeri),
                     new CreaParameter("DONUS_YERI", donusYeri),
                     new CreaParameter("YUKLEME_TARIHI", yuklemetarihi),
                     new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("OPERASYON_ID", operasyonId),
                    new CreaParameter("NAKLIYECI_ID", nakliyeciID),
                    paramOID);
                // Indexing [0] throws when the new row cannot be read back; that error is rethrown
                // as InsertSeferPlanArac.
                SEFER_PLANLANAN_ARAC _data = base.GetEntities<SEFER_PLANLANAN_ARAC>("ID=@ID",
                   new CreaParameter("ID", Convert.ToInt32(paramOID.Value))
                   )[0];
                // Filters by the stored region and operation rather than the arguments, so the
                // lookup matches what was actually saved.
                List<COMPLEX_SEFER_PLAN_ARAC> list = base.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC>(
                    new CreaParameter("BOLGE_ID", _data.BOLGE_ID),
                     new CreaParameter("OPERASYON_ID", _data.OPERASYON_ID),
                     new CreaParameter("SEFER_PLAN_ARAC_ID", Convert.ToInt32(paramOID.Value)),
                     new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    ).ToList();

                // Find returns null when no composite row carries the new ID, and that null is
                // returned to the caller.
                COMPLEX_SEFER_PLAN_ARAC complex = list.Find(x => x.ID == _data.ID);
                return complex;
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.TeknikHata, "InsertSeferPlanArac", true);
            }
        }

        /// <summary>
        /// Updates the plan row and, when a trip is linked, the SEFER row, both inside one
        /// transaction so they commit or roll back together. OPERASYON_ID and LS_FIRMA_ID are not
        /// changed here.
        /// </summary>
        public bool UpdateSeferPlanArac(int id, int bolgeId, int tankTipi, int aracId, string aciklama, int yuklemeYeri, int donusYeri, DateTime yuklemetarihi, int seferId, int nakliyeciID)
        {
            try
            {
                base.Db.BeginTransaction();
                base.Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC SET
                        BOLGE_ID = @BOLGE_ID,
                        TANK_TIPI = @TANK_TIPI,
                        ARAC_ID = @ARAC_ID,
                        ACIKLAMA = @ACIKLAMA,
                        YUKLEME_YERI = @YUKLEME_YERI,
                        DONUS_YERI = @DONUS_YERI,
                        YUKLEME_TARIHI = @YUKLEME_TARIHI,
                        NAKLIYECI_ID = @NAKLIYECI_ID
                        WHERE ID = @ID",
                       new CreaParameter("BOLGE_ID", bolgeId),
                        new CreaParameter("TANK_TIPI", tankTipi),
                        new CreaParameter("ARAC_ID", aracId),
                        new CreaParameter("ACIKLAMA", aciklama),
                        new CreaParameter("YUKLEME_YERI", yuklemeYeri),
                        new CreaParameter("DONUS_YERI", donusYeri),
                        new CreaParameter("YUKLEME_TARIHI", yuklemetarihi),
                         new CreaParameter("NAKLIYECI_ID", nakliyeciID),
                        new CreaParameter("ID", id));

                // A seferId of 0 or less means no trip exists, matching the SEFER_ID 0 set on
                // insert. In that case only the plan row changes. The trip update maps aracId to
                // KAMYON_CEKICI_ID, yuklemeYeri to TERMINAL_ID and donusYeri to DONUS_BOLGE.
                // TERMINAL_ADI is re-read from TERMINALLER by RID.
                if (seferId > 0)
                {
                    base.Db.ExecuteNonQuery(@"
UPDATE SEFER SET
BOLGE_ID = @BOLGE_ID,
KAMYON_CEKICI_ID = @KAMYON_CEKICI_ID,
TERMINAL_ID = @TERMINAL_ID,
TERMINAL_ADI = (select t.ADI from PO_DB.dbo.TERMINALLER as t where t.RID = @TERMINAL_ID),
DONUS_BOLGE = @DONUS_BOLGE,
YUKLEME_TARIHI = @YUKLEME_TARIHI,
NAKLIYECI_ID = @NAKLIYECI_ID
WHERE ID = @ID",
                       new CreaParameter("BOLGE_ID", bolgeId),
                        new CreaParameter("KAMYON_CEKICI_ID", aracId),
                        new CreaParameter("TERMINAL_ID", yuklemeYeri),
                        new CreaParameter("DONUS_BOLGE", donusYeri),
                        new CreaParameter("YUKLEME_TARIHI", yuklemetarihi),
                         new CreaParameter("NAKLIYECI_ID", nakliyeciID),
                        new CreaParameter("ID", seferId));
                }
                // The commit comes only after both statements succeed; a failure in the SEFER
                // update also undoes the plan update.
                base.Db.CommitTransaction();

                // Success always returns true; failures throw instead of returning false.
                return true;
            }
            catch (Exception ex)
            {
                // Rolls back before wrapping the error, so no partial update stays on the shared
                // Db.
                base.Db.RollbackTransaction();
                throw base.CreateException(ex, EHataTipi.TeknikHata, "UpdateSeferPlanArac", true);
            }
        }

        /// <summary>
        /// Cancels a planned vehicle by stamping IPTAL_TARIHI instead of deleting it. It then
        /// detaches the plan orders linked through active SEFER_PLANLANAN_ARAC_BAYI rows by setting
        /// SEFER_SIPARIS_ID to 0. Orders with EKLEME = 1 are cancelled too, while others keep their
        /// IPTAL_TARIHI. A linked trip is cancelled last, and all of it runs in one transaction.
        /// </summary>
        public bool DeleteSeferPlanArac(int id, int seferId)
        {
            try
            {
                base.Db.BeginTransaction();

                // Stamping the vehicle first does not affect the next statement, which checks
                // IPTAL_TARIHI on the dealer link rows, not on the vehicle row.
                base.Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC SET
                        IPTAL_TARIHI = GETDATE()
                        WHERE ID = @ID",
                         new CreaParameter("ID", id));

                // İptal olan bayilerin gruptan ayrılması için sefer siparis id lerini sıfırlıyoruz.
                base.Db.ExecuteNonQuery(@"
                UPDATE PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER SET SEFER_PLANLANAN_SIPARISLER.SEFER_SIPARIS_ID = 0, SEFER_PLANLANAN_SIPARISLER.IPTAL_TARIHI = CASE WHEN SEFER_PLANLANAN_SIPARISLER.EKLEME = 1 THEN GETDATE() ELSE SEFER_PLANLANAN_SIPARISLER.IPTAL_TARIHI END
                WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS PB WHERE PB.SEFER_PLANLANAN_ARAC_ID = @ID AND PB.PLAN_ID = SEFER_PLANLANAN_SIPARISLER.ID AND PB.IPTAL_TARIHI IS NULL)", new CreaParameter("ID", id));


                // When seferId is 0 or less, no SEFER row is cancelled.
                if (seferId > 0)
                {
                    base.Db.ExecuteNonQuery(@"
                        UPDATE SEFER SET
                        IPTAL_TARIHI = GETDATE()
                        WHERE ID = @ID",
                         new CreaParameter("ID", seferId));
                }

                // All three updates commit together; any failure rolls back every one of them.
                base.Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                // Rollback comes before the error is rethrown through CreateException.
                base.Db.RollbackTransaction();
                throw base.CreateException(ex, EHataTipi.TeknikHata, "DeleteSeferPlanArac", true);
            }
        }
    }

}

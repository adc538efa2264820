/*
 * Adds, changes, soft-deletes and reorders dealer assignments on a planned vehicle trip, and keeps
 * the planned-order, trip-order and integration-order tables in step with them. The insert creates
 * a planned header and a planned order when none is given, and may queue an integration row. It
 * then stores the assignment, and when a trip id is given it creates a trip order and writes that
 * order's id back into the planned order, the assignment and the integration rows. Update, delete
 * and reorder reach the trip order only through the assignment's SIPARIS_ID link that the insert
 * set. All methods except planBayiIptal run inside a Db transaction that is rolled back and
 * wrapped as a technical error on failure.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.BusinessLayer;
using System.Linq;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        #region BSiparis_Plaka
        /// <summary>
        /// Returns the new assignment as read back after commit, or, when the planned order already
        /// has an active assignment, a bare object whose only set field is VALIDATION_MESSAGE, so
        /// callers must check that message before using the other fields.
        /// </summary>
        public COMPLEX_SEFER_PLAN_ARAC_BAYILER InsertSeferPlanAracBayi(int seferPlanAracId, int planId, int BayiKodu, int yedek, double miktar, int sira, int seferId, int gazCekimi)
        {
            try
            {
                // Every insert and update below commits or rolls back as one unit, so a rejected
                // or failing call leaves no half-built header, planned order or trip order.
                Db.BeginTransaction();

                // Shared starting value for each output parameter; each statement sets its own
                // output through SCOPE_IDENTITY.
                object O_ID = 0;

                // A planId of 0 means no planned order exists yet, so a header and a planned order
                // are created first and planId is replaced by the new planned order's id.
                if (planId == 0)
                {
                    // Receives the new header id, which is then passed as SEFER_PLANLANAN_ID to
                    // the planned-order insert.
                    CreaParameter param = new CreaParameter("@O_ID", O_ID);
                    param.Direction = ParameterDirection.Output;

                    // The user's full name, region id and region name are filled in by subqueries
                    // from the session user and the vehicle row, so if no vehicle row matches
                    // seferPlanAracId the region columns are stored as null.
                    Db.ExecuteNonQuery(@"
                        INSERT INTO SEFER_PLANLANAN(
                        TARIH,
                        KULLANICI_ID,
                        KULLANICI_ADI_SOYADI,
                        BOLGE_ID,
                        BOLGE_ADI,
                        LS_FIRMA_ID
                        )
                        VALUES
                        (
                        GETDATE(),
                        @KULLANICI_ID,
                        (SELECT K.ADI + ' ' + K.SOYADI FROM IXDETEC.dbo.LS_KULLANICI AS K WHERE K.KULLANICI_ID = @KULLANICI_ID),
                        (SELECT SPA.BOLGE_ID FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC AS SPA WHERE SPA.ID = @SEFER_PLAN_ARAC_ID),
                        (SELECT (SELECT B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = SPA.BOLGE_ID) FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC AS SPA WHERE SPA.ID = @SEFER_PLAN_ARAC_ID),
                        @LS_FIRMA_ID
                        ) SET @O_ID = SCOPE_IDENTITY()
                        ",
                                        new CreaParameter("SEFER_PLAN_ARAC_ID", seferPlanAracId),
                                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                        new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
                                        param
                                        );

                    // A separate output parameter is needed because param still holds the header
                    // id, which is read while this statement's parameters are built.
                    CreaParameter param2 = new CreaParameter("@O_ID", O_ID);
                    param2.Direction = ParameterDirection.Output;

                    // Title, address, city and payment term come from the first non-cancelled
                    // customer with this dealer code. The payment term prefers DBS over DTS, so a
                    // customer with both flags set gets 'DBS' and one with neither gets 'Peşin'.
                    // EKLEME is set to 1 here, and the delete method cancels the planned order
                    // only when that flag is 1.
                    Db.ExecuteNonQuery(@"
INSERT INTO SEFER_PLANLANAN_SIPARISLER(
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
ODEME_KOSULU
)
VALUES
(
@ISTASYON_NO,
(SELECT TOP 1 M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO AND M.IPTAL_TARIHI IS NULL),
(SELECT TOP 1 M.ADRES FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO AND M.IPTAL_TARIHI IS NULL),
(SELECT TOP 1 M.SEHIR FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO AND M.IPTAL_TARIHI IS NULL),
@MIKTAR,
(SELECT SPA.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC AS SPA WHERE SPA.ID = @SEFER_PLAN_ARAC_ID),
0,
0,
@LS_FIRMA_ID,
@SEFER_PLANLANAN_ID,
0,
1,
(SELECT TOP 1 CASE WHEN M.DBS = 1 THEN 'DBS' WHEN M.DTS = 1 THEN 'DTS' ELSE 'Peşin' END FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @ISTASYON_NO AND M.IPTAL_TARIHI IS NULL)
) SET @O_ID = SCOPE_IDENTITY()
",
                                        new CreaParameter("ISTASYON_NO", BayiKodu),
                                        new CreaParameter("MIKTAR", miktar),
                                        new CreaParameter("SEFER_PLAN_ARAC_ID", seferPlanAracId),
                                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                        new CreaParameter("SEFER_PLANLANAN_ID", Convert.ToInt32(param.Value)),
                                        param2
                                        );

                    // From here on planId is the planned order's id, not the header's; the
                    // duplicate check, the assignment insert and the later links all use it.
                    planId = Convert.ToInt32(param2.Value);

                    // An integration row is queued only for a new planned order, only when
                    // gazCekimi is 0, and only when the session firm id is 96.
                    if (gazCekimi == 0 && LsSession.LS_FIRMA_ID == 96)
                    {
                        // Copies dealer, load date, payment term, quantity and firm from the
                        // planned order just written. The terminal code and terminal id come from
                        // the first matching TMP_SIPARIS_OLUSTURMA row for the dealer, with fixed
                        // fallbacks when there is none. SEFER_ID and SIPARIS_ID start at 0 and are
                        // filled in later when a trip id is given. P_SIPARIS_ID holds the planned
                        // order id, which is the key the later update and the cancel method search
                        // by.
                        Db.ExecuteNonQuery(@"
                            INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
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
                            ,[SISTEM])
                            VALUES
                            (
                            1
                            ,0
                            ,0
                            ,0
                            ,'E'
                            ,(SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)
                            ,(SELECT TOP 1 MST.SEVK_YERI_KODU FROM PO_DB.dbo.MUSTERILER AS MST WHERE MST.IPTAL_TARIHI IS NULL AND MST.BAYI_KODU = (SELECT PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID))
                            ,(SELECT TOP 1 PSIP.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)
                            ,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)
                            ,null
                            ,null
                            ,(SELECT TOP 1 PSIP.MIKTAR FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)
                            ,(SELECT TOP 1 PSIP.LS_FIRMA_ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)
                            ,null
                            ,@ID
                            ,ISNULL((SELECT TOP 1 PSIP.TERMINAL_KODU FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)),'L16')
                            ,ISNULL((SELECT TOP 1 PSIP.TERMINAL_ID FROM PO_DB.dbo.TMP_SIPARIS_OLUSTURMA AS PSIP WHERE PSIP.BAYI_KODU = (SELECT TOP 1 PSIP.ISTASYON_NO FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.ID = @ID)),148146)
                            ,0
                            ,0
                            ,'PORTAL-KAYIT'
                            )
                            ",
                                            new CreaParameter("ID", planId)
                                            );
                    }
                }

                // Any non-cancelled assignment row with the same PLAN_ID counts, so this method
                // refuses a second active assignment for one planned order.
                bool hasRecord = false;

                //Aracı daha önceden plana atmış bir bayi atılmaması için kontrol...
                DbDataReader dr = Db.GetDataReader(@"
SELECT
1
FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS AB
WHERE AB.IPTAL_TARIHI IS NULL AND AB.PLAN_ID = @PLAN_ID
",
                        new CreaParameter("PLAN_ID", planId)
                        );

                // One returned row is enough to reject; the column value itself is not read.
                if (dr.Read())
                {
                    hasRecord = true;
                }

                // The reader is closed before any further command runs on the same connection.
                dr.Close();
                Db.CloseConnection();

                if (hasRecord)
                {
                    // Rolling back here also discards the header and planned order created above
                    // when planId was 0.
                    Db.RollbackTransaction();
                    COMPLEX_SEFER_PLAN_ARAC_BAYILER VLD = new COMPLEX_SEFER_PLAN_ARAC_BAYILER();
                    VLD.VALIDATION_MESSAGE = "Bayi Daha Önce Araca Atılmış !!!";
                    return VLD;
                }

                CreaParameter pID = new CreaParameter("@O_ID", O_ID);
                // The insert below stores SIRA as 99 whenever yedek is 1. For example, yedek=1 and
                // sira=3 stores 99, while yedek=0 and sira=3 stores 3. SIPARIS_ID starts at 0 and
                // pID keeps the new assignment id for the link and the final lookup.
                pID.Direction = ParameterDirection.Output;
                //'--------------------------------------------------------------------------------------
                int rowNum = Db.ExecuteNonQuery(@"
                        INSERT INTO SEFER_PLANLANAN_ARAC_BAYI(
                        SEFER_PLANLANAN_ARAC_ID,
                        PLAN_ID,
                        BAYI_KODU,
                        YEDEK,
                        MIKTAR,
                        SIRA,
                        LS_FIRMA_ID,
                        SIPARIS_ID,
                        GAZ_CEKIMI
                        )
                        VALUES(
                        @SEFER_PLANLANAN_ARAC_ID,
                        @PLAN_ID,
                        @BAYI_KODU,
                        @YEDEK,
                        @MIKTAR,
                        CASE WHEN @YEDEK = 1 THEN 99 ELSE  @SIRA END,
                        @LS_FIRMA_ID,
                        0,
                        @GAZ_CEKIMI
                        ) SET @O_ID = SCOPE_IDENTITY()",

                                    new CreaParameter("SEFER_PLANLANAN_ARAC_ID", seferPlanAracId),
                                    new CreaParameter("PLAN_ID", planId),
                                    new CreaParameter("BAYI_KODU", BayiKodu),
                                    new CreaParameter("YEDEK", yedek),
                                    new CreaParameter("MIKTAR", miktar),
                                    new CreaParameter("SIRA", sira),
                                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                    new CreaParameter("GAZ_CEKIMI", gazCekimi),
                                    pID
                                    );

                // Without a positive trip id, no trip order is created; the assignment keeps
                // SIPARIS_ID 0 and the planned order keeps its current SEFER_SIPARIS_ID.
                if (seferId > 0)
                {
                    //'--------------------------------------------------------------------------------------
                    //SEFER SIPARISLER
                    //'--------------------------------------------------------------------------------------
                    CreaParameter SiparisID = new CreaParameter("@O_ID", O_ID);
                    // Receives the trip order id, which is then written into the planned order,
                    // the assignment and the integration rows.
                    SiparisID.Direction = ParameterDirection.Output;

                    // The customer id and title come from the first non-cancelled customer with
                    // the dealer code. The ship-to code comes from that dealer's active ship
                    // location with the lowest id. The loaded and discharged quantities start at
                    // 0. ONCELIK is passed as 0 but becomes 99 for a reserve, miktar becomes the
                    // planned discharge, and sira becomes ONCELIK_BOLGE.
                    Db.ExecuteNonQuery(@"

INSERT INTO SEFER_SIPARISLER(
SEFER_ID,
MUSTERI_ID,
MUSTERI_UNVAN,
MUSTERI_SEVK_YERI_KODU,
MUSTERI_SEVK_YERI_BOLGE_ID,
PLANLANAN_YUKLEME_MIKTAR,
YUKLEME_MIKTAR,
TAHLIYE_MIKTAR,
LS_FIRMA_ID,
ONCELIK,
PLANLANAN_TAHLIYE_MIKTAR,
ONCELIK_BOLGE,
YEDEK,
GAZ_CEKIMI
)
VALUES(
@SEFER_ID,
(SELECT TOP 1 M.ID FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL),
(SELECT TOP 1 M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU AND M.IPTAL_TARIHI IS NULL),
(select top 1 ms.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as ms where ms.BAYI_KODU = @BAYI_KODU and ms.IPTAL_TARIHI is null order by ms.ID),
0,
0,
0,
0,
@LS_FIRMA_ID,
CASE WHEN @YEDEK = 1 THEN 99 ELSE @ONCELIK END,
@PLANLANAN_TAHLIYE_MIKTAR,
@ONCELIK_BOLGE,
@YEDEK,
@GAZ_CEKIMI
)SET @O_ID = SCOPE_IDENTITY()

",
                                    new CreaParameter("SEFER_ID", seferId),
                                    new CreaParameter("BAYI_KODU", BayiKodu),
                                    new CreaParameter("ONCELIK", 0),
                                    new CreaParameter("PLANLANAN_TAHLIYE_MIKTAR", miktar),
                                    new CreaParameter("ONCELIK_BOLGE", sira),
                                    new CreaParameter("YEDEK", yedek),
                                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                    new CreaParameter("GAZ_CEKIMI", gazCekimi),
                                    SiparisID
                                    );
                    //'--------------------------------------------------------------------------------------
                    //SEFER PLANLANAN SIPARIS
                    //'--------------------------------------------------------------------------------------
                    Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID
                        WHERE ID = @ID",
                                new CreaParameter("ID", planId),
                                new CreaParameter("SEFER_SIPARIS_ID", Convert.ToInt32(SiparisID.Value))
                                );

                    //'--------------------------------------------------------------------------------------
                    //SEFER_PLANLANAN_ARAC_BAYI
                    //'--------------------------------------------------------------------------------------
                    Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC_BAYI SET SIPARIS_ID = @SIPARIS_ID
                        WHERE ID = @ID",
                                new CreaParameter("ID", Convert.ToInt32(pID.Value)),
                                new CreaParameter("SIPARIS_ID", Convert.ToInt32(SiparisID.Value))
                                );

                    // Matches integration rows by the planned order id. It affects no rows when no
                    // integration row was ever queued for this planned order, for example when the
                    // firm id is not 96.
                    Db.ExecuteNonQuery(@"
                        UPDATE SOLDALOR_ENTEGRASYON_SIPARIS SET SIPARIS_ID = @SIPARIS_ID, SEFER_ID = @SEFER_ID
                        WHERE P_SIPARIS_ID = @P_SIPARIS_ID",
                                     new CreaParameter("SEFER_ID", seferId),
                                     new CreaParameter("SIPARIS_ID", Convert.ToInt32(SiparisID.Value)),
                                     new CreaParameter("P_SIPARIS_ID", planId)
                                     );
                }

                // The commit happens before the read-back, so the query below sees the committed
                // assignment.
                Db.CommitTransaction();

                // Loads the assignments returned for this vehicle and firm and picks the one with
                // the new id; List.Find returns null if the new row is not among them.
                List<COMPLEX_SEFER_PLAN_ARAC_BAYILER> list = this.GetCustomEntities<COMPLEX_SEFER_PLAN_ARAC_BAYILER>(
                                                                new CreaParameter("SEFER_PLANLANAN_ARAC_ID", seferPlanAracId),
                                                                new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                                                            ).ToList();

                return list.Find(x => x.ID == Convert.ToInt32(pID.Value));
            }
            catch (Exception ex)
            {
                // Any failure, including a failed output-parameter conversion, undoes every step
                // above before the error is wrapped as a technical exception.
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Teknik, "InsertSeferPlanAracBayi", true);
            }
        }
        /// <summary>
        /// Overwrites the reserve flag, quantity, order and gas-draw flag of one assignment by id,
        /// and when a trip id is given mirrors them onto its linked trip order.
        /// </summary>
        public bool UpdateSeferPlanAracBayi(int id, int yedek, double miktar, int sira, int seferId, int gazCekimi)
        {
            try
            {
                Db.BeginTransaction();

                Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC_BAYI SET
                        YEDEK = @YEDEK,
                        MIKTAR = @MIKTAR,
                        SIRA = @SIRA,
                        GAZ_CEKIMI = @GAZ_CEKIMI
                        WHERE ID = @ID",
                                    new CreaParameter("YEDEK", yedek),
                                    new CreaParameter("MIKTAR", miktar),
                                    new CreaParameter("SIRA", sira),
                                    new CreaParameter("GAZ_CEKIMI", gazCekimi),
                                    new CreaParameter("ID", id)
                                    );
                // The trip order is located through the assignment's SIPARIS_ID, so an assignment
                // still linked to 0 updates no trip order even when seferId is positive.
                if (seferId > 0)
                {
                    Db.ExecuteNonQuery(@"
                        UPDATE SEFER_SIPARISLER SET
                        YEDEK = @YEDEK,
                        PLANLANAN_TAHLIYE_MIKTAR = @PLANLANAN_TAHLIYE_MIKTAR,
                        ONCELIK_BOLGE = @ONCELIK_BOLGE,
                        GAZ_CEKIMI = @GAZ_CEKIMI
                        WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS SPAB WHERE SPAB.SIPARIS_ID = SEFER_SIPARISLER.ID AND SPAB.ID = @ID)",
                                    new CreaParameter("YEDEK", yedek),
                                    new CreaParameter("PLANLANAN_TAHLIYE_MIKTAR", miktar),
                                    new CreaParameter("ONCELIK_BOLGE", sira),
                                    new CreaParameter("GAZ_CEKIMI", gazCekimi),
                                    new CreaParameter("ID", id)
                                    );
                }

                Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Teknik, "UpdateSeferPlanAracBayi", true);
            }
        }
        /// <summary>
        /// Cancels an assignment by stamping IPTAL_TARIHI rather than removing it. The insert's
        /// duplicate check then no longer counts it, so the planned order can take a new
        /// assignment.
        /// </summary>
        public bool DeleteSeferPlanAracBayi(int id, int seferId, int planId)
        {
            try
            {
                Db.BeginTransaction();

                Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC_BAYI SET
                        IPTAL_TARIHI = GETDATE()
                        WHERE ID = @ID",
                                    new CreaParameter("ID", id)
                                    );

                if (seferId > 0)
                {
                    // This still finds the trip order after the assignment was cancelled above,
                    // because cancelling does not clear the assignment's SIPARIS_ID.
                    Db.ExecuteNonQuery(@"
                        UPDATE SEFER_SIPARISLER SET
                        IPTAL_TARIHI = GETDATE()
                        WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS SPAB WHERE SPAB.SIPARIS_ID = SEFER_SIPARISLER.ID AND SPAB.ID = @ID)",
                                    new CreaParameter("ID", id)
                                    );

                    // planId must be the planned order's id. The planned order is always unlinked
                    // from the trip order, but it is cancelled only when EKLEME is 1, as set by
                    // the insert; otherwise its existing IPTAL_TARIHI is kept.
                    Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_SIPARISLER SET 
                        SEFER_PLANLANAN_SIPARISLER.SEFER_SIPARIS_ID = 0,
                        SEFER_PLANLANAN_SIPARISLER.IPTAL_TARIHI = CASE WHEN SEFER_PLANLANAN_SIPARISLER.EKLEME = 1 THEN GETDATE() ELSE SEFER_PLANLANAN_SIPARISLER.IPTAL_TARIHI END
                        WHERE ID = @ID",
                                new CreaParameter("ID", planId)
                                );
                }

                Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Teknik, "DeleteSeferPlanAracBayi", true);
            }
        }
        /// <summary>
        /// Expects pairs of assignment id and priority joined by '_' and separated by '-'. For
        /// example, "12_1-15_2" gives priority 1 to the trip order linked from assignment 12 and
        /// priority 2 to the one linked from assignment 15, while reserve trip orders keep 99.
        /// </summary>
        public bool UpdateSeferPlanAracBayiSira(string data)
        {
            try
            {
                Db.BeginTransaction();

                // Split never returns null and always yields at least one element. For an empty
                // string or a part without '_', reading list[1] throws, so the whole batch is
                // rolled back.
                string[] dataset = data.Split('-');

                if (dataset != null && dataset.Length > 0)
                {
                    for (Int32 t = 0; t < dataset.Length; t++)
                    {
                        string[] list = dataset[t].Split('_');

                        // Only the trip order's ONCELIK_BOLGE changes; the assignment's own SIRA
                        // column is left as it is.
                        Db.ExecuteNonQuery(@"
                        UPDATE SEFER_SIPARISLER SET ONCELIK_BOLGE = CASE WHEN SEFER_SIPARISLER.YEDEK = 1 THEN 99 ELSE @ONCELIK_BOLGE END
                        WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS SPAB WHERE SPAB.SIPARIS_ID = SEFER_SIPARISLER.ID AND SPAB.ID = @ID)",
                                    new CreaParameter("ONCELIK_BOLGE", list[1]),
                                    new CreaParameter("ID", list[0])
                                    );
                    }
                }

                Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Teknik, "UpdateSeferPlanAracBayiSira", true);
            }
        }

        /// <summary>
        /// Sets the cancel flag and the chosen reason on a planned order. This runs without a
        /// transaction, so the flag update stays even if the integration steps below fail.
        /// </summary>
        public bool planBayiIptal(int id, int iptal, string iptalAciklama)
        {
            try
            {
                Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_SIPARISLER SET
                        IPTAL = @IPTAL,
                        IPTAL_ACIKLAMA_SECIM = @IPTAL_ACIKLAMA_SECIM
                        WHERE ID = @ID",
                                    new CreaParameter("IPTAL", iptal),
                                    new CreaParameter("IPTAL_ACIKLAMA_SECIM", iptalAciklama),
                                    new CreaParameter("ID", id)
                                    
                                    );

                // Any value other than 1, such as 0, only rewrites the flag and reason and queues
                // nothing.
                if (iptal == 1)
                {
                    bool hasRecord = false;

                    // Looks for a create row that is not cancelled and has already received an
                    // order number greater than 0.
                    DbDataReader dr = Db.GetDataReader("SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS PS WHERE PS.P_SIPARIS_ID = @P_SIPARIS_ID AND PS.IPTAL = 0 AND PS.CREA_STATU = 1 AND PS.ORDER_NUMBER > 0",
                        new CreaParameter("P_SIPARIS_ID", id));

                    if (dr.Read())
                    {
                        hasRecord = true;
                    }

                    dr.Close();
                    Db.CloseConnection();

                    if (hasRecord)
                    {
                        // Queues a cancel request with CREA_STATU 3 that carries the same order
                        // number, a fixed reason and a fixed code, with SEFER_ID and SIPARIS_ID
                        // set to 0.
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
                    ,(SELECT TOP 1 PS.ORDER_NUMBER FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS AS PS WHERE PS.P_SIPARIS_ID = @P_SIPARIS_ID AND PS.IPTAL = 0 AND PS.CREA_STATU = 1 AND PS.ORDER_NUMBER > 0)
                    ,0
                    ,'E'
                    ,@LS_FIRMA_ID
                    ,@P_SIPARIS_ID
                    ,1
                    ,'PLANLAMADA_IPTAL_EDILDI'
                    ,0
                    ,0
                    ,'PORTAL-IPTAL'
                    ,'LA'
                    )
                    ",
                        new CreaParameter("P_SIPARIS_ID", id),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );

                        // This must run after the insert, because the insert's subquery reads
                        // ORDER_NUMBER from a row that is still IPTAL 0; once this update runs,
                        // that subquery would find nothing.
                        Db.ExecuteNonQuery(@"UPDATE SOLDALOR_ENTEGRASYON_SIPARIS SET IPTAL=1, IPTAL_ACIKLAMA='PLANLAMADA_IPTAL_EDILDI' WHERE CREA_STATU = 1 AND IPTAL = 0 AND P_SIPARIS_ID = @P_SIPARIS_ID",
                        new CreaParameter("P_SIPARIS_ID", id)
                        );
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Rethrows unchanged, with no rollback and no wrapping, unlike the other methods.
                throw;
            }
        }
        #endregion
    }
}

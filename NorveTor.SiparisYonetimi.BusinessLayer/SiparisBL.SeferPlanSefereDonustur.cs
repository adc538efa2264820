/*
 * Turns one SEFER_PLANLANAN_ARAC row into a new SEFER row, and can then rank the new trip's
 * SEFER_SIPARISLER rows, all inside one Db transaction. SeferPlanSefereDonustur reads the plan row
 * and inserts the SEFER row, then links the plan to it. It copies each active
 * SEFER_PLANLANAN_ARAC_BAYI row into SEFER_SIPARISLER and writes the new order id back to three
 * other tables. When LS_FIRMA_ID is 96 it calls GetOptimizasyonSefer, which builds a sequence
 * through repeated helper calls and stores each position as the order's priority.
 * GetOptimizasyonSefer runs on the transaction opened by the caller.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns the new SEFER id, or -1 when the plan row already has a trip. Every write
        /// happens in one transaction, and any failure rolls it back and rethrows the wrapped
        /// exception.
        /// </summary>
        public int SeferPlanSefereDonustur(int seferPlanAracId)
        {
            try
            {
                // The transaction opens before the read so that the SEFER_ID check and all later
                // writes form one unit.
                Db.BeginTransaction();
                int seferId = 0;

                // Indexing with [0] means an unknown id throws. The catch below then rolls back
                // and rethrows.
                var seferPlan = GetEntities<SEFER_PLANLANAN_ARAC>("ID=@ID", new CreaParameter("ID", seferPlanAracId))[0];
                // A non-zero SEFER_ID means this plan was already converted. Returning -1 here
                // stops a second SEFER row being created for it.
                if (seferPlan.SEFER_ID != 0)
                {
                    Db.RollbackTransaction();
                    return -1; 
                }

                int id = 0;
                // The output parameter receives SCOPE_IDENTITY() from the insert. Its starting
                // value of 0 is only a placeholder.
                CreaParameter param = new CreaParameter("@O_ID", id); param.Direction = ParameterDirection.Output;
                // Name columns are filled by subqueries against PO_DB tables keyed on the plan's
                // ids, so an id with no match stores NULL. Fields that have no value in the plan
                // are set to 0, and KAYIT_TARIHI comes from the server clock.
                int result = Db.ExecuteNonQuery(@"
                    INSERT INTO SEFER(
                    KAYIT_TARIHI,
                    BOLGE_ID,
                    BOLGE_ADI,
                    TERMINAL_ID,
                    TERMINAL_ADI,
                    NAKLIYECI_ID,
                    NAKLIYECI_ADI,
                    HAKEDIS_ID,
                    TOPLAM_YUKLEME_MIKTARI,
                    YUKLEME_TARIHI,
                    ATS_KM,
                    ATS_DENEME,
                    KANTAR_DOLU_KG,
                    KANTAR_BOS_KG,
                    SURUCU_ID,
                    KAMYON_CEKICI_ID,
                    ROMORK_ID,
                    YUKLEME_KM,
                    DONUS_BOLGE,
                    DONUS_KM,
                    SURUCU2_ID,
                    ARAC_DARA,
                    KILITLE,
                    OPERASYON_ID,
                    FATURA_KONTROL,
                    ARAC_DEPO_SEVIYE,
                    LS_FIRMA_ID
                    )
                    VALUES(
                    GETDATE(),
                    @BOLGE_ID,
                    (SELECT B.BOLGE_ADI FROM PO_DB.dbo.BOLGELER AS B WHERE B.ID = @BOLGE_ID),
                    @TERMINAL_ID,
                    (select top 1 t.ADI from PO_DB.dbo.TERMINALLER as t where t.RID = @TERMINAL_ID),
                    @NAKLIYECI_ID,
                    (SELECT TOP 1 O.UNVAN FROM PO_DB.dbo.OPERATOR_FIRMA AS O WHERE O.ID = @NAKLIYECI_ID),
                    0,
                    0,
                    @YUKLEME_TARIHI,
                    0,
                    0,
                    0,
                    0,
                    0,
                    @KAMYON_CEKICI_ID,
                    0,
                    0,
                    @DONUS_BOLGE,
                    0,
                    0,
                    (SELECT A.DARA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = @KAMYON_CEKICI_ID),
                    0,
                    @OPERASYON_ID,
                    0,
                    0,
                    @LS_FIRMA_ID
                    ) SET @O_ID = SCOPE_IDENTITY()",
                    new CreaParameter("BOLGE_ID", seferPlan.BOLGE_ID),
                    new CreaParameter("TERMINAL_ID", seferPlan.YUKLEME_YERI),
                    new CreaParameter("YUKLEME_TARIHI", seferPlan.YUKLEME_TARIHI),
                    new CreaParameter("KAMYON_CEKICI_ID", seferPlan.ARAC_ID),
                    new CreaParameter("DONUS_BOLGE", seferPlan.DONUS_YERI),
                    new CreaParameter("OPERASYON_ID", seferPlan.OPERASYON_ID),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("NAKLIYECI_ID", seferPlan.NAKLIYECI_ID),
                    param
                    );
                // SCOPE_IDENTITY() yields a numeric value, not an int, so Convert.ToInt32 is used
                // rather than a cast.
                seferId = Convert.ToInt32(param.Value);

                // Storing the new id on the plan row is what makes the SEFER_ID check above return
                // -1 on any later call.
                Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC SET SEFER_ID = @SEFER_ID
                        WHERE ID = @ID",
                    new CreaParameter("ID", seferPlan.ID),
                    new CreaParameter("SEFER_ID", seferId)
                    );

                List<SEFER_PLANLANAN_ARAC_BAYI> siparisBayileri = new List<SEFER_PLANLANAN_ARAC_BAYI>();
                // Only rows whose IPTAL_TARIHI is NULL are copied, so cancelled rows never become
                // orders.
                System.Data.Common.DbDataReader dr = Db.GetDataReader("SELECT * FROM SEFER_PLANLANAN_ARAC_BAYI WHERE SEFER_PLANLANAN_ARAC_ID=@SEFER_PLANLANAN_ARAC_ID AND IPTAL_TARIHI IS NULL", new CreaParameter("SEFER_PLANLANAN_ARAC_ID", seferPlan.ID));
                while (dr.Read())
                {
                    SEFER_PLANLANAN_ARAC_BAYI newItem = new SEFER_PLANLANAN_ARAC_BAYI();
                    // NULL columns become 0. The direct casts expect int columns and a float
                    // MIKTAR column, and any other stored type throws InvalidCastException.
                    newItem.BAYI_KODU = dr["BAYI_KODU"] == DBNull.Value ? 0 : (int)dr["BAYI_KODU"];
                    newItem.GAZ_CEKIMI = dr["GAZ_CEKIMI"] == DBNull.Value ? 0 : (int)dr["GAZ_CEKIMI"];
                    newItem.ID = dr["ID"] == DBNull.Value ? 0 : (int)dr["ID"];
                    newItem.MIKTAR = dr["MIKTAR"] == DBNull.Value ? 0 : (double)dr["MIKTAR"];
                    newItem.PLAN_ID = dr["PLAN_ID"] == DBNull.Value ? 0 : (int)dr["PLAN_ID"];
                    newItem.SEFER_PLANLANAN_ARAC_ID = dr["SEFER_PLANLANAN_ARAC_ID"] == DBNull.Value ? 0 : (int)dr["SEFER_PLANLANAN_ARAC_ID"];
                    newItem.SIPARIS_ID = dr["SIPARIS_ID"] == DBNull.Value ? 0 : (int)dr["SIPARIS_ID"];
                    newItem.SIRA = dr["SIRA"] == DBNull.Value ? 0 : (int)dr["SIRA"];
                    newItem.YEDEK = dr["YEDEK"] == DBNull.Value ? 0 : (int)dr["YEDEK"];
                    siparisBayileri.Add(newItem);
                }
                // The reader is closed before any further command runs through Db.
                dr.Close();
                Db.CloseConnection();

                

                // With no active rows, the SEFER row is still committed, but it has no orders and
                // the ordering step is skipped.
                if (siparisBayileri != null && siparisBayileri.Count > 0)
                {
                    for (int i = 0; i < siparisBayileri.Count; i++)
                    {
                        // A new output parameter is made for each row so that each iteration reads
                        // its own identity.
                        CreaParameter param1 = new CreaParameter("@O_ID", id); param1.Direction = ParameterDirection.Output;
                        // ONCELIK starts at 0, SIRA is stored as ONCELIK_BOLGE and MIKTAR as
                        // PLANLANAN_TAHLIYE_MIKTAR. Customer fields take the TOP 1 match on
                        // BAYI_KODU, or NULL when nothing matches.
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
                        (SELECT TOP 1 M.ID FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU),
                        (SELECT TOP 1 M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = @BAYI_KODU),
                        (SELECT TOP 1 ms.SEVK_YERI_KODU FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI as ms WHERE ms.BAYI_KODU = @BAYI_KODU),
                        0,
                        0,
                        0,
                        0,
                        @LS_FIRMA_ID,
                        @ONCELIK,
                        @PLANLANAN_TAHLIYE_MIKTAR,
                        @ONCELIK_BOLGE,
                        @YEDEK,
                        @GAZ_CEKIMI
                        ) SET @O_ID = SCOPE_IDENTITY()",
                     new CreaParameter("SEFER_ID", seferId),
                     new CreaParameter("BAYI_KODU", siparisBayileri[i].BAYI_KODU),
                     new CreaParameter("ONCELIK", 0),
                     new CreaParameter("PLANLANAN_TAHLIYE_MIKTAR", siparisBayileri[i].MIKTAR),
                     new CreaParameter("ONCELIK_BOLGE", siparisBayileri[i].SIRA),
                     new CreaParameter("YEDEK", siparisBayileri[i].YEDEK),
                     new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                     new CreaParameter("GAZ_CEKIMI", siparisBayileri[i].GAZ_CEKIMI),
                     param1
                     );

                        // PLAN_ID serves both as the key here and as P_SIPARIS_ID in the
                        // integration update below.
                        Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_SIPARISLER SET SEFER_SIPARIS_ID = @SEFER_SIPARIS_ID
                        WHERE ID = @ID",
                        new CreaParameter("ID", siparisBayileri[i].PLAN_ID),
                        new CreaParameter("SEFER_SIPARIS_ID", Convert.ToInt32(param1.Value))
                        );

                        // Writing the new id back records which SEFER_SIPARISLER row each plan row
                        // produced.
                        Db.ExecuteNonQuery(@"
                        UPDATE SEFER_PLANLANAN_ARAC_BAYI SET SIPARIS_ID = @SIPARIS_ID
                        WHERE ID = @ID",
                        new CreaParameter("ID", siparisBayileri[i].ID),
                        new CreaParameter("SIPARIS_ID", Convert.ToInt32(param1.Value))
                        );

                        // Every SOLDALOR_ENTEGRASYON_SIPARIS row whose P_SIPARIS_ID equals PLAN_ID
                        // receives both the order id and the trip id.
                        Db.ExecuteNonQuery(@"
                        UPDATE SOLDALOR_ENTEGRASYON_SIPARIS SET SIPARIS_ID = @SIPARIS_ID, SEFER_ID = @SEFER_ID
                        WHERE P_SIPARIS_ID = @P_SIPARIS_ID",
                        new CreaParameter("SEFER_ID", seferId),
                        new CreaParameter("SIPARIS_ID", Convert.ToInt32(param1.Value)),
                        new CreaParameter("P_SIPARIS_ID", siparisBayileri[i].PLAN_ID)
                        );

                    }
                    // Exceptions here are swallowed, so a failure in the ordering step never stops
                    // the commit below.
                    try
                    {
                        // The returned array is not used. The effect that matters is the ONCELIK
                        // updates GetOptimizasyonSefer makes inside the open transaction.
                        if (LsSession.LS_FIRMA_ID == 96)
                        {
                            CUSTOM_OPTIMIZASYON_SEFER[] optimizasyonSipLst = GetOptimizasyonSefer(seferId);
                        }

                    }
                    catch
                    {
                        //ignored 
                    }

                }

                // The commit is reached only if the insert, the links and all per-row writes
                // succeeded.
                Db.CommitTransaction();
                return seferId;
            }
            catch (Exception ex)
            {
                // Rolling back undoes the SEFER insert and every link written so far.
                Db.RollbackTransaction();
                throw CreateException(ex);
            }
        }


        /// <summary>
        /// Builds a visiting order for a trip's rows by repeatedly asking
        /// OptimizasyonBayileriKarsilastir for the next item and removing it with
        /// OptimizasyonSeferSiparisSil. The resulting positions are written to SEFER_SIPARISLER. It
        /// returns the picked items in order, or null when the query returns null.
        /// </summary>
        public CUSTOM_OPTIMIZASYON_SEFER[] GetOptimizasyonSefer(int seferId)
        {
            try
            {
                // The custom query is keyed only by the trip id passed as ID.
                var source = GetCustomEntities<CUSTOM_OPTIMIZASYON_SEFER>(new CreaParameter("ID", seferId));

                // A null source returns null. An empty array would fail at source[0] below and be
                // rethrown wrapped.
                if (source == null)
                    return null;
                List<CUSTOM_OPTIMIZASYON_SEFER> basla = new List<CUSTOM_OPTIMIZASYON_SEFER>();
                List<CUSTOM_OPTIMIZASYON_SEFER> sonuc = new List<CUSTOM_OPTIMIZASYON_SEFER>();
                for (int i = 0; i < source.Length; i++)
                {
                    basla.Add(source[i]);
                }

                // The first pick uses the whole list with source[0] as the reference and mode 1.
                // Later picks use mode 2.
                CUSTOM_OPTIMIZASYON_SEFER ilk = OptimizasyonBayileriKarsilastir(basla, source[0], 1);
                // Any early return from a null helper result skips the ONCELIK updates at the end,
                // so the database keeps the values set at insert.
                if (ilk == null)
                    return sonuc.ToArray();
                sonuc.Add(ilk);
                // The picked item is removed so it cannot be chosen again. A null result ends the
                // sequence here.
                List<CUSTOM_OPTIMIZASYON_SEFER> kal = OptimizasyonSeferSiparisSil(basla, ilk);
                if (kal == null)
                    return sonuc.ToArray();
                // The working list is rebuilt from the returned remainder, so the next pick sees
                // only items not yet chosen.
                basla.Clear();
                basla.AddRange(kal.ToArray());
                // Each further pick uses the previous pick as its reference, which chains the
                // items into a path.
                for (int i = 0; i < kal.Count; i++)
                {
                    ilk = OptimizasyonBayileriKarsilastir(basla, ilk, 2);
                    if (ilk == null)
                        return sonuc.ToArray();
                    sonuc.Add(ilk);
                    List<CUSTOM_OPTIMIZASYON_SEFER> kalalt = OptimizasyonSeferSiparisSil(basla, ilk);
                    if (kalalt == null)
                        return sonuc.ToArray();
                    basla.Clear();
                    basla.AddRange(kalalt.ToArray());
                }
                // Positions are 1-based. For example, picks A, B and C get ONCELIK values 1, 2 and
                // 3.
                if (sonuc != null && sonuc.Count > 0)
                {
                    for (int i = 0; i < sonuc.Count; i++)
                    {
                        // The same number goes into ONCELIK and ONCELIK_BOLGE, which replaces the
                        // SIRA value copied in at insert. SIPARIS_ID is used as the
                        // SEFER_SIPARISLER row id.
                        Db.ExecuteNonQuery(@"
                                    UPDATE SEFER_SIPARISLER SET ONCELIK = @ONCELIK, ONCELIK_BOLGE = @ONCELIK
                                    WHERE ID = @ID",
                                    new CreaParameter("ID", sonuc[i].SIPARIS_ID),
                                    new CreaParameter("ONCELIK", i + 1)
                                    );
                    }
                }

                return sonuc.ToArray();

            }
            catch (Exception ex)
            {
                // Failures are wrapped and rethrown. SeferPlanSefereDonustur ignores them, while
                // any other caller sees the exception.
                throw CreateException(ex);
            }
        }


    }
}

/*
 * Imports DAT order requests from a '$'-separated upload, reads them back per shipment date with a
 * status label, and plans or cancels vehicle trips. SaveDatTalepler inserts each request with
 * ORACLE = 9. For each shipment date it then creates integration order headers and product lines,
 * moves those requests from 9 to 0 and logs the upload. The delete methods stamp IPTAL_TARIHI on
 * planned trips and their orders and set the linked requests' ORACLE to -1, which GetDatTalepler
 * reports as 'PLANLAMADA'. The methods share the Db connection and transaction and take the firm
 * and user from LsSession.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MessagingToolkit.QRCode.Codec;
using MessagingToolkit.QRCode.Codec.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// The part of data before the first '$' is parsed as a date and the second part as a JSON
        /// array of rows. The method returns true only after a commit; every failure is rethrown
        /// through CreateException, so it never returns false.
        /// </summary>
        public bool SaveDatTalepler(string data)
        {
            try
            {
                // The transaction opens before any write, so the request inserts, integration
                // rows, status updates and the upload log are committed or rolled back as one
                // unit.
                Db.BeginTransaction();

                List<SEFER_BAYI_TALEPLERI> talepler = new List<SEFER_BAYI_TALEPLERI>();
                // Only the first two parts are read. A payload with no '$' makes gelenData[1]
                // throw, and the catch then rolls back and rethrows.
                var gelenData = data.Split('$');
                DateTime sevkiyatTarihi = ServerToolkit.Araclar.GetDateTime(gelenData[0]);
                DateTime? dt = null;

                // Every deserialized element becomes one request below, in array order.
                COMLEX_DAT_EXCEL_TALEPLER[] comlex =
                    JsonConvert.DeserializeObject<COMLEX_DAT_EXCEL_TALEPLER[]>(gelenData[1]);

                // The numeric conversions throw on text that is not a number, which aborts the
                // whole import rather than skipping the one row.
                for (int i = 0; i < comlex.Length; i++)
                {
                    SEFER_BAYI_TALEPLERI talep = new SEFER_BAYI_TALEPLERI();
                    talep.DOLUM_TERMINALI = comlex[i].TERMINAL_ADI;
                    // Convert.ToInt32 turns a null value into 0 rather than failing, so a missing
                    // customer number is stored as 0.
                    talep.MUSTERI_NO = Convert.ToInt32(comlex[i].MUSTERI_NO);
                    talep.ISTASYON_ADI = comlex[i].ISTASYON_ADI;
                    talep.SEVKIYAT_TARIHI = ServerToolkit.Araclar.GetDateTime(comlex[i].SEVKIYAT_TARIHI);
                    talep.ACIKLAMA = comlex[i].ACIKLAMA;
                    talep.E_ORDER_SIPARIS_NO = comlex[i].E_ORDER_SIPARIS_NO;
                    talep.ODEME_KOSULU = comlex[i].ODEME_KOSULU;
                    talep.URUN_KODU = comlex[i].URUN_KODU;
                    talep.MIKTAR = Convert.ToDouble(comlex[i].MIKTAR);
                    talep.SIPARIS_TARIHI = ServerToolkit.Araclar.GetDateTime(comlex[i].SIPARIS_TARIHI);
                    talepler.Add(talep);
                }

                // Every request is inserted with plain SQL before the integration step below. That
                // step depends on these rows already existing in the transaction, with ORACLE = 9
                // and IPTAL_TARIHI null.
                for (int i = 0; i < talepler.Count; i++)
                {
                    int talepId = 0;
                    CreaParameter outParam = new CreaParameter("@O_ID", talepId);
                    outParam.Direction = System.Data.ParameterDirection.Output;

                    // A request whose MUSTERI_NO is null is not inserted, but it is still counted
                    // in SIPARIS_ADET of the upload log.
                    if (talepler[i].MUSTERI_NO != null)
                    {
                        // ORACLE is written as the literal 9. The UPDATE further down matches on
                        // this exact value to move the rows to 0.
                        string query = @"
                        INSERT INTO [dbo].[SEFER_BAYI_TALEPLERI]
                        (
                        [MUSTERI_NO]
                        ,[ISTASYON_ADI]
                        ,[ACIKLAMA]
                        ,[E_ORDER_SIPARIS_NO]
                        ,[ODEME_KOSULU]
                        ,[URUN_KODU]
                        ,[MIKTAR]
                        ,[DOLUM_TERMINALI]
                        ,[LS_FIRMA_ID]
                        ,[IPTAL_TARIHI]
                        ,[SEVKIYAT_TARIHI]
                        ,[SIPARIS_TARIHI]
                        ,[MUKERRER]
                        ,[ORACLE]
                        )
                        VALUES
                        (
                        @MUSTERI_NO
                        ,@ISTASYON_ADI
                        ,@ACIKLAMA
                        ,@E_ORDER_SIPARIS_NO
                        ,@ODEME_KOSULU
                        ,@URUN_KODU
                        ,@MIKTAR
                        ,@DOLUM_TERMINALI
                        ,@LS_FIRMA_ID
                        ,null
                        ,@SEVKIYAT_TARIHI
                        ,@SIPARIS_TARIHI
                        ,@MUKERRER
                        ,9
                        ) SET @O_ID = SCOPE_IDENTITY()
                        ";

                        int result = Db.ExecuteNonQuery(query,
                            new CreaParameter("MUSTERI_NO", talepler[i].MUSTERI_NO),
                            new CreaParameter("ISTASYON_ADI", talepler[i].ISTASYON_ADI),
                            new CreaParameter("SEVKIYAT_TARIHI", talepler[i].SEVKIYAT_TARIHI),
                            new CreaParameter("ACIKLAMA", talepler[i].ACIKLAMA),
                            new CreaParameter("E_ORDER_SIPARIS_NO", talepler[i].E_ORDER_SIPARIS_NO),
                            new CreaParameter("ODEME_KOSULU", talepler[i].ODEME_KOSULU),
                            new CreaParameter("MIKTAR", talepler[i].MIKTAR),
                            new CreaParameter("SIPARIS_TARIHI", talepler[i].SIPARIS_TARIHI),
                            new CreaParameter("DOLUM_TERMINALI", talepler[i].DOLUM_TERMINALI),
                            new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                            new CreaParameter("URUN_KODU", talepler[i].URUN_KODU),
                            new CreaParameter("MUKERRER", talepler[i].MUKERRER),
                            outParam);
                    }
                }

                // Requests are grouped by shipment date in ascending order, so each distinct date
                // is handled once. For example, dates 2, 1, 2 give two groups: date 1, then date
                // 2.
                var groupByType = talepler.GroupBy(
                        sevkTarihi => sevkTarihi.SEVKIYAT_TARIHI).OrderBy(
                        (newGroup) => newGroup.Key);

                foreach (var item in groupByType)
                {
                    dt = item.Key;

                    // Requests are fetched from the database for this date and the session firm,
                    // not taken from the in-memory list, so each header below comes from what that
                    // query returns.
                    CUSTOM_SEFER_BAYI_TALEPLER[] bayiTalepler = GetCustomEntities<CUSTOM_SEFER_BAYI_TALEPLER>(
                        new CreaParameter("SEVKIYAT_TARIHI", dt.Value),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                        );

                    if (bayiTalepler != null)
                    {
                        if (bayiTalepler.Length > 0)
                        {
                            for (int i = 0; i < bayiTalepler.Length; i++)
                            {
                                // One integration header is saved per fetched request, with fixed
                                // defaults (IS_TIPI "DAT", SEFER_ID 1, zero statuses). The
                                // returned entity's ID becomes the parent key of the product lines
                                // saved next.
                                SOLDALOR_ENTEGRASYON_SIPARIS entegrasyonSiparis = SaveEntity(new SOLDALOR_ENTEGRASYON_SIPARIS()
                                {
                                    CREA_STATU = 1,
                                    ONCELIKLI = "H",
                                    BAYI_KODU = bayiTalepler[i].MUSTERI_NO,
                                    E_ORDER_SIPARIS_ID = Convert.ToInt32(bayiTalepler[i].E_ORDER_SIPARIS_NO),
                                    IS_TIPI = "DAT",
                                    PORSUK = 0,
                                    LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                                    ID = 0,
                                    ERP_STATU = 0,
                                    GONDERILDI = 0,
                                    MIKTAR = 0,
                                    P_SIPARIS_ID = 0,
                                    SEFER_ID = 1,
                                    SIPARIS_ID = 0,
                                    SISTEM = "DAT-SIPARIS-YONETIMI-EXCEL",
                                    EORDER_KONTROL = 0,
                                    PLAN_ID = 0
                                });

                                // The product lines are looked up by the request's e-order number
                                // and saved in the order returned. SIRA_NO is the 1-based
                                // position, so three products get 1, 2 and 3, all with unit "lt".
                                CUSTOM_SEFER_BAYI_TALEPLER_URUNLER[] bayiTalepURunler = GetCustomEntities<CUSTOM_SEFER_BAYI_TALEPLER_URUNLER>(
                                    new CreaParameter("E_ORDER_SIPARIS_NO", bayiTalepler[i].E_ORDER_SIPARIS_NO)
                                    );

                                if (bayiTalepURunler != null)
                                {
                                    if (bayiTalepURunler.Length > 0)
                                    {
                                        for (int a = 0; a < bayiTalepURunler.Length; a++)
                                        {
                                            SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER entegrasyonSiparisUrunler = SaveEntity(new SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER()
                                            {
                                                ENTEGRASYON_SIPARIS_ID = entegrasyonSiparis.ID,
                                                ID = 0,
                                                MIKTAR = bayiTalepURunler[a].MIKTAR,
                                                OLCU_BIRIMI = "lt",
                                                SIRA_NO = a + 1,
                                                URUN_KODU = bayiTalepURunler[a].URUN_KODU
                                            }
                                            );
                                        }
                                    }
                                }

                                // Every row with this e-order number that is still at ORACLE = 9
                                // moves to 0. Rows already holding another ORACLE value are left
                                // unchanged by the filter.
                                Db.ExecuteNonQuery(@"UPDATE SEFER_BAYI_TALEPLERI SET ORACLE = 0 WHERE E_ORDER_SIPARIS_NO = @E_ORDER_SIPARIS_NO AND ORACLE = 9", new CreaParameter("E_ORDER_SIPARIS_NO", Convert.ToInt32(bayiTalepler[i].E_ORDER_SIPARIS_NO)));
                            }

                        }

                    }
                }

                // One log row is written per upload. SIPARIS_ADET is the number of parsed
                // elements, including any skipped for a null customer number.
                SaveEntity(
                      new SEFER_BAYI_TALEPLERI_EXCEL()
                      {
                          ID = 0,
                          IPTAL_TARIHI = null,
                          KULLANICI_ID = LsSession.KULLANICI_ID,
                          LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                          SIPARIS_ADET = talepler.Count,
                          TARIH = DateTime.Now
                      });

                Db.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                // The rollback discards the inserts and integration rows made so far. The
                // exception is then wrapped and rethrown to the caller.
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Bilinmiyor, "SaveDatTalepler", true);
            }
        }

        /// <summary>
        /// Returns all requests for the given shipment date whose IPTAL_TARIHI is null, each with a
        /// status label and its active order stops attached.
        /// </summary>
        public CUSTOM_SEFER_BAYI_TALEPLER_ISLEM[] GetDatTalepler(DateTime tarih)
        {

            try
            {
                var list = new List<CUSTOM_SEFER_BAYI_TALEPLER_ISLEM>();

                // The CASE branches are tested top to bottom and the first match wins. ERP_STATU 2
                // therefore reports 'SAP-GUNCELLEME-ONAY' even when MUKERRER is 1. ERP_STATU 1
                // with an active stop whose SEVKIYAT is 0 reports 'SIPARIS_DURDURMALI_REDDEDILDI'
                // before 'ONAYLANDI' is reached. ORACLE -1, set by the delete methods, reports
                // 'PLANLAMADA'. The URUN_KODU column actually carries the name of the first
                // matching URUN_CINSI row, or NULL when none matches.
                DbDataReader customReader = Db.GetDataReader(@"
SELECT
CASE 
WHEN W.ERP_STATU = 2 THEN 'SAP-GUNCELLEME-ONAY'
WHEN W.MUKERRER = 1 THEN 'MUKERRER'
WHEN (W.ERP_STATU = 0 OR W.ERP_STATU IS NULL) THEN 'SAP-CEVAP-BEKLIYOR'
WHEN W.ERP_STATU = 8 THEN 'SAP-RED'
WHEN W.ERP_STATU = 9 THEN 'SIPARIS-SAP-IPTAL-EDILEMEDI'
WHEN W.ERP_STATU = 10 THEN 'SIPARIS-SAP-KALDIRILDI'
WHEN W.ERP_STATU = 1 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = W.ORDER_NUMBER AND D.SEVKIYAT = 0 AND D.KALDIRILDIGI_TARIH IS NULL) THEN 'SIPARIS_DURDURMALI_REDDEDILDI'
WHEN W.ERP_STATU = 1 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = W.ORDER_NUMBER AND D.SEVKIYAT = 1 AND D.KALDIRILDIGI_TARIH IS NULL) THEN 'SIPARIS_DURDURMALI_ONAYLANDI'
WHEN W.ERP_STATU = 1 THEN 'ONAYLANDI'
WHEN W.ERP_STATU = -1 THEN 'PLANLAMADA'
ELSE 'BILINMIYOR' END AS STATU,
W.DOLUM_TERMINALI,
W.MUSTERI_NO,
W.ISTASYON_ADI,
W.ODEME_KOSULU,
(SELECT TOP 1 U.ADI FROM PO_DB.DBO.URUN_CINSI AS U WHERE U.STOK_KODU = W.URUN_KODU) AS URUN_KODU,
W.MIKTAR,
W.ACIKLAMA,
W.ORDER_NUMBER,
W.E_ORDER_SIPARIS_NO,
W.ID
FROM
(
SELECT
SB.ID,
SB.E_ORDER_SIPARIS_NO,
SB.ORDER_NUMBER,
SB.ORACLE AS ERP_STATU,
SB.DOLUM_TERMINALI,
SB.MUSTERI_NO,
SB.ISTASYON_ADI,
SB.ODEME_KOSULU,
SB.URUN_KODU,
SB.MIKTAR,
SB.ACIKLAMA,
SB.MUKERRER
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS SB
WHERE SB.IPTAL_TARIHI IS NULL AND SB.SEVKIYAT_TARIHI = @TARIH
) AS W
                ", new CreaParameter("TARIH", tarih));

                // Database nulls become "", 0 or 0.0. The direct casts need MIKTAR to be a float
                // column and ID an int column; any other type throws InvalidCastException, which
                // reaches the catch.
                while (customReader.Read())
                {
                    CUSTOM_SEFER_BAYI_TALEPLER_ISLEM custom = new CUSTOM_SEFER_BAYI_TALEPLER_ISLEM();

                    custom.ACIKLAMA = customReader["ACIKLAMA"] == DBNull.Value ? "" : (string)customReader["ACIKLAMA"];
                    custom.DOLUM_TERMINALI = customReader["DOLUM_TERMINALI"] == DBNull.Value ? "" : (string)customReader["DOLUM_TERMINALI"];
                    custom.E_ORDER_SIPARIS_NO = customReader["E_ORDER_SIPARIS_NO"] == DBNull.Value ? 0 : Convert.ToInt32(customReader["E_ORDER_SIPARIS_NO"]);
                    custom.ISTASYON_ADI = customReader["ISTASYON_ADI"] == DBNull.Value ? "" : (string)customReader["ISTASYON_ADI"];
                    custom.MIKTAR = customReader["MIKTAR"] == DBNull.Value ? 0.0 : (double)customReader["MIKTAR"];
                    custom.MUSTERI_NO = customReader["MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(customReader["MUSTERI_NO"]);
                    custom.ODEME_KOSULU = customReader["ODEME_KOSULU"] == DBNull.Value ? "" : (string)customReader["ODEME_KOSULU"];
                    custom.ORDER_NUMBER = customReader["ORDER_NUMBER"] == DBNull.Value ? 0 : Convert.ToInt32(customReader["ORDER_NUMBER"]);
                    custom.STATU = customReader["STATU"] == DBNull.Value ? "" : (string)customReader["STATU"];
                    custom.URUN_KODU = customReader["URUN_KODU"] == DBNull.Value ? "" : (string)customReader["URUN_KODU"];
                    custom.ID = customReader["ID"] == DBNull.Value ? 0 : (int)customReader["ID"];
                    list.Add(custom);
                }

                // The reader and connection are closed once every row has been read, before the
                // per-order stop queries are issued.
                customReader.Close();

                Db.CloseConnection();

                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Only stops with no KALDIRILDIGI_TARIH are fetched, which matches the
                            // "active stop" test used in the status CASE.
                            if (list[i].ORDER_NUMBER != null)
                            {
                                SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR[] durdurmalar = GetEntities<SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR>("ORDER_NUMBER = @ORDER_NUMBER and KALDIRILDIGI_TARIH is null", new CreaParameter("ORDER_NUMBER", list[i].ORDER_NUMBER));

                                if (durdurmalar != null)
                                {
                                    if (durdurmalar.Length > 0)
                                    {
                                        for (int a = 0; a < durdurmalar.Length; a++)
                                        {
                                            // The display copy is formatted as day.month.year
                                            // hour:minute. A stop with a null KONULDUGU_TARIH
                                            // makes .Value throw, and the whole read then fails
                                            // through the catch.
                                            durdurmalar[a]._KONULDUGU_TARIH = durdurmalar[a].KONULDUGU_TARIH.Value.ToString("dd.MM.yyyy HH:mm");
                                        }
                                        // DURDURMALAR is assigned only when at least one active
                                        // stop exists, so requests without stops keep whatever
                                        // default the class gives that property.
                                        list[i].DURDURMALAR = durdurmalar;
                                    }
                                }

                            }
                        }
                    }
                }

                return list.ToArray();
            }
            catch (Exception ex)
            {
                // The connection is closed again on failure before the exception is wrapped and
                // rethrown.
                Db.CloseConnection();
                throw CreateException(ex, EHataTipi.Bilinmiyor, "GetDatTalepler", true);
            }
        }

        /// <summary>
        /// Saves one planned trip with OPERASYON_ID 2 for the vehicle and date, without an explicit
        /// transaction. The towing vehicle is the first ARACLAR row whose ROMORK_ID equals aracId;
        /// when none matches, CEKICI_ARAC_ID is 0.
        /// </summary>
        public bool SaveDatAracSefer(int aracId, DateTime tarih)
        {
            try
            {
                ARACLAR[] aracRow = GetEntities<ARACLAR>("ROMORK_ID=@ROMORK_ID", new CreaParameter("@ROMORK_ID", aracId));

                SaveEntity(
                  new SEFER_PLANLANAN()
                  {
                      ID = 0,
                      ARAC_ID = aracId,
                      OPERASYON_ID = 2,
                      TARIH = tarih,
                      KULLANICI_ID = LsSession.KULLANICI_ID,
                      LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                      CEKICI_ARAC_ID = aracRow == null || aracRow.Length == 0 ? 0 : aracRow[0].ID
                  });

                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Bilinmiyor, "SaveDatAracSefer", true);
            }
        }

        /// <summary>
        /// Cancels a planned trip by stamping IPTAL_TARIHI rather than deleting it. The
        /// cancellation cascades to the trip's planned orders, and each linked request's ORACLE is
        /// set to -1.
        /// </summary>
        public bool DeleteDatAracSefer(int planId)
        {
            try
            {
                // All the cancellation writes share one transaction, so a failure part-way leaves
                // the trip, its orders and the requests unchanged.
                Db.BeginTransaction();
                SEFER_PLANLANAN[] planlananSefer = GetEntities<SEFER_PLANLANAN>("ID=@ID", new CreaParameter("ID", planId));

                // With no plan matching planId, indexing [0] throws, and the catch rolls back and
                // rethrows.
                planlananSefer[0].IPTAL_TARIHI = DateTime.Now;

                SaveEntity(planlananSefer[0]);

                SEFER_PLANLANAN_SIPARISLER[] planlananSiparisler = GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_PLANLANAN_ID=@SEFER_PLANLANAN_ID", new CreaParameter("SEFER_PLANLANAN_ID", planlananSefer[0].ID));

                if (planlananSiparisler != null)
                {
                    if (planlananSiparisler.Length > 0)
                    {
                        for (int i = 0; i < planlananSiparisler.Length; i++)
                        {
                            // DateTime.Now is read separately for each row, so the trip and its
                            // orders can carry slightly different cancellation times.
                            planlananSiparisler[i].IPTAL_TARIHI = DateTime.Now;

                            SaveEntity(planlananSiparisler[i]);

                            SEFER_BAYI_TALEPLERI[] talepler = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID", new CreaParameter("ID", planlananSiparisler[i].TALEP_ID));

                            if (talepler != null)
                            {
                                if (talepler.Length > 0)
                                {
                                    // -1 puts the request back into the state GetDatTalepler shows
                                    // as 'PLANLAMADA'. A missing request is skipped here.
                                    talepler[0].ORACLE = -1;

                                    SaveEntity(talepler[0]);
                                }
                            }
                        }
                    }
                }
                Db.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Bilinmiyor, "DeleteDatAracSefer", true);
            }
        }

        /// <summary>
        /// Cancels every planned trip for the vehicle whose TARIH equals the given value exactly,
        /// along with their planned orders and linked requests, inside one transaction.
        /// </summary>
        public bool DeleteDatArac(int aracId, DateTime tarih)
        {
            try
            {
                Db.BeginTransaction();
                SEFER_PLANLANAN[] planlananSefer = GetEntities<SEFER_PLANLANAN>("ARAC_ID=@ARAC_ID AND TARIH=@TARIH",
                    new CreaParameter("ARAC_ID", aracId),
                    new CreaParameter("TARIH", tarih));

                if (planlananSefer != null)
                {
                    if (planlananSefer.Length > 0)
                    {
                        // When several plans match the same vehicle and date, each is cancelled in
                        // turn with the same cascade.
                        for (int i = 0; i < planlananSefer.Length; i++)
                        {
                            planlananSefer[i].IPTAL_TARIHI = DateTime.Now;

                            SaveEntity(planlananSefer[i]);

                            SEFER_PLANLANAN_SIPARISLER[] planlananSiparisler = GetEntities<SEFER_PLANLANAN_SIPARISLER>("SEFER_PLANLANAN_ID=@SEFER_PLANLANAN_ID", new CreaParameter("SEFER_PLANLANAN_ID", planlananSefer[i].ID));

                            // Here the order and request lookups are used without null or empty
                            // checks. A planned order whose TALEP_ID matches no request makes
                            // talepler[0] throw, which rolls back the whole cancellation,
                            // including trips already stamped.
                            for (int a = 0; a < planlananSiparisler.Length; a++)
                            {
                                planlananSiparisler[a].IPTAL_TARIHI = DateTime.Now;

                                SaveEntity(planlananSiparisler[a]);

                                SEFER_BAYI_TALEPLERI[] talepler = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID", new CreaParameter("ID", planlananSiparisler[a].TALEP_ID));

                                talepler[0].ORACLE = -1;

                                SaveEntity(talepler[0]);
                            }

                        }
                    }

                }

                // The commit happens only after every matching trip, order and request has been
                // saved. If no trip matches, the method still commits and returns true.
                Db.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.Bilinmiyor, "DeleteDatArac", true);
            }
        }


    }
}

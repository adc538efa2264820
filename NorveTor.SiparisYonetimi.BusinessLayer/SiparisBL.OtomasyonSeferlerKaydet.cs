/*
 * Records trip results sent from the automation side and serves lookups around them.
 * SaveOtomasyonSeferler and SaveOtomasyonSeferLog each open a Db transaction and write every item
 * of their input before committing; on an error they roll back and rethrow through
 * CreateException. The readers open a DbDataReader, map each row with DBNull turned into 0 or an
 * empty string, then close the reader and the connection. Rows this code stores get LS_FIRMA_ID
 * from LsSession, and KULLANICI_ID from the session picks the current-location row. The other
 * helpers stand alone: a duplicate trip-number check, a dealer tank-level import, a GUID refresh,
 * letter conversion and mail sending.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using System.Linq.Expressions;
using MessagingToolkit.QRCode;
using Newtonsoft.Json;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Writes a batch of trip results in one transaction. For each trip it saves the pictures,
        /// updates the SEFER row and the terminal legs in SEFER_SEVKIYATLAR, then updates each
        /// order and that order's legs. Any exception rolls back the whole batch and is rethrown
        /// wrapped as a system error. True means everything was committed.
        /// </summary>
        public bool SaveOtomasyonSeferler(COMLEX_OTOMASYON_SEFERLER_SONUC seferler)
        {
            try
            {
                Db.BeginTransaction();
                for (int i = 0; i < seferler.COMPLEX_OTOMASYON_SEFER.Length; i++)
                {
                    // A trip with this exact ID stops the whole call. The transaction is rolled
                    // back, so the updates already issued for earlier trips in the batch are
                    // dropped as well, and the method returns false instead of throwing.
                    if (seferler.COMPLEX_OTOMASYON_SEFER[i].ID == 72136)
                    {
                        Db.RollbackTransaction();
                        return false;
                    }

                    // Pictures are optional; a null RESIMLER just skips this step. Each picture is
                    // stamped with the session firm before it is saved.
                    if (seferler.COMPLEX_OTOMASYON_SEFER[i].RESIMLER != null)
                    {
                        for (int k = 0; k < seferler.COMPLEX_OTOMASYON_SEFER[i].RESIMLER.Length; k++)
                        {
                            seferler.COMPLEX_OTOMASYON_SEFER[i].RESIMLER[k].LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                            SaveEntity<SEFER_RESIMLER>(seferler.COMPLEX_OTOMASYON_SEFER[i].RESIMLER[k]);
                        }
                    }

                    double baslangicKG = 0;
                    double bitisKG = 0;
                    string terminalIrsaliyeNo = string.Empty;
                    int SeferTankId = 0;
                    // TERMINAL_IRSALIYE_NO arrives as four '@'-separated parts: waybill number,
                    // empty scale weight, full scale weight and tank id. For example
                    // "T1@15000@38000@2" gives number T1, weights 15000 and 38000, and tank 2. The
                    // weights are parsed with the current culture. A value with fewer than four
                    // parts makes the indexing below throw, and the catch then rolls back the
                    // batch.
                    string[] irsaliye = seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_IRSALIYE_NO.Split('@');
                    if (irsaliye != null && irsaliye.Length > 0)
                    {
                        terminalIrsaliyeNo = irsaliye[0];
                        baslangicKG = Convert.ToDouble(irsaliye[1]);
                        bitisKG = Convert.ToDouble(irsaliye[2]);
                        SeferTankId = Convert.ToInt32(irsaliye[3]);
                    }

                    // The loaded amounts are computed in SQL from the parameters. With 15000 and
                    // 38000, TOPLAM_YUKLEME_MIKTARI becomes 23000 and IRSALIYE_MIKTAR becomes
                    // 38000 minus the row's stored ARAC_DARA. In the CASE, KANTAR_DOLU_KG reads
                    // the value from before this UPDATE, so ARAC_DEPO_SEVIYE takes the tank id
                    // only while the row had no full weight yet. A second save of the same trip
                    // keeps the first tank value.
                    Db.ExecuteNonQuery(@"UPDATE SEFER SET 
                                KANTAR_BOS_KG = @KANTAR_BOS_KG, 
                                KANTAR_DOLU_KG = @KANTAR_DOLU_KG,
                                YUKLEME_TARIHI = @YUKLEME_TARIHI, 
                                TOPLAM_YUKLEME_MIKTARI = @KANTAR_DOLU_KG - @KANTAR_BOS_KG,
                                IRSALIYE_MIKTAR = @KANTAR_DOLU_KG - SEFER.ARAC_DARA,
                                TERMINAL_IRSALIYE_NO = @TERMINAL_IRSALIYE_NO,
                                TERMINAL_CIKIS_ISLEM_ENLEM = @TERMINAL_CIKIS_ISLEM_ENLEM,
                                TERMINAL_CIKIS_ISLEM_BOYLAM = @TERMINAL_CIKIS_ISLEM_BOYLAM,
                                TERMINAL_VARIS_ISLEM_BOYLAM = @TERMINAL_VARIS_ISLEM_BOYLAM,
                                TERMINAL_VARIS_ISLEM_ENLEM = @TERMINAL_VARIS_ISLEM_ENLEM,
                                TERMINAL_CIKIS_MAS = @TERMINAL_CIKIS_MAS,
                                TERMINAL_VARIS_MAS = @TERMINAL_VARIS_MAS,
                                YUKLEME_KM = @YUKLEME_KM,
                                DONUS_KM = @DONUS_KM,
                                DONUS_TARIHI = @DONUS_TARIHI,
                                SURUCU_ID = @SURUCU_ID,
                                SURUCU2_ID = @SURUCU2_ID,
                                ARAC_DEPO_SEVIYE = (CASE WHEN KANTAR_DOLU_KG <> 0 THEN ARAC_DEPO_SEVIYE ELSE @ARAC_DEPO_SEVIYE END)
                                WHERE ID = @ID", new CreaParameter("ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
                                                 new CreaParameter("KANTAR_BOS_KG", baslangicKG),
                                                 new CreaParameter("KANTAR_DOLU_KG", bitisKG),
                                                 new CreaParameter("TERMINAL_IRSALIYE_NO", terminalIrsaliyeNo),
                                                 new CreaParameter("ARAC_DEPO_SEVIYE", SeferTankId),
                                                 new CreaParameter("YUKLEME_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].CIKIS_TARIHI),
                                                 new CreaParameter("TERMINAL_CIKIS_ISLEM_ENLEM", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_CIKIS_ISLEM_ENLEM),
                                                 new CreaParameter("TERMINAL_CIKIS_ISLEM_BOYLAM", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_CIKIS_ISLEM_BOYLAM),
                                                 new CreaParameter("TERMINAL_VARIS_ISLEM_BOYLAM", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_VARIS_ISLEM_BOYLAM),
                                                 new CreaParameter("TERMINAL_VARIS_ISLEM_ENLEM", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_VARIS_ISLEM_ENLEM),
                                                 new CreaParameter("TERMINAL_CIKIS_MAS", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_CIKIS_MAS),
                                                 new CreaParameter("TERMINAL_VARIS_MAS", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_VARIS_MAS),
                                                 new CreaParameter("YUKLEME_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].CIKIS_KM),
                                                 new CreaParameter("DONUS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].VARIS_KM),
                                                 new CreaParameter("SURUCU_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].SURUCU1_ID),
                                                 new CreaParameter("SURUCU2_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].SURUCU2_ID),
                                                 new CreaParameter("DONUS_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].VARIS_TARIHI));



                    // The terminal is matched as both departure and arrival facility on the trip's
                    // legs. This UPDATE stamps departure date and km on the leg leaving
                    // TERMINAL_ID, and the next one stamps arrival date and km on the leg arriving
                    // there. A trip without such legs updates nothing.
                    Db.ExecuteNonQuery(@"UPDATE SEFER_SEVKIYATLAR SET CIKIS_TARIHI = @CIKIS_TARIHI, CIKIS_KM = @CIKIS_KM WHERE SEFER_ID = @SEFER_ID AND CIKIS_TESIS_ID = @CIKIS_TESIS_ID",
        new CreaParameter("SEFER_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
        new CreaParameter("CIKIS_TESIS_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_ID),
        new CreaParameter("CIKIS_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].CIKIS_TARIHI),
        new CreaParameter("CIKIS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].CIKIS_KM));

                    Db.ExecuteNonQuery(@"UPDATE SEFER_SEVKIYATLAR SET VARIS_TARIHI = @VARIS_TARIHI, VARIS_KM = @VARIS_KM WHERE SEFER_ID = @SEFER_ID AND VARIS_TESIS_ID = @VARIS_TESIS_ID",
                        new CreaParameter("SEFER_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
                        new CreaParameter("VARIS_TESIS_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].TERMINAL_ID),
                        new CreaParameter("VARIS_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].VARIS_TARIHI),
                        new CreaParameter("VARIS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].VARIS_KM));

                    // SIPARISLER is indexed without a null check, so a trip with no order array
                    // throws and rolls back the batch. Each order row is matched by the order's
                    // own ID.
                    for (int p = 0; p < seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER.Length; p++)
                    {
                        Db.ExecuteNonQuery(@"UPDATE SEFER_SIPARISLER SET 
                                TAHLIYE_TARIHI = @TAHLIYE_TARIHI, 
                                TAHLIYE_MIKTAR = @TAHLIYE_MIKTAR, 
                                OPERATOR_IRSALIYE_NO = @OPERATOR_IRSALIYE_NO,
                                ISLEM_ENLEM = @ISLEM_ENLEM,
                                ISLEM_BOYLAM = @ISLEM_BOYLAM,
                                ISTASYON_VARIS_MAS = @ISTASYON_VARIS_MAS,
                                ISTASYON_CIKIS_MAS = @ISTASYON_CIKIS_MAS,
                                VARIS_KM = @VARIS_KM,
                                TAHLIYE_IPTAL = @TAHLIYE_IPTAL,
                                TAHLIYE_IPTAL_ACIKLAMA = @TAHLIYE_IPTAL_ACIKLAMA,
                                TAHLIYE_IPTAL_STATU = @TAHLIYE_IPTAL_STATU
                                WHERE ID = @ID",
                            new CreaParameter("ID", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].ID),
                            new CreaParameter("SEFER_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
                            new CreaParameter("TAHLIYE_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].TAHLIYE_TARIHI),
                            new CreaParameter("TAHLIYE_MIKTAR", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].TAHLIYE_MIKTAR),
                            new CreaParameter("OPERATOR_IRSALIYE_NO", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].OPERATOR_IRSALIYE_NO),
                            new CreaParameter("ISLEM_ENLEM", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].ISLEM_ENLEM),
                            new CreaParameter("ISLEM_BOYLAM", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].ISLEM_BOYLAM),
                            new CreaParameter("ISTASYON_VARIS_MAS", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].ISTASYON_VARIS_MAS),
                            new CreaParameter("ISTASYON_CIKIS_MAS", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].ISTASYON_CIKIS_MAS),
                            new CreaParameter("VARIS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].VARIS_KM),
                            new CreaParameter("TAHLIYE_IPTAL", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].TAHLIYE_IPTAL),
                            new CreaParameter("TAHLIYE_IPTAL_STATU", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].TAHLIYE_IPTAL_STATU),
                            new CreaParameter("TAHLIYE_IPTAL_ACIKLAMA", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].TAHLIYE_IPTAL_ACIKLAMA));

                        // Each order's delivery point, MUSTERI_SEVK_YERI_BOLGE_ID, gets the same
                        // two leg updates as the terminal. The departure update uses the order's
                        // VARIS_KM as its km, so the departure and arrival km written for a stop
                        // are equal.
                        Db.ExecuteNonQuery(@"UPDATE SEFER_SEVKIYATLAR SET CIKIS_TARIHI = @CIKIS_TARIHI, CIKIS_KM = @CIKIS_KM WHERE SEFER_ID = @SEFER_ID AND CIKIS_TESIS_ID = @CIKIS_TESIS_ID",
                            new CreaParameter("SEFER_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
                            new CreaParameter("CIKIS_TESIS_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].MUSTERI_SEVK_YERI_BOLGE_ID),
                            new CreaParameter("CIKIS_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].CIKIS_TARIHI),
                            new CreaParameter("CIKIS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].VARIS_KM));


                        Db.ExecuteNonQuery(@"UPDATE SEFER_SEVKIYATLAR SET VARIS_TARIHI = @VARIS_TARIHI, VARIS_KM = @VARIS_KM WHERE SEFER_ID = @SEFER_ID AND VARIS_TESIS_ID = @VARIS_TESIS_ID",
                            new CreaParameter("SEFER_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].ID),
                            new CreaParameter("VARIS_TESIS_ID", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].MUSTERI_SEVK_YERI_BOLGE_ID),
                            new CreaParameter("VARIS_TARIHI", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].VARIS_TARIHI),
                            new CreaParameter("VARIS_KM", seferler.COMPLEX_OTOMASYON_SEFER[i].SIPARISLER[p].VARIS_KM));

                    }
                }

                Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                // The rollback comes before wrapping, so a half-written batch is not left pending
                // on Db when the exception leaves.
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "SaveOtomasyonSeferler");
            }
        }

        /// <summary>
        /// Stores GPS log entries and keeps the session user's current-location row up to date. For
        /// each entry it saves the log, then looks up OTOMASYON_GUNCEL by KULLANICI_ID and either
        /// overwrites the first match or builds a new row. Entries are handled in array order, so
        /// the last entry's values are the last written to that row. All entries commit or roll
        /// back together.
        /// </summary>
        public bool SaveOtomasyonSeferLog(OTOMASYON_SEFER_LOG[] log)
        {
            try
            {
                Db.BeginTransaction();

                for (int i = 0; i < log.Length; i++)
                {
                    log[i].LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                    SaveEntity(log[i]);

                    // When several rows match the user, only the first one returned is refreshed.
                    // The firm id is rewritten from the session on each save.
                    OTOMASYON_GUNCEL[] currentLocations = GetEntities<OTOMASYON_GUNCEL>("KULLANICI_ID = @KULLANICI_ID",
                        new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                    if (currentLocations != null && currentLocations.Length > 0)
                    {
                        currentLocations[0].BOYLAM = log[i].BOYLAM;
                        currentLocations[0].ENLEM = log[i].ENLEM;
                        currentLocations[0].HIZ = log[i].HIZ;
                        currentLocations[0].SEFER_ID = log[i].SEFER_ID;
                        currentLocations[0].YON = log[i].YON;
                        currentLocations[0].YUKSEKLIK = log[i].YUKSEKLIK;
                        currentLocations[0].PIL = log[i].PIL;
                        currentLocations[0].TARIH = log[i].TARIH;
                        currentLocations[0].LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                        SaveEntity(currentLocations[0]);
                    }
                    else
                    {
                        // There is no row for this user yet. A new one is built with ID 0 and the
                        // session's KULLANICI_ID, filled from the same log fields as the update
                        // branch.
                        OTOMASYON_GUNCEL newLocation = new OTOMASYON_GUNCEL();
                        newLocation.ID = 0;
                        newLocation.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                        newLocation.KULLANICI_ID = LsSession.KULLANICI_ID;
                        newLocation.BOYLAM = log[i].BOYLAM;
                        newLocation.ENLEM = log[i].ENLEM;
                        newLocation.HIZ = log[i].HIZ;
                        newLocation.SEFER_ID = log[i].SEFER_ID;
                        newLocation.YON = log[i].YON;
                        newLocation.YUKSEKLIK = log[i].YUKSEKLIK;
                        newLocation.PIL = log[i].PIL;
                        newLocation.TARIH = log[i].TARIH;
                        newLocation.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                        SaveEntity(newLocation);
                    }
                }

                Db.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "SaveOtomasyonSeferLog");
            }
        }

        /// <summary>
        /// Returns every OTOMASYON_GUNCEL row with no filter on firm or user; errors are rethrown
        /// wrapped.
        /// </summary>
        public OTOMASYON_GUNCEL[] GetOtomasyonGuncel()
        {
            try
            {
                return GetEntities<OTOMASYON_GUNCEL>();
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "GetOtomasyonGUncel");
            }
        }

        /// <summary>
        /// Lists the session firm's active dealers, ordered by title. Unlike the other readers, any
        /// error yields null instead of an exception, so callers must handle a null array.
        /// </summary>
        public MUSTERILER[] GetBayiler()
        {
            try
            {
                // UNVAN2 is a short label: code, a space, then the title cut to 14 characters plus
                // '...' when the title is longer than 15. SUBSTRING starting at position 0 returns
                // one character fewer than its length argument, so a 20-character title shows its
                // first 14. KOORDINAT is a 'POINT(lon lat)' string with 7 decimals taken from the
                // dealer's active delivery point. If a dealer has more than one active point, the
                // subquery fails and the method returns null.
                string sql = @"

SELECT
M.ID,
M.BAYI_KODU,
CONVERT(NVARCHAR(50), M.BAYI_KODU) + ' ' + CASE WHEN LEN(M.UNVAN) > 15 THEN SUBSTRING(M.UNVAN,0,15) + '...' ELSE M.UNVAN END AS UNVAN2,
CONVERT(NVARCHAR(50), M.BAYI_KODU) + ' ' + M.UNVAN AS UNVAN,
(select 'POINT(' + LTRIM(STR(ms.BOYLAM, 25, 7)) + ' ' + LTRIM(STR(ms.ENLEM, 25, 7)) + ')' from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as ms where ms.BAYI_KODU = M.BAYI_KODU and ms.IPTAL_TARIHI is null) AS KOORDINAT
FROM PO_DB.dbo.MUSTERILER AS M
WHERE M.IPTAL_TARIHI IS NULL AND M.LS_FIRMA_ID = @LS_FIRMA_ID
ORDER BY M.UNVAN

                    ";

                var list = new List<MUSTERILER>();

                DbDataReader reader = Db.GetDataReader(sql, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                while (reader.Read())
                {
                    var item = new MUSTERILER();
                    // A NULL ID or BAYI_KODU maps to 0 rather than null. MIKTAR is always 0 here.
                    item.ID = reader["ID"] == DBNull.Value ? 0 : (Int32)reader["ID"];
                    item.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? (Int32?)0 : (Int32)reader["BAYI_KODU"];
                    item.UNVAN = reader["UNVAN"] == DBNull.Value ? "" : (String)reader["UNVAN"];
                    item.UNVAN2 = reader["UNVAN2"] == DBNull.Value ? "" : (String)reader["UNVAN2"];
                    item.KOORDINAT = reader["KOORDINAT"] == DBNull.Value ? "" : (String)reader["KOORDINAT"];
                    item.MIKTAR = 0;
                    list.Add(item);
                }

                reader.Close();
                Db.CloseConnection();

                return list.ToArray();



            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the trip a fresh server-generated GUID in its GID column. An ID that matches no
        /// row updates nothing and still returns true.
        /// </summary>
        private bool SaverGid(long? seferID)
        {
            try
            {
                Db.ExecuteNonQuery("UPDATE SEFER SET GID = NEWID() WHERE ID = @ID", new CreaParameter("ID", seferID));

                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "SaverGid");
            }
        }

        /// <summary>
        /// Replaces Turkish letters one character at a time and returns the result upper-cased
        /// under the current culture.
        /// </summary>
        private string ingilizcelestir(string kelime)
        {
            kelime = kelime.Replace('ö', 'o');
            kelime = kelime.Replace('ü', 'u');
            kelime = kelime.Replace('ğ', 'g');
            kelime = kelime.Replace('ş', 's');
            kelime = kelime.Replace('ı', 'i');
            kelime = kelime.Replace('ç', 'c');
            kelime = kelime.Replace('Ö', 'O');
            kelime = kelime.Replace('Ü', 'U');
            kelime = kelime.Replace('Ğ', 'G');
            kelime = kelime.Replace('Ş', 'S');
            kelime = kelime.Replace('İ', 'I');
            kelime = kelime.Replace('Ç', 'C');
            kelime = kelime.Replace('i', 'ı');
            return kelime.ToUpper();
        }

        /// <summary>
        /// Sends an HTML mail from a fixed sender over SMTP with SSL on port 587, with the password
        /// read from the SMTP_SIFRE app setting. Any failure, including a malformed recipient
        /// address, returns false instead of throwing.
        /// </summary>
        public bool mailGonder(string msj, string konu, string mailAdres)
        {
            try
            {
                System.Net.Mail.MailMessage mailgonderim = new System.Net.Mail.MailMessage
                    (new System.Net.Mail.MailAddress("info@mailer.example"),
                    new System.Net.Mail.MailAddress(mailAdres));

                mailgonderim.Subject = konu;
                mailgonderim.Body = msj;
                mailgonderim.IsBodyHtml = true;
                System.Net.Mail.SmtpClient client1 = new System.Net.Mail.SmtpClient("smtp.yandex.com.tr", 587);
                client1.Credentials = new System.Net.NetworkCredential("info@mailer.example", System.Configuration.ConfigurationManager.AppSettings["SMTP_SIFRE"]);
                client1.EnableSsl = true;
                client1.Send(mailgonderim);
                client1.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when a non-cancelled trip already has this SEFER_NO. Errors also return
        /// false, so false means either no duplicate or a failed check.
        /// </summary>
        public bool SeferNoMukerrerTespit(string seferNo)
        {
            try
            {
                bool sonuc = false;
                DbDataReader reader = Db.GetDataReader("SELECT * FROM SEFER AS S WHERE S.SEFER_NO = @SEFER_NO AND S.IPTAL_TARIHI IS NULL", new CreaParameter("SEFER_NO", seferNo));
                // One row is enough to decide; the rest of the result set is not read.
                if (reader.Read())
                {
                    sonuc = true;
                }
                reader.Close();
                Db.CloseConnection();
                return sonuc;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Imports dealer tank levels from a string of '#'-separated records, each split by '$'.
        /// Fields 0, 1 and 3 become BAYI_KODU, TANK_NO and SEVIYE, and field 2 is not read. For
        /// "101$1$a$55#102$2$b$60" two rows are inserted, (101,1,55) and (102,2,60). There is no
        /// transaction, so rows inserted before a failing record stay.
        /// </summary>
        public bool SaveBayiSeviyeler(string data)
        {
            try
            {
                string[] list = data.Split('#');

                if (list != null && list.Length > 0)
                {
                    for (int i = 0; i < list.Length; i++)
                    {
                        // A record with fewer than four '$' fields throws at the parameter
                        // indexing. That includes the single empty record produced by an empty
                        // input or a trailing '#'.
                        string[] item = list[i].Split('$');

                        Db.ExecuteNonQuery(@"
INSERT INTO 
BAYI_TANK_SEVIYELERI(BAYI_KODU, TANK_NO, SEVIYE, LS_FIRMA_ID)
VALUES(@BAYI_KODU, @TANK_NO, @SEVIYE, @LS_FIRMA_ID)
", new CreaParameter("BAYI_KODU", item[0]),
new CreaParameter("TANK_NO", item[1]),
new CreaParameter("SEVIYE", item[3]),
new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "SaveBayiSeviyeler");
            }
        }

        public COSTUM_OPTIMIZASYON_BOLGELER[] GetOptimizasyonDetay(int seferId)
        {
            return null;
        }


        /// <summary>
        /// Reads every row of TMP_BAYI_YUKLEME_ANALIZI_BAYILER into analysis items, with NULL
        /// numbers as 0 and NULL texts as empty strings.
        /// </summary>
        public CUSTOM_BAYI_YUKLEME_ANALIZ[] GetBayiYuklemeAnaliz()
        {
            try
            {
                var list = new List<CUSTOM_BAYI_YUKLEME_ANALIZ>();
                DbDataReader reader = Db.GetDataReader(@"
SELECT * FROM TMP_BAYI_YUKLEME_ANALIZI_BAYILER
", new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                while (reader.Read())
                {
                    var item = new CUSTOM_BAYI_YUKLEME_ANALIZ();
                    // The casts expect int and float columns. Any other column type throws
                    // InvalidCastException, which is rethrown wrapped.
                    item.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? (int?)0 : (int)reader["BAYI_KODU"];
                    item.TERMINAL_ADI = reader["TERMINAL_ADI"] == DBNull.Value ? "" : (string)reader["TERMINAL_ADI"];
                    item.TERMINAL_ID = reader["TERMINAL_ID"] == DBNull.Value ? (int?)0 : (int)reader["TERMINAL_ID"];
                    item.TERMINAL_KODU = reader["TERMINAL_KODU"] == DBNull.Value ? "" : (string)reader["TERMINAL_KODU"];
                    item.UNVAN = reader["UNVAN"] == DBNull.Value ? "" : (string)reader["UNVAN"];
                    item.ENLEM = reader["ENLEM"] == DBNull.Value ? 0 : (double)reader["ENLEM"];
                    item.BOYLAM = reader["BOYLAM"] == DBNull.Value ? 0 : (double)reader["BOYLAM"];
                    item.RENK = reader["RENK"] == DBNull.Value ? "" : (string)reader["RENK"];
                    list.Add(item);
                }

                reader.Close();
                Db.CloseConnection();

                return list.ToArray();

            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SISTEM_HATASI, "GetBayiYuklemeAnaliz");
            }
        }

    }
}

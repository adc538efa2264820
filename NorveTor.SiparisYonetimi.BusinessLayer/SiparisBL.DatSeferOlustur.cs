/*
 * Turns semicolon-separated plan IDs into integration order records with per-compartment product
 * rows. It also reads terminals, cancel reasons, integration logs and region lists, updates
 * shipment dates, writes cancel records through raw SQL, soft-deletes road-closure regions, and
 * builds a carrier report that merges rows sharing a compartment. Every public method catches any
 * exception and throws what CreateException builds from it and the method name, so callers never
 * see a false return. The private existence check is the one place that returns false on error
 * instead.
 */
namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    using NorveTor.SiparisYonetimi.DataClasses;
    using NorveTor.SiparisYonetimi.IBusinessLayer;
    using MirolorFramework.BLBase;
    using MirolorFramework.CommonClasses;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Net.Sockets;
    using System.Security.Policy;

    public partial class SiparisBL:BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Each segment of data is treated as a plan ID. A segment that returns headers but is not
        /// numeric makes Convert.ToInt32 throw, and the whole call fails through CreateException.
        /// For each header, the presence of control rows picks between two nearly identical
        /// branches. They differ only in CREA_STATU (1 or 2) and EORDER_KONTROL (1 or 0).
        /// </summary>
        public bool SaveDatSeferOlustur(string data)
        {
            try
            {
                string[] planDatasi = data.Split(';');

                for (int i = 0; i < planDatasi.Length; i++)
                {
                    DAT_SEFER_OLUSTUR_HEADER[] header = GetCustomEntities<DAT_SEFER_OLUSTUR_HEADER>(
                        new CreaParameter("SEFER_PLANLANAN_ID", planDatasi[i]));
                    if (header != null && header.Length > 0)
                    {
                        for (int a = 0; a < header.Length; a++)
                        {
                            DAT_SEFER_OLUSTUR_HEADER_KONTROL[] kontrols = GetCustomEntities<DAT_SEFER_OLUSTUR_HEADER_KONTROL>(
                                new CreaParameter("PLAN_ID", planDatasi[i]),
                                new CreaParameter("ORDER_NUMBER", header[a].ORDER_NUMBER));
                            // Control rows found for this plan and order number means the record
                            // is written with CREA_STATU 1 and EORDER_KONTROL 1.
                            if (kontrols!=null && kontrols.Length>0)
                            {
                                // Only the first vehicle row for the loading date and plan is
                                // used. A null YUKLEME_TARIHI or an empty vehicle list throws here
                                // and aborts the remaining plans.
                                DAT_SIPARIS_ARACLAR arac = GetDatSiparisAracListesi(header[a].YUKLEME_TARIHI.Value, Convert.ToInt32(planDatasi[i]))[0];

                                // The header is saved before its lines because siparis.ID from the
                                // returned entity becomes ENTEGRASYON_SIPARIS_ID on every product
                                // row. GONDERILDI starts at -1 while the rows are being written.
                                SOLDALOR_ENTEGRASYON_SIPARIS siparis = SaveEntity<SOLDALOR_ENTEGRASYON_SIPARIS>(new SOLDALOR_ENTEGRASYON_SIPARIS
                                {
                                    CREA_STATU = 1,
                                    ONCELIKLI = "E",
                                    IS_TIPI = "DAT",
                                    PORSUK = 0,
                                    LS_FIRMA_ID = Convert.ToInt32(LsSession.LS_FIRMA_ID),
                                    ID = 0,
                                    ERP_STATU = 0,
                                    GONDERILDI = -1,
                                    SISTEM = "DAT-SIPARIS-YONETIMI-PLAN",
                                    MIKTAR = 0,
                                    ORDER_NUMBER = header[a].ORDER_NUMBER,
                                    P_SIPARIS_ID = 0,
                                    PLAN_ID = Convert.ToInt32(planDatasi[i]),
                                    TAHLIYE_TARIHI = header[a].YUKLEME_TARIHI,
                                    E_ORDER_SIPARIS_ID = header[a].ORDER_NUMBER,
                                    SEFER_ID = arac.PLAN_ID,
                                    PLAKA = arac.PLAKA2,
                                    KESAFET = arac.ISTIHAP_HADDI,
                                    EORDER_KONTROL=1,
                                    BAYI_KODU=header[a].ISTASYON_NO

                                });
                                // Sorting by ARAC_GOZ_NO makes SIRA_NO follow compartment order
                                // rather than query order.
                                DAT_SEFER_OLUSTUR_LINE[] lines = GetCustomEntities<DAT_SEFER_OLUSTUR_LINE>(
                            new CreaParameter("ORDER_NUMBER", header[a].ORDER_NUMBER),
                            new CreaParameter("PLAN_ID",Convert.ToInt32(planDatasi[i])))
                                    .OrderBy(x => x.ARAC_GOZ_NO)
                                    .ToArray();
                                if (lines!=null && lines.Length>0)
                                {
                                    for (int ab = 0; ab < lines.Length; ab++)
                                    {
                                        // Lines with zero or negative quantity get no product row,
                                        // but SIRA_NO still counts them. Lines of 5000, 0 and 3000
                                        // produce rows numbered 1 and 3.
                                        if (lines[ab].MIKTAR > 0)
                                        {
                                            SaveEntity<SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER>(new SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER
                                            {
                                                ENTEGRASYON_SIPARIS_ID = siparis.ID,
                                                ID = 0,
                                                MIKTAR = lines[ab].MIKTAR,
                                                OLCU_BIRIMI = "lt",
                                                SIRA_NO = ab + 1,
                                                URUN_KODU = lines[ab].URUN_CINSI,
                                                GOZ_NO = lines[ab].ARAC_GOZ_NO,
                                                ODEME_KOSULU = lines[ab].ODEME_KOSULU,
                                                BAYI_TALEPLERI_ID=lines[ab].TALEP_ID
                                            });
                                        }
                                        // The bayi request is marked ORACLE = -1 for every line,
                                        // including those skipped for quantity. Only the first
                                        // matching row is changed.
                                        SEFER_BAYI_TALEPLERI[] sbts = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID",
                                            new CreaParameter("ID", lines[ab].TALEP_ID));
                                        if (sbts != null && sbts.Length > 0)
                                        {
                                            sbts[0].ORACLE = -1;
                                            SaveEntity<SEFER_BAYI_TALEPLERI>(sbts[0]);
                                        }
                                    }

                                }
                                // GONDERILDI moves from -1 to 0 only after all product rows and
                                // request updates have been saved. A failure midway leaves the
                                // header at -1.
                                siparis.GONDERILDI = 0;
                                SaveEntity(siparis);
                            }
                            else
                            {
                                // No control rows means the same flow runs with CREA_STATU 2 and
                                // EORDER_KONTROL 0.
                                DAT_SIPARIS_ARACLAR arac = GetDatSiparisAracListesi(header[a].YUKLEME_TARIHI.Value, Convert.ToInt32(planDatasi[i]))[0];
                                SOLDALOR_ENTEGRASYON_SIPARIS siparis = SaveEntity<SOLDALOR_ENTEGRASYON_SIPARIS>(new SOLDALOR_ENTEGRASYON_SIPARIS
                                {
                                    CREA_STATU = 2,
                                    ONCELIKLI = "E",
                                    IS_TIPI = "DAT",
                                    PORSUK = 0,
                                    LS_FIRMA_ID = Convert.ToInt32(LsSession.LS_FIRMA_ID),
                                    ID = 0,
                                    ERP_STATU = 0,
                                    GONDERILDI = -1,
                                    SISTEM = "DAT-SIPARIS-YONETIMI-PLAN",
                                    MIKTAR = 0,
                                    ORDER_NUMBER = header[a].ORDER_NUMBER,
                                    P_SIPARIS_ID = 0,
                                    PLAN_ID = Convert.ToInt32(planDatasi[i]),
                                    TAHLIYE_TARIHI = header[a].YUKLEME_TARIHI,
                                    E_ORDER_SIPARIS_ID=header[a].ORDER_NUMBER,
                                    SEFER_ID = arac.PLAN_ID,
                                    PLAKA = arac.PLAKA2,
                                    KESAFET = arac.ISTIHAP_HADDI,
                                    EORDER_KONTROL=0,
                                    BAYI_KODU= header[a].ISTASYON_NO
                                });
                                DAT_SEFER_OLUSTUR_LINE[] lines = GetCustomEntities<DAT_SEFER_OLUSTUR_LINE>(
                            new CreaParameter("ORDER_NUMBER", header[a].ORDER_NUMBER),
                            new CreaParameter("PLAN_ID", Convert.ToInt32(planDatasi[i])))
                                    .OrderBy(x => x.ARAC_GOZ_NO)
                                    .ToArray();
                                if (lines != null && lines.Length > 0)
                                {
                                    for (int ab = 0; ab < lines.Length; ab++)
                                    {
                                        if (lines[ab].MIKTAR > 0)
                                        {
                                            SaveEntity<SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER>(new SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER
                                            {
                                                ENTEGRASYON_SIPARIS_ID = siparis.ID,
                                                ID = 0,
                                                MIKTAR = lines[ab].MIKTAR,
                                                OLCU_BIRIMI = "lt",
                                                SIRA_NO = ab + 1,
                                                URUN_KODU = lines[ab].URUN_CINSI,
                                                GOZ_NO = lines[ab].ARAC_GOZ_NO,
                                                ODEME_KOSULU = lines[ab].ODEME_KOSULU,
                                                BAYI_TALEPLERI_ID= lines[ab].TALEP_ID
                                            });
                                        }
                                        // Unlike the branch above, TALEP_ID is unwrapped with
                                        // .Value here, so a line with a null TALEP_ID throws
                                        // InvalidOperationException in this branch.
                                        SEFER_BAYI_TALEPLERI[] sbts = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID",
                                            new CreaParameter("ID", lines[ab].TALEP_ID.Value));
                                        if (sbts != null && sbts.Length > 0)
                                        {
                                            sbts[0].ORACLE = -1;
                                            SaveEntity<SEFER_BAYI_TALEPLERI>(sbts[0]);
                                        }
                                    }
                                }
                                siparis.GONDERILDI = 0;
                                SaveEntity(siparis);
                            }
                        }
                    }
                }
                // The method reaches this point only when every plan has been processed, and any
                // failure throws instead of returning false. Segments whose header query returns
                // nothing are skipped silently.
                return true;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "SaveDatSeferOlustur", true);
            }
        }

        public TERMINALLER[] GetDatTerminaller()
        {
            try
            {
                // Only terminals whose OPERASYON_ID equals the fixed value 2 are returned.
                return GetEntities<TERMINALLER>("OPERASYON_ID=2");
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetDatTerminaller", true);
            }
        }

        public bool SaveDatBayiTalepTarih(int id, DateTime tarih)
        {
            try
            {
                // The update changes every request that shares the E_ORDER_SIPARIS_NO of request
                // @ID, not just that row, and only when request @ID has a null IPTAL_TARIHI. SQL
                // evaluates the right-hand sides against pre-update values, so ESKI_SEVK_TARIHI
                // receives the previous date. The method returns true even when no row matched.
                Db.ExecuteNonQuery(@"UPDATE SEFER_BAYI_TALEPLERI SET SEVKIYAT_TARIHI = @SEVKIYAT_TARIHI, ESKI_SEVK_TARIHI = SEVKIYAT_TARIHI WHERE EXISTS(SELECT 1 FROM SEFER_BAYI_TALEPLERI AS T WHERE T.IPTAL_TARIHI IS NULL AND T.ID = @ID AND T.E_ORDER_SIPARIS_NO = SEFER_BAYI_TALEPLERI.E_ORDER_SIPARIS_NO)",
                    new CreaParameter("ID", id), new CreaParameter("SEVKIYAT_TARIHI", tarih));
                return true;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "SaveDatBayiTalepTarih", true);
            }
        }

        /// <summary>
        /// Reports whether any request row carries the given e-order number, reading at most one
        /// row. Any exception is swallowed and returns false, so an error cannot be told apart from
        /// "not found".
        /// </summary>
        private bool GetEoRderSiparisKontrol(string eOrderNo)
        {
            try
            {
                bool result = false;
                DbDataReader dr = Db.GetDataReader(
                    @"SELECT 1 FROM PO.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.E_ORDER_SIPARIS_NO = @E_ORDER_SIPARIS_NO",
                    new CreaParameter("E_ORDER_SIPARIS_NO", eOrderNo));
                if (dr.Read())
                {
                    result = true;
                }
                // The reader is closed before the connection, and both happen before returning the
                // result.
                dr.Close();
                Db.CloseConnection();
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads report headers for a date and terminal, then folds each header's sub-rows. Rows in
        /// the same compartment that belong to different orders are merged into one displayed row
        /// with a summed quantity and a label listing the overlapping orders.
        /// </summary>
        public DAT_TERMINAL_NAKLIYECI_RAPOR[] GetDatTerminalNakliyeciRapor(DateTime tarih, string terminal)
        {
            try
            {
                DAT_TERMINAL_NAKLIYECI_RAPOR[] reports = GetCustomEntities<DAT_TERMINAL_NAKLIYECI_RAPOR>(
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("TERMINAL_KODU", terminal));
                for (int i = 0; i < reports.Length; i++)
                {
                    DAT_TERMINAL_NAKLIYECI_RAPOR_ALT[] alts = GetCustomEntities<DAT_TERMINAL_NAKLIYECI_RAPOR_ALT>(
                    new CreaParameter("ID", reports[i].ID));
                    // Headers with no sub-rows keep whatever SIPARISLER the query left on them.
                    if (alts!=null && alts.Length > 0)
                    {
                        List<DAT_TERMINAL_NAKLIYECI_RAPOR_ALT> reportList = alts.ToList();
                        for (int a=0;a< reportList.Count;a++)
                        {
                            // Rows already absorbed into an earlier row have islem set to 1 and
                            // are skipped. The current row itself is never marked, so it stays in
                            // the output.
                            if (reportList[a].islem!=1)
                            {
                                // Candidates must share the compartment number, have a different
                                // order number and have a null islem. Rows with the same order
                                // number, or with islem set to another value, are never merged.
                                List<DAT_TERMINAL_NAKLIYECI_RAPOR_ALT> subListABC = reportList.FindAll(y =>
                                    y.ARAC_GOZ_NO == reportList[a].ARAC_GOZ_NO &&
                                    y.ORDER_NO != reportList[a].ORDER_NO &&
                                    y.islem == null);
                                if (subListABC!=null && subListABC.Count>0)
                                {
                                    string cakisan = String.Empty;
                                    for (int b = 0; b < subListABC.Count; b++)
                                    {
                                        // Quantities are summed in place on the current row. Rows
                                        // A (compartment 1, MIKTAR2 5000) and B (compartment 1,
                                        // MIKTAR2 3000) leave A.MIKTAR2 at 8000 and B marked as
                                        // absorbed.
                                        reportList[a].MIKTAR2 = reportList[a].MIKTAR2 + subListABC[b].MIKTAR2;
                                        // The label uses the original MIKTAR text, because MIKTAR
                                        // is overwritten only after the loop. The current row's
                                        // order is repeated for each overlap, as in "A 5000 & B
                                        // 3000 & A 5000 & C 2000 & ".
                                        cakisan += reportList[a].ORDER_NO + " " + reportList[a].MIKTAR + " & " + subListABC[b].ORDER_NO +" "+ subListABC[b].MIKTAR+ " & ";
                                        subListABC[b].islem = 1;
                                    }

                                    // With a total of 8000 and a comma group separator, MIKTAR
                                    // becomes "( 8,000 LT )". The separator comes from the current
                                    // culture, and a null in either MIKTAR2 makes the sum null so
                                    // that .Value throws.
                                    reportList[a].MIKTAR = "( " + reportList[a].MIKTAR2.Value.ToString("###,###") + " LT )";

                                    // Cutting two characters from a label ending in " & " drops "&
                                    // " but leaves a trailing space after the last quantity.
                                    reportList[a].ISTASYON_NO = reportList[a].ISTASYON_NO +" / "+ cakisan.Substring(0, cakisan.Length - 2);
                                }
                                else
                                {
                                    // Rows with no overlap just get their own order number
                                    // appended to the station text.
                                    reportList[a].ISTASYON_NO = reportList[a].ISTASYON_NO + " / " + reportList[a].ORDER_NO;
                                }
                            }
                        }
                        // The absorbed rows (islem 1) are dropped, so the header lists one row per
                        // merged group plus each unmerged row.
                        reports[i].SIPARISLER = reportList.FindAll(x => x.islem != 1).ToArray();
                    }
                }
                return reports;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetDatTerminalNakliyeciRapor", true);
            }
        }

        public TABLO_ACIKLAMA[] GetDatSiparisIptalNedenleri()
        {
            try
            {
                // Cancel reasons are the TABLO_ACIKLAMA rows whose TABLO equals the fixed name
                // DAT_SIPARIS_IPTAL_NEDENLERI.
                return GetEntities<TABLO_ACIKLAMA>("TABLO='DAT_SIPARIS_IPTAL_NEDENLERI'");
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetDatSiparisIptalNedenleri", true);
            }
        }

        public bool SaveDatSiparisIptal(int id, int iptalId)
        {
            try
            {
                // Inserts a cancel record with CREA_STATU 3 and IPTAL 1. ORDER_NUMBER comes from
                // request @ID, while IPTAL_KODU and IPTAL_ACIKLAMA come from reason @IPTAL_ID.
                // LS_FIRMA_ID is the literal 96 rather than the session value used elsewhere, and
                // E_ORDER_SIPARIS_ID receives the request ID itself. A subquery that matches
                // nothing inserts NULL into its column instead of failing.
                Db.ExecuteNonQuery(@"
                        insert into PO_DB.[dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
                        ([IS_TIPI],[CREA_STATU],[ERP_STATU],[ORDER_NUMBER],[LS_FIRMA_ID],[IPTAL_KODU],[IPTAL_ACIKLAMA],[IPTAL],E_ORDER_SIPARIS_ID)
                        values
                        (
                        'DAT',
                        3,
                        0,
                        (select s.ORDER_NUMBER from PO_DB.dbo.SEFER_BAYI_TALEPLERI s where s.ID = @ID),
                        96,
                        (select ta.KODU from PO_DB.dbo.TABLO_ACIKLAMA ta where ta.ID = @IPTAL_ID),
                        (select ta.ACIKLAMA from PO_DB.dbo.TABLO_ACIKLAMA ta where ta.ID = @IPTAL_ID),
                        1,
                        @ID
                        )
                    ",
                new CreaParameter("ID", id), new CreaParameter("IPTAL_ID", iptalId));
                return true;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "SaveDatSiparisIptal", true);
            }
        }

        public SOLDALOR_ENTEGRASYON_LOG[] GetDatSiparisEntegrasyonLog(int planId)
        {
            try
            {
                // Logs are matched on SIPARIS_ID using the planId argument.
                SOLDALOR_ENTEGRASYON_LOG[] logs = GetEntities<SOLDALOR_ENTEGRASYON_LOG>("SIPARIS_ID=@SIPARIS_ID",
                    new CreaParameter("SIPARIS_ID", planId));
                if (logs!=null && logs.Length>0)
                {
                    for (int i=0;i<logs.Length;i++)
                    {
                        // TARIH2 holds the timestamp as day-month-year with 24-hour time. A log
                        // row with a null TARIH throws here and fails the whole call.
                        logs[i].TARIH2 = logs[i].TARIH.Value.ToString("dd-MM-yyyy HH:mm:ss");
                    }
                }
                return logs;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetDatSiparisEntegrasyonLog", true);
            }
        }

        public YOL_KAPAMA_BOLGELER[] GetYolKapamaBolgeler()
        {
            try
            {
                // No filter and no parameters are passed, so rows with an IPTAL_TARIHI set are not
                // excluded by this call.
                return GetEntities<YOL_KAPAMA_BOLGELER>(null, null);
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetYolKapamaBolgeler", true);
            }
        }

        public bool SaveYolkapamaBolgeler(int id, string adi, string koordinat1, string koordinat2, string koordinat3, string koordinat4, int bolgeID)
        {
            try
            {
                // The caller supplies the ID, and other saves in this file pass ID = 0 for new
                // rows. IPTAL_TARIHI is always written as null, so saving an existing ID clears
                // any earlier soft delete.
                SaveEntity(new YOL_KAPAMA_BOLGELER
                {
                    ADI = adi,
                    ID = id,
                    IPTAL_TARIHI = null,
                    KOORDINAT1 = koordinat1,
                    KOORDINAT2 = koordinat2,
                    KOORDINAT3 = koordinat3,
                    KOORDINAT4 = koordinat4,
                    LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                    BOLGE_ID=bolgeID
                });
                return true;
            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "SaveYolkapamaBolgeler", true);
            }
        }

        public bool DeleteYolkapamaBolgeler(int id)
        {
            try
            {
                // An unknown id leaves no element to index, and the exception is rethrown through
                // CreateException.
                YOL_KAPAMA_BOLGELER[] data = GetEntities<YOL_KAPAMA_BOLGELER>("ID=@ID", new CreaParameter("ID", id));
                // The row is soft-deleted by stamping the local time into IPTAL_TARIHI rather than
                // being removed.
                data[0].IPTAL_TARIHI = DateTime.Now;
                SaveEntity(data[0]);
                return true;

            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "DeleteYolkapamaBolgeler", true);
            }
        }


        public BOLGELER[] GetBolgeler()
        {
            try
            {
                // All regions are returned, with no filter or parameters applied.
                return GetEntities<BOLGELER>(null, null);

            }
            catch (Exception hata)
            {

                throw CreateException(hata, EHataTipi.SERVIS, "GetBolgeler", true);
            }
        }
    }
}

/*
 * Writes trip (SEFER) and order (SEFER_SIPARISLER) data reported by automation devices into PO_DB
 * tables, and passes some orders on to other integration steps. The save methods each run
 * parameterised SQL through the shared Db object and return true on success or false when an
 * exception is thrown, so callers see a failure only as a false result. The order save also
 * refreshes the parent trip's GUNCELLENME_TARIHI. For firm 96 it then calls PoOracleYeniSiparis
 * and, in some cases, PoOracleMutbuIrsaliyeGuncelle; for firm 3817 it calls YurtSiparis; cancelled
 * orders call PoOracleIptalSiparis. Smaller helpers render a QR code as base64 JPEG text, record a
 * device's tablet version, look up an entry in _siparisIslemListesi and queue one stock
 * integration row per trip.
 */
using System;
using System.Data;
using System.IO;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using MessagingToolkit.QRCode.Codec;
using System.Data.Common;
using System.Drawing;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase,ISiparisBL
    {
        /// <summary>
        /// Stores the loading-phase values of a trip (kilometres, weighbridge full and empty
        /// weights, exit coordinates and, depending on the e-waybill flag, the loading date and
        /// terminal waybill number) onto the SEFER row with matching ID.
        /// </summary>
        private bool SaveOtomasyonSeferYukleme(CUSTOM_OTOMASYON_SEFER sefer)
        {
            try
            {
                // With E_IRSALIYE equal to 0, every loading field is overwritten with what the
                // device sent, including YUKLEME_TARIHI and TERMINAL_IRSALIYE_NO, even when that
                // number is empty.
                if (sefer.E_IRSALIYE == 0)
                { 
                    Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER set 
                        TERMINAL_IRSALIYE_NO = @TERMINAL_IRSALIYE_NO,
                        YUKLEME_TARIHI = @YUKLEME_TARIHI,
                        YUKLEME_KM = @YUKLEME_KM,
                        KANTAR_DOLU_KG = @KANTAR_DOLU_KG,
                        KANTAR_BOS_KG = @KANTAR_BOS_KG,
                        TERMINAL_CIKIS_ISLEM_BOYLAM = @TERMINAL_CIKIS_ISLEM_BOYLAM,
                        TERMINAL_CIKIS_ISLEM_ENLEM = @TERMINAL_CIKIS_ISLEM_ENLEM,
                        GUNCELLENME_TARIHI = GETDATE()
                        where ID = @ID
                        ", new CreaParameter("TERMINAL_IRSALIYE_NO", sefer.TERMINAL_IRSALIYE_NO)
                        , new CreaParameter("YUKLEME_TARIHI", ServerToolkit.Araclar.GetDateTime(sefer.YUKLEME_TARIHI))
                        , new CreaParameter("YUKLEME_KM", sefer.YUKLEME_KM)
                        , new CreaParameter("KANTAR_DOLU_KG", sefer.KANTAR_DOLU_KG)
                        , new CreaParameter("KANTAR_BOS_KG", sefer.KANTAR_BOS_KG)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_BOYLAM", sefer.TERMINAL_CIKIS_ISLEM_BOYLAM)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_ENLEM", sefer.TERMINAL_CIKIS_ISLEM_ENLEM)
                        , new CreaParameter("ID", sefer.ID));
                }
                else
                {
                    // A null or empty waybill number becomes DBNull so that the
                    // isnull(@TERMINAL_IRSALIYE_NO, TERMINAL_IRSALIYE_NO) in the SQL below keeps
                    // the value already stored instead of blanking it.
                    object tirm = null;
                    if (string.IsNullOrEmpty(sefer.TERMINAL_IRSALIYE_NO))
                        tirm = DBNull.Value;
                    else
                        tirm = sefer.TERMINAL_IRSALIYE_NO;
                    // On this e-waybill path YUKLEME_TARIHI is not written at all. For firm 3817
                    // the waybill parameter is the literal "XXX", which is never null, so isnull
                    // always picks it and the column becomes "XXX" whatever the device reported.
                    if(LsSession.LS_FIRMA_ID == 3817)
                    {
                        Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER set 
                        YUKLEME_KM = @YUKLEME_KM,
                        TERMINAL_CIKIS_ISLEM_BOYLAM = @TERMINAL_CIKIS_ISLEM_BOYLAM,
                        TERMINAL_CIKIS_ISLEM_ENLEM = @TERMINAL_CIKIS_ISLEM_ENLEM,
                        GUNCELLENME_TARIHI = GETDATE(),
                        KANTAR_DOLU_KG = @KANTAR_DOLU_KG,
                        KANTAR_BOS_KG = @KANTAR_BOS_KG,
                        TERMINAL_IRSALIYE_NO = isnull(@TERMINAL_IRSALIYE_NO,TERMINAL_IRSALIYE_NO)
                        where ID = @ID
                        ", new CreaParameter("YUKLEME_KM", sefer.YUKLEME_KM)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_BOYLAM", sefer.TERMINAL_CIKIS_ISLEM_BOYLAM)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_ENLEM", sefer.TERMINAL_CIKIS_ISLEM_ENLEM)
                        , new CreaParameter("KANTAR_DOLU_KG", sefer.KANTAR_DOLU_KG)
                        , new CreaParameter("KANTAR_BOS_KG", sefer.KANTAR_BOS_KG)
                        , new CreaParameter("TERMINAL_IRSALIYE_NO", "XXX")
                        , new CreaParameter("ID", sefer.ID));
                    }
                    else
                    {
                        // For other firms a sent number replaces the stored one. For example
                        // "T-55" is written, while an empty string arrives as DBNull and the
                        // existing value stays.
                        Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER set 
                        YUKLEME_KM = @YUKLEME_KM,
                        TERMINAL_CIKIS_ISLEM_BOYLAM = @TERMINAL_CIKIS_ISLEM_BOYLAM,
                        TERMINAL_CIKIS_ISLEM_ENLEM = @TERMINAL_CIKIS_ISLEM_ENLEM,
                        GUNCELLENME_TARIHI = GETDATE(),
                        KANTAR_DOLU_KG = @KANTAR_DOLU_KG,
                        KANTAR_BOS_KG = @KANTAR_BOS_KG,
                        TERMINAL_IRSALIYE_NO = isnull(@TERMINAL_IRSALIYE_NO,TERMINAL_IRSALIYE_NO)
                        where ID = @ID
                        ", new CreaParameter("YUKLEME_KM", sefer.YUKLEME_KM)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_BOYLAM", sefer.TERMINAL_CIKIS_ISLEM_BOYLAM)
                        , new CreaParameter("TERMINAL_CIKIS_ISLEM_ENLEM", sefer.TERMINAL_CIKIS_ISLEM_ENLEM)
                        , new CreaParameter("KANTAR_DOLU_KG", sefer.KANTAR_DOLU_KG)
                        , new CreaParameter("KANTAR_BOS_KG", sefer.KANTAR_BOS_KG)
                        , new CreaParameter("TERMINAL_IRSALIYE_NO", tirm)
                        , new CreaParameter("ID", sefer.ID));
                    }
                    
                }

                return true;
            }
            catch 
            {
                // Any exception from the update, such as a database error or a failed date
                // conversion, is swallowed here and reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Stores the return-phase values of a trip (return kilometres, return date and arrival
        /// coordinates) on the SEFER row with matching ID.
        /// </summary>
        private bool SaveOtomasyonSeferDonus(CUSTOM_OTOMASYON_SEFER sefer)
        {
            try
            {
                // Missing input is replaced rather than rejected. An empty DONUS_TARIHI becomes
                // the server's local DateTime.Now, and an empty longitude or latitude is stored as
                // the string "0".
                Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.SEFER set 
                    DONUS_KM = @DONUS_KM,
                    DONUS_TARIHI = @DONUS_TARIHI,
                    TERMINAL_VARIS_ISLEM_BOYLAM = @TERMINAL_VARIS_ISLEM_BOYLAM,
                    TERMINAL_VARIS_ISLEM_ENLEM = @TERMINAL_VARIS_ISLEM_ENLEM,
                    GUNCELLENME_TARIHI = GETDATE()
                    where ID = @ID
                    ", new CreaParameter("DONUS_KM", sefer.DONUS_KM)
                    , new CreaParameter("DONUS_TARIHI", string.IsNullOrEmpty(sefer.DONUS_TARIHI) ? DateTime.Now : ServerToolkit.Araclar.GetDateTime(sefer.DONUS_TARIHI))
                    , new CreaParameter("TERMINAL_VARIS_ISLEM_BOYLAM", string.IsNullOrEmpty(sefer.TERMINAL_VARIS_ISLEM_BOYLAM) ? "0" : sefer.TERMINAL_VARIS_ISLEM_BOYLAM)
                    , new CreaParameter("TERMINAL_VARIS_ISLEM_ENLEM", string.IsNullOrEmpty(sefer.TERMINAL_VARIS_ISLEM_ENLEM) ? "0" : sefer.TERMINAL_VARIS_ISLEM_ENLEM)
                    , new CreaParameter("ID", sefer.ID));
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Saves one delivered order of a trip. eIrsaliye chooses which SQL is used, TAHLIYE_IPTAL
        /// chooses between the delivery and cancellation paths, and LsSession.LS_FIRMA_ID decides
        /// which integration call follows a delivery.
        /// </summary>
        private bool SaveOtomasyonSiparis(int eIrsaliye, CUSTOM_OTOMASYON_SIPARIS siparis,CUSTOM_OTOMASYON_SEFER sefer)
        {
            try
            {
                // A TAHLIYE_IPTAL of 0 means the delivery is reported as done; any other value
                // takes the cancellation path at the end.
                if (siparis.TAHLIYE_IPTAL == 0)
                {
                    if(eIrsaliye == 0)
                    {
                        long longCikisMas = 0;
                        // A value that cannot be converted, for example "abc" or a fraction like
                        // "12.5" as text, leaves ISTASYON_CIKIS_MAS at 0 instead of failing the
                        // whole save.
                        try { longCikisMas = Convert.ToInt64(siparis.ISTASYON_CIKIS_MAS); } catch { }
                        // TAHLIYE_TARIHI is set only while it is still null, so the first reported
                        // discharge time is kept on later resends. OTOMASYON is set to 1, and both
                        // statements run in one batch so that the trip's GUNCELLENME_TARIHI moves
                        // with each order update.
                        Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER_SIPARISLER set 
                        ISLEM_BOYLAM = @ISLEM_BOYLAM,
                        ISLEM_ENLEM = @ISLEM_ENLEM,
                        ISTASYON_CIKIS_MAS = @ISTASYON_CIKIS_MAS,
                        OPERATOR_IRSALIYE_NO = @OPERATOR_IRSALIYE_NO,
                        TAHLIYE_TARIHI = case when TAHLIYE_TARIHI is null then @TAHLIYE_TARIHI else TAHLIYE_TARIHI end,
                        TAHLIYE_MIKTAR = @TAHLIYE_MIKTAR,
                        VARIS_KM = @VARIS_KM,
                        YOGUNLUK = @YOGUNLUK,
                        SICAKLIK = @SICAKLIK,
                        BASINC = @BASINC,
                        OTOMASYON = 1
                        where ID = @ID

                        update PO_DB.dbo.SEFER set GUNCELLENME_TARIHI = GETDATE() where ID = @SEFER_ID
                        ", new CreaParameter("ISLEM_BOYLAM", siparis.ISLEM_BOYLAM)
                        , new CreaParameter("ISLEM_ENLEM", siparis.ISLEM_ENLEM)
                        , new CreaParameter("ISTASYON_CIKIS_MAS", longCikisMas)
                        , new CreaParameter("OPERATOR_IRSALIYE_NO", siparis.OPERATOR_IRSALIYE_NO)
                        , new CreaParameter("TAHLIYE_TARIHI", ServerToolkit.Araclar.GetDateTime(siparis.TAHLIYE_TARIHI))
                        , new CreaParameter("TAHLIYE_MIKTAR", siparis.TAHLIYE_MIKTAR)
                        , new CreaParameter("VARIS_KM", siparis.VARIS_KM)
                        , new CreaParameter("YOGUNLUK", siparis.YOGUNLUK)
                        , new CreaParameter("SICAKLIK", siparis.SICAKLIK)
                        , new CreaParameter("BASINC", siparis.BASINC)
                        , new CreaParameter("ID", siparis.ID)
                        , new CreaParameter("SEFER_ID", sefer.ID));
                    }
                    else
                    {
                        long longCikisMas = 0;
                        try { longCikisMas = Convert.ToInt64(siparis.ISTASYON_CIKIS_MAS); } catch { }
                        // On the e-waybill path the discharge date is the server's DateTime.Now
                        // rather than the device's TAHLIYE_TARIHI, and it is still written only
                        // when empty. OPERATOR_IRSALIYE_NO is left as it is once the row has a
                        // UUID. MATBU is 1 only when YAZDIR is 2, otherwise 0.
                        Db.ExecuteNonQuery(@"
                                update PO_DB.dbo.SEFER_SIPARISLER set 
                                ISLEM_BOYLAM = @ISLEM_BOYLAM,
                                ISLEM_ENLEM = @ISLEM_ENLEM,
                                ISTASYON_CIKIS_MAS = @ISTASYON_CIKIS_MAS,
                                TAHLIYE_TARIHI = case when TAHLIYE_TARIHI is null then @TAHLIYE_TARIHI else TAHLIYE_TARIHI end,
                                TAHLIYE_MIKTAR = @TAHLIYE_MIKTAR,
                                VARIS_KM = @VARIS_KM,
                                YOGUNLUK = @YOGUNLUK,
                                SICAKLIK = @SICAKLIK,
                                BASINC = @BASINC,
                                TESLIM_FIS_NO = @TESLIM_FIS_NO,
                                OPERATOR_IRSALIYE_NO = (case when UUID is not null then OPERATOR_IRSALIYE_NO else @OPERATOR_IRSALIYE_NO end),
                                MATBU = @MATBU
                                where ID = @ID

                                update PO_DB.dbo.SEFER set GUNCELLENME_TARIHI = GETDATE() where ID = @SEFER_ID
                        ", new CreaParameter("ISLEM_BOYLAM", siparis.ISLEM_BOYLAM)
                        , new CreaParameter("ISLEM_ENLEM", siparis.ISLEM_ENLEM)
                        , new CreaParameter("ISTASYON_CIKIS_MAS", longCikisMas)
                        , new CreaParameter("TAHLIYE_TARIHI", DateTime.Now)
                        , new CreaParameter("TAHLIYE_MIKTAR", siparis.TAHLIYE_MIKTAR)
                        , new CreaParameter("VARIS_KM", siparis.VARIS_KM)
                        , new CreaParameter("YOGUNLUK", siparis.YOGUNLUK)
                        , new CreaParameter("SICAKLIK", siparis.SICAKLIK)
                        , new CreaParameter("BASINC", siparis.BASINC)
                        , new CreaParameter("ID", siparis.ID)
                        , new CreaParameter("TESLIM_FIS_NO", siparis.TESLIM_FIS_NO)
                        , new CreaParameter("OPERATOR_IRSALIYE_NO", siparis.OPERATOR_IRSALIYE_NO)
                        , new CreaParameter("MATBU", (siparis.YAZDIR == 2 ? 1 : 0))
                        , new CreaParameter("SEFER_ID", sefer.ID));
                    }

                    // Integration runs only for a positive TAHLIYE_MIKTAR. Firm 96 goes to
                    // PoOracleYeniSiparis and returns false if that call reports failure, but the
                    // SQL updates above have already run and are not undone here. Firm 3817 calls
                    // YurtSiparis, whose outcome is not checked, although an exception from it
                    // still ends in false through the catch.
                    if ((LsSession.LS_FIRMA_ID == 96) && (siparis.TAHLIYE_MIKTAR > 0))
                    {
                        //tahliye miktar 0 ise oracle stoğa işlem yapmıyoruz
                        bool oracleIslem = PoOracleYeniSiparis(siparis, sefer);
                        if (!oracleIslem) return false;

                        // The waybill-update call is made only if the operator waybill number or
                        // the delivery slip number is longer than 3 characters. For example, "A12"
                        // does not qualify but "A123" does.
                        if (
                            (
                            !string.IsNullOrEmpty(siparis.OPERATOR_IRSALIYE_NO)
                            && siparis.OPERATOR_IRSALIYE_NO != ""
                            && siparis.OPERATOR_IRSALIYE_NO.Length > 3)
                            ||
                            (
                            !string.IsNullOrEmpty(siparis.TESLIM_FIS_NO)
                            && siparis.TESLIM_FIS_NO != ""
                            && siparis.TESLIM_FIS_NO.Length > 3)
                            )
                        {
                            bool oracleUpdate = PoOracleMutbuIrsaliyeGuncelle(siparis, sefer);
                            if (!oracleUpdate) return false;
                        }
                    }
                    else if ((LsSession.LS_FIRMA_ID == 3817) && (siparis.TAHLIYE_MIKTAR > 0))
                    {
                        //Yurt icin gercek zamanli olmayan otomasyonlardan satıs gonder
                        YurtSiparis(siparis, sefer);
                    }
                }
                else
                {
                    // Cancellation marks the order with TAHLIYE_IPTAL = 1, status 'OTOMASYON' and
                    // the current server time, stores the reason, and touches the trip's
                    // GUNCELLENME_TARIHI in the same batch.
                    Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.SEFER_SIPARISLER set 
                        TAHLIYE_IPTAL_ACIKLAMA = @TAHLIYE_IPTAL_ACIKLAMA,
                        TAHLIYE_IPTAL_STATU = 'OTOMASYON',
                        TAHLIYE_IPTAL = 1,
                        TAHLIYE_IPTAL_TARIH = GETDATE()
                        where ID = @ID
                        update PO_DB.dbo.SEFER set GUNCELLENME_TARIHI = GETDATE() where ID = @SEFER_ID
                        ", new CreaParameter("TAHLIYE_IPTAL_ACIKLAMA", siparis.TAHLIYE_IPTAL_ACIKLAMA)
                        , new CreaParameter("ID", siparis.ID)
                        , new CreaParameter("SEFER_ID", sefer.ID));

                    //Tahliye muallak duruma düsmuyor 
                    bool oracleIptal = PoOracleIptalSiparis(siparis);
                    // PoOracleIptalSiparis is called for every firm on this path, not only firm
                    // 96. A failure returns false after the cancellation update has already been
                    // written.
                    if (!oracleIptal) return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Renders giris as a QR code and returns the image as a base64-encoded JPEG string; it has
        /// no try/catch, so encoder or image errors reach the caller.
        /// </summary>
        private string KareKodOlustur(string giris, int kkDuzey)
        {
            string destination = string.Empty;

            string source = giris;
            QRCodeEncoder eCodec = new MessagingToolkit.QRCode.Codec.QRCodeEncoder();
            // Byte mode with error-correction level L stores the input as raw bytes with the
            // lowest redundancy, which leaves the most room for data in a given symbol size.
            eCodec.QRCodeEncodeMode = MessagingToolkit.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            eCodec.QRCodeErrorCorrect = MessagingToolkit.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
            // kkDuzey is used directly as the QR version, and higher versions give larger symbols
            // that hold more data, so the caller must pick a version large enough for the input.
            eCodec.QRCodeVersion = kkDuzey;
            System.Drawing.Bitmap eimage = eCodec.Encode(source);
            using (MemoryStream strim = new MemoryStream())
            {
                // The encoder's bitmap is copied into a new Bitmap inside a using block, and that
                // copy is what gets saved as JPEG into the memory stream.
                using (Bitmap bmp = new Bitmap(eimage))
                {
                    bmp.Save(strim,System.Drawing.Imaging.ImageFormat.Jpeg);
                    destination = Convert.ToBase64String(strim.GetBuffer());
                }
            }

            return destination;
        }

        /// <summary>
        /// Records the tablet software version reported by device cihazId in
        /// IXDETEC.dbo.LS_CIHAZLAR and stamps GUNCELLEME_TARIHI. An unknown device id updates no
        /// rows and still returns true; only an exception returns false.
        /// </summary>
        private bool otomasyonVersiyonGuncelle(string cihazId, string vs)
        {
            try
            {
                Db.ExecuteNonQuery("update IXDETEC.dbo.LS_CIHAZLAR set VERSIYON_TABLET = @VS, GUNCELLEME_TARIHI = GETDATE() where CIHAZ_ID = @CIHAZ_ID",
                    new CreaParameter("CIHAZ_ID", cihazId), new CreaParameter("VS", vs));

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the entry in _siparisIslemListesi whose SEFER_ID equals seferId. It returns null
        /// both when nothing matches and when the lookup throws, for example if the list itself is
        /// null.
        /// </summary>
        private COMPLEX_YENI_TABLET_GUNCELLE_KONTROL GetsiparisIslemKontrol(int seferId)
        {
            try
            {
                COMPLEX_YENI_TABLET_GUNCELLE_KONTROL ilgili = _siparisIslemListesi.Find(x => x.SEFER_ID == seferId);
                if (ilgili != null)
                    return ilgili;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Queues a stock integration row for the trip in SOLDALOR_ENTEGRASYON_STOK, adding at most
        /// one row per SEFER_ID as judged by the check below. It returns true when a row already
        /// exists or the insert succeeds.
        /// </summary>
        private bool PoOracleYukleme(CUSTOM_OTOMASYON_SEFER sefer)
        {
            try
            {
                bool insStok = true;
                DbDataReader dRead;
                // Any existing row for this trip makes insStok false, so calling this method again
                // for the same trip does not add a duplicate.
                dRead = Db.GetDataReader("select 1 from [dbo].[SOLDALOR_ENTEGRASYON_STOK] where SEFER_ID = @SEFER_ID", new CreaParameter("SEFER_ID", sefer.ID));
                if (dRead.Read())
                {
                    insStok = false;
                }
                dRead.Close();
                // The reader is closed and the connection released before the insert runs through
                // the same Db object.
                Db.CloseConnection();

                if (insStok)
                {
                    // ERP_STATU starts at 0 and CREA_STATU at 4, and most other columns are copied
                    // from the trip by subqueries. The plate comes from the trailer when ROMORK_ID
                    // > 0, otherwise from the tractor; for example ROMORK_ID 0 with
                    // KAMYON_CEKICI_ID 12 gives vehicle 12's plate. PAR_E_IRSALIYE is the firm's
                    // active E_IRSALIYE parameter converted to int, and the driver column joins
                    // first and last name with a space.
                    Db.ExecuteNonQuery(@"

                            INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_STOK]
                            ([ERP_STATU]
                            ,[CREA_STATU]
                            ,[SEFER_ID]
                            ,[YUKLEME_TARIHI]
                            ,[TERMINAL_KODU]
                            ,[ARAC_DARA]
                            ,[DOLU_KANTAR_KG]
                            ,[BOS_KANTAR_KG]
                            ,[PLAKA]
                            ,[GONDERILDI]
                            ,[GONDERIM_TARIHI]
                            ,[DOCUMENT_ID]
                            ,[UUID]
                            ,[LS_FIRMA_ID]
                            ,[IPTAL_TARIHI] 
                            ,[PAR_E_IRSALIYE]
		                    ,[SURUCU]
                            ,[TERMINAL_IRSALIYE_NO])
                            VALUES
                            (0
                            ,4
                            ,@SEFER_ID
                            ,(select top 1 s.YUKLEME_TARIHI from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                            ,(select top 1 t.KODU from PO_DB.dbo.TERMINALLER t where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and s.TERMINAL_ID = t.RID))
                            ,(select top 1 s.ARAC_DARA from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                            ,(select top 1 s.KANTAR_DOLU_KG from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                            ,(select top 1 s.KANTAR_BOS_KG from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                            ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                            ,0
                            ,null
                            ,null
                            ,null
                            ,(select top 1 s.LS_FIRMA_ID from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                            ,null
                            ,(select convert(int,par.DEGER) from PO_DB.dbo.PARAMETRELER par where par.IPTAL_TARIHI is null and par.LS_FIRMA_ID = (select top 1 s.LS_FIRMA_ID from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) and par.KODU = 'E_IRSALIYE')
		                    ,(select top 1 sur.ADI + ' ' + sur.SOYADI from PO_DB.dbo.SURUCULER sur where  exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and sur.ID = s.SURUCU_ID))
                            ,@TERMINAL_IRSALIYE_NO
                            )

                            ", new CreaParameter("SEFER_ID", sefer.ID), new CreaParameter("TERMINAL_IRSALIYE_NO", sefer.TERMINAL_IRSALIYE_NO));
                }

                return true;
            }
            catch
            {
                // A failure in either the existence check or the insert is reported as false, and
                // the caller cannot tell which of the two failed.
                return false;
            }
        }
    }
}

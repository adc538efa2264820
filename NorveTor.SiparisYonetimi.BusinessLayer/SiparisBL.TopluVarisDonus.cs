/*
 * Keeps a trip's orders and their dispatch records in step: it writes one transfer row per order
 * for e-waybill handoff, builds the barcode list for a trip's waybills, reads the bulk arrival and
 * return lists, and stamps a date onto many orders at once. Every method goes through the shared
 * Db object. The reader-based methods close the reader and then the connection before making any
 * further Db call or building barcodes. Only YurtSiparis swallows errors; every other method wraps
 * its exception through CreateException.
 */
using MirolorFramework.BLBase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MirolorFramework.CommonClasses;
using MirolorFramework.BLBase.ServerToolkit;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns true whether the order was exported or skipped because it was already flagged,
        /// and false on any exception, so a caller cannot tell those two successful outcomes apart.
        /// Calling it twice for the same order inserts only once, because the batch below sets
        /// E_IRSALIYE = 1.
        /// </summary>
        private bool YurtSiparis(CUSTOM_OTOMASYON_SIPARIS siparis, CUSTOM_OTOMASYON_SEFER sefer)
        {
            try
            {
                bool EIrsaliyeInsert = true;

                // A row comes back only when the order exists and is already flagged; an unknown
                // order ID yields no row, so the insert is still attempted.
                DbDataReader dr = Db.GetDataReader(@"select 1 from PO_DB.DBO.SEFER_SIPARISLER where ID = @ID and E_IRSALIYE = 1", new CreaParameter("ID", siparis.ID));
                if (dr.Read())
                {
                    EIrsaliyeInsert = false;
                }

                // The reader and the connection are closed before ExecuteNonQuery so the write
                // starts on a fresh connection.
                dr.Close();
                Db.CloseConnection();

                if (EIrsaliyeInsert)
                {

                    // Each value is a subquery, so a missing order, trip, customer or vehicle
                    // leaves that column NULL rather than failing. The dispatch dates, driver and
                    // plates come from the trip passed in as @SEFER_ID, while the source warehouse
                    // follows the order's own SEFER_ID. The warehouse is the trailer when
                    // ROMORK_ID is neither 0 nor NULL and otherwise the tractor, and its name is
                    // the customer whose account code equals that vehicle's code after a round
                    // trip through int. Price and VAT come from the customer's newest
                    // non-cancelled price row, ordered by TARIH descending. The UPDATE sets the
                    // flag in the same command text, which stops later calls from inserting again.
                    string sql = @"

INSERT INTO PO_DB.dbo.TELDETIX_MD_DISPATCH_TRANSFER_020
(
CRGUID,
CRSEVKTARIHI, --Ixdetec Sevk Tarihi 
CRIRSALIYETARIHI, --Ixdetec Mutelif İrsaliye Tarihi 
CRTESLIMTARIHI, --Ixdetec Teslim Tarihi 
CRORDERID, --Ixdetec Sipariş ID 
CRSEFERID, --Ixdetec Sefer ID 
IRSALIYENO,
CUSTOMERCODE, --Müşteri yada tedarikçi olabilir bu listeye 
STOCKCODE, --Stok Kodu 
AMOUNT, --Miktar
PRICE, --Birim Fiyat 
VAT, --Kdv Oranı 
CRSTATUS, --Ixdetec aktarım durumu 
SOURCEINDEX, --Kaynak Ambar No 
SOURCEINDEXNAME, --Kaynak Ambar Adı 
DESTINDEX, --Hedef Ambar No 
DESTINDEXNAME, --Hedef Ambar Adı 
TRCODE, --Fiş Türü 
LINETYPE, --Satır Tipi 
MODULNR, --Modül Numarası 
CREATEDATE, --Oluşturma Tarihi 
ERPSTATUS,
E_IRSALIYE,
SURUCUADI,
SURUCUSOYADI,
SURUCUTCKNO,
PLAKANO,
DORSENO
)
VALUES
(
0,
(SELECT TOP 1 S.SEFERE_CIKIS_TARIHI FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @SEFER_ID), --Ixdetec Sevk Tarihi 
(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @SEFER_ID), --Ixdetec Mutelif İrsaliye Tarihi 
( SELECT TOP 1 SIP.TAHLIYE_TARIHI FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Ixdetec Teslim Tarihi 
( SELECT TOP 1 SIP.ID FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Ixdetec Sipariş ID 
( SELECT TOP 1 SIP.SEFER_ID FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Ixdetec Sefer ID 
( SELECT TOP 1 SIP.OPERATOR_IRSALIYE_NO FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --İrsaliye no 
( SELECT TOP 1 (SELECT TOP 1 M.MUHASEBE_HESAP_KODU FROM PO_DB.DBO.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Müşteri yada tedarikçi olabilir bu listeye 
( SELECT TOP 1 (SELECT TOP 1 U.STOK_KODU FROM PO_DB.DBO.URUN_CINSI AS U WHERE U.ID = SIP.URUN_CINSI_ID) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Stok Kodu 
( SELECT TOP 1 SIP.TAHLIYE_MIKTAR FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Miktar
( SELECT TOP 1 (SELECT TOP 1 B.FIYAT FROM PO_DB.DBO.MUSTERILER_BIRIM_FIYAT AS B WHERE B.MUSTERI_CARI_KODU = (SELECT TOP 1 M.MUHASEBE_HESAP_KODU FROM PO_DB.DBO.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AND B.IPTAL_TARIHI IS NULL ORDER BY B.TARIH DESC) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Birim Fiyat 
( SELECT TOP 1 (SELECT TOP 1 B.KDV FROM PO_DB.DBO.MUSTERILER_BIRIM_FIYAT AS B WHERE B.MUSTERI_CARI_KODU = (SELECT TOP 1 M.MUHASEBE_HESAP_KODU FROM PO_DB.DBO.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AND B.IPTAL_TARIHI IS NULL ORDER BY B.TARIH DESC) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Kdv Oranı 
0, --Ixdetec aktarım durumu 
( SELECT TOP 1 (SELECT A.MUHASEBE_KODU FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = (SELECT TOP 1 (CASE WHEN (S.ROMORK_ID = 0 OR S.ROMORK_ID IS NULL) THEN S.KAMYON_CEKICI_ID ELSE S.ROMORK_ID END) FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = SIP.SEFER_ID)) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Kaynak Ambar No 
( SELECT TOP 1 (SELECT M.UNVAN FROM PO_DB.DBO.MUSTERILER AS M WHERE M.MUHASEBE_HESAP_KODU = CONVERT(NVARCHAR(50), CONVERT(int,(SELECT TOP 1 A.MUHASEBE_KODU FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = (SELECT TOP 1 (CASE WHEN (S.ROMORK_ID = 0 OR S.ROMORK_ID IS NULL) THEN S.KAMYON_CEKICI_ID ELSE S.ROMORK_ID END) FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = SIP.SEFER_ID))))) FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @ID), --Kaynak Ambar Adı 
null, --Hedef Ambar No 
null, --Hedef Ambar Adı 
8, --Fiş Türü 
0, --Satır Tipi 
4, --Modül Numarası 
GETDATE(), --Oluşturma Tarihi 
0,
1,
(SELECT SUR.ADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID)),
(SELECT SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID)),
(SELECT format(SUR.TCKN,'')  FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID)),
(SELECT a.PLAKA FROM PO_DB.dbo.ARACLAR a where exists(SELECT TOP 1 1 FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @SEFER_ID and a.ID = s.KAMYON_CEKICI_ID)),
(SELECT a.PLAKA FROM PO_DB.dbo.ARACLAR a where exists(SELECT TOP 1 1 FROM PO_DB.DBO.SEFER AS S WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @SEFER_ID and a.ID = s.ROMORK_ID))
)

UPDATE PO_DB.DBO.SEFER_SIPARISLER SET E_IRSALIYE = 1 WHERE ID = @ID


";


                    // @ID is bound to the order and @SEFER_ID to the trip; both names appear in
                    // the SQL above.
                    Db.ExecuteNonQuery(sql, new CreaParameter("ID", siparis.ID), new CreaParameter("SEFER_ID", sefer.ID));
                }

                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// The first row is the trip's own terminal waybill, given SIRA 1. It is followed by every
        /// non-cancelled order on the trip with TAHLIYE_IPTAL = 0 and GAZ_CEKIMI = 0, each ordered
        /// by its order ID. A cancelled or unknown trip has no header row but still lists its
        /// orders.
        /// </summary>
        public CUSTOM_EIRSALIYE_BARKOD_LISTESI[] GetEirsaliyeBarkodlistesi(int seferId)
        {
            try
            {
                List<CUSTOM_EIRSALIYE_BARKOD_LISTESI> liste = new List<CUSTOM_EIRSALIYE_BARKOD_LISTESI>();
            
            // In T-SQL, SUBSTRING starting at 0 with length 10 returns only the first 9
            // characters, so a 12-character name ABCDEFGHIJKL becomes ABCDEFGHI... . UNION, as
            // opposed to UNION ALL, drops rows that are fully identical.
            string sql = @"
                select
                y.*
                from
                (
                select top 1
                1 SIRA,
                s.TERMINAL_IRSALIYE_NO IRSALIYE_NO,
                case when len(s.TERMINAL_ADI) > 10 then substring(s.TERMINAL_ADI,0,10) + '...' else s.TERMINAL_ADI end  FIRMA_ADI
                from PO_DB.dbo.SEFER s
                where 
                s.IPTAL_TARIHI is null 
                and s.ID = @ID
                union
                select
                w.SIRA,
                w.IRSALIYE_NO,
                case when len(w.FIRMA_ADI) > 10 then substring(w.FIRMA_ADI,0,10) + '...' else w.FIRMA_ADI end
                from
                (
                select
                sip.ID SIRA,
                sip.OPERATOR_IRSALIYE_NO IRSALIYE_NO,
                (select m.UNVAN from PO_DB.dbo.MUSTERILER m where m.ID = sip.MUSTERI_ID) FIRMA_ADI
                from PO_DB.dbo.SEFER_SIPARISLER sip
                where 
                sip.IPTAL_TARIHI is null 
                and sip.SEFER_ID = @ID 
                and sip.TAHLIYE_IPTAL = 0 
                and sip.GAZ_CEKIMI = 0
                ) w
                ) y order by y.SIRA
                ";

           DbDataReader dr = Db.GetDataReader(sql, new CreaParameter("ID", seferId));

           while (dr.Read())
           {
               CUSTOM_EIRSALIYE_BARKOD_LISTESI kare = new CUSTOM_EIRSALIYE_BARKOD_LISTESI();

               // NULL names and waybill numbers become empty strings, so the emptiness check below
               // treats both the same way.
               kare.FIRMA_ADI = dr["FIRMA_ADI"] == DBNull.Value ? "" : (string)dr["FIRMA_ADI"];
               kare.IRSALIYE_NO = dr["IRSALIYE_NO"] == DBNull.Value ? "" : (string)dr["IRSALIYE_NO"];

               liste.Add(kare);

           }
           dr.Close();
           Db.CloseConnection();


           // Barcodes are built only after the connection is closed and only for entries with a
           // waybill number; other entries keep BARKOD unset.
           for (int i = 0; i < liste.Count; i++)
           {
               if (!string.IsNullOrEmpty(liste[i].IRSALIYE_NO))
               {
                   liste[i].BARKOD = KareKodOlustur(liste[i].IRSALIYE_NO,4);
               }
           }

            return liste.ToArray();
            }
        catch (Exception ex)
        {
            // Any failure, from the query, the casts or barcode creation, is rethrown as a
            // business-rule exception tagged with this method name.
            throw base.CreateException(ex, EHataTipi.IsKurali, "GetEirsaliyeBarkodlistesi", true);
        }
        }

        /// <summary>
        /// Loads the bulk-arrival entities through the base class with no filter parameters.
        /// </summary>
        public COMPLEX_SIPARIS_TOPLU_VARIS[] GetSiparisTopluVaris()
        {
            try
            {
                return base.GetCustomEntities<COMPLEX_SIPARIS_TOPLU_VARIS>();
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "GetSiparisTopluVaris", true);
            }
        }

        /// <summary>
        /// Passes the ship name, wagon number and transport type to the base entity query under the
        /// parameter names GEMI_ADI, VAGON_NO and TASIMA_SEKLI_ID.
        /// </summary>
        public COMPLEX_SIPARIS_TOPLU_VARIS_SIPARISLER[] GetSiparisTopluVarisSiparisler(string gemiAdi, string vagonNo, int tasimaSekliId)
        {
            try
            {
                return base.GetCustomEntities<COMPLEX_SIPARIS_TOPLU_VARIS_SIPARISLER>(
                    new CreaParameter("GEMI_ADI", gemiAdi),
                    new CreaParameter("VAGON_NO", vagonNo),
                    new CreaParameter("TASIMA_SEKLI_ID", tasimaSekliId)
                    );

            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "GetSiparisTopluVarisSiparisler", true);
            }
        }

        /// <summary>
        /// Loads the bulk-return entities through the base class with no filter parameters.
        /// </summary>
        public COMPLEX_SIPARIS_TOPLU_DONUS[] GetSiparisTopluDonus()
        {
            try
            {
                return base.GetCustomEntities<COMPLEX_SIPARIS_TOPLU_DONUS>();
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "GetSiparisTopluDonus", true);
            }
        }

        /// <summary>
        /// Unlike the arrival version, the transport type is sent as BOS_TC_TASIMA_SEKLI_ID.
        /// </summary>
        public COMPLEX_SIPARIS_TOPLU_DONUS_SIPARISLER[] GetSiparisTopluDonusSiparisler(string gemiAdi, string vagonNo, int tasimaSekliId)
        {
            try
            {
                return base.GetCustomEntities<COMPLEX_SIPARIS_TOPLU_DONUS_SIPARISLER>(
                    new CreaParameter("GEMI_ADI", gemiAdi),
                    new CreaParameter("VAGON_NO", vagonNo),
                    new CreaParameter("BOS_TC_TASIMA_SEKLI_ID", tasimaSekliId)
                    );

            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "GetSiparisTopluDonusSiparisler", true);
            }
        }

        /// <summary>
        /// The input is split on '#': part 1 is the date text and part 2 is a '$'-separated list of
        /// order IDs; part 0 is not read. For example, a value whose part 2 is 15$16$17 runs three
        /// updates that all use the same date. Input with fewer than three parts throws an index
        /// error, which is wrapped below.
        /// </summary>
        public bool SetSiparisTopluVaris(string data)
        {
            try
            {
                string[] datas = data.Split('#');
                string[] ids = datas[2].Split('$');
                // Each ID is updated by its own statement, and no transaction is opened here, so a
                // failure partway through leaves the earlier orders already dated. The date text
                // is parsed again on every pass.
                for (int i = 0; i < ids.Length; i++)
                {
                    Db.ExecuteNonQuery("update IXDETEC_LYS.DBO.SIPARISLER set TERMINAL_VARIS_TARIHI=@TERMINAL_VARIS_TARIHI where ID=@ID",
                        new CreaParameter("ID", ids[i]),
                        new CreaParameter("TERMINAL_VARIS_TARIHI", Araclar.GetDateTime(datas[1]))
                        );

                }
                return true;
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "SetSiparisTopluVaris", true);
            }
        }

        /// <summary>
        /// Follows the same '#' and '$' format and per-ID loop as SetSiparisTopluVaris, but writes
        /// BOS_TC_TERMINAL_CIKIS_TARIHI instead of the arrival date.
        /// </summary>
        public bool SetSiparisTopluDonus(string data)
        {
            try
            {
                string[] datas = data.Split('#');
                string[] ids = datas[2].Split('$');
                // A failing ID stops the loop; orders updated before it keep the new date.
                for (int i = 0; i < ids.Length; i++)
                {
                    Db.ExecuteNonQuery("update IXDETEC_LYS.DBO.SIPARISLER set BOS_TC_TERMINAL_CIKIS_TARIHI=@BOS_TC_TERMINAL_CIKIS_TARIHI where ID=@ID",
                        new CreaParameter("ID", ids[i]),
                        new CreaParameter("BOS_TC_TERMINAL_CIKIS_TARIHI", Araclar.GetDateTime(datas[1]))
                        );

                }
                return true;
            }
            catch (Exception ex)
            {
                throw base.CreateException(ex, EHataTipi.IsKurali, "SetSiparisTopluDonus", true);
            }
        }

    }
}

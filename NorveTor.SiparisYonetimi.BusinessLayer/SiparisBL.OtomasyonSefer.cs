/*
 * Builds the current open trip for a device, with its orders and cancellation reasons, into one
 * CUSTOM_OTOMASYON_SEFER object, and only when the session firm ID is 96. The first query picks
 * the device's oldest loaded, unreturned trip. If a trip is found, a second query loads its
 * orders, and a third loads the firm's order-cancellation reason texts. Between the queries, plain
 * C# fills in derived values: weight totals, placeholder text for empty fields, the BARKOD value,
 * the YAZDIR print flag, a retry message and the BAYI_BULMA flag. Each reader is closed and
 * Db.CloseConnection is called before the next query runs, and the catch block closes the
 * connection before it rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using IDLog = MirolorFramework.BLBase.IDLog;
using VarSabits = MirolorFramework.CacheManager.VarSabits;
using VarDefaultValues = MirolorFramework.CacheManager.VarDefaultValues;
using VarMessages = MirolorFramework.CacheManager.VarMessages;
using VarParameters = MirolorFramework.CacheManager.VarParameters;
using VarPlugins = MirolorFramework.CacheManager.VarPlugins;
using VarMenus=MirolorFramework.CacheManager.VarMenus;
using NorveTor.SiparisYonetimi.DataClasses;
using MessagingToolkit.QRCode.Codec;
using Newtonsoft.Json;


using NorveTor.SiparisYonetimi.IBusinessLayer;
using System.Security.Cryptography;
using System.ServiceModel.Configuration;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, NorveTor.SiparisYonetimi.IBusinessLayer.ISiparisBL
    {

        /// <summary>
        /// Returns null when the firm check fails or no matching trip exists; otherwise it returns
        /// a filled trip whose SIPARISLER and ACIKLAMALAR arrays are set. cihazId goes into the SQL
        /// only as a parameter, and it is also copied into the result's CIHAZ_ID.
        /// </summary>
        private CUSTOM_OTOMASYON_SEFER GetOtomasyonSefer(string cihazId)
        {
            // Any exception from the queries, the casts or the helper calls is handled by the
            // single catch at the end, so the connection is closed on every failure path.
            try
            {
                // The firm ID is compared with one literal, so sessions of any other firm skip all
                // database work and get null at the final else.
                if (LsSession.LS_FIRMA_ID == 96)
                {
                    // A fresh object is created before the read loop. If the query returns no row,
                    // its ID stays at whatever the new object starts with, and the ID > 0 check
                    // below sends that case to the null return.
                    CUSTOM_OTOMASYON_SEFER sefer = new CUSTOM_OTOMASYON_SEFER();

                    // The inner query keeps only trips that are not cancelled, belong to the
                    // session firm, have a load date and no return date, and whose truck is linked
                    // to a non-cancelled device row with the given CIHAZ_ID. The outer TOP 1 with
                    // ascending YUKLEME_TARIHI then picks the oldest such trip.
                    // MUHTELIF_IRSALIYE_OKUT becomes 1 when E_IRSALIYE_HATA_SAYISI is 11 or more
                    // and there is no terminal waybill number, or when ERP_STATU is 8, or when the
                    // firm ID is 3817. For example, a count of 11 with a null TERMINAL_IRSALIYE_NO
                    // yields 1, while a count of 10 yields 0 unless one of the other two
                    // conditions holds.
                    string userSql = @"
select TOP 1
w.*,
(case when (w.E_IRSALIYE_HATA_SAYISI >= 11 and w.TERMINAL_IRSALIYE_NO is null) or w.ERP_STATU = 8 or w.LS_FIRMA_ID = 3817 then 1 else 0 end) MUHTELIF_IRSALIYE_OKUT
from
(
SELECT 
S.ID,
s.TERMINAL_IRSALIYE_NO,
s.YUKLEME_KM,
s.YUKLEME_TARIHI,
s.ARAC_DARA,
s.KANTAR_DOLU_KG,
s.KANTAR_BOS_KG,
s.TOPLAM_YUKLEME_MIKTARI,
s.TERMINAL_CIKIS_ISLEM_BOYLAM,
s.TERMINAL_CIKIS_ISLEM_ENLEM,
s.TERMINAL_VARIS_ISLEM_BOYLAM,
s.TERMINAL_VARIS_ISLEM_ENLEM,
s.DONUS_TARIHI,
s.DONUS_KM,
s.TERMINAL_ADI,
(SELECT top 1 SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU_ID) AS SURUCU_1_ISIM,
(SELECT top 1 SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU2_ID) AS SURUCU_2_ISIM,
(SELECT top 1 ARC.PLAKA FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(select top 1 t.BOYLAM from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID and t.TUR = 1) AS YUKLEME_BOYLAM,
(select top 1 t.ENLEM from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID  and t.TUR = 1) AS YUKLEME_ENLEM,
(select top 1 t.BOYLAM from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE  and t.TUR = 2) AS DONUS_BOYLAM,
(select  top 1t.ENLEM from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE and t.TUR = 2) AS DONUS_ENLEM,
s.GUNCELLENME_TARIHI,
s.TERMINAL_KONTROL_KOD,
s.UUID,
s.IRSALIYE_DOSYA_ADI,
(select top 1 convert(int,par.DEGER) from PO_DB.dbo.PARAMETRELER par where par.IPTAL_TARIHI is null and par.LS_FIRMA_ID = s.LS_FIRMA_ID and par.KODU = 'E_IRSALIYE') E_IRSALIYE,
(select top 1 stk.ERP_STATU from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID and stk.TAMAMLANDI is null) ERP_STATU,
(select top 1 stk.E_IRSALIYE_HATA_SAYISI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID and stk.TAMAMLANDI is null) E_IRSALIYE_HATA_SAYISI,
(select top 1 stk.E_IRSALIYE_HATA from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID and stk.TAMAMLANDI is null) E_IRSALIYE_HATA,
s.LS_FIRMA_ID,
(select top 1 convert(int,cd.DONANIM_KODU)
from IXDETEC.dbo.LS_CIHAZLAR_DONANIM cd
where 
cd.IPTAL_TARIHI is null
and exists(select 1 from IXDETEC.dbo.LS_CIHAZLAR c where c.ID = cd.CIHAZ_ID and c.CIHAZ_ID = @CIHAZ_ID)
and DONANIM_ADI = 'MIKTAR') SIPARIS_MIKTAR_KONTROL
FROM PO_DB.dbo.SEFER AS S
WHERE 
S.IPTAL_TARIHI IS NULL 
AND S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.DONUS_TARIHI IS NULL
AND S.YUKLEME_TARIHI IS NOT NULL
AND EXISTS(SELECT 1 FROM IXDETEC.dbo.LS_CIHAZLAR AS C WHERE C.IPTAL_TARIHI is null and C.CIHAZ_ID = @CIHAZ_ID AND C.ARAC_ID = S.KAMYON_CEKICI_ID)
) w order by w.YUKLEME_TARIHI
                    ";

                    // Both values are passed as named parameters that match @CIHAZ_ID and
                    // @LS_FIRMA_ID in the SQL text. The reader must be closed before the next
                    // query is opened on the same Db.
                    System.Data.Common.DbDataReader dr = Db.GetDataReader(userSql, new MirolorFramework.CommonClasses.CreaParameter[] { new CreaParameter("CIHAZ_ID", cihazId), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID) });
                    // Because the query has TOP 1, the loop body runs at most once. It is written
                    // as a loop, so an empty result simply leaves the object untouched.
                    while (dr.Read())
                    {
                        // Each column is checked against DBNull and replaced with 0 or an empty
                        // string. A direct cast such as (long) or (double) throws
                        // InvalidCastException if the stored column type differs, and the catch
                        // block then handles it.
                        sefer.ID = dr["ID"] == DBNull.Value ? 0 : (long)dr["ID"];
                        sefer.ARAC_DARA = dr["ARAC_DARA"] == DBNull.Value ? 0 : (double)dr["ARAC_DARA"];
                        // The device ID is taken from the argument, not from the query, so it is
                        // set even if the SQL row has no such column.
                        sefer.CIHAZ_ID = cihazId;
                        // Coordinates are turned into text with the current culture and then every
                        // comma is replaced by a dot. For example, 29,0123 under a comma-decimal
                        // culture becomes "29.0123", while a dot-decimal culture already gives
                        // "29.0123".
                        sefer.DONUS_BOYLAM = dr["DONUS_BOYLAM"] == DBNull.Value ? "" : ((double)dr["DONUS_BOYLAM"]).ToString().Replace(",", ".");
                        sefer.DONUS_ENLEM = dr["DONUS_ENLEM"] == DBNull.Value ? "" : ((double)dr["DONUS_ENLEM"]).ToString().Replace(",", ".");
                        sefer.DONUS_KM = dr["DONUS_KM"] == DBNull.Value ? 0 : (int)dr["DONUS_KM"];
                        // Dates are sent as text in day.month.year hour:minute form, so a return
                        // at 14:05 on the 3rd of March would read "03.03.<year> 14:05". A null
                        // date becomes an empty string.
                        sefer.DONUS_TARIHI = dr["DONUS_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["DONUS_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                        sefer.KANTAR_BOS_KG = dr["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)dr["KANTAR_BOS_KG"];
                        sefer.KANTAR_DOLU_KG = dr["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)dr["KANTAR_DOLU_KG"];
                        sefer.PLAKA = dr["PLAKA"] == DBNull.Value ? "" : (string)dr["PLAKA"];
                        sefer.SURUCU_1_ISIM = dr["SURUCU_1_ISIM"] == DBNull.Value ? "" : (string)dr["SURUCU_1_ISIM"];
                        sefer.SURUCU_2_ISIM = dr["SURUCU_2_ISIM"] == DBNull.Value ? "" : (string)dr["SURUCU_2_ISIM"];
                        sefer.TERMINAL_CIKIS_ISLEM_BOYLAM = dr["TERMINAL_CIKIS_ISLEM_BOYLAM"] == DBNull.Value ? "" : ((double)dr["TERMINAL_CIKIS_ISLEM_BOYLAM"]).ToString().Replace(",", ".");
                        sefer.TERMINAL_CIKIS_ISLEM_ENLEM = dr["TERMINAL_CIKIS_ISLEM_ENLEM"] == DBNull.Value ? "" : ((double)dr["TERMINAL_CIKIS_ISLEM_ENLEM"]).ToString().Replace(",", ".");
                        sefer.TERMINAL_VARIS_ISLEM_BOYLAM = dr["TERMINAL_VARIS_ISLEM_BOYLAM"] == DBNull.Value ? "" : ((double)dr["TERMINAL_VARIS_ISLEM_BOYLAM"]).ToString().Replace(",", ".");
                        sefer.TERMINAL_VARIS_ISLEM_ENLEM = dr["TERMINAL_VARIS_ISLEM_ENLEM"] == DBNull.Value ? "" : ((double)dr["TERMINAL_VARIS_ISLEM_ENLEM"]).ToString().Replace(",", ".");
                        sefer.TERMINAL_IRSALIYE_NO = dr["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)dr["TERMINAL_IRSALIYE_NO"];
                        sefer.YUKLEME_BOYLAM = dr["YUKLEME_BOYLAM"] == DBNull.Value ? "" : ((double)dr["YUKLEME_BOYLAM"]).ToString().Replace(",", ".");
                        sefer.YUKLEME_ENLEM = dr["YUKLEME_ENLEM"] == DBNull.Value ? "" : ((double)dr["YUKLEME_ENLEM"]).ToString().Replace(",", ".");
                        sefer.YUKLEME_KM = dr["YUKLEME_KM"] == DBNull.Value ? 0 : (int)dr["YUKLEME_KM"];
                        sefer.YUKLEME_TARIHI = dr["YUKLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["YUKLEME_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                        // The update stamp keeps seconds ("HH:mm:ss"), unlike the other date
                        // fields, which stop at minutes.
                        sefer.GUNCELLEME_TARIHI = dr["GUNCELLENME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["GUNCELLENME_TARIHI"]).ToString("dd.MM.yyyy HH:mm:ss");
                        // E_IRSALIYE comes from the firm's 'E_IRSALIYE' parameter row, converted
                        // to int in SQL. A missing parameter row gives 0, which sends the barcode
                        // logic below into its non-E_IRSALIYE branch.
                        sefer.E_IRSALIYE = dr["E_IRSALIYE"] == DBNull.Value ? 0 : (int)dr["E_IRSALIYE"];
                        sefer.TERMINAL_KONTROL_KOD = dr["TERMINAL_KONTROL_KOD"] == DBNull.Value ? 0 : (int)dr["TERMINAL_KONTROL_KOD"];
                        sefer.TERMINAL_ADI = dr["TERMINAL_ADI"] == DBNull.Value ? "" : (string)dr["TERMINAL_ADI"];
                        sefer.UUID = dr["UUID"] == DBNull.Value ? "" : (string)dr["UUID"];
                        sefer.IRSALIYE_DOSYA_ADI = dr["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)dr["IRSALIYE_DOSYA_ADI"];
                        // The 0/1 value is computed by the CASE expression in the outer SELECT,
                        // not stored in a table.
                        sefer.MUHTELIF_IRSALIYE_OKUT = dr["MUHTELIF_IRSALIYE_OKUT"] == DBNull.Value ? 0 : (int)dr["MUHTELIF_IRSALIYE_OKUT"];
                        sefer.ERP_STATU = dr["ERP_STATU"] == DBNull.Value ? 0 : (int)dr["ERP_STATU"];
                        sefer.E_IRSALIYE_HATA = dr["E_IRSALIYE_HATA"] == DBNull.Value ? 0 : (int)dr["E_IRSALIYE_HATA"];
                        sefer.E_IRSALIYE_HATA_SAYISI = dr["E_IRSALIYE_HATA_SAYISI"] == DBNull.Value ? 0 : (int)dr["E_IRSALIYE_HATA_SAYISI"];
                        // This is the converted DONANIM_KODU of the device's hardware row named
                        // 'MIKTAR', or 0 if there is none.
                        sefer.SIPARIS_MIKTAR_KONTROL = dr["SIPARIS_MIKTAR_KONTROL"] == DBNull.Value ? 0 : (int)dr["SIPARIS_MIKTAR_KONTROL"];

                        // The weight values are derived only when both scale readings are
                        // positive. Otherwise TOPLAM_YUKLEME_MIKTARI keeps the value the object
                        // starts with and is not taken from the query's TOPLAM_YUKLEME_MIKTARI
                        // column.
                        if (sefer.KANTAR_DOLU_KG > 0 && sefer.KANTAR_BOS_KG > 0)
                        {
                            // Net load is full minus empty scale weight. With KANTAR_DOLU_KG 30000
                            // and KANTAR_BOS_KG 12000, the result is 18000.
                            sefer.TOPLAM_YUKLEME_MIKTARI = sefer.KANTAR_DOLU_KG - sefer.KANTAR_BOS_KG;
                            // This uses the vehicle tare instead of the empty scale reading. With
                            // the same 30000 full weight and ARAC_DARA 11800, the result is 18200.
                            sefer.MUHTELIF_SEVK_IRSALIYE_MIKTARI = sefer.KANTAR_DOLU_KG - sefer.ARAC_DARA;
                        }

                        // Both flags are set to 0 on every returned trip.
                        sefer.DONUS = 0;
                        sefer.YUKLEME = 0;
                    }
                    // The reader is closed and the connection released before the order query
                    // runs. The later queries repeat this same close-then-release order.
                    dr.Close();
                    Db.CloseConnection();

                    // A positive ID means the query found a trip. All order and reason loading
                    // happens only in this branch.
                    if (sefer.ID > 0)
                    {
                        // ingilizcelestir is applied to the plate and the first driver name, and
                        // the result is trimmed. The second driver name is left as read.
                        sefer.PLAKA = ingilizcelestir(sefer.PLAKA).Trim();
                        // An empty plate is replaced with "." so the field is never empty
                        // afterwards. The same rule is applied to the first driver name two lines
                        // down.
                        sefer.PLAKA = string.IsNullOrEmpty(sefer.PLAKA) ? "." : sefer.PLAKA;
                        sefer.SURUCU_1_ISIM = ingilizcelestir(sefer.SURUCU_1_ISIM).Trim();
                        sefer.SURUCU_1_ISIM = string.IsNullOrEmpty(sefer.SURUCU_1_ISIM) ? "." : sefer.SURUCU_1_ISIM;

                        // MSJ_TIPI starts at 0 (no message) and changes only in the e-waybill
                        // retry case below.
                        sefer.MSJ_TIPI = 0;

                        // When the firm's E_IRSALIYE parameter is 1, the trip barcode depends on
                        // UUID; otherwise it depends on TERMINAL_IRSALIYE_NO.
                        if (sefer.E_IRSALIYE == 1)
                        {
                            // A UUID of "-1" is treated the same as an empty one, so no barcode is
                            // made from it.
                            if (!string.IsNullOrEmpty(sefer.UUID) && sefer.UUID != "-1")
                            {
                                // The UUID is passed to KareKodOlustur with the argument 4, and
                                // the returned value is stored as the trip's BARKOD.
                                sefer.BARKOD = KareKodOlustur(sefer.UUID, 4);
                            }
                            else
                            {
                                // The wait message is set only when the error flag is 1 and fewer
                                // than 10 errors have been counted. For example, 3 errors gives
                                // MSJ_TIPI 2 with the text, while 10 errors leaves MSJ_TIPI at 0
                                // and BARKOD unset.
                                if (sefer.E_IRSALIYE_HATA == 1 && sefer.E_IRSALIYE_HATA_SAYISI < 10)
                                {
                                    sefer.MSJ_TIPI = 2;
                                    sefer.MSJ = "İrsaliye oluşturma işlemi 5dk sonra tekrar denenecek, lütfen Bekleyin";
                                }
                            }
                        }
                        else
                        {
                            // Without the e-waybill setting, a barcode is made only when a
                            // terminal waybill number exists. An empty number leaves BARKOD as it
                            // was.
                            if (!string.IsNullOrEmpty(sefer.TERMINAL_IRSALIYE_NO))
                            {
                                sefer.BARKOD = KareKodOlustur(sefer.TERMINAL_IRSALIYE_NO, 4);
                            }
                        }

                        // Orders are collected in query order, which is ascending ONCELIK, and
                        // that order is kept in the final array.
                        List<NorveTor.SiparisYonetimi.DataClasses.CUSTOM_OTOMASYON_SIPARIS> siparisler = new List<NorveTor.SiparisYonetimi.DataClasses.CUSTOM_OTOMASYON_SIPARIS>();

                        // The query selects the trip's non-cancelled orders, and only when the
                        // trip has a SEFERE_CIKIS_TARIHI. It leaves out rows where GAZ_CEKIMI is
                        // set to a non-zero value. Customer fields come from any non-cancelled
                        // customer row that shares BAYI_KODU with the order's customer, taking TOP
                        // 1 per column. The three ERP fields come from non-cancelled integration
                        // rows marked TESLIMAT = 1. An order with no such rows gets nulls there,
                        // which become 0 when read.
                        string siparisSql = @"
SELECT
W.ID,
W.BAYI_KODU,
w.PLANLANAN_TAHLIYE_MIKTAR,
w.BAYI_UNVAN,
w.VARIS_KM,
w.TAHLIYE_MIKTAR,
w.TAHLIYE_TARIHI,
w.ISTASYON_CIKIS_MAS,
w.OPERATOR_IRSALIYE_NO,
w.ISLEM_BOYLAM,
w.ISLEM_ENLEM,
w.TAHLIYE_IPTAL,
w.TAHLIYE_IPTAL_ACIKLAMA,
w.TAHLIYE_IPTAL_STATU,
w.YOGUNLUK,
w.SICAKLIK,
w.BASINC,
(SELECT TOP 1 MSEV.BOYLAM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSEV WHERE MSEV.BAYI_KODU = W.BAYI_KODU AND MSEV.IPTAL_TARIHI IS NULL) AS ISTASYON_BOYLAM,
(SELECT TOP 1 MSEV.ENLEM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSEV WHERE MSEV.BAYI_KODU = W.BAYI_KODU AND MSEV.IPTAL_TARIHI IS NULL) AS ISTASYON_ENLEM,
w.ADRES,
w.LPG_LISANS_NO,
w.VERGI_DAIRESI,
w.VERGI_KODU,
w.EPDK_LISANS_NO,
w.UUID,
w.IRSALIYE_DOSYA_ADI,
w.TESLIM_FIS_NO,
w.ONCELIK,
w.ERP_STATU,
w.E_IRSALIYE_DENEME_SAYISI,
w.E_IRSALIYE_DENEME,
w.MATBU,
w.SEHIR,
w.ILCE
FROM
(
SELECT
SIP.*,
(SELECT TOP 1 isnull(M.KISA_TANIM,'') + ' ' + M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS BAYI_UNVAN,
(SELECT TOP 1 M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS BAYI_KODU,
(SELECT TOP 1 M.ADRES FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS ADRES,
(SELECT TOP 1 M.SEHIR FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS SEHIR,
(SELECT TOP 1 M.ILCE FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS ILCE,
(SELECT TOP 1 M.LPG_LISANS_NO FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS LPG_LISANS_NO,
(SELECT TOP 1 M.VERGI_DAIRESI FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS VERGI_DAIRESI,
(SELECT TOP 1 M.VERGI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS VERGI_KODU,
(SELECT TOP 1 M.EPDK_LISANS_NO FROM PO_DB.dbo.MUSTERILER AS M WHERE  M.IPTAL_TARIHI IS NULL AND EXISTS(SELECT 1 FROM PO_DB.DBO.MUSTERILER AS MM WHERE MM.ID = SIP.MUSTERI_ID AND MM.BAYI_KODU = M.BAYI_KODU)) AS EPDK_LISANS_NO,
(SELECT S.SEFERE_CIKIS_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.SEFERE_CIKIS_TARIHI IS NOT NULL) AS SEFERE_CIKIS_TARIHI,
(SELECT U.ADI FROM PO_DB.DBO.URUN_CINSI AS U WHERE U.ID = SIP.URUN_CINSI_ID) AS URUN_ADI,
(select top 1 ss.ERP_STATU from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS ss where ss.IPTAL_TARIHI is null and ss.SIPARIS_ID = SIP.ID and ss.TESLIMAT = 1) ERP_STATU,
(select top 1 ss.E_IRSALIYE_HATA_SAYISI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS ss where ss.IPTAL_TARIHI is null and ss.SIPARIS_ID = SIP.ID  and ss.TESLIMAT = 1) E_IRSALIYE_DENEME_SAYISI,
(select top 1 ss.E_IRSALIYE_HATA from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS ss where ss.IPTAL_TARIHI is null and ss.SIPARIS_ID = SIP.ID and ss.TESLIMAT = 1) E_IRSALIYE_DENEME
FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP
WHERE 
SIP.IPTAL_TARIHI IS NULL 
AND SIP.SEFER_ID = @SEFER_ID 
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.SEFERE_CIKIS_TARIHI IS NOT NULL)
AND (SIP.GAZ_CEKIMI IS NULL OR SIP.GAZ_CEKIMI = 0)
) AS W
order by w.ONCELIK
                    ";

                        // This flag ensures that at most one order per trip is marked
                        // SATIS_SIPARIS.
                        Boolean satisSiparis = false;
                        // The trip ID found above is the only parameter. If the trip has no
                        // SEFERE_CIKIS_TARIHI, this returns no rows and SIPARISLER ends up empty.
                        System.Data.Common.DbDataReader dr2 = Db.GetDataReader(siparisSql, new MirolorFramework.CommonClasses.CreaParameter[] { new CreaParameter("SEFER_ID", sefer.ID) });
                        while (dr2.Read())
                        {
                            NorveTor.SiparisYonetimi.DataClasses.CUSTOM_OTOMASYON_SIPARIS siparis = new NorveTor.SiparisYonetimi.DataClasses.CUSTOM_OTOMASYON_SIPARIS();
                            siparis.BASINC = dr2["BASINC"] == DBNull.Value ? "" : (string)dr2["BASINC"];
                            siparis.BAYI_KODU = dr2["BAYI_KODU"] == DBNull.Value ? 0 : (int)dr2["BAYI_KODU"];
                            siparis.BAYI_UNVANI = dr2["BAYI_UNVAN"] == DBNull.Value ? "" : (string)dr2["BAYI_UNVAN"];
                            siparis.ID = dr2["ID"] == DBNull.Value ? 0 : (long)dr2["ID"];
                            siparis.ISLEM_BOYLAM = dr2["ISLEM_BOYLAM"] == DBNull.Value ? 0 : (double)dr2["ISLEM_BOYLAM"];
                            siparis.ISLEM_ENLEM = dr2["ISLEM_ENLEM"] == DBNull.Value ? 0 : (double)dr2["ISLEM_ENLEM"];
                            // Unlike the other text fields, a null here becomes the string "0".
                            // Non-null values of any type are turned into text with
                            // Convert.ToString.
                            siparis.ISTASYON_CIKIS_MAS = dr2["ISTASYON_CIKIS_MAS"] == DBNull.Value ? "0" : Convert.ToString(dr2["ISTASYON_CIKIS_MAS"]);
                            // The plain OPERATOR_IRSALIYE_NO is always set to an empty string. The
                            // value read from the database goes into _OPERATOR_IRSALIYE_NO below.
                            siparis.OPERATOR_IRSALIYE_NO = "";
                            siparis.PLANLANAN_TAHLIYE_MIKTAR = dr2["PLANLANAN_TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)dr2["PLANLANAN_TAHLIYE_MIKTAR"];
                            siparis.SICAKLIK = dr2["SICAKLIK"] == DBNull.Value ? "" : (string)dr2["SICAKLIK"];
                            siparis.TAHLIYE_IPTAL = dr2["TAHLIYE_IPTAL"] == DBNull.Value ? 0 : (int)dr2["TAHLIYE_IPTAL"];
                            siparis.TAHLIYE_IPTAL_ACIKLAMA = dr2["TAHLIYE_IPTAL_ACIKLAMA"] == DBNull.Value ? "" : (string)dr2["TAHLIYE_IPTAL_ACIKLAMA"];
                            siparis.TAHLIYE_IPTAL_STATU = dr2["TAHLIYE_IPTAL_STATU"] == DBNull.Value ? "" : (string)dr2["TAHLIYE_IPTAL_STATU"];
                            siparis.TAHLIYE_MIKTAR = dr2["TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)dr2["TAHLIYE_MIKTAR"];
                            // The formatted string is meant for display. The same value is also
                            // kept as a nullable DateTime on the next line so the time checks
                            // below can subtract it from DateTime.Now.
                            siparis.TAHLIYE_TARIHI = dr2["TAHLIYE_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr2["TAHLIYE_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                            // The value is null when the column is DBNull, so the later HasValue
                            // checks skip orders that have never been unloaded.
                            siparis.TAHLIYE_TARIHI2 = dr2["TAHLIYE_TARIHI"]!=DBNull.Value ? (DateTime?)dr2["TAHLIYE_TARIHI"] : (DateTime?)null;
                            siparis.VARIS_KM = dr2["VARIS_KM"] == DBNull.Value ? 0 : (int)dr2["VARIS_KM"];
                            siparis.YOGUNLUK = dr2["YOGUNLUK"] == DBNull.Value ? "" : (string)dr2["YOGUNLUK"];
                            siparis.ADRES = dr2["ADRES"] == DBNull.Value ? "" : (string)dr2["ADRES"];
                            siparis.LPG_LISANS_NO = dr2["LPG_LISANS_NO"] == DBNull.Value ? "" : (string)dr2["LPG_LISANS_NO"];
                            siparis.VERGI_DAIRESI = dr2["VERGI_DAIRESI"] == DBNull.Value ? "" : (string)dr2["VERGI_DAIRESI"];
                            siparis.VERGI_KODU = dr2["VERGI_KODU"] == DBNull.Value ? "" : (string)dr2["VERGI_KODU"];
                            siparis.EPDK_LISANS_NO = dr2["EPDK_LISANS_NO"] == DBNull.Value ? "" : (string)dr2["EPDK_LISANS_NO"];
                            siparis.UUID = dr2["UUID"] == DBNull.Value ? "" : (string)dr2["UUID"];
                            siparis.IRSALIYE_DOSYA_ADI = dr2["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)dr2["IRSALIYE_DOSYA_ADI"];
                            siparis.TESLIM_FIS_NO = "";
                            siparis.ISTASYON_BOYLAM = dr2["ISTASYON_BOYLAM"] == DBNull.Value ? 0 : (double)dr2["ISTASYON_BOYLAM"];
                            siparis.ISTASYON_ENLEM = dr2["ISTASYON_ENLEM"] == DBNull.Value ? 0 : (double)dr2["ISTASYON_ENLEM"];
                            siparis.ERP_STATU = dr2["ERP_STATU"] == DBNull.Value ? 0 : (int)dr2["ERP_STATU"];
                            siparis.E_IRSALIYE_DENEME_SAYISI = dr2["E_IRSALIYE_DENEME_SAYISI"] == DBNull.Value ? 0 : (int)dr2["E_IRSALIYE_DENEME_SAYISI"];
                            siparis.E_IRSALIYE_DENEME = dr2["E_IRSALIYE_DENEME"] == DBNull.Value ? 0 : (int)dr2["E_IRSALIYE_DENEME"];
                            // IKMAL and OTOMASYON are always 0 for orders built here.
                            siparis.IKMAL = 0;
                            siparis.OTOMASYON = 0;
                            // The customer title is copied before the loop below rewrites
                            // BAYI_UNVANI with the district prefix, so MUSTERI_UNVAN keeps the
                            // plain title.
                            siparis.MUSTERI_UNVAN = siparis.BAYI_UNVANI;

                            // The underscore fields hold the stored waybill and receipt numbers,
                            // because the plain properties with the same names were set to empty
                            // above. The barcode logic reads the underscore versions.
                            siparis._OPERATOR_IRSALIYE_NO = dr2["OPERATOR_IRSALIYE_NO"] == DBNull.Value ? "" : (string)dr2["OPERATOR_IRSALIYE_NO"];
                            siparis._TESLIM_FIS_NO = dr2["TESLIM_FIS_NO"] == DBNull.Value ? "" : (string)dr2["TESLIM_FIS_NO"];
                            siparis.MATBU = dr2["MATBU"] == DBNull.Value ? 0 : (int)dr2["MATBU"];
                            siparis.SEHIR = dr2["SEHIR"] == DBNull.Value ? "" : (string)dr2["SEHIR"];
                            siparis.ILCE = dr2["ILCE"] == DBNull.Value ? "" : (string)dr2["ILCE"];
                            siparis.ONCELIK = dr2["ONCELIK"] == DBNull.Value ? 0 : (int)dr2["ONCELIK"];

                            // Only the first order, in ONCELIK order, that has no unloaded amount
                            // and is not cancelled gets SATIS_SIPARIS. For example, with orders A
                            // (500 unloaded), B (0, not cancelled) and C (0, not cancelled), only
                            // B is marked.
                            if (siparis.TAHLIYE_MIKTAR == 0 && !satisSiparis && siparis.TAHLIYE_IPTAL == 0)
                            {
                                siparis.SATIS_SIPARIS = true;
                                satisSiparis = true;
                            }

                            // Each row read becomes one entry, so the list size equals the number
                            // of rows the order query returned.
                            siparisler.Add(siparis);
                        }
                        // The order reader is closed before the second pass, and the pass itself
                        // runs no SQL.
                        dr2.Close();
                        Db.CloseConnection();

                        // This starts true and becomes false once any order was unloaded within
                        // the last five minutes. The final value is stored as BAYI_BULMA.
                        Boolean ozelDurum = true;
                        for (int i = 0; i < siparisler.Count; i++)
                        {
                            // Both print flags are reset before the barcode rules decide YAZDIR
                            // for this order.
                            siparisler[i].YAZDIR = 0;
                            siparisler[i].YAZDIR_POPUP = 0;
                            // The title becomes "ILCE | BAYI_UNVANI" before ingilizcelestir and
                            // Trim are applied. The district is prepended here, after
                            // MUSTERI_UNVAN was already copied.
                            siparisler[i].BAYI_UNVANI = ingilizcelestir(siparisler[i].ILCE + " | " + siparisler[i].BAYI_UNVANI).Trim();
                            siparisler[i].ADRES = ingilizcelestir(siparisler[i].ADRES).Trim();
                            siparisler[i].VERGI_DAIRESI = ingilizcelestir(siparisler[i].VERGI_DAIRESI).Trim();
                            siparisler[i].EPDK_LISANS_NO = ingilizcelestir(siparisler[i].EPDK_LISANS_NO).Trim();
                            // Empty text fields are replaced with "." in the same way as the
                            // trip's plate and driver name.
                            siparisler[i].BAYI_UNVANI = string.IsNullOrEmpty(siparisler[i].BAYI_UNVANI) ? "." : siparisler[i].BAYI_UNVANI;
                            siparisler[i].ADRES = string.IsNullOrEmpty(siparisler[i].ADRES) ? "." : siparisler[i].ADRES;
                            siparisler[i].VERGI_DAIRESI = string.IsNullOrEmpty(siparisler[i].VERGI_DAIRESI) ? "." : siparisler[i].VERGI_DAIRESI;
                            siparisler[i].EPDK_LISANS_NO = string.IsNullOrEmpty(siparisler[i].EPDK_LISANS_NO) ? "." : siparisler[i].EPDK_LISANS_NO;
                            siparisler[i].VERGI_KODU = string.IsNullOrEmpty(siparisler[i].VERGI_KODU) ? "." : siparisler[i].VERGI_KODU;

                            // Once false, ozelDurum stays false for the rest of the orders. The
                            // check is TotalMinutes <= 5, so an unload 3 minutes ago clears it,
                            // one 6 minutes ago does not, and an unload time in the future (a
                            // negative difference) also clears it.
                            if (siparisler[i].TAHLIYE_TARIHI2.HasValue && ozelDurum && ((DateTime.Now - siparisler[i].TAHLIYE_TARIHI2.Value).TotalMinutes <= 5))
                            {
                                ozelDurum = false;
                            }

                            // Order barcodes follow the same firm-level E_IRSALIYE switch that was
                            // used for the trip barcode.
                            if (sefer.E_IRSALIYE == 1)
                            {
                                // An order with a real UUID (not empty and not "-1") gets a
                                // barcode built from that UUID, and YAZDIR is set to 1.
                                if (!string.IsNullOrEmpty(siparisler[i].UUID) && siparisler[i].UUID != "-1")
                                {
                                    // The UUID is passed to KareKodOlustur with the argument 4, as
                                    // was done for the trip.
                                    siparisler[i].BARKOD = KareKodOlustur(siparisler[i].UUID, 4);
                                    siparisler[i].YAZDIR = 1;
                                    if(string.IsNullOrEmpty(siparisler[i]._TESLIM_FIS_NO) && siparisler[i].MATBU == 0)
                                    {
                                        siparisler[i].YAZDIR_POPUP = 1;
                                    }
                                }
                                else
                                {
                                    // Orders that have not been unloaded (TAHLIYE_MIKTAR 0) and
                                    // have no real UUID keep whatever BARKOD and YAZDIR the object
                                    // starts with.
                                    if (siparisler[i].TAHLIYE_MIKTAR > 0)
                                    {
                                        // Any one of these conditions selects the first fixed
                                        // BARKOD and YAZDIR 2: the UUID is "-1", ERP_STATU is 8,
                                        // there have been 10 or more attempts, a stored operator
                                        // waybill number exists, or the unload was at least 300
                                        // seconds ago. For example, an unload 6 minutes ago with 2
                                        // attempts and no operator number matches on time alone.
                                        // The same order checked 2 minutes after unloading would
                                        // go to the else branch instead.
                                        if (siparisler[i].UUID == "-1" || siparisler[i].ERP_STATU == 8 || siparisler[i].E_IRSALIYE_DENEME_SAYISI >= 10 || !string.IsNullOrEmpty(siparisler[i]._OPERATOR_IRSALIYE_NO) || (siparisler[i].TAHLIYE_TARIHI2.HasValue && (DateTime.Now - siparisler[i].TAHLIYE_TARIHI2.Value).TotalSeconds >= 300))
                                        {
                                            // BARKOD is set to a fixed encoded string literal
                                            // instead of a KareKodOlustur result, and YAZDIR
                                            // becomes 2 on the next line.
                                            siparisler[i].BARKOD = "iVBORw0KGgoAAAANSUhEUgAAAOEAAADhCAMAAAAJbSJIAAAAilBMVEX/////AAD/9vb/fX3/ZGT/w8P/Tk7/WVn//Pz/urr/pqb/vb3/+fn/Kir/3t7/uLj/7e3/a2v/Ojr/IyP/pKT/5OT/Cwv/X1//tLT/Hx//qan/MDD/PDz/cnL/xsb/3d3/b2//Rkb/GBj/Li7/VVX/jIz/8PD/0dH/g4P/r6//kpL/1dX/QkL/m5vQsR9SAAAKiElEQVR4nN2da3vaOBCF7SQ0DpfixoEEaGhDGtqku///7625BWTsmSNpZsSz52uC7RdJc6QZWWRZrIZXmhpGP1+0yi+5pr6UqQEnj6qAef44SQv49ZsyYJ5/+/o/B0yLOLkxAMzzm2QdtdQegwc9Jgo3ylH0VGkiavliBpjnLwkQ1W3Clb1pfLUJMkfdGEdUE5twZWsaE3vAGtGwo5bWXXSnG7NwU/5KApjnv4wQ1y+JAGvTWFsAGtuEKwvTMLcJV/qm8SNFFD3Vtx+6gAl88AxRtRWNlku0NBdT5W1quq1u1UyDWU2MHm+k9Dgi76S10pjQRn9/J3ivu3vyXr9UOipjEyNJwBqRbkUN02BsQhiQRZQ3DcYmxAF5ROFWZJZLo7tC9n61Cg5RdCwyWbVqLHmzT40r8q6SGTjGJhYDuVs5GizI+8qZBpM2FLUJV4xpSCUZmanaQg+wRqRbUWYCx0TRSquL7jSgx6JERLW3CVfqpsHahAQFKWXTYLJqlT5gjUh31LgMHBNF1WzCFWMaMRGV8UFFm3DFmEa4LzJZNVWbcMWYRmgGLq1NuFIxDW65pDMX7dJYfjGV2gebEvdFZqo2Gssvl2gVTCv6TuCY4surdQtudPdKPpNf2eZSbMKVoGlM6LzowjbIHDWmTeMW7qi2WTUfCWXgLssmXImYBmf0KQFFTIOxidmTtU244jJwvGkwxZfZkwUGKaajcmUbxiZe03bRnZhpOG0ajNEv0rfgRmOmbEMgMmOwugxAdnbTPRaZKHoBY/CgwIjK2cTlAPK+2Ip44TbhKsQ0mOLL6qIAs4CyDVejvwSbcOVZtuHShuAYHF5JPDv4KpBX2YbJqo1AwGL8R6BUMvl4BxHxDBwTRVcoYP2txleDyud8ASLCGTghHyzuvufxdYT1z/oii3csroG+yBRfYJsY7MZFHOL6eXuR0Tv271DZRsomeocu8zMCcQ+Y51Ow4zBlm41prOkoigaZrNf85kJUPh+vArYiV7ZZZ2/kP8Crid7pp0IRJyeA+Qodi7RpvGXX1J9hmxi44yEMceI+y0jENK5JwhU4kynOvscQ0yibjyJiGiThDBwKO5tw5d+KW5toImIdlVppUIS+NhGHuH5uuYiAaRCEMGCv/fJ+ptEKuAk30KeJxVQ3Ibzg7XVcwKsVy3bAWqgvdiF2Er5GA/qEm27AfBppGl2E8FyUjGNoK06ogA6bRnsrdhF+AQEZu8Va8cwmXKGm0Z4JjSNsswlXSCt2BJlTRKijtmfrowi5FtyIj6hXHGAdFKCIqkA4oJcuO3GtyLbgRrN5IkLg2ThECDDPExFyi7O9qHBD2MSJpgigCmHxRC/O9upuRdImPlXNoWCqQRiLyNjEXqM+lqNUIawRkWjTgYiNwQoEVCKsHQN5ylbTAGyi1goF1CKsF2eBiBhgjo1BVcLsCUNs1BFAwD7+HHqE2d0MeVbXNDCbQBNu2oTFE1113us03GBRdDb3KekpEvqbBmgT+BjUJkRN4/DigKwPmhBmxXiKPPQuooI2MfcsRuoS1uEGeeotorhNGBGivlgO5VYTxoTZ3Qp58kfscBt/QANCbpOLh1YBgBaEoGnw8rQJO0LUNHQATQhr04DGIq1ZGKANIZq7IQWmR1MRgqZBAYbe2YoQtP5OhURRY0IwA9cusJqWmJB7tYVQ5bVcSkcIrhfPFWgT9oR1K0Kr/qbAvOhFEAaZxjTUJpIQhkRUsNh7KYT+rRhuE4kIs57XWJxG2EQqwmzsEVGr2C6ahNADMc4m9kpAyL0xIAuYhDB7hwCnHyLvcqQgBLNqQochJSBEAYUQ7QnB4stWEucDmxNiqftPxPgjrawJ/QAlEI0JfQF9TkS4CEI8yBwVG25MCUMAo49dtSQMA4xtRUNCcK9ai6LCjR2hjw9KIpoRYnvVFBCtCP1twlW4aRgRho/Bg4Ijqg1hPGA4oglhqE00EMM6qgWhRAuGIxoQxtiEq9uQjqpPiNnECMrdhJiGOiEIOJ9DGbgA09AmxLropviClW38V/3KhFiQ2RVfiNfdTuRtGrqEYBTdZ7axmoYvoiqh75svWGXK0zQ0Ccvzl5RbdFp8GUBj0c80FAnBN1+c4gtW0/AyDT1C1Cbc2gS2B84HUY0QtwlHBVa28TANLUIsyKxaqktguIFbUYnQzyZUEXUI416QxPbAoaahQojZRPdmvAG0WfMWO45cg3ACtSB1gAi2cfoRQlQgDLMJR+DGaQhRgRCKFEyNHtw4/SFO+IIQIm3IbmkukJcYoDZsP/Cqi3AFvfcHjENglwW/mIIA++1T3c6zTSpoE9aEi6XQVbjFFBRL5x1TpO7zaaZ9ZAtIy9FH3oB1K5IdFZmbFv2uN8uoU5T6yDaeKwIRf/OFOnQNmdMM+50fpwin0E6lq84zCX12OnWfIQIBzrvfDSTP+po+IA/Xtbbwe0Gy69A1KOf2QLz8SJ/Xho2jdtOo3v1ekBy0Lomh9eGcQmAIZ5hptFxj+uS7GW/Z0hA3ETaBEeZVqC8GHI3dO0OEFk59eiV9nf0m/15bP2IaZTPcBJ39vWw8K7JsKvrMlOj3+XWbevA3jVngj139do6dQs6YGj7QD18tN//Vo097mmK+eNJRF8E/lbR88QTsNPqd7nu7/2s99/AE8QF54KvPAf094qdzj4jIoYQFZRMbwENfKphzXLHjN8o/+8tG/TbwAfEZ8cHumcxWi8HnkxQ9eixiK43ybfONvvbitjT/3XaoawiQDjKV8yRL+tvATGP9Mc1Xv8PAjvr7T57/QX6cirGJfOn+O4MIHZiWDf/9528AU0OTmw9kOjRnSh/L5geWzAcg07ATZxOzM8DaNOhwg5mGlTibWPTaPsWZBjS7sVH3gnen+/YpB3fQ49TjzCZlcYBdhtU8lbspzDQMxNjEaNDd25i0VwUtidX1wNhE6xg8iEHE1ovKoteDDGBtGnQHmCY3jSEzF1212ISrCzeNMJtwxZpGSkR2uYSsTFnTSBluuOUStq4p2tNeJ62ozdEppgVfCZtwRWfZ81mqVnygo+gKGIMHiSymxOW5XKLFIGIZOFmxWTUvwM6fdDjIPqJyUXTk0UV3ujDTELEJV8WAPjPf2DQYm/gOR9ETsRm46KM6PEQWX5ysmo8K5uwOw2k4M9meBef3LsU0RG3CFbOYsjEN1ia8o+iplsx+HoPFFJdVG0W04EbJTUPBJlzxpqHbUbniS5BNNG7BtKLPqekBYoov9/GAiTNwEVk1H6UzDUWbcMVl4LRmN1zxJcomXCUp24QUX8LFZOCwPXB+IvaqbYVk1TzEmob47IYrvgjYROOG1qZhYROuONMQzsBxK3p5wIwv20gicjYhOwY/xfniW09Kb1Y+eIYocB65gPjiS7h6gQcEi+pVqYvuxEVUA0Uvl2ghP+qoDBi1qQxB5DJwygrMqnmJKdvoyqf4Ei7GNFSlGEVPhZ36oCGTFtyIy8ApKTar5qMkpqFsE65SmIa6TTQQzU3DwiZc+R25Hq2ZWZA5ytY0DINMGsQkgPzbNmKqEgHyGTghCWfVfMRl4GQknlXzQ9T3RYWsmpeYt23iVaXrontpR9RkQeaoK11FP99/OaPRYHIV9lUAAAAASUVORK5CYII=";
                                            siparisler[i].YAZDIR = 2;
                                            if(string.IsNullOrEmpty(siparisler[i]._OPERATOR_IRSALIYE_NO))
                                            {
                                                siparisler[i].YAZDIR_POPUP = 1;
                                            }
                                        }
                                        else
                                        {
                                            // BARKOD is set to a different fixed encoded string,
                                            // and YAZDIR stays 0. Once the 300-second limit
                                            // passes, a later call for the same order moves it to
                                            // the branch above.
                                            siparisler[i].BARKOD = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAMAAAD04JH5AAAC+lBMVEUAAAD1//8wLDvP2N0wLDvP2N3Q2N0vLDswKzswLDvQ2N3KysrO19zP2N3P2N3P2N7P2N7P2d5JVFs6Pj43TFpOXmcwLDvP2d1OXmfR2t/P2d3P2N0vLDvO2NwvLTnE399OXmfQ2N4vLDvQ2N0wLDzP2N3Q2d1NXWfP2twwLDvQ2d7P2N1OXmYwLDtOXmcvLDtOXmfP2N0wLDtNXWcvKzvQ2N7P2d0wKzvP2NxTY20vKzvQ29xOX2bN2N4wLDsxJzvI3eROXmdNXmbP2N3P2N1ecXrP2N1OXmfP2d1OXmdNXmfP2N3O19/O2NtOXmdOXmfX4ONOXmfY18hkdn7T1tDP2N1OX2hNXmdGT1zV188wLDovKzthcHnO2d5PXmcwLDoxLTwxLT3X19ffzqPfzqKepK2gpaxmeYFkdX3Q2N5idXtOXWdgcnjP19zR2d5KWmtAIEDm6+8wLDtOXmflvF7P2N1ugYnEmkX4+fo0M0Hx8/U2NkQyLz4xLTxNXGbi6OxMW2Q/RFDg5epKV2E4OEY5Okjk6u5neoJdb3flvmNLWWNARlM7PEnlv2ft8fNHUl3lxX08P0vm6utqfIVETVg9QU3Jn0nGnUfR2t/m4c7jx4NIVF5CSVT19/jy9ffp7vHd5Ofb4ubV3eHc1LnlyYblxHdbaXPlwW3JpFpFUFo7OEf2+Pnm6+7Z4OXX3+Pm5+Hlz5dEQlDT2+Dl5d/m5Nne0avYy6vUv5Bhb3jlwnJSY2zLq2dRT1zSqE/GoE/Mokvl6ObV19HX1srm3cLk0J/hzZrizJJ2dHxKUFxETFfS2Njb1cDm1army4xldn9ranZYZW5YYm1gX2tOV2LbsldJRlTm6enm5dvJ0NXm4tPm273m17Gip7CXm6SQlJyEiJFlc3tTYGpUXmhRW2ZaWGS9xMve2Me6vsWzucC4vLrb0bSfo6vVxJ25rpLLuZHcxIyCgYx3eYTQt4LOsXXiulzetFjYrlTVrFKtr7fm17Cen6eemIqel4pweYLTjW+1AAAAcXRSTlMAAe769OHZ1LhzTwT+1MqmakkUCQfu6ejez5OMViMaB7agn5iXf1FFFPvz7+bdzcbFvqqffnhwXjk2NTItKSINCfTWurW1sZaEd29ZHxr8+fTx6dLJxKqopJmQh4FdWktEPwz5+evp6MK3l4ZgXz0fCBUzjz4AAAjmSURBVHja7dt1VFNRGADwOwFJxe7u7u7u7u5utnfVbTgdc+qKMQQDsBXExi7A7u7u7m7P8bvu6WOwyXvbHZ7j8fcHw3OQ73v33Xh89z7033/81a1To29Vz56FClTwKOteunQq4CoGruS70qXdy3pUKFCop2fVvjXq1EU0ZayRy7OQhzsE48/V3aOQZ64aGZGDxvWrVMG9uNhuxd0rVOqXCdkpj6eHq5gCVw/PPEi4DAWKi6kpXigDEqqsmKqySCg53QTkSKgppkn0wk8yTUFCSSTaCPUkKtHVEVqJRHgChCJap5c71PJ6XbRCAuxKgKUIv333kE7tL+iqpepQXUi4ObaDCYDp44mZJ7ZGnr579pBOr54ql0ql/oAEI5/wT/lUtd4UqtQdjg5XcYHpJcCZIbEHEiob3QSyIaFqlaGZQJlaSLiiFUvRSaBUxaLITrW6hagUjiSgUIV0q4UckAs6uTz09tYTM4UmoDWG6ELlMExyIccSYEkl209Fzpix9daJ6ZFwYVavVqsKD48OiVCG6qfKuTnUsQTqpPqdQAIqMvilhBxICZgSrEtVBzkkTw9Xawnw5dojj+OPhINf7/S3JwH/na+HZEQUpMbY59GNW6fvTuGbgOneyVfXH/lgnBrRkAYTk/38/BY9vHbj5vetkafO3Nt5PmYFIOHIZ8z5nffOnDz46saXTw8vBcCPTsZEdkRDWjYBIdgE0iIaytuTQAAmGiIafDERYE8C+RENOTGxUFgCCzGRE9FQGROLhCWwCBNVEA1FMLFaWAKrMeGFaKiJiTXCEliDidqIhno+GCwWlsBiDHzqIXoz0RxhCczBIA2iIz8mpvkRGx4s2fxsy5u3O3YsX748Lm72hAmz4+Lg2x073r7Z8mzzkgcb/Ihp9EYhSGeeCKYd3bIjbkKy4nZsObrKPA2kQ3TUxsSe5RN4W74HE7kRJW4YbJ7FP4FZmzFwQ7TkwOCI5lxs/Ozkg8+Ojz2nOYJBDkRLNUyEMeDd+3MfPsbGxsfPArNnQ0LwhXwfHx8b+/HDuffvGBCGiZqIFlFqDDYxvG3CmH0aoTkOdjO87aY5Boi8WTFYyi86ewey1kMUVcFgCcPTEnYlpMg7DQbL+MVfhkEab0TVGB/SBPwbwKUaoqwwBkF84gdhUBnRJmpCBoIm+fgaMg03ESHq8jYkcwG/OaB8XuQEA4ZjjPcnF38//FCjAcgpvMmacODP8Q+QNcAbOUt6mJD2JXP9WYsgJypW0AU/0djsf0+wS8FiyLlq+7rstnEblu528a2NnK91M7ejYVYWgKNuzVqjlCGqlrPDAY1F4x/okLOaCKWkmt0HRTGsqIHda6KUV6zTMnbx6VQM/RVFlrCLTxH0V4gKLjQwwLCwoAilPG+v7AF+6xiwzi8gu5c3SlH1vHzbkZLJFQZcIQWRdr5eeVEKEaX3LbGI/UuRAexfg4tK+KZPiVuRN11qvBrCm0XBGIQPNgWcOp2zm0E02g2vJwWzBeagS2ECTlCbW4/deju1FVqVJ6WSQNnKiRMnBpKQsDTu8+OsgsJI59zIaVqWgGJVIEQn5pOInxnmauLaUImWyDlElUm9EsKb/bwJexlmb9LiUGHn3IYcUKdZMPEX2c9wcxlmrpXqUE5EH3kuXx/4O/48c7SNDLMxUQLT5tB/KifSk/jzfsVfyY6CtQyz1mqR1AtR1qoknhM4f6JFBwC7GGaX1RJdyVaIrkYYr5Kt5DoA6wLDXLBeqm+CqPKCarUMGoAbgWbBDBNso0qZnuoITAM3QDbPsgOwtuGCjVp+G5liEenWATGbRAWx2QrBqDu1+2BljrgECE4S6yDAXbdXKyyNqcsMKIJOttOyA3ERka78kN805aLJMlrgDcFNxUpgojGjJjvECdgystAx0FRYjm9X6tIiS1pjrAgssA62DR0LbGya0ntZ7wyokMycQmChQEFRkbG+a0VqXC8IyIJNxHZCzln0mtDIZ0iwWp8V4sUzGxeccY8Axq72QYifwdiG3YD43A3MNYGCAZq2VBNZj4OJNaRYAkECS6w9eytYFbC0HODetJwEyDwQmmXDXMax1q6xs29FbkKpY3zkNPs78djzY+jhM58S9441LLMrDG63uHTejuGsXYHn5xzSMBc2xYKftnjdMen5g7zYmiW1XViVJoBEC9E9QzA2yUaWe65wTFNktE5jLdT5bKVA+Q5I6YQKXk9m3WTqXS4DWvpUbt3W8YR2TrOMXuc1jN0RD1l8JBO/TMDxo9gX/SiAroqEkJtiRzwfMCmwCJREFmVzMLXDZwPBmuGxOwCWT4yfJKmW5j4ldUYwAUbswcT9LJUdPk3mIxTHXfcjuvYERwEA2jnyux4jFHsgxy6FHyMUg5uC1S/jIpiC+4YM2HcGXrh2MYU+1O0SlZo9Knz958+njzfvDDMlcetj+zY+f3jx5nj1SqVYhx8DZPd1U7nymfueZg1+fv9jyMixo27Yog0EDo85giNq2LSjs5ZYXz78dPLNTz53vXmoTySTI8ezp8gOKmLm/8KOlx41sKfaHZGnawALaTodppa9N/DM2kNzWFcNZkknJgvrTU6V6ExIZkZIuVaSQoKod53qr+jrDL2ZSiKBmuR2mgG1WfFWIbMPf4i4Z1wmWv4ubMFpPgD+jmMjSHwmVhW1apdaRBLRK9lZlQUKpubckFEaFPQkojEru7Qw1EkpBcud6depECZxz54Q7iFkTmSkQiouJAtkXYNBKIi4iy3y1aSRQPx/7iE+fjEWbd23Qxv4E2jTo2rxoJocfy6v3atxx6MyZQhKo3yBf0+Z9qkNsijJUH9VrRONhHRt3yVeuTLZspTJnztyeBGsP35TKlq1MuXxdKjYd2aJP0epjM6L//uPtB9o9ZTd3NSUOAAAAAElFTkSuQmCC";
                                            siparisler[i].YAZDIR = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(siparisler[i].OPERATOR_IRSALIYE_NO))
                                {
                                    siparisler[i].BARKOD = KareKodOlustur(siparisler[i].OPERATOR_IRSALIYE_NO, 4);
                                    siparisler[i].YAZDIR = 2;
                                }
                            }

                            siparisler[i].YAZDIR_POPUP = 0;
                        }

                        // BAYI_BULMA is 1 only when no order on the trip was unloaded within the
                        // last five minutes, and also when the trip has no orders at all.
                        sefer.BAYI_BULMA = ozelDurum ? 1 : 0;

                        // The reasons are loaded for every trip that is found, whether or not it
                        // has orders.
                        List<NorveTor.SiparisYonetimi.DataClasses.TABLO_ACIKLAMA> aciklamalar = new List<NorveTor.SiparisYonetimi.DataClasses.TABLO_ACIKLAMA>();
                        // The query selects non-cancelled TABLO_ACIKLAMA rows whose TABLO is
                        // 'LPG_SIPARIS_IPTAL_NEDENLERI', filtered by the session firm as a
                        // parameter.
                        System.Data.Common.DbDataReader dr3 = Db.GetDataReader(@"
                        SELECT
                        A.ID,
                        A.ACIKLAMA
                        FROM PO_DB.dbo.TABLO_ACIKLAMA AS A
                        WHERE A.IPTAL_TARIHI IS NULL AND A.TABLO = 'LPG_SIPARIS_IPTAL_NEDENLERI' AND A.LS_FIRMA_ID = @LS_FIRMA_ID
                        ", new MirolorFramework.CommonClasses.CreaParameter[] { new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID) });
                        while (dr3.Read())
                        {
                            NorveTor.SiparisYonetimi.DataClasses.TABLO_ACIKLAMA aciklama = new NorveTor.SiparisYonetimi.DataClasses.TABLO_ACIKLAMA();
                            // ID is read with an int cast and ACIKLAMA with a string cast, with
                            // nulls becoming 0 and an empty string.
                            aciklama.ID = dr3["ID"] == DBNull.Value ? 0 : (int)dr3["ID"];
                            aciklama.ACIKLAMA = dr3["ACIKLAMA"] == DBNull.Value ? "" : (string)dr3["ACIKLAMA"];
                            aciklamalar.Add(aciklama);
                        }
                        dr3.Close();
                        Db.CloseConnection();

                        // Both arrays are assigned only here, so a trip returned by this method
                        // always has them set, even if they are empty.
                        sefer.ACIKLAMALAR = aciklamalar.ToArray();
                        sefer.SIPARISLER = siparisler.ToArray();
                    }
                    else
                    {
                        // If no trip row was read, the method returns null even though the firm
                        // check passed.
                        return null;
                    }

                    // The returned object carries the trip fields, the derived weights and flags,
                    // the orders in ONCELIK order and the reason list.
                    return sefer;
                }
                else
                {
                    // Sessions of other firms get null without any query being run.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The connection is closed before the rethrow, so a failure in any of the three
                // queries does not leave it open.
                Db.CloseConnection();
                // The exception built by CreateException, with type EHataTipi.Normal and the
                // method name as context, is thrown to the caller instead of the original one.
                throw CreateException(ex, EHataTipi.Normal, "GetOtomasyonSefer", true);
            }
        }
    }
}

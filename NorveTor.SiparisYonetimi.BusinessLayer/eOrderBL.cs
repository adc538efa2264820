/*
 * Serves an in-vehicle automation device. GetOtomasyonSefer finds the single loaded, not yet
 * returned trip whose truck is linked to the device id. It fills that trip with driver, plate,
 * terminal coordinates, scale weights, its delivery orders with QR images and print flags, and the
 * firm's cancellation reasons. The three Save methods each re-read that trip first and write only
 * when its ID equals the seferId sent by the device; they then answer with a fresh read, so the
 * device gets the state after its own write. SaveOtomasyonSeferSiparis also queues at most one
 * e-waybill integration row per order. Every read closes its reader and the connection before the
 * next query, and every failure closes the connection and is rethrown through CreateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.IO;
using Newtonsoft.Json.Linq;
using MessagingToolkit.QRCode.Codec;
using System.Drawing;
using System.Drawing.Imaging;
using Newtonsoft.Json;

using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.CacheManager;

using NorveTor.SiparisYonetimi.IBusinessLayer;


namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>
    /// Business-layer class whose database work all goes through Db, which comes from
    /// BusinessLayerBase; firm filtering uses LsSession.LS_FIRMA_ID.
    /// </summary>
    public class eOrderBL : BusinessLayerBase, IeOrder
    {

        /// <summary>
        /// Session-only constructor; the base class is left to supply Db.
        /// </summary>
        public eOrderBL(LsSession session) : base(session)
        { }

        /// <summary>
        /// Passes an explicit IMirolorDatabase to the base class together with the session.
        /// </summary>
        public eOrderBL(LsSession session, IMirolorDatabase db)
            : base(session, db)
        { }



        /// <summary>
        /// Returns null when the session firm is not 96, and a result with ID 0 when the device has
        /// no open trip; otherwise it returns the fully filled trip. An open trip is one that is
        /// not cancelled, belongs to the session firm, has YUKLEME_TARIHI set and DONUS_TARIHI
        /// null, and whose KAMYON_CEKICI_ID equals the ARAC_ID of an active LS_CIHAZLAR row with
        /// this CIHAZ_ID. When several match, the one with the earliest loading date wins.
        /// </summary>
        public CUSTOM_OTOMASYON_SEFER GetOtomasyonSefer(string cihazId)
        {
            // Each query below opens a reader on Db; the catch block closes the connection for any
            // step that throws.
            try
            {

                // The whole lookup runs only for this firm id; any other session firm falls
                // through to the null return at the end of the try block.
                if (LsSession.LS_FIRMA_ID == 96)
                {

                    // Created up front so that even a "no trip" answer carries the server time.
                    CUSTOM_OTOMASYON_SEFER result = new CUSTOM_OTOMASYON_SEFER();
                    // Server clock at request time in yyyy-MM-dd HH:mm:ss, set before any query so
                    // it is present in every non-null result.
                    result.SUNUCU_TARIH = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // The inner query collects the trip columns plus lookups: driver names, plate,
                    // terminal loading (TUR 1) and return (TUR 2) coordinates, the firm's
                    // E_IRSALIYE parameter, the status and error fields of the open
                    // SOLDALOR_ENTEGRASYON_STOK row, and the device's MIKTAR hardware code. The
                    // outer query sets MUHTELIF_IRSALIYE_OKUT to 1 when the stock row has 11 or
                    // more e-waybill errors and no terminal waybill number, or when ERP_STATU is
                    // 8, or when the trip's firm id is 3817; otherwise it is 0.
                    string Squery = @"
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

                    // The device id feeds both LS_CIHAZLAR matches, the vehicle link and the
                    // MIKTAR hardware lookup; the session firm feeds the trip filter.
                    DbDataReader drS = Db.GetDataReader(Squery, new CreaParameter("CIHAZ_ID", cihazId),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                    // The query is TOP 1, so this body runs at most once. With no row, result
                    // keeps ID 0 and the else branch further down returns it.
                    while (drS.Read())
                    {
                        // Each column maps to 0 or an empty string on DBNull and otherwise uses a
                        // direct unboxing cast, so database types must match exactly: ID must be
                        // bigint for the long cast, and the weights must be float for double.
                        result.ID = drS["ID"] == DBNull.Value ? 0 : (long)drS["ID"];
                        result.ARAC_DARA = drS["ARAC_DARA"] == DBNull.Value ? 0 : (double)drS["ARAC_DARA"];
                        result.CIHAZ_ID = cihazId;
                        // Coordinates are formatted with the current culture and their commas are
                        // then replaced by dots, so a culture that writes 39,925 still yields
                        // "39.925" for the device.
                        result.DONUS_BOYLAM = drS["DONUS_BOYLAM"] == DBNull.Value ? "" : ((double)drS["DONUS_BOYLAM"]).ToString().Replace(",", ".");
                        result.DONUS_ENLEM = drS["DONUS_ENLEM"] == DBNull.Value ? "" : ((double)drS["DONUS_ENLEM"]).ToString().Replace(",", ".");
                        // Kilometre readings are cast to int; a null km is sent as 0.
                        result.DONUS_KM = drS["DONUS_KM"] == DBNull.Value ? 0 : (int)drS["DONUS_KM"];
                        // Dates go out as text in dd.MM.yyyy HH:mm; a null date becomes an empty
                        // string.
                        result.DONUS_TARIHI = drS["DONUS_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(drS["DONUS_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                        result.KANTAR_BOS_KG = drS["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)drS["KANTAR_BOS_KG"];
                        result.KANTAR_DOLU_KG = drS["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)drS["KANTAR_DOLU_KG"];
                        // Plate and driver names come from the scalar subqueries; a missing
                        // vehicle or driver row yields an empty string here.
                        result.PLAKA = drS["PLAKA"] == DBNull.Value ? "" : (string)drS["PLAKA"];
                        result.SURUCU_1_ISIM = drS["SURUCU_1_ISIM"] == DBNull.Value ? "" : (string)drS["SURUCU_1_ISIM"];
                        result.SURUCU_2_ISIM = drS["SURUCU_2_ISIM"] == DBNull.Value ? "" : (string)drS["SURUCU_2_ISIM"];
                        result.TERMINAL_CIKIS_ISLEM_BOYLAM = drS["TERMINAL_CIKIS_ISLEM_BOYLAM"] == DBNull.Value ? "" : ((double)drS["TERMINAL_CIKIS_ISLEM_BOYLAM"]).ToString().Replace(",", ".");
                        result.TERMINAL_CIKIS_ISLEM_ENLEM = drS["TERMINAL_CIKIS_ISLEM_ENLEM"] == DBNull.Value ? "" : ((double)drS["TERMINAL_CIKIS_ISLEM_ENLEM"]).ToString().Replace(",", ".");
                        result.TERMINAL_VARIS_ISLEM_BOYLAM = drS["TERMINAL_VARIS_ISLEM_BOYLAM"] == DBNull.Value ? "" : ((double)drS["TERMINAL_VARIS_ISLEM_BOYLAM"]).ToString().Replace(",", ".");
                        result.TERMINAL_VARIS_ISLEM_ENLEM = drS["TERMINAL_VARIS_ISLEM_ENLEM"] == DBNull.Value ? "" : ((double)drS["TERMINAL_VARIS_ISLEM_ENLEM"]).ToString().Replace(",", ".");
                        result.TERMINAL_IRSALIYE_NO = drS["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)drS["TERMINAL_IRSALIYE_NO"];
                        result.YUKLEME_BOYLAM = drS["YUKLEME_BOYLAM"] == DBNull.Value ? "" : ((double)drS["YUKLEME_BOYLAM"]).ToString().Replace(",", ".");
                        result.YUKLEME_ENLEM = drS["YUKLEME_ENLEM"] == DBNull.Value ? "" : ((double)drS["YUKLEME_ENLEM"]).ToString().Replace(",", ".");
                        result.YUKLEME_KM = drS["YUKLEME_KM"] == DBNull.Value ? 0 : (int)drS["YUKLEME_KM"];
                        result.YUKLEME_TARIHI = drS["YUKLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(drS["YUKLEME_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                        // The update time keeps seconds, unlike the loading and return dates; it
                        // is read from the GUNCELLENME_TARIHI column.
                        result.GUNCELLEME_TARIHI = drS["GUNCELLENME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(drS["GUNCELLENME_TARIHI"]).ToString("dd.MM.yyyy HH:mm:ss");
                        // A firm without an active E_IRSALIYE parameter gets 0 here, which sends
                        // it down the non e-waybill branch below.
                        result.E_IRSALIYE = drS["E_IRSALIYE"] == DBNull.Value ? 0 : (int)drS["E_IRSALIYE"];
                        result.TERMINAL_KONTROL_KOD = drS["TERMINAL_KONTROL_KOD"] == DBNull.Value ? 0 : (int)drS["TERMINAL_KONTROL_KOD"];
                        result.TERMINAL_ADI = drS["TERMINAL_ADI"] == DBNull.Value ? "" : (string)drS["TERMINAL_ADI"];
                        result.UUID = drS["UUID"] == DBNull.Value ? "" : (string)drS["UUID"];
                        result.IRSALIYE_DOSYA_ADI = drS["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)drS["IRSALIYE_DOSYA_ADI"];
                        // The 0/1 flag computed by the outer SELECT, not a stored column.
                        result.MUHTELIF_IRSALIYE_OKUT = drS["MUHTELIF_IRSALIYE_OKUT"] == DBNull.Value ? 0 : (int)drS["MUHTELIF_IRSALIYE_OKUT"];
                        // ERP_STATU and both e-waybill error fields come from the same open stock
                        // integration row; all three are 0 when no such row exists.
                        result.ERP_STATU = drS["ERP_STATU"] == DBNull.Value ? 0 : (int)drS["ERP_STATU"];
                        result.E_IRSALIYE_HATA = drS["E_IRSALIYE_HATA"] == DBNull.Value ? 0 : (int)drS["E_IRSALIYE_HATA"];
                        result.E_IRSALIYE_HATA_SAYISI = drS["E_IRSALIYE_HATA_SAYISI"] == DBNull.Value ? 0 : (int)drS["E_IRSALIYE_HATA_SAYISI"];
                        // Null when the device has no active MIKTAR hardware row, and then mapped
                        // to 0.
                        result.SIPARIS_MIKTAR_KONTROL = drS["SIPARIS_MIKTAR_KONTROL"] == DBNull.Value ? 0 : (int)drS["SIPARIS_MIKTAR_KONTROL"];

                        // Net load is derived only when both scale readings are positive. For
                        // example, full 30000 and empty 12000 give TOPLAM_YUKLEME_MIKTARI 18000,
                        // and a tare (ARAC_DARA) of 11500 gives MUHTELIF_SEVK_IRSALIYE_MIKTARI
                        // 30000 - 11500 = 18500. If either reading is 0, both fields keep their
                        // defaults, because the TOPLAM_YUKLEME_MIKTARI column selected by the
                        // query is never read.
                        if (result.KANTAR_DOLU_KG > 0 && result.KANTAR_BOS_KG > 0)
                        {
                            result.TOPLAM_YUKLEME_MIKTARI = result.KANTAR_DOLU_KG - result.KANTAR_BOS_KG;
                            result.MUHTELIF_SEVK_IRSALIYE_MIKTARI = result.KANTAR_DOLU_KG - result.ARAC_DARA;
                        }

                        // DONUS and YUKLEME are sent as 0 in every response.
                        result.DONUS = 0;
                        result.YUKLEME = 0;
                    }
                    // The reader and the connection are closed before the order query opens the
                    // next reader.
                    drS.Close();
                    Db.CloseConnection();

                    // Orders, QR codes and cancellation reasons are all built only for a found
                    // trip.
                    if (result.ID > 0)
                    {
                        // Plate and first driver name are transliterated to upper-case ASCII,
                        // trimmed, and replaced by "." when empty; the second driver name is left
                        // as read.
                        result.PLAKA = ingilizcelestir(result.PLAKA).Trim();
                        result.PLAKA = string.IsNullOrEmpty(result.PLAKA) ? "." : result.PLAKA;
                        result.SURUCU_1_ISIM = ingilizcelestir(result.SURUCU_1_ISIM).Trim();
                        result.SURUCU_1_ISIM = string.IsNullOrEmpty(result.SURUCU_1_ISIM) ? "." : result.SURUCU_1_ISIM;
                        // MSJ_TIPI 0 is the default; only the e-waybill retry case below raises it
                        // to 2.
                        result.MSJ_TIPI = 0;

                        // E_IRSALIYE is the firm parameter read above. The value 1 takes the UUID
                        // path; any other value, including the 0 used for a missing parameter,
                        // uses the terminal waybill number.
                        if (result.E_IRSALIYE == 1)
                        {
                            // A UUID of "-1" is treated the same as no UUID, so no QR is generated
                            // for it.
                            if (!string.IsNullOrEmpty(result.UUID) && result.UUID != "-1")
                            {
                                // Every QR code in this class is generated at version 4.
                                result.BARKOD = KareKodOlustur(result.UUID, 4);
                            }
                            else
                            {
                                // Without a usable UUID, a fixed base64 image embedded in the code
                                // is sent instead of a generated one.
                                result.BARKOD = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAMAAAD04JH5AAAC+lBMVEUAAAD1//8wLDvP2N0wLDvP2N3Q2N0vLDswKzswLDvQ2N3KysrO19zP2N3P2N3P2N7P2N7P2d5JVFs6Pj43TFpOXmcwLDvP2d1OXmfR2t/P2d3P2N0vLDvO2NwvLTnE399OXmfQ2N4vLDvQ2N0wLDzP2N3Q2d1NXWfP2twwLDvQ2d7P2N1OXmYwLDtOXmcvLDtOXmfP2N0wLDtNXWcvKzvQ2N7P2d0wKzvP2NxTY20vKzvQ29xOX2bN2N4wLDsxJzvI3eROXmdNXmbP2N3P2N1ecXrP2N1OXmfP2d1OXmdNXmfP2N3O19/O2NtOXmdOXmfX4ONOXmfY18hkdn7T1tDP2N1OX2hNXmdGT1zV188wLDovKzthcHnO2d5PXmcwLDoxLTwxLT3X19ffzqPfzqKepK2gpaxmeYFkdX3Q2N5idXtOXWdgcnjP19zR2d5KWmtAIEDm6+8wLDtOXmflvF7P2N1ugYnEmkX4+fo0M0Hx8/U2NkQyLz4xLTxNXGbi6OxMW2Q/RFDg5epKV2E4OEY5Okjk6u5neoJdb3flvmNLWWNARlM7PEnlv2ft8fNHUl3lxX08P0vm6utqfIVETVg9QU3Jn0nGnUfR2t/m4c7jx4NIVF5CSVT19/jy9ffp7vHd5Ofb4ubV3eHc1LnlyYblxHdbaXPlwW3JpFpFUFo7OEf2+Pnm6+7Z4OXX3+Pm5+Hlz5dEQlDT2+Dl5d/m5Nne0avYy6vUv5Bhb3jlwnJSY2zLq2dRT1zSqE/GoE/Mokvl6ObV19HX1srm3cLk0J/hzZrizJJ2dHxKUFxETFfS2Njb1cDm1army4xldn9ranZYZW5YYm1gX2tOV2LbsldJRlTm6enm5dvJ0NXm4tPm273m17Gip7CXm6SQlJyEiJFlc3tTYGpUXmhRW2ZaWGS9xMve2Me6vsWzucC4vLrb0bSfo6vVxJ25rpLLuZHcxIyCgYx3eYTQt4LOsXXiulzetFjYrlTVrFKtr7fm17Cen6eemIqel4pweYLTjW+1AAAAcXRSTlMAAe769OHZ1LhzTwT+1MqmakkUCQfu6ejez5OMViMaB7agn5iXf1FFFPvz7+bdzcbFvqqffnhwXjk2NTItKSINCfTWurW1sZaEd29ZHxr8+fTx6dLJxKqopJmQh4FdWktEPwz5+evp6MK3l4ZgXz0fCBUzjz4AAAjmSURBVHja7dt1VFNRGADwOwFJxe7u7u7u7u5utnfVbTgdc+qKMQQDsBXExi7A7u7u7m7P8bvu6WOwyXvbHZ7j8fcHw3OQ73v33Xh89z7033/81a1To29Vz56FClTwKOteunQq4CoGruS70qXdy3pUKFCop2fVvjXq1EU0ZayRy7OQhzsE48/V3aOQZ64aGZGDxvWrVMG9uNhuxd0rVOqXCdkpj6eHq5gCVw/PPEi4DAWKi6kpXigDEqqsmKqySCg53QTkSKgppkn0wk8yTUFCSSTaCPUkKtHVEVqJRHgChCJap5c71PJ6XbRCAuxKgKUIv333kE7tL+iqpepQXUi4ObaDCYDp44mZJ7ZGnr579pBOr54ql0ql/oAEI5/wT/lUtd4UqtQdjg5XcYHpJcCZIbEHEiob3QSyIaFqlaGZQJlaSLiiFUvRSaBUxaLITrW6hagUjiSgUIV0q4UckAs6uTz09tYTM4UmoDWG6ELlMExyIccSYEkl209Fzpix9daJ6ZFwYVavVqsKD48OiVCG6qfKuTnUsQTqpPqdQAIqMvilhBxICZgSrEtVBzkkTw9Xawnw5dojj+OPhINf7/S3JwH/na+HZEQUpMbY59GNW6fvTuGbgOneyVfXH/lgnBrRkAYTk/38/BY9vHbj5vetkafO3Nt5PmYFIOHIZ8z5nffOnDz46saXTw8vBcCPTsZEdkRDWjYBIdgE0iIaytuTQAAmGiIafDERYE8C+RENOTGxUFgCCzGRE9FQGROLhCWwCBNVEA1FMLFaWAKrMeGFaKiJiTXCEliDidqIhno+GCwWlsBiDHzqIXoz0RxhCczBIA2iIz8mpvkRGx4s2fxsy5u3O3YsX748Lm72hAmz4+Lg2x073r7Z8mzzkgcb/Ihp9EYhSGeeCKYd3bIjbkKy4nZsObrKPA2kQ3TUxsSe5RN4W74HE7kRJW4YbJ7FP4FZmzFwQ7TkwOCI5lxs/Ozkg8+Ojz2nOYJBDkRLNUyEMeDd+3MfPsbGxsfPArNnQ0LwhXwfHx8b+/HDuffvGBCGiZqIFlFqDDYxvG3CmH0aoTkOdjO87aY5Boi8WTFYyi86ewey1kMUVcFgCcPTEnYlpMg7DQbL+MVfhkEab0TVGB/SBPwbwKUaoqwwBkF84gdhUBnRJmpCBoIm+fgaMg03ESHq8jYkcwG/OaB8XuQEA4ZjjPcnF38//FCjAcgpvMmacODP8Q+QNcAbOUt6mJD2JXP9WYsgJypW0AU/0djsf0+wS8FiyLlq+7rstnEblu528a2NnK91M7ejYVYWgKNuzVqjlCGqlrPDAY1F4x/okLOaCKWkmt0HRTGsqIHda6KUV6zTMnbx6VQM/RVFlrCLTxH0V4gKLjQwwLCwoAilPG+v7AF+6xiwzi8gu5c3SlH1vHzbkZLJFQZcIQWRdr5eeVEKEaX3LbGI/UuRAexfg4tK+KZPiVuRN11qvBrCm0XBGIQPNgWcOp2zm0E02g2vJwWzBeagS2ECTlCbW4/deju1FVqVJ6WSQNnKiRMnBpKQsDTu8+OsgsJI59zIaVqWgGJVIEQn5pOInxnmauLaUImWyDlElUm9EsKb/bwJexlmb9LiUGHn3IYcUKdZMPEX2c9wcxlmrpXqUE5EH3kuXx/4O/48c7SNDLMxUQLT5tB/KifSk/jzfsVfyY6CtQyz1mqR1AtR1qoknhM4f6JFBwC7GGaX1RJdyVaIrkYYr5Kt5DoA6wLDXLBeqm+CqPKCarUMGoAbgWbBDBNso0qZnuoITAM3QDbPsgOyt+CCjVp9GppjEerVATKZRQew2QnBqjm0+2FnjLkGCEwQ6iLDXLRVKy+PqMkNK4BMttKyA3ITka39ktw056DJMlniDsBNxUlhojCiJTvGC9gxsNIy0FVYjGxW69MiSlpjrgsssAy0Dh4JbW+Y0Hpa7w2rkMycQGCiQEFQkbG9aUZrXS4Iy4BMxnVAzlr2mdDKZEizWJwW48UyGRefc4wBx6z2QoqdwNuF3IL53AzMNYCBAZq1VhJYj4GLN6VZAEACSa4/eClbF7C1HODctJ4EyDwQmGTCXcew1q2ysm1Hb0GqYn3nNPg489vxYOvjMJ0T9443LrMoD2+0unfcjOKuXYDl5R/TMBY0x4KdtnveMOn5gb3bmCS2XVmVJIFGCNA/QTE3yEaVeq5zTlBkt0xgLtf5bKVA+QxJ6oQJXE5m32bpXC4BWvtWbtzW8YZ1TLKOX+Q2j90QDVl/JRC8T8PwoNkX/CuBrIiGkphgRz4fMCuwCZREFGRyMbfAZQPDm+GyOQGXTI6fJKuU5T4mdkUxAkTtwsT9LJUcPU3mIRbHXPchu/cGRgAD2TjyuR4jFnsgx8jFIObgtUv4yKYgvuGDNh3Bl64djGFPtTtEpWaPSp8/efPp4837wwzJXHrY/s2Pn948eZ49UqlWIcfA2T3dVO58pn7nmYNfn7/Y8jIsaNu2KINBA6POYIjati0o7OWWF8+/HTyzU8+d756qU0kkyDHs6fLDyhi5v7Cj5YeN7Kl2B+SpWkDC2g7Haadvjbxz9hAcltXDGdJJiUL6k9PlepNSGRESrpUkUKCqnac663q6wy/mEkhgprldpgCtlnxVSGyDX+LuWRcJ1j+LmDBaT4A/o5jI0h8JlYVtWqXWkQS0SvZWZUFCqbm3JJRGhT0JKIxK7u0MNRJKQXLnenXo6Rnc8e6ZPI5166UJ/79SYd9LLolGnr8+4tDZ26ciI6ON4aqfvY+EI59wqtsYHXJYpzTp5RDZgr/dL7kAo84Ex8TtNklu0hklDr/kojp152yIUi3lH9hfOtWkjIhWUX3JBUy/Ba+53DmkVIaa4EUXQg7Ip/kFF6Uu4nC0UaVVSP6Fl1zK0U2gHBIqQ8W29BJo2zQDEi5Di3z1aSRQP18LCG+fTEWbd23Qxv4E2jTo2rxoJocfi6v3atxx6MyZQhKo3yBf0+Z9qkNsijJUH9VrRONhHRt3yVeuTLZspTJnztyeBGsP35TKlq1MuXxdKjYd2aJP0epjM6L//uPtB9o9ZTd3NSUOAAAAAElFTkSuQmCC";
                                // The retry message appears only while the error flag is 1 and
                                // fewer than 10 errors are counted. At 10 errors MSJ_TIPI stays 0,
                                // and at 11 errors without a terminal waybill number the SQL flag
                                // MUHTELIF_IRSALIYE_OKUT turns 1.
                                if (result.E_IRSALIYE_HATA == 1 && result.E_IRSALIYE_HATA_SAYISI < 10)
                                {
                                    result.MSJ_TIPI = 2;
                                    result.MSJ = "İrsaliye oluşturma işlemi 5dk sonra tekrar denenecek, lütfen Bekleyin";
                                }
                            }
                        }
                        else
                        {
                            // Firms without e-waybill get a QR of the terminal waybill number when
                            // one exists; otherwise BARKOD is left unset.
                            if (!string.IsNullOrEmpty(result.TERMINAL_IRSALIYE_NO))
                            {
                                result.BARKOD = KareKodOlustur(result.TERMINAL_IRSALIYE_NO, 4);
                            }
                        }

                        // Orders are first read into this list and then post-processed in a second
                        // pass, once the whole list is known.
                        List<CUSTOM_OTOMASYON_SIPARIS> siparisler = new List<CUSTOM_OTOMASYON_SIPARIS>();

                        #region SİPARİŞLER
                        // Reads the trip's active orders, skipping rows whose GAZ_CEKIMI is set
                        // and non-zero. Customer fields come from any active MUSTERILER row that
                        // shares the order customer's BAYI_KODU, and station coordinates come from
                        // MUSTERILER_SEVK_YERLERI by that code. ERP status and e-waybill attempt
                        // fields come from the active SOLDALOR_ENTEGRASYON_SIPARIS row with
                        // TESLIMAT 1, which is the kind of row SaveOtomasyonSeferSiparis inserts.
                        // Rows appear only if the trip has SEFERE_CIKIS_TARIHI set, and they are
                        // ordered by ONCELIK.
                        string query = @"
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

                        // Ensures that at most one order in the list is marked SATIS_SIPARIS.
                        bool satisSiparisMi = false;
                        // Keyed by the trip ID found above, which is always greater than 0 at this
                        // point.
                        DbDataReader drSip = Db.GetDataReader(query, new CreaParameter("SEFER_ID", result.ID));

                        while (drSip.Read())
                        {
                            CUSTOM_OTOMASYON_SIPARIS sip = new CUSTOM_OTOMASYON_SIPARIS();

                            // BASINC, SICAKLIK and YOGUNLUK are cast to string, so these columns
                            // must be character types in the database, even though
                            // SaveOtomasyonSeferSiparis passes doubles for them.
                            sip.BASINC = drSip["BASINC"] == DBNull.Value ? "" : (string)drSip["BASINC"];
                            // BAYI_KODU is unboxed as int, while order and trip IDs are long.
                            sip.BAYI_KODU = drSip["BAYI_KODU"] == DBNull.Value ? 0 : (int)drSip["BAYI_KODU"];
                            sip.BAYI_UNVANI = drSip["BAYI_UNVAN"] == DBNull.Value ? "" : (string)drSip["BAYI_UNVAN"];
                            sip.ID = drSip["ID"] == DBNull.Value ? 0 : (long)drSip["ID"];
                            sip.ISLEM_BOYLAM = drSip["ISLEM_BOYLAM"] == DBNull.Value ? 0 : (double)drSip["ISLEM_BOYLAM"];
                            sip.ISLEM_ENLEM = drSip["ISLEM_ENLEM"] == DBNull.Value ? 0 : (double)drSip["ISLEM_ENLEM"];
                            // ISTASYON_CIKIS_MAS goes through Convert.ToString, so any column type
                            // is accepted; null becomes "0".
                            sip.ISTASYON_CIKIS_MAS = drSip["ISTASYON_CIKIS_MAS"] == DBNull.Value ? "0" : Convert.ToString(drSip["ISTASYON_CIKIS_MAS"]);
                            sip.OPERATOR_IRSALIYE_NO = drSip["OPERATOR_IRSALIYE_NO"] == DBNull.Value ? "" : (string)drSip["OPERATOR_IRSALIYE_NO"];
                            sip.PLANLANAN_TAHLIYE_MIKTAR = drSip["PLANLANAN_TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)drSip["PLANLANAN_TAHLIYE_MIKTAR"];
                            sip.SICAKLIK = drSip["SICAKLIK"] == DBNull.Value ? "" : (string)drSip["SICAKLIK"];
                            // TAHLIYE_IPTAL is 0 when null; any non-zero value excludes the order
                            // from the sale-order choice below.
                            sip.TAHLIYE_IPTAL = drSip["TAHLIYE_IPTAL"] == DBNull.Value ? 0 : (int)drSip["TAHLIYE_IPTAL"];
                            sip.TAHLIYE_IPTAL_ACIKLAMA = drSip["TAHLIYE_IPTAL_ACIKLAMA"] == DBNull.Value ? "" : (string)drSip["TAHLIYE_IPTAL_ACIKLAMA"];
                            sip.TAHLIYE_IPTAL_STATU = drSip["TAHLIYE_IPTAL_STATU"] == DBNull.Value ? "" : (string)drSip["TAHLIYE_IPTAL_STATU"];
                            sip.TAHLIYE_MIKTAR = drSip["TAHLIYE_MIKTAR"] == DBNull.Value ? 0 : (double)drSip["TAHLIYE_MIKTAR"];
                            sip.TAHLIYE_TARIHI = drSip["TAHLIYE_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(drSip["TAHLIYE_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                            // A nullable DateTime copy of the unloading time is kept for the time
                            // arithmetic in the second pass, because the formatted text cannot be
                            // subtracted.
                            sip.TAHLIYE_TARIHI2 = drSip["TAHLIYE_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)drSip["TAHLIYE_TARIHI"];
                            sip.VARIS_KM = drSip["VARIS_KM"] == DBNull.Value ? 0 : (int)drSip["VARIS_KM"];
                            sip.YOGUNLUK = drSip["YOGUNLUK"] == DBNull.Value ? "" : (string)drSip["YOGUNLUK"];
                            sip.ADRES = drSip["ADRES"] == DBNull.Value ? "" : (string)drSip["ADRES"];
                            sip.LPG_LISANS_NO = drSip["LPG_LISANS_NO"] == DBNull.Value ? "" : (string)drSip["LPG_LISANS_NO"];
                            sip.VERGI_DAIRESI = drSip["VERGI_DAIRESI"] == DBNull.Value ? "" : (string)drSip["VERGI_DAIRESI"];
                            sip.VERGI_KODU = drSip["VERGI_KODU"] == DBNull.Value ? "" : (string)drSip["VERGI_KODU"];
                            sip.EPDK_LISANS_NO = drSip["EPDK_LISANS_NO"] == DBNull.Value ? "" : (string)drSip["EPDK_LISANS_NO"];
                            sip.UUID = drSip["UUID"] == DBNull.Value ? "" : (string)drSip["UUID"];
                            sip.IRSALIYE_DOSYA_ADI = drSip["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)drSip["IRSALIYE_DOSYA_ADI"];
                            sip.TESLIM_FIS_NO = drSip["TESLIM_FIS_NO"] == DBNull.Value ? "" : (string)drSip["TESLIM_FIS_NO"];
                            sip.ISTASYON_BOYLAM = drSip["ISTASYON_BOYLAM"] == DBNull.Value ? 0 : (double)drSip["ISTASYON_BOYLAM"];
                            sip.ISTASYON_ENLEM = drSip["ISTASYON_ENLEM"] == DBNull.Value ? 0 : (double)drSip["ISTASYON_ENLEM"];
                            // These three fields reflect the integration row with TESLIMAT 1 and
                            // are 0 until such a row exists.
                            sip.ERP_STATU = drSip["ERP_STATU"] == DBNull.Value ? 0 : (int)drSip["ERP_STATU"];
                            sip.E_IRSALIYE_DENEME_SAYISI = drSip["E_IRSALIYE_DENEME_SAYISI"] == DBNull.Value ? 0 : (int)drSip["E_IRSALIYE_DENEME_SAYISI"];
                            sip.E_IRSALIYE_DENEME = drSip["E_IRSALIYE_DENEME"] == DBNull.Value ? 0 : (int)drSip["E_IRSALIYE_DENEME"];
                            sip.IKMAL = 0;
                            sip.OTOMASYON = 0;
                            // MUSTERI_UNVAN copies the raw title here, before the second pass
                            // prefixes ILCE and transliterates BAYI_UNVANI.
                            sip.MUSTERI_UNVAN = sip.BAYI_UNVANI;
                            // The underscore fields keep the untransformed operator waybill and
                            // delivery slip numbers for the print decisions in the second pass.
                            sip._OPERATOR_IRSALIYE_NO = drSip["OPERATOR_IRSALIYE_NO"] == DBNull.Value ? "" : (string)drSip["OPERATOR_IRSALIYE_NO"];
                            sip._TESLIM_FIS_NO = drSip["TESLIM_FIS_NO"] == DBNull.Value ? "" : (string)drSip["TESLIM_FIS_NO"];
                            // MATBU defaults to 0, which allows the print popup on the UUID path.
                            sip.MATBU = drSip["MATBU"] == DBNull.Value ? 0 : (int)drSip["MATBU"];
                            sip.SEHIR = drSip["SEHIR"] == DBNull.Value ? "" : (string)drSip["SEHIR"];
                            sip.ILCE = drSip["ILCE"] == DBNull.Value ? "" : (string)drSip["ILCE"];
                            sip.ONCELIK = drSip["ONCELIK"] == DBNull.Value ? 0 : (int)drSip["ONCELIK"];

                            // The first order in ONCELIK order that is not unloaded
                            // (TAHLIYE_MIKTAR 0) and not cancelled becomes the sale order. With A
                            // unloaded and B and C pending, only B is flagged.
                            if (sip.TAHLIYE_MIKTAR == 0 && !satisSiparisMi && sip.TAHLIYE_IPTAL == 0)
                            {
                                sip.SATIS_SIPARIS = true;
                                satisSiparisMi = true;
                            }
                            // The station distance is a fixed 200 for every order.
                            sip.ISTASYON_UZAKLIK = 200;
                            siparisler.Add(sip);
                        }
                        // Closed here so that the cancellation-reason query later can open its own
                        // reader.
                        drSip.Close();
                        Db.CloseConnection();

                        #endregion

                        #region SİPARİŞLER QR KOD

                        // start stays true until an order unloaded within the last 5 minutes is
                        // found; its final value becomes BAYI_BULMA.
                        bool start = true;

                        // Runs over every order, whatever its state; the checks below decide per
                        // order.
                        for (int i = 0; i < siparisler.Count; i++)
                        {
                            // Print flags start at 0 for each order. YAZDIR ends as 1 for a UUID
                            // QR, 2 for the fallback image or an operator-waybill QR, and 0
                            // otherwise.
                            siparisler[i].YAZDIR = 0;
                            siparisler[i].YAZDIR_POPUP = 0;

                            // The displayed title becomes "ILCE | title", transliterated and
                            // trimmed; for example, ILCE "Kadıköy" and title "Güneş" give "KADIKOY
                            // | GUNES".
                            siparisler[i].BAYI_UNVANI = ingilizcelestir(siparisler[i].ILCE + " | " + siparisler[i].BAYI_UNVANI).Trim();
                            siparisler[i].ADRES = ingilizcelestir(siparisler[i].ADRES).Trim();
                            siparisler[i].VERGI_DAIRESI = ingilizcelestir(siparisler[i].VERGI_DAIRESI).Trim();
                            siparisler[i].EPDK_LISANS_NO = ingilizcelestir(siparisler[i].EPDK_LISANS_NO).Trim();
                            // Empty strings become ".", so no printed field is blank; VERGI_KODU
                            // gets the same default but is not transliterated.
                            siparisler[i].BAYI_UNVANI = string.IsNullOrEmpty(siparisler[i].BAYI_UNVANI) ? "." : siparisler[i].BAYI_UNVANI;
                            siparisler[i].ADRES = string.IsNullOrEmpty(siparisler[i].ADRES) ? "." : siparisler[i].ADRES;
                            siparisler[i].VERGI_DAIRESI = string.IsNullOrEmpty(siparisler[i].VERGI_DAIRESI) ? "." : siparisler[i].VERGI_DAIRESI;
                            siparisler[i].EPDK_LISANS_NO = string.IsNullOrEmpty(siparisler[i].EPDK_LISANS_NO) ? "." : siparisler[i].EPDK_LISANS_NO;
                            siparisler[i].VERGI_KODU = string.IsNullOrEmpty(siparisler[i].VERGI_KODU) ? "." : siparisler[i].VERGI_KODU;

                            // Orders without an unloading time leave start unchanged.
                            if (siparisler[i].TAHLIYE_TARIHI2.HasValue)
                            {
                                if (start)
                                {
                                    DateTime dtNow = DateTime.Now;
                                    // Minutes since unloading. An order unloaded 3 minutes ago
                                    // gives 3, which is at most 5 and clears start; one unloaded
                                    // 20 minutes ago leaves it set. A future unloading time gives
                                    // a negative value and also clears it.
                                    double totalMinutes = (dtNow - siparisler[i].TAHLIYE_TARIHI2.Value).TotalMinutes;

                                    if (5 >= totalMinutes)
                                    {
                                        start = false;
                                    }
                                }
                            }

                            // The per-order QR and print rules follow the trip-level E_IRSALIYE
                            // flag, not a per-order setting.
                            if (result.E_IRSALIYE == 1)
                            {
                                // A real UUID leads to a QR of that UUID with YAZDIR 1. The popup
                                // flag is raised only when there is no delivery slip number and
                                // MATBU is 0.
                                if (!string.IsNullOrEmpty(siparisler[i].UUID) && siparisler[i].UUID != "-1")
                                {
                                    siparisler[i].BARKOD = KareKodOlustur(siparisler[i].UUID, 4);
                                    siparisler[i].YAZDIR = 1;
                                    if (string.IsNullOrEmpty(siparisler[i]._TESLIM_FIS_NO) && siparisler[i].MATBU == 0)
                                    {
                                        siparisler[i].YAZDIR_POPUP = 1;
                                    }
                                }
                                else
                                {
                                    // Orders with no unloaded quantity get no BARKOD and keep
                                    // YAZDIR 0.
                                    if (siparisler[i].TAHLIYE_MIKTAR > 0)
                                    {
                                        DateTime dtNow = DateTime.Now;
                                        // Seconds since unloading, compared with the 300-second
                                        // (5-minute) limit below. This requires TAHLIYE_TARIHI to
                                        // be set whenever TAHLIYE_MIKTAR is above 0;
                                        // SaveOtomasyonSeferSiparis writes both together.
                                        double totalSeconds = (dtNow - siparisler[i].TAHLIYE_TARIHI2.Value).TotalSeconds;
                                        // The fallback image with YAZDIR 2 is used when the UUID
                                        // is "-1", ERP_STATU is 8, 10 or more attempts are
                                        // counted, an operator waybill number exists, or 5 minutes
                                        // have passed. An order unloaded 2 minutes ago with 3
                                        // attempts and no operator number meets none of these and
                                        // takes the waiting branch.
                                        if (
                                            siparisler[i].UUID == "-1"
                                            || siparisler[i].ERP_STATU == 8
                                            || siparisler[i].E_IRSALIYE_DENEME_SAYISI >= 10
                                            || !string.IsNullOrEmpty(siparisler[i]._OPERATOR_IRSALIYE_NO)
                                            || totalSeconds >= 300
                                        )
                                        {
                                            siparisler[i].BARKOD = "iVBORw0KGgoAAAANSUhEUgAAAOEAAADhCAMAAAAJbSJIAAAAilBMVEX/////AAD/9vb/fX3/ZGT/w8P/Tk7/WVn//Pz/urr/pqb/vb3/+fn/Kir/3t7/uLj/7e3/a2v/Ojr/IyP/pKT/5OT/Cwv/X1//tLT/Hx//qan/MDD/PDz/cnL/xsb/3d3/b2//Rkb/GBj/Li7/VVX/jIz/8PD/0dH/g4P/r6//kpL/1dX/QkL/m5vQsR9SAAAKiElEQVR4nN2da3vaOBCF7SQ0DpfixoEEaGhDGtqku///7625BWTsmSNpZsSz52uC7RdJc6QZWWRZrIZXmhpGP1+0yi+5pr6UqQEnj6qAef44SQv49ZsyYJ5/+/o/B0yLOLkxAMzzm2QdtdQegwc9Jgo3ylH0VGkiavliBpjnLwkQ1W3Clb1pfLUJMkfdGEdUE5twZWsaE3vAGtGwo5bWXXSnG7NwU/5KApjnv4wQ1y+JAGvTWFsAGtuEKwvTMLcJV/qm8SNFFD3Vtx+6gAl88AxRtRWNlku0NBdT5W1quq1u1UyDWU2MHm+k9Dgi76S10pjQRn9/J3ivu3vyXr9UOipjEyNJwBqRbkUN02BsQhiQRZQ3DcYmxAF5ROFWZJZLo7tC9n61Cg5RdCwyWbVqLHmzT40r8q6SGTjGJhYDuVs5GizI+8qZBpM2FLUJV4xpSCUZmanaQg+wRqRbUWYCx0TRSquL7jSgx6JERLW3CVfqpsHahAQFKWXTYLJqlT5gjUh31LgMHBNF1WzCFWMaMRGV8UFFm3DFmEa4LzJZNVWbcMWYRmgGLq1NuFIxDW65pDMX7dJYfjGV2gebEvdFZqo2Gssvl2gVTCv6TuCY4surdQtudPdKPpNf2eZSbMKVoGlM6LzowjbIHDWmTeMW7qi2WTUfCWXgLssmXImYBmf0KQFFTIOxidmTtU244jJwvGkwxZfZkwUGKaajcmUbxiZe03bRnZhpOG0ajNEv0rfgRmOmbEMgMmOwugxAdnbTPRaZKHoBY/CgwIjK2cTlAPK+2Ip44TbhKsQ0mOLL6qIAs4CyDVejvwSbcOVZtuHShuAYHF5JPDv4KpBX2YbJqo1AwGL8R6BUMvl4BxHxDBwTRVcoYP2txleDyud8ASLCGTghHyzuvufxdYT1z/oii3csroG+yBRfYJsY7MZFHOL6eXuR0Tv271DZRsomeocu8zMCcQ+Y51Ow4zBlm41prOkoigaZrNf85kJUPh+vArYiV7ZZZ2/kP8Crid7pp0IRJyeA+Qodi7RpvGXX1J9hmxi44yEMceI+y0jENK5JwhU4kynOvscQ0yibjyJiGiThDBwKO5tw5d+KW5toImIdlVppUIS+NhGHuH5uuYiAaRCEMGCv/fJ+ptEKuAk30KeJxVQ3Ibzg7XVcwKsVy3bAWqgvdiF2Er5GA/qEm27AfBppGl2E8FyUjGNoK06ogA6bRnsrdhF+AQEZu8Va8cwmXKGm0Z4JjSNsswlXSCt2BJlTRKijtmfrowi5FtyIj6hXHGAdFKCIqkA4oJcuO3GtyLbgRrN5IkLg2ThECDDPExFyi7O9qHBD2MSJpgigCmHxRC/O9upuRdImPlXNoWCqQRiLyNjEXqM+lqNUIawRkWjTgYiNwQoEVCKsHQN5ylbTAGyi1goF1CKsF2eBiBhgjo1BVcLsCUNs1BFAwD7+HHqE2d0MeVbXNDCbQBNu2oTFE1113us03GBRdDb3KekpEvqbBmgT+BjUJkRN4/DigKwPmhBmxXiKPPQuooI2MfcsRuoS1uEGeeotorhNGBGivlgO5VYTxoTZ3Qp58kfscBt/QANCbpOLh1YBgBaEoGnw8rQJO0LUNHQATQhr04DGIq1ZGKANIZq7IQWmR1MRgqZBAYbe2YoQtP5OhURRY0IwA9cusJqWmJB7tYVQ5bVcSkcIrhfPFWgT9oR1K0Kr/qbAvOhFEAaZxjTUJpIQhkRUsNh7KYT+rRhuE4kIs57XWJxG2EQqwmzsEVGr2C6ahNADMc4m9kpAyL0xIAuYhDB7hwCnHyLvcqQgBLNqQochJSBEAYUQ7QnB4stWEucDmxNiqftPxPgjrawJ/QAlEI0JfQF9TkS4CEI8yBwVG25MCUMAo49dtSQMA4xtRUNCcK9ai6LCjR2hjw9KIpoRYnvVFBCtCP1twlW4aRgRho/Bg4Ijqg1hPGA4oglhqE00EMM6qgWhRAuGIxoQxtiEq9uQjqpPiNnECMrdhJiGOiEIOJ9DGbgA09AmxLropviClW38V/3KhFiQ2RVfiNfdTuRtGrqEYBTdZ7axmoYvoiqh75svWGXK0zQ0Ccvzl5RbdFp8GUBj0c80FAnBN1+c4gtW0/AyDT1C1Cbc2gS2B84HUY0QtwlHBVa28TANLUIsyKxaqktguIFbUYnQzyZUEXUI416QxPbAoaahQojZRPdmvAG0WfMWO45cg3ACtSB1gAi2cfoRQlQgDLMJR+DGaQhRgRCKFEyNHtw4/SFO+IIQIm3IbmkukJcYoDZsP/Cqi3AFvfcHjENglwW/mIIA++1T3c6zTSpoE9aEi6XQVbjFFBRL5x1TpO7zaaZ9ZAtIy9FH3oB1K5IdFZmbFv2uN8uoU5T6yDaeKwIRf/OFOnQNmdMM+50fpwin0E6lq84zCX12OnWfIQIBzrvfDSTP+po+IA/Xtbbwe0Gy69A1KOf2QLz8SJ/Xho2jdtOo3v1ekBy0Lomh9eGcQmAIZ5hptFxj+uS7GW/Z0hA3ETaBEeZVqC8GHI3dO0OEFk59eiV9nf0m/15bP2IaZTPcBJ39vWw8K7JsKvrMlOj3+XWbevA3jVngj139do6dQs6YGj7QD18tN//Vo097mmK+eNJRF8E/lbR88QTsNPqd7nu7/2s99/AE8QF54KvPAf094qdzj4jIoYQFZRMbwENfKphzXLHjN8o/+8tG/TbwAfEZ8cHumcxWi8HnkxQ9eixiK43ybfONvvbitjT/3XaoawiQDjKV8yRL+tvATGP9Mc1Xv8PAjvr7T57/QX6cirGJfOn+O4MIHZiWDf/9528AU0OTmw9kOjRnSh/L5geWzAcg07ATZxOzM8DaNOhwg5mGlTibWPTaPsWZBjS7sVH3gnen+/YpB3fQ49TjzCZlcYBdhtU8lbspzDQMxNjEaNDd25i0VwUtidX1wNhE6xg8iEHE1ovKoteDDGBtGnQHmCY3jSEzF1212ISrCzeNMJtwxZpGSkR2uYSsTFnTSBluuOUStq4p2tNeJ62ozdEppgVfCZtwRWfZ81mqVnygo+gKGIMHiSymxOW5XKLFIGIZOFmxWTUvwM6fdDjIPqJyUXTk0UV3ujDTELEJV8WAPjPf2DQYm/gOR9ETsRm46KM6PEQWX5ysmo8K5uwOw2k4M9meBef3LsU0RG3CFbOYsjEN1ia8o+iplsx+HoPFFJdVG0W04EbJTUPBJlzxpqHbUbniS5BNNG7BtKLPqekBYoov9/GAiTNwEVk1H6UzDUWbcMVl4LRmN1zxJcomXCUp24QUX8LFZOCwPXB+IvaqbYVk1TzEmob47IYrvgjYROOG1qZhYROuONMQzsBxK3p5wIwv20gicjYhOwY/xfniW09Kb1Y+eIYocB65gPjiS7h6gQcEi+pVqYvuxEVUA0Uvl2ghP+qoDBi1qQxB5DJwygrMqnmJKdvoyqf4Ei7GNFSlGEVPhZ36oCGTFtyIy8ApKTar5qMkpqFsE65SmIa6TTQQzU3DwiZc+R25Hq2ZWZA5ytY0DINMGsQkgPzbNmKqEgHyGTghCWfVfMRl4GQknlXzQ9T3RYWsmpeYt23iVaXrontpR9RkQeaoK11FP99/OaPRYHIV9lUAAAAASUVORK5CYII=";
                                            siparisler[i].YAZDIR = 2;
                                            // The popup is requested only when no operator waybill
                                            // number was recorded.
                                            if (string.IsNullOrEmpty(siparisler[i]._OPERATOR_IRSALIYE_NO))
                                            {
                                                siparisler[i].YAZDIR_POPUP = 1;
                                            }
                                        }
                                        else
                                        {
                                            // Still inside the waiting window: a fixed image is
                                            // sent and YAZDIR 0 means nothing is printed.
                                            siparisler[i].BARKOD = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAMAAAD04JH5AAAC+lBMVEUAAAD1//8wLDvP2N0wLDvP2N3Q2N0vLDswKzswLDvQ2N3KysrO19zP2N3P2N3P2N7P2N7P2d5JVFs6Pj43TFpOXmcwLDvP2d1OXmfR2t/P2d3P2N0vLDvO2NwvLTnE399OXmfQ2N4vLDvQ2N0wLDzP2N3Q2d1NXWfP2twwLDvQ2d7P2N1OXmYwLDtOXmcvLDtOXmfP2N0wLDtNXWcvKzvQ2N7P2d0wKzvP2NxTY20vKzvQ29xOX2bN2N4wLDsxJzvI3eROXmdNXmbP2N3P2N1ecXrP2N1OXmfP2d1OXmdNXmfP2N3O19/O2NtOXmdOXmfX4ONOXmfY18hkdn7T1tDP2N1OX2hNXmdGT1zV188wLDovKzthcHnO2d5PXmcwLDoxLTwxLT3X19ffzqPfzqKepK2gpaxmeYFkdX3Q2N5idXtOXWdgcnjP19zR2d5KWmtAIEDm6+8wLDtOXmflvF7P2N1ugYnEmkX4+fo0M0Hx8/U2NkQyLz4xLTxNXGbi6OxMW2Q/RFDg5epKV2E4OEY5Okjk6u5neoJdb3flvmNLWWNARlM7PEnlv2ft8fNHUl3lxX08P0vm6utqfIVETVg9QU3Jn0nGnUfR2t/m4c7jx4NIVF5CSVT19/jy9ffp7vHd5Ofb4ubV3eHc1LnlyYblxHdbaXPlwW3JpFpFUFo7OEf2+Pnm6+7Z4OXX3+Pm5+Hlz5dEQlDT2+Dl5d/m5Nne0avYy6vUv5Bhb3jlwnJSY2zLq2dRT1zSqE/GoE/Mokvl6ObV19HX1srm3cLk0J/hzZrizJJ2dHxKUFxETFfS2Njb1cDm1army4xldn9ranZYZW5YYm1gX2tOV2LbsldJRlTm6enm5dvJ0NXm4tPm273m17Gip7CXm6SQlJyEiJFlc3tTYGpUXmhRW2ZaWGS9xMve2Me6vsWzucC4vLrb0bSfo6vVxJ25rpLLuZHcxIyCgYx3eYTQt4LOsXXiulzetFjYrlTVrFKtr7fm17Cen6eemIqel4pweYLTjW+1AAAAcXRSTlMAAe769OHZ1LhzTwT+1MqmakkUCQfu6ejez5OMViMaB7agn5iXf1FFFPvz7+bdzcbFvqqffnhwXjk2NTItKSINCfTWurW1sZaEd29ZHxr8+fTx6dLJxKqopJmQh4FdWktEPwz5+evp6MK3l4ZgXz0fCBUzjz4AAAjmSURBVHja7dt1VFNRGADwOwFJxe7u7u7u7u5utnfVbTgdc+qKMQQDsBXExi7A7u7u7m7P8bvu6WOwyXvbHZ7j8fcHw3OQ73v33Xh89z7033/81a1To29Vz56FClTwKOteunQq4CoGruS70qXdy3pUKFCop2fVvjXq1EU0ZayRy7OQhzsE48/V3aOQZ64aGZGDxvWrVMG9uNhuxd0rVOqXCdkpj6eHq5gCVw/PPEi4DAWKi6kpXigDEqqsmKqySCg53QTkSKgppkn0wk8yTUFCSSTaCPUkKtHVEVqJRHgChCJap5c71PJ6XbRCAuxKgKUIv333kE7tL+iqpepQXUi4ObaDCYDp44mZJ7ZGnr579pBOr54ql0ql/oAEI5/wT/lUtd4UqtQdjg5XcYHpJcCZIbEHEiob3QSyIaFqlaGZQJlaSLiiFUvRSaBUxaLITrW6hagUjiSgUIV0q4UckAs6uTz09tYTM4UmoDWG6ELlMExyIccSYEkl209Fzpix9daJ6ZFwYVavVqsKD48OiVCG6qfKuTnUsQTqpPqdQAIqMvilhBxICZgSrEtVBzkkTw9Xawnw5dojj+OPhINf7/S3JwH/na+HZEQUpMbY59GNW6fvTuGbgOneyVfXH/lgnBrRkAYTk/38/BY9vHbj5vetkafO3Nt5PmYFIOHIZ8z5nffOnDz46saXTw8vBcCPTsZEdkRDWjYBIdgE0iIaytuTQAAmGiIafDERYE8C+RENOTGxUFgCCzGRE9FQGROLhCWwCBNVEA1FMLFaWAKrMeGFaKiJiTXCEliDidqIhno+GCwWlsBiDHzqIXoz0RxhCczBIA2iIz8mpvkRGx4s2fxsy5u3O3YsX748Lm72hAmz4+Lg2x073r7Z8mzzkgcb/Ihp9EYhSGeeCKYd3bIjbkKy4nZsObrKPA2kQ3TUxsSe5RN4W74HE7kRJW4YbJ7FP4FZmzFwQ7TkwOCI5lxs/Ozkg8+Ojz2nOYJBDkRLNUyEMeDd+3MfPsbGxsfPArNnQ0LwhXwfHx8b+/HDuffvGBCGiZqIFlFqDDYxvG3CmH0aoTkOdjO87aY5Boi8WTFYyi86ewey1kMUVcFgCcPTEnYlpMg7DQbL+MVfhkEab0TVGB/SBPwbwKUaoqwwBkF84gdhUBnRJmpCBoIm+fgaMg03ESHq8jYkcwG/OaB8XuQEA4ZjjPcnF38//FCjAcgpvMmacODP8Q+QNcAbOUt6mJD2JXP9WYsgJypW0AU/0djsf0+wS8FiyLlq+7rstnEblu528a2NnK91M7ejYVYWgKNuzVqjlCGqlrPDAY1F4x/okLOaCKWkmt0HRTGsqIHda6KUV6zTMnbx6VQM/RVFlrCLTxH0V4gKLjQwwLCwoAilPG+v7AF+6xiwzi8gu5c3SlH1vHzbkZLJFQZcIQWRdr5eeVEKEaX3LbGI/UuRAexfg4tK+KZPiVuRN11qvBrCm0XBGIQPNgWcOp2zm0E02g2vJwWzBeagS2ECTlCbW4/deju1FVqVJ6WSQNnKiRMnBpKQsDTu8+OsgsJI59zIaVqWgGJVIEQn5pOInxnmauLaUImWyDlElUm9EsKb/bwJexlmb9LiUGHn3IYcUKdZMPEX2c9wcxlmrpXqUE5EH3kuXx/4O/48c7SNDLMxUQLT5tB/KifSk/jzfsVfyY6CtQyz1mqR1AtR1qoknhM4f6JFBwC7GGaX1RJdyVaIrkYYr5Kt5DoA6wLDXLBeqm+CqPKCarUMGoAbgWbBDBNso0qZnuoITAM3QDbPsgOyt+CCjVp9GppjEerVATKZRQew2QnBqjm0+2FnjLkGCEwQ6iLDXLRVKy+PqMkNK4BMttKyA3ITka39ktw056DJMlniDsBNxUlhojCiJTvGC9gxsNIy0FVYjGxW69MiSlpjrgsssAy0Dh4JbW+Y0Hpa7w2rkMycQGCiQEFQkbG9aUZrXS4Iy4BMxnVAzlr2mdDKZEizWJwW48UyGRefc4wBx6z2QoqdwNuF3IL53AzMNYCBAZq1VhJYj4GLN6VZAEACSa4/eClbF7C1HODctJ4EyDwQmGTCXcew1q2ysm1Hb0GqYn3nNPg489vxYOvjMJ0T9443LrMoD2+0unfcjOKuXYDl5R/TMBY0x4KdtnveMOn5gb3bmCS2XVmVJIFGCNA/QTE3yEaVeq5zTlBkt0xgLtf5bKVA+QxJ6oQJXE5m32bpXC4BWvtWbtzW8YZ1TLKOX+Q2j90QDVl/JRC8T8PwoNkX/CuBrIiGkphgRz4fMCuwCZREFGRyMbfAZQPDm+GyOQGXTI6fJKuU5T4mdkUxAkTtwsT9LJUcPU3mIRbHXPchu/cGRgAD2TjyuR4jFnsgx8jFIObgtUv4yKYgvuGDNh3Bl64djGFPtTtEpWaPSp8/efPp4837wwzJXHrY/s2Pn948eZ49UqlWIcfA2T3dVO58pn7nmYNfn7/Y8jIsaNu2KINBA6POYIjati0o7OWWF8+/HTyzU8+d756qU0kkyDHs6fLDyhi5v7Cj5YeN7Kl2B+SpWkDC2g7Haadvjbxz9hAcltXDGdJJiUL6k9PlepNSGRESrpUkUKCqnac663q6wy/mEkhgprldpgCtlnxVSGyDX+LuWRcJ1j+LmDBaT4A/o5jI0h8JlYVtWqXWkQS0SvZWZUFCqbm3JJRGhT0JKIxK7u0MNRJKQXLnenXo6Rnc8e6ZPI5166UJ/79SYd9LLolGnr8+4tDZ26ciI6ON4aqfvY+EI59wqtsYHXJYpzTp5RDZgr/dL7kAo84Ex8TtNklu0hklDr/kojp152yIUi3lH9hfOtWkjIhWUX3JBUy/Ba+53DmkVIaa4EUXQg7Ip/kFF6Uu4nC0UaVVSP6Fl1zK0U2gHBIqQ8W29BJo2zQDEi5Di3z1aSRQP18LCG+fTEWbd23Qxv4E2jTo2rxoJocfi6v3atxx6MyZQhKo3yBf0+Z9qkNsijJUH9VrRONhHRt3yVeuTLZspTJnztyeBGsP35TKlq1MuXxdKjYd2aJP0epjM6L//uPtB9o9ZTd3NSUOAAAAAElFTkSuQmCC";
                                            siparisler[i].YAZDIR = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without e-waybill, the operator waybill number is printed as a
                                // QR with YAZDIR 2; orders without that number keep YAZDIR 0 and
                                // no BARKOD.
                                if (!string.IsNullOrEmpty(siparisler[i].OPERATOR_IRSALIYE_NO))
                                {
                                    siparisler[i].BARKOD = KareKodOlustur(siparisler[i].OPERATOR_IRSALIYE_NO, 4);
                                    siparisler[i].YAZDIR = 2;
                                }
                            }

                            siparisler[i].YAZDIR_POPUP = 0;
                        }

                        // 1 when no order was unloaded in the last 5 minutes, 0 otherwise.
                        result.BAYI_BULMA = start ? 1 : 0;
                        // IKMAL_ONAY defaults to true and is lowered below only when the most
                        // recent unloading is 15 minutes old or less.
                        result.IKMAL_ONAY = true;
                        // The array is built from the list after the second pass, so it carries
                        // the transformed titles and print flags.
                        result.SIPARISLER = siparisler.ToArray();
                        if (result != null && result.SIPARISLER != null && result.SIPARISLER.Length > 0)
                        {
                            // Only orders with an unloaded quantity take part; if there are none,
                            // IKMAL_ONAY stays true.
                            List<CUSTOM_OTOMASYON_SIPARIS> depolar = result.SIPARISLER.ToList().FindAll(x => x.TAHLIYE_MIKTAR > 0);
                            if (depolar != null && depolar.Count > 0)
                            {
                                DateTime now = DateTime.Now;
                                // Takes the latest unloading time among them, ordered by
                                // TAHLIYE_TARIHI2 descending.
                                DateTime? TahliyeTarihi = depolar.OrderByDescending(x => x.TAHLIYE_TARIHI2).ToList()[0].TAHLIYE_TARIHI2;
                                double fark = (now - TahliyeTarihi.Value).TotalSeconds;
                                // 900 seconds is 15 minutes. A last unloading 10 minutes ago gives
                                // 600 and sets IKMAL_ONAY false; 20 minutes ago gives 1200 and
                                // keeps it true.
                                if (fark > 900)
                                {
                                    result.IKMAL_ONAY = true;
                                }
                                else
                                {
                                    result.IKMAL_ONAY = false;
                                }
                            }
                        }

                        #endregion


                        #region AÇIKLAMALAR


                        // Cancellation reasons for the session firm, taken from TABLO_ACIKLAMA
                        // rows with TABLO 'LPG_SIPARIS_IPTAL_NEDENLERI'. No rows give an empty
                        // array, not null.
                        List<TABLO_ACIKLAMA> list = new List<TABLO_ACIKLAMA>();
                        DbDataReader drAciklama = Db.GetDataReader(@"
                        SELECT
                        A.ID,
                        A.ACIKLAMA
                        FROM PO_DB.dbo.TABLO_ACIKLAMA AS A
                        WHERE A.IPTAL_TARIHI IS NULL AND A.TABLO = 'LPG_SIPARIS_IPTAL_NEDENLERI' AND A.LS_FIRMA_ID = @LS_FIRMA_ID
                        ",
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                        // Each active reason row becomes one entry; ID is unboxed as int here.
                        while (drAciklama.Read())
                        {
                            TABLO_ACIKLAMA me = new TABLO_ACIKLAMA();
                            me.ID = drAciklama["ID"] == DBNull.Value ? 0 : (int)drAciklama["ID"];
                            me.ACIKLAMA = drAciklama["ACIKLAMA"] == DBNull.Value ? "" : (string)drAciklama["ACIKLAMA"];
                            list.Add(me);
                        }
                        drAciklama.Close();
                        Db.CloseConnection();

                        // Attached only for found trips; the "no trip" result leaves ACIKLAMALAR
                        // unset.
                        result.ACIKLAMALAR = list.ToArray();

                        #endregion
                    }
                    else
                    {
                        // No trip found: ID is set explicitly to 0, and apart from SUNUCU_TARIH
                        // the fields keep their defaults. Callers can tell this apart from the
                        // null returned for other firms.
                        result.ID = 0;
                        return result;
                    }

                    return result;
                }

                // Reached only when the session firm is not 96.
                return null;
            }
            catch (Exception exc)
            {
                // The connection is closed before the wrapped exception is thrown; CreateException
                // receives the Admin_Hatalari category and the method name.
                Db.CloseConnection();
                throw CreateException(exc, EHataTipi.Admin_Hatalari, "GetOtomasyonSefer", true);
            }
        }


        /// <summary>
        /// Records the loading step by writing the scale weights, loading km, loading time and exit
        /// coordinates to SEFER. GetOtomasyonSefer only returns trips that already have
        /// YUKLEME_TARIHI, so this can only rewrite the loading data of a trip that is already
        /// loaded and still open for this device.
        /// </summary>
        public CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferDolum(string cihazId, int seferId, DateTime yuklemeTarihi, int kantarDolu, int kantarBos, double enlem, double boylam, int yuklemeKm)
        {
            try
            {
                // The guard read also decides the firm: for any firm but 96 it is null and nothing
                // is written.
                CUSTOM_OTOMASYON_SEFER otomasyonSefer = GetOtomasyonSefer(cihazId);
                if (otomasyonSefer != null)
                {
                    // The device's seferId must match the trip currently open for that device; a
                    // mismatch returns null without touching the database.
                    if (otomasyonSefer.ID == seferId)
                    {
                        // Overwrites the loading fields of exactly one SEFER row, chosen by ID.
                        string query = @"
                        update PO_DB.dbo.SEFER set
                        TERMINAL_CIKIS_ISLEM_ENLEM = @ENLEM,
                        TERMINAL_CIKIS_ISLEM_BOYLAM = @BOYLAM,
                        KANTAR_DOLU_KG = @KANTAR_DOLU,
                        KANTAR_BOS_KG = @KANTAR_BOS,
                        YUKLEME_KM = @YUKLEME_KM,
                        YUKLEME_TARIHI = @YUKLEME_TARIHI
                        where ID = @SEFER_ID
                        ";

                        Db.ExecuteNonQuery(query,
                            new CreaParameter("SEFER_ID", seferId),
                            new CreaParameter("KANTAR_DOLU", kantarDolu),
                            new CreaParameter("KANTAR_BOS", kantarBos),
                            new CreaParameter("ENLEM", enlem),
                            new CreaParameter("BOYLAM", boylam),
                            new CreaParameter("YUKLEME_KM", yuklemeKm),
                            new CreaParameter("YUKLEME_TARIHI", yuklemeTarihi));

                        // The re-read shows the new weights, so TOPLAM_YUKLEME_MIKTARI is
                        // recomputed from them when both are positive.
                        return GetOtomasyonSefer(cihazId);
                    }
                }
                // Null covers a wrong firm, no matching open trip, and a seferId that differs from
                // it.
                return null;
            }
            catch (Exception exc)
            {
                Db.CloseConnection();
                throw CreateException(exc, EHataTipi.Admin_Hatalari, "SaveOtomasyonSeferDolum", true);
            }
        }


        /// <summary>
        /// Records the return step: km, time and arrival coordinates. It uses the same guard as the
        /// loading save: the open trip of this device must have ID seferId.
        /// </summary>
        public CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferDonus(string cihazId, int seferId, double enlem, double boylam, DateTime donusTarihi, int donusKm)
        {
            try
            {
                CUSTOM_OTOMASYON_SEFER otomasyonSefer = GetOtomasyonSefer(cihazId);
                if (otomasyonSefer != null && otomasyonSefer.ID == seferId)
                {
                    // Setting DONUS_TARIHI closes the trip for GetOtomasyonSefer, which only
                    // selects rows where it is null.
                    string query = @"
                        update PO_DB.dbo.SEFER set
                        DONUS_KM = @DONUS_KM,
                        DONUS_TARIHI = @DONUS_TARIHI,
                        TERMINAL_VARIS_ISLEM_ENLEM = @ENLEM,
                        TERMINAL_VARIS_ISLEM_BOYLAM = @BOYLAM
                        where ID = @SEFER_ID
                        ";

                    Db.ExecuteNonQuery(query,
                        new CreaParameter("SEFER_ID", seferId),
                        new CreaParameter("DONUS_KM", donusKm),
                        new CreaParameter("ENLEM", enlem),
                        new CreaParameter("BOYLAM", boylam),
                        new CreaParameter("DONUS_TARIHI", donusTarihi));

                    // After the update the trip no longer matches the open-trip filter, so this
                    // re-read returns the device's next open trip or a result with ID 0.
                    return GetOtomasyonSefer(cihazId);
                }
                return null;
            }
            catch (Exception exc)
            {
                Db.CloseConnection();
                throw CreateException(exc, EHataTipi.Admin_Hatalari, "SaveOtomasyonSeferDonus", true);
            }
        }

        /// <summary>
        /// Records the unloading of one order: time, quantity, coordinates, MAS, temperature,
        /// density, pressure and arrival km. It also sets OTOMASYON to 1 and TESLIM_FIS_NO to the
        /// row's own ID, then queues at most one e-waybill integration row for the order.
        /// </summary>
        public CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferSiparis(string cihazId, int seferId, int siparisId, double enlem, double boylam, DateTime tahliyeTarihi, int tahliyemiktari, int mas, double sicaklik, double yogunluk, double basinc, int varisKm)
        {
            try
            {

                // Guard read; writes happen only when the device's open trip is seferId.
                CUSTOM_OTOMASYON_SEFER otomasyonSefer = GetOtomasyonSefer(cihazId);

                if (otomasyonSefer != null)
                {

                    if (otomasyonSefer.ID == seferId)
                    {
                        // Filtering on both SEFER_ID and ID leaves the row untouched when
                        // siparisId belongs to a different trip. TESLIM_FIS_NO takes the order's
                        // own ID, so it is never empty for orders saved here.
                        string query = @"
                        UPDATE PO_DB.dbo.SEFER_SIPARISLER set
                        TAHLIYE_TARIHI = @TAHLIYE_TARIHI,
                        TAHLIYE_MIKTAR = @TAHLIYE_MIKTAR,
                        ISLEM_ENLEM = @ENLEM,
                        ISLEM_BOYLAM = @BOYLAM,
                        ISTASYON_CIKIS_MAS = @ISTASYON_CIKIS_MAS,
                        SICAKLIK = @SICAKLIK,
                        YOGUNLUK = @YOGUNLUK,
                        BASINC = @BASINC,
                        VARIS_KM = @VARIS_KM,
                        OTOMASYON = 1,
                        TESLIM_FIS_NO  =PO_DB.dbo.SEFER_SIPARISLER.ID
                        where SEFER_ID = @SEFER_ID and ID = @SIPARIS_ID
                        ";

                        // tahliyeTarihi becomes TAHLIYE_TARIHI, which drives the 5- and 15-minute
                        // windows in GetOtomasyonSefer.
                        Db.ExecuteNonQuery(query,
                            new CreaParameter("SEFER_ID", seferId),
                            new CreaParameter("SIPARIS_ID", siparisId),
                            new CreaParameter("VARIS_KM", varisKm),
                            new CreaParameter("ENLEM", enlem),
                            new CreaParameter("BOYLAM", boylam),
                            new CreaParameter("TAHLIYE_TARIHI", tahliyeTarihi),
                            new CreaParameter("TAHLIYE_MIKTAR", tahliyemiktari),
                            new CreaParameter("ISTASYON_CIKIS_MAS", mas),
                            new CreaParameter("SICAKLIK", sicaklik),
                            new CreaParameter("YOGUNLUK", yogunluk),
                            new CreaParameter("BASINC", basinc));


                        #region E Irsaliye Yukleme

                        // kontrol_devam is cleared when the planned order already has
                        // E_IRSALIYE_STATU above 0. The batch below sets it to 1, so a second save
                        // of the same order does not queue a second integration row.
                        bool kontrol_devam = true;

                        // Any matching row is enough; the selected value itself is ignored.
                        DbDataReader driE_I_DURUM = Db.GetDataReader("select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sip where sip.SEFER_SIPARIS_ID = @SIPARIS_ID and E_IRSALIYE_STATU > 0",
new CreaParameter("SIPARIS_ID", siparisId));

                        // A single Read is enough to know that some row exists.
                        if (driE_I_DURUM.Read())
                        {
                            kontrol_devam = false;
                        }
                        driE_I_DURUM.Close();
                        Db.CloseConnection();

                        // The integration row is queued only on the first save; later saves of the
                        // same order only update SEFER_SIPARISLER.
                        if (kontrol_devam)
                        {
                            // One batch first flags the planned order rows with E_IRSALIYE_STATU 1
                            // and then inserts into SOLDALOR_ENTEGRASYON_SIPARIS, with most values
                            // looked up by subqueries from the planned order, trip, customer,
                            // vehicle, driver and firm parameter. The plate is the trailer's when
                            // ROMORK_ID is above 0 and the truck's otherwise. Because the insert
                            // target is not prefixed with PO_DB, it resolves in the connection's
                            // current database. TESLIMAT 1 makes the row visible to the order
                            // query in GetOtomasyonSefer.
                            string INSERT = @"

                    update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set E_IRSALIYE_STATU = 1 where SEFER_SIPARIS_ID = @SIPARIS_ID

                    INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
                    (
                     [CREA_STATU]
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
                    ,[SEVKIYAT_YONTEMI]
                    ,[MUHTELIF_IRSALIYE_NO]
                    ,[BAYI_IRSALIYE_NO]
                    ,[TERMINAL_KODU]
                    ,[TERMINAL_ID]
                    ,[IPTAL]
                    ,[SEFER_ID]
                    ,[SIPARIS_ID]
                    ,[SURUCU]
                    ,[SISTEM]
                    ,[PAR_E_IRSALIYE]
                    ,[SURUCU_TCKN]
                    ,[TESLIMAT]
                    )
                    VALUES
                    (
                     @CREA_STATU
                    ,0
                    ,(select top 1 psip.ORDER_NUMBER from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,0
                    ,'E'
                    ,(select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(select top 1 s.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER s where s.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID and psip.ISTASYON_NO  =s.BAYI_KODU))
                    ,(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 SIP.TAHLIYE_TARIHI FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,(SELECT TOP 1 SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,null
                    ,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 (SELECT TOP 1 OP.SEVKIYAT_YONTEMI FROM PO_DB.dbo.OPERATOR_FIRMA AS OP WHERE OP.ID = S.NAKLIYECI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,@IRSALIYE_NO
                    ,(SELECT TOP 1 (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,0
                    ,@SEFER_ID
                    ,@SIPARIS_ID
                    ,(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,'YENI-OTOMASYON-KAYIT'
                    ,(select convert(int,par.DEGER) from PO_DB.dbo.PARAMETRELER par where par.IPTAL_TARIHI is null and par.LS_FIRMA_ID = (SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID) and par.KODU = 'E_IRSALIYE')
                    ,(SELECT format(SUR.TCKN,'') FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,1)
                ";

                            // Every row queued here gets CREA_STATU 2 and BAYI_IRSALIYE_NO "XXX";
                            // ERP_STATU starts at 0 inside the SQL.
                            Db.ExecuteNonQuery(INSERT,
                                new CreaParameter("SIPARIS_ID", siparisId),
                                new CreaParameter("SEFER_ID", seferId),
                                new CreaParameter("IRSALIYE_NO", "XXX"),
                                new CreaParameter("CREA_STATU", 2));
                        }

                        #endregion

                        // The returned trip carries the order's new TAHLIYE values, so its print
                        // and IKMAL_ONAY timers start from tahliyeTarihi.
                        return GetOtomasyonSefer(cihazId);
                    }
                }
                // Null covers a wrong firm, no open trip, and a seferId that differs from it;
                // nothing is written in these cases.
                return null;
            }
            catch (Exception exc)
            {
                // The connection is closed on any failure, including one inside the e-waybill
                // queueing after the order update has already run.
                Db.CloseConnection();

                throw CreateException(exc, EHataTipi.Admin_Hatalari, "SaveOtomasyonSeferSiparis", true);
            }
        }


        /// <summary>
        /// Transliterates the Turkish letters ö, ü, ğ, ş, ı, ç and their capitals to ASCII and
        /// returns the text upper-cased; for example, "güneşli" becomes "GUNESLI". It throws on
        /// null, so callers pass "" for missing values.
        /// </summary>
        private string ingilizcelestir(string kelime)
        {

            // Each Replace works on single chars, so letters outside this list pass through
            // unchanged until ToUpper.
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
            // Lower-case i is swapped for dotless ı before ToUpper: under a Turkish culture 'i'
            // upper-cases to 'İ', but 'ı' upper-cases to plain 'I', so the output stays ASCII.
            kelime = kelime.Replace('i', 'ı');
            // The upper-casing depends on the current culture for letters that are not handled
            // above.
            return kelime.ToUpper();
        }


        /// <summary>
        /// Encodes giris as a QR code and returns the image as a base64 JPEG string. kkDuzey is the
        /// QR version, which every caller fixes at 4; in byte mode at level L that version holds up
        /// to 78 bytes, enough for a standard 36-character UUID string.
        /// </summary>
        private string KareKodOlustur(string giris, int kkDuzey)
        {
            string resimDGD = string.Empty;
            string txtMesaj = giris;
            // A new encoder is created for each call, so settings never carry over between codes.
            QRCodeEncoder encoder = new QRCodeEncoder();
            // Byte mode accepts any characters, including the hyphens of a UUID and the letters of
            // a waybill number.
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            // L is the lowest error-correction level, which leaves the most room for data at a
            // fixed version.
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            // A fixed version fixes the symbol size, so every generated code has the same module
            // count.
            encoder.QRCodeVersion = kkDuzey;
            // The bitmap returned by the encoder is the source for the JPEG copy below.
            Bitmap image = encoder.Encode(txtMesaj);
            using (MemoryStream ms = new MemoryStream())
            {
                // The encoder's bitmap is copied into a new Bitmap before saving; the using block
                // disposes that copy.
                using (Bitmap bmp1 = new Bitmap(image))
                {
                    // Saved as JPEG into memory, so nothing is written to disk.
                    bmp1.Save(ms, ImageFormat.Jpeg);
                    // The device receives the image as this text in BARKOD, in the same form as
                    // the fixed images assigned there.
                    resimDGD = Convert.ToBase64String(ms.ToArray()); //Get Base64
                }
            }
            return resimDGD;
        }

    }
}

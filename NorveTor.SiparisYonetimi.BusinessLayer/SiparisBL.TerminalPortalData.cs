/*
 * Builds the terminal portal view for the signed-in user. The user's KULLANICI_ADI is read and
 * used as the terminal code. Three queries then run over regular trips (SEFER, tagged 'BAYI') and
 * inter-depot trips (SEFER_DEPOLAR_ARASI, tagged 'DEPO'), scoped to the session's LS_FIRMA_ID. The
 * first finds trips not yet weighed in at the terminal. The second finds trips weighed in but with
 * no printed waybill, plus their e-waybill integration status. The third finds up to ten recent
 * completed trips per source. The queries run strictly one after another on the shared Db, and
 * each reader and connection is closed before the next query opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Common;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using MessagingToolkit.QRCode.Codec;
using Newtonsoft.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : MirolorFramework.BLBase.BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns a CUSTOM_TERMINAL_PORTAL whose three arrays are always set, possibly empty. It
        /// depends on base.LsSession already holding KULLANICI_ID and LS_FIRMA_ID, because both are
        /// bound as query parameters.
        /// </summary>
        public CUSTOM_TERMINAL_PORTAL GetTerminalPortalData()
        {
            try
            {
                CUSTOM_TERMINAL_PORTAL _d = new CUSTOM_TERMINAL_PORTAL();

                // The three lists are filled by the three queries below in order. They become the
                // result arrays only at the end, so a failure part-way returns nothing partial.
                List<CUSTOM_TERMINAL_PORTAL_DATA> isleyenler = new List<CUSTOM_TERMINAL_PORTAL_DATA>();
                List<CUSTOM_TERMINAL_PORTAL_DATA> tamamlananlar = new List<CUSTOM_TERMINAL_PORTAL_DATA>();
                List<CUSTOM_TERMINAL_PORTAL_DATA> irsaliye = new List<CUSTOM_TERMINAL_PORTAL_DATA>();

                // Stays empty when no user row is found. The queries then run with an empty
                // terminal code and match only terminals or depot codes that are themselves empty.
                string terminal_kodu = string.Empty;
                // The user name is the terminal code here. Every later query filters on it, either
                // against TERMINALLER.KODU or against the depot YUKLEME_KOD1/TAHLIYE_KOD1 columns.
                DbDataReader krdr = this.Db.GetDataReader("select k.KULLANICI_ADI from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI_ID", new CreaParameter("KULLANICI_ID", base.LsSession.KULLANICI_ID));
                if (krdr.Read())
                {
                    terminal_kodu = krdr["KULLANICI_ADI"] == DBNull.Value ? "" : (string)krdr["KULLANICI_ADI"];
                }
                // The reader and then the connection are closed before the next GetDataReader call
                // on the same Db. Each query below repeats this close pair.
                krdr.Close();
                this.Db.CloseConnection();

                // First set (trips in progress). The BAYI part takes trips that are loaded, have a
                // tractor, are not returned and are not cancelled, with no terminal weigh-in and
                // no printed waybill, and loaded after a fixed cutoff date. The DEPO part takes
                // trips where this terminal is the loading or unloading side and that side's full
                // weight is still null or 0. RENK is '#96ffc5' only when both KANTAR_BOS_KG and
                // KANTAR_DOLU_KG are above 0, otherwise '#ffffff'.
                string queryWithCRossTYPE1 = @"
select
s.ID,
s.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) D_PLAKA,
s.TERMINAL_IRSALIYE_NO,
case when s.KANTAR_BOS_KG > 0 and s.KANTAR_DOLU_KG > 0 then '#96ffc5' else '#ffffff' end RENK,
'BAYI' SEVK_TURU,
s.ARAC_DARA
from PO_DB.dbo.SEFER s
where 
s.IPTAL_TARIHI is null
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and exists(select 1 from PO_DB.dbo.TERMINALLER t where t.LS_FIRMA_ID = @LS_FIRMA_ID and t.RID = s.TERMINAL_ID and ((t.KODU = @TERMINAL_KODU) or (@TERMINAL_KODU = 'LXX' and t.ORTAK = 1)))
and s.TERMINAL_KANTAR_GIRIS_TARIHI is null
and s.TERMINAL_IRSALIYE_YAZDIRMA_TARIHI is null
and s.YUKLEME_TARIHI is not null
and s.KAMYON_CEKICI_ID is not null
and s.YUKLEME_TARIHI > '2022-01-01 00:00'
--(and s.TERMINAL_IRSALIYE_NO is null or s.TERMINAL_IRSALIYE_NO = '.')
and s.DONUS_TARIHI is null

union

select
d.ID,
d.PLAN_YUKLEME_TARIH,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.KAMYON_CEKICI_ID) PLAKA,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.ROMORK_ID) D_PLAKA,
d.TERMINAL_IRSALIYE_NO,
'#ffffff' RENK,
'DEPO' SEVK_TURU,
d.ARAC_DARA
from PO_DB.dbo.SEFER_DEPOLAR_ARASI d
where d.IPTAL_TARIHI is null
and d.LS_FIRMA_ID = @LS_FIRMA_ID
and (d.TAHLIYE_KOD1 = @TERMINAL_KODU or d.YUKLEME_KOD1 = @TERMINAL_KODU)
and d.KAMYON_CEKICI_ID is not null
and ((case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG
when d.TAHLIYE_KOD1 = @TERMINAL_KODU then d.TAHLIYE_DOLU_KANTAR_KG else 1 end) is null or
(case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG
when d.TAHLIYE_KOD1 = @TERMINAL_KODU then d.TAHLIYE_DOLU_KANTAR_KG else 1 end) = 0)
--and d.TERMINAL_IRSALIYE_YAZDIRMA_TARIHI is null
                ";


                // Both parameters are bound by name. The literal 'LXX' in the terminal filter
                // means that code also matches every terminal of the firm flagged ORTAK = 1.
                DbDataReader rdr = this.Db.GetDataReader(queryWithCRossTYPE1, new CreaParameter("LS_FIRMA_ID", base.LsSession.LS_FIRMA_ID), new CreaParameter("TERMINAL_KODU", terminal_kodu));
                while (rdr.Read())
                {
                    CUSTOM_TERMINAL_PORTAL_DATA data = new CUSTOM_TERMINAL_PORTAL_DATA();
                    // The direct casts require ID to arrive as a 64-bit integer and ARAC_DARA as a
                    // double. Any other column type throws, and the catch block wraps that
                    // exception.
                    data.ID = rdr["ID"] == DBNull.Value ? 0 : (long)rdr["ID"];
                    data.PLAKA = rdr["PLAKA"] == DBNull.Value ? "" : (string)rdr["PLAKA"];
                    data.TERMINAL_IRSALIYE_NO = rdr["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)rdr["TERMINAL_IRSALIYE_NO"];
                    // The value is turned to text and parsed back before formatting as "dd.MM.yyyy
                    // HH:mm". That round trip uses the current culture, unlike the direct Convert
                    // in the third loop.
                    data.YUKLEME_TARIHI = rdr["YUKLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(rdr["YUKLEME_TARIHI"].ToString()).ToString("dd.MM.yyyy HH:mm");
                    data.RENK = rdr["RENK"] == DBNull.Value ? "" : (string)rdr["RENK"];
                    data.SEVK_TURU = rdr["SEVK_TURU"] == DBNull.Value ? "" : (string)rdr["SEVK_TURU"];
                    data.D_PLAKA = rdr["D_PLAKA"] == DBNull.Value ? "" : (string)rdr["D_PLAKA"];
                    data.ARAC_DARA = rdr["ARAC_DARA"] == DBNull.Value ? 0 : (double)rdr["ARAC_DARA"];

                    // Rows keep the order SQL returns. The union has no ORDER BY, so the order is
                    // not fixed.
                    isleyenler.Add(data);
                }
                rdr.Close();
                this.Db.CloseConnection();

                // Second set (waybill pending). These are trips with a terminal weigh-in time but
                // no waybill print time. Each trip's status fields come from separate top 1
                // subqueries on SOLDALOR_ENTEGRASYON_STOK. Most of those subqueries require
                // TAMAMLANDI = 1, but the TAMAMLANDI subquery itself does not, so it can return -1
                // or 0. PAR_E_IRSALIYE is 1 for BAYI. For DEPO it is 4 when this terminal is the
                // loading side and 5 otherwise.
                DbDataReader rdra = this.Db.GetDataReader(
                    @"
				select
                w.*,
                case 
                when w.UUID is not null then '#96ffc5' 
                when (w.E_IRSALIYE_HATA_SAYISI >= 11 or w.TAMAMLANDI = -1) then '#ffb8b8' 
                when w.E_IRSALIYE_HATA = 1 then '#b2b500' 
                when w.MALZEME_NO <> '' then '#b2b500'
                else '#ffffff' end RENK,

                case 
                when w.UUID is not null then 'İrsaliye oluşturuldu.'
                when (w.TAMAMLANDI = -1) and (w.PAR_E_IRSALIYE = 1 or w.PAR_E_IRSALIYE = 4) then 'Hata Oluştu, lütfen irsaliyeyi manuel yazdırınız !' 
				when (w.TAMAMLANDI = -1) and w.PAR_E_IRSALIYE = 5 then 'Hata Oluştu, SAP Stok kaydı yapılamadı !' 
                when w.E_IRSALIYE_HATA = 1 then 'İrsaliye oluşturmayı 5 dk sonra tekrar deneyeceğiz, lütfen bekleyiniz.'
                when w.MALZEME_NO <> '' then 'SAP kaydı yapıldı, İrsaliye oluşturuluyor, lütfen bekleyiniz.' 
				when w.PAR_E_IRSALIYE = 5 then 'SAP stok kaydı yapılıyor, lütfen bekleyiniz'
                else 'İrsaliye oluşturuluyor, lütfen bekleyiniz.' end MSJ
                from
                (
                select
                s.ID,
                s.YUKLEME_TARIHI,
                (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
				(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) D_PLAKA,
                s.KANTAR_DOLU_KG,
                s.KANTAR_BOS_KG,
                s.TERMINAL_IRSALIYE_NO,
				1 PAR_E_IRSALIYE,
                (select top 1 stk.UUID from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
                and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) UUID,
                s.IRSALIYE_DOSYA_ADI,
                s.TASIMA_EVRAKI_DOSYA_ADI,
                (select top 1 stk.ERP_STATU from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
                and stk.TAMAMLANDI = 1 and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) ERP_STATU,
                (select top 1 stk.E_IRSALIYE_HATA_SAYISI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
                and stk.TAMAMLANDI = 1 and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) E_IRSALIYE_HATA_SAYISI,
                (select top 1 stk.E_IRSALIYE_HATA from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
                and stk.TAMAMLANDI = 1 and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) E_IRSALIYE_HATA,
                (select top 1 stk.MALZEME_BELGESI_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
                and stk.TAMAMLANDI = 1 and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) MALZEME_NO,
                (select top 1 stk.TAMAMLANDI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = s.ID 
				and stk.PAR_E_IRSALIYE = 1 and stk.TERMINAL_KODU2 = @TERMINAL_KODU
                ) TAMAMLANDI,
                'BAYI' SEVK_TURU
                from PO_DB.dbo.SEFER s
                where 
                s.IPTAL_TARIHI is null
                and s.LS_FIRMA_ID = @LS_FIRMA_ID
                and exists(select 1 from PO_DB.dbo.TERMINALLER t where t.LS_FIRMA_ID = @LS_FIRMA_ID and t.RID = s.TERMINAL_ID and ((t.KODU = @TERMINAL_KODU) or (@TERMINAL_KODU = 'LXX' and t.ORTAK = 1)))
                and s.TERMINAL_KANTAR_GIRIS_TARIHI is not null
                and s.TERMINAL_IRSALIYE_YAZDIRMA_TARIHI is null
                and s.YUKLEME_TARIHI is not null
                and s.KAMYON_CEKICI_ID is not null
                and s.YUKLEME_TARIHI > '2020-01-01'
                and s.DONUS_TARIHI is null

                union

                select
                d.ID,
                d.PLAN_YUKLEME_TARIH,
                (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.KAMYON_CEKICI_ID) PLAKA,
				(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.ROMORK_ID) D_PLAKA,
                case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG else d.TAHLIYE_DOLU_KANTAR_KG end KANTAR_DOLU_KG,
                case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_BOS_KANTAR_KG else d.TAHLIYE_BOS_KANTAR_KG end KANTAR_BOS_KG,
                d.TERMINAL_IRSALIYE_NO,
				case when d.YUKLEME_KOD1 = @TERMINAL_KODU then 4 else 5 end PAR_E_IRSALIYE,
                (select top 1 stk.UUID from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID 
                and stk.TAMAMLANDI = 1 and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) UUID,
                d.IRSALIYE_DOSYA_ADI IRSALIYE_DOSYA_ADI,
                d.TASIMA_EVRAKI_DOSYA_ADI TASIMA_EVRAKI_DOSYA_ADI,
                (select top 1 stk.ERP_STATU from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID
                and stk.TAMAMLANDI = 1 and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) ERP_STATU,
                (select top 1 stk.E_IRSALIYE_HATA_SAYISI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID
                and stk.TAMAMLANDI = 1 and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) E_IRSALIYE_HATA_SAYISI,
                (select top 1 stk.E_IRSALIYE_HATA from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID
                and stk.TAMAMLANDI = 1 and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) E_IRSALIYE_HATA,
                (select top 1 stk.MALZEME_BELGESI_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID 
                and stk.TAMAMLANDI = 1 and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) MALZEME_NO,
                (select top 1 stk.TAMAMLANDI from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID 
				and ((stk.PAR_E_IRSALIYE = 4 and stk.TERMINAL_KODU = @TERMINAL_KODU) or (stk.PAR_E_IRSALIYE = 5 and stk.TERMINAL_KODU = @TERMINAL_KODU))
                ) TAMAMLANDI,
                'DEPO' SEVK_TURU
                from PO_DB.dbo.SEFER_DEPOLAR_ARASI d
                where d.IPTAL_TARIHI is null
                and d.LS_FIRMA_ID = @LS_FIRMA_ID
                and (d.YUKLEME_KOD1 = @TERMINAL_KODU or (d.TAHLIYE_KOD1 = @TERMINAL_KODU and d.TAHLIYE_DOLU_KANTAR_KG > 0 and 
				exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.IPTAL_TARIHI is null and stk.SEFER_ID = d.ID and stk.PAR_E_IRSALIYE = 5 and (stk.TAMAMLANDI = -1 or stk.TAMAMLANDI = 0) and stk.TERMINAL_KODU = @TERMINAL_KODU))
				)
                and d.KAMYON_CEKICI_ID is not null
                and d.TERMINAL_KANTAR_GIRIS_TARIHI is not null
                and d.TERMINAL_IRSALIYE_YAZDIRMA_TARIHI is null
                and d.PLAN_YUKLEME_TARIH >= DATEADD(DAY,-5,GETDATE())
                ) w
                order by w.YUKLEME_TARIHI desc
                "
                    , new CreaParameter("LS_FIRMA_ID", base.LsSession.LS_FIRMA_ID), new CreaParameter("TERMINAL_KODU", terminal_kodu));
                // This loop fills irsaliye, which ends up in _d.IRSALIYE, not in
                // ISLEMI_DEVAM_EDEN.
                while (rdra.Read())
                {
                    CUSTOM_TERMINAL_PORTAL_DATA data = new CUSTOM_TERMINAL_PORTAL_DATA();
                    data.ID = rdra["ID"] == DBNull.Value ? 0 : (long)rdra["ID"];
                    data.PLAKA = rdra["PLAKA"] == DBNull.Value ? "" : (string)rdra["PLAKA"];
                    data.TERMINAL_IRSALIYE_NO = rdra["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)rdra["TERMINAL_IRSALIYE_NO"];
                    data.YUKLEME_TARIHI = rdra["YUKLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(rdra["YUKLEME_TARIHI"].ToString()).ToString("dd.MM.yyyy HH:mm");
                    // For DEPO rows, the two weights are those of whichever side this terminal is
                    // on, as chosen by the CASE in the query. For BAYI rows they are the trip's
                    // own weighbridge weights.
                    data.KANTAR_BOS_KG = rdra["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)rdra["KANTAR_BOS_KG"];
                    data.KANTAR_DOLU_KG = rdra["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)rdra["KANTAR_DOLU_KG"];
                    // An empty UUID means no matching integration row had a UUID. It is the same
                    // condition that made the query fall past its first colour and message branch.
                    data.UUID = rdra["UUID"] == DBNull.Value ? "" : (string)rdra["UUID"];
                    data.IRSALIYE_DOSYA_ADI = rdra["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)rdra["IRSALIYE_DOSYA_ADI"];
                    data.RENK = rdra["RENK"] == DBNull.Value ? "" : (string)rdra["RENK"];
                    // The computed MSJ column is stored as E_IRSALIYE_SONUC, so the portal shows
                    // the status text chosen by the SQL CASE.
                    data.E_IRSALIYE_SONUC = rdra["MSJ"] == DBNull.Value ? "" : (string)rdra["MSJ"];
                    data.TASIMA_EVRAKI_DOSYA_ADI = rdra["TASIMA_EVRAKI_DOSYA_ADI"] == DBNull.Value ? "" : (string)rdra["TASIMA_EVRAKI_DOSYA_ADI"];
                    data.SEVK_TURU = rdra["SEVK_TURU"] == DBNull.Value ? "" : (string)rdra["SEVK_TURU"];
                    data.D_PLAKA = rdra["D_PLAKA"] == DBNull.Value ? "" : (string)rdra["D_PLAKA"];

                    irsaliye.Add(data);
                }
                rdra.Close();
                this.Db.CloseConnection();

                // Third set (completed). Each half takes its own top 10 by loading date, newest
                // first, and UNION then drops identical rows. The outer select has no ORDER BY, so
                // the final order is not guaranteed. BAYI rows need a printed waybill and a
                // waybill number. DEPO rows need a terminal-side full weight above 0 and a
                // loading-side weigh-in time.
                DbDataReader rdr2 = this.Db.GetDataReader(@"
select
*
from
(
select * from (select top 10
s.ID,
s.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) D_PLAKA,
s.TERMINAL_IRSALIYE_NO,
s.KANTAR_DOLU_KG,
s.KANTAR_BOS_KG,
s.UUID,
s.IRSALIYE_DOSYA_ADI,
s.TASIMA_EVRAKI_DOSYA_ADI,
'BAYI' SEVK_TURU,
s.KANTAR_DOLU_KG - s.KANTAR_BOS_KG YUKLEME_MIKTARI,
s.ARAC_DARA,
(s.KANTAR_DOLU_KG - s.KANTAR_BOS_KG) + (case when (s.KANTAR_BOS_KG - s.ARAC_DARA) > 0 then (s.KANTAR_BOS_KG - s.ARAC_DARA) else 0 end) IRSALIYE_MIKTARI
from PO_DB.dbo.SEFER s
where 
s.IPTAL_TARIHI is null
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and exists(select 1 from PO_DB.dbo.TERMINALLER t where t.LS_FIRMA_ID = @LS_FIRMA_ID and t.RID = s.TERMINAL_ID and ((t.KODU = @TERMINAL_KODU) or (@TERMINAL_KODU = 'LXX' and t.ORTAK = 1)))
and s.TERMINAL_KANTAR_GIRIS_TARIHI is not null
and s.TERMINAL_IRSALIYE_YAZDIRMA_TARIHI is not null
and s.YUKLEME_TARIHI is not null
and s.KAMYON_CEKICI_ID is not null
and s.YUKLEME_TARIHI > '2020-01-01'
and s.TERMINAL_IRSALIYE_NO is not null
order by s.YUKLEME_TARIHI desc) a

union

select * from (select top 10
d.ID,
d.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.KAMYON_CEKICI_ID) PLAKA,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = d.ROMORK_ID) D_PLAKA,
d.TERMINAL_IRSALIYE_NO,
case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG else d.TAHLIYE_DOLU_KANTAR_KG end KANTAR_DOLU_KG,
case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_BOS_KANTAR_KG else d.TAHLIYE_BOS_KANTAR_KG end KANTAR_BOS_KG,
d.UUID,
d.IRSALIYE_DOSYA_ADI,
d.TASIMA_EVRAKI_DOSYA_ADI,
'DEPO' SEVK_TURU,
case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG else d.TAHLIYE_DOLU_KANTAR_KG end - 
case when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_BOS_KANTAR_KG else d.TAHLIYE_BOS_KANTAR_KG end YUKLEME_MIKTARI,
d.ARAC_DARA,
0 IRSALIYE_MIKTARI
from PO_DB.dbo.SEFER_DEPOLAR_ARASI d
where d.IPTAL_TARIHI is null
and d.LS_FIRMA_ID = @LS_FIRMA_ID
and (d.TAHLIYE_KOD1 = @TERMINAL_KODU or d.YUKLEME_KOD1 = @TERMINAL_KODU)
and d.KAMYON_CEKICI_ID is not null
and (
(case 
when d.YUKLEME_KOD1 = @TERMINAL_KODU then d.YUKLEME_DOLU_KANTAR_KG
when d.TAHLIYE_KOD1 = @TERMINAL_KODU then d.TAHLIYE_DOLU_KANTAR_KG else 1 end) > 0)
and d.YUKLEME_TERMINAL_KANTAR_GIRIS_TARIHI is not null
order by d.YUKLEME_TARIHI desc) b
) w
                ", new CreaParameter("LS_FIRMA_ID", base.LsSession.LS_FIRMA_ID), new CreaParameter("TERMINAL_KODU", terminal_kodu));
                // This loop fills tamamlananlar, which becomes _d.TAMAMLANAN.
                while (rdr2.Read())
                {
					CUSTOM_TERMINAL_PORTAL_DATA data = new CUSTOM_TERMINAL_PORTAL_DATA();
					
                    data.ID = rdr2["ID"] == DBNull.Value ? 0 : (long)rdr2["ID"];
                    data.PLAKA = rdr2["PLAKA"] == DBNull.Value ? "" : (string)rdr2["PLAKA"];
                    data.TERMINAL_IRSALIYE_NO = rdr2["TERMINAL_IRSALIYE_NO"] == DBNull.Value ? "" : (string)rdr2["TERMINAL_IRSALIYE_NO"];
                    // Unlike the first two loops, this converts the value directly without going
                    // through text.
                    data.YUKLEME_TARIHI = rdr2["YUKLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(rdr2["YUKLEME_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                    data.KANTAR_BOS_KG = rdr2["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)rdr2["KANTAR_BOS_KG"];
                    data.KANTAR_DOLU_KG = rdr2["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)rdr2["KANTAR_DOLU_KG"];
                    data.UUID = rdr2["UUID"] == DBNull.Value ? "" : (string)rdr2["UUID"];
                    data.IRSALIYE_DOSYA_ADI = rdr2["IRSALIYE_DOSYA_ADI"] == DBNull.Value ? "" : (string)rdr2["IRSALIYE_DOSYA_ADI"];
                    data.TASIMA_EVRAKI_DOSYA_ADI = rdr2["TASIMA_EVRAKI_DOSYA_ADI"] == DBNull.Value ? "" : (string)rdr2["TASIMA_EVRAKI_DOSYA_ADI"];
                    data.SEVK_TURU = rdr2["SEVK_TURU"] == DBNull.Value ? "" : (string)rdr2["SEVK_TURU"];
                    data.D_PLAKA = rdr2["D_PLAKA"] == DBNull.Value ? "" : (string)rdr2["D_PLAKA"];
					// When either weighbridge weight is null, the SQL subtraction yields null, so
					// YUKLEME_MIKTARI becomes 0 here.
					data.YUKLEME_MIKTARI = rdr2["YUKLEME_MIKTARI"] == DBNull.Value ? 0 : (double)rdr2["YUKLEME_MIKTARI"];
					data.ARAC_DARA = rdr2["ARAC_DARA"] == DBNull.Value ? 0 : (double)rdr2["ARAC_DARA"];
					// The casts expect double. On the DEPO side the literal 0 is widened to the
					// BAYI column's floating type by the UNION.
					data.IRSALIYE_MIKTARI = rdr2["IRSALIYE_MIKTARI"] == DBNull.Value ? 0 : (double)rdr2["IRSALIYE_MIKTARI"];
					
                    tamamlananlar.Add(data);
                }
                rdr2.Close();
                this.Db.CloseConnection();

                // The first query's list maps to ISLEMI_DEVAM_EDEN, the third's to TAMAMLANAN and
                // the second's to IRSALIYE.
                _d.ISLEMI_DEVAM_EDEN = isleyenler.ToArray();
                _d.TAMAMLANAN = tamamlananlar.ToArray();
                _d.IRSALIYE = irsaliye.ToArray();

                return _d;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, the three queries or the casts is rethrown through
                // CreateException with EHataTipi.Onemsiz and the method name. The caller receives
                // that wrapped exception instead of a partial result.
                throw base.CreateException(ex, EHataTipi.Onemsiz, "GetTerminalPortalData", true);
            }
        }
    }
}

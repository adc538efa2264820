/*
 * Builds, for the session user, a list of recent trips from PO_DB, each with its orders attached,
 * and keeps the result in CacheLayer under a per-user key. A cache hit is returned at once. On a
 * miss, one query reads the trips and then one query per trip reads that trip's orders. The
 * finished array replaces the cache entry and is returned. Any exception yields null. The class
 * also holds two static lists that every SiparisBL instance shares.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.ServiceModel;
using MirolorFramework.BLBase;
using MirolorFramework.CacheManager;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MessagingToolkit.QRCode.Codec.Reader.Util;
using Newtonsoft.Json;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        #region Servis
        /// <summary>
        /// Returns the trips with their orders for the current user, or null if any step throws.
        /// </summary>
        public COMPLEX_SERVIS_SEFER[] GetServisSeferler()
        {
            try
            {
                // The key ends with the user id, so users in the same company get separate
                // entries; this matters because the trip query also filters by the user's carrier
                // links.
                var ret = CacheLayer.Get<COMPLEX_SERVIS_SEFER[]>("GetServisSeferler" + LsSession.KULLANICI_ID);
                if (ret != null) { return ret; }


                var list = new List<COMPLEX_SERVIS_SEFER>();
                // A trip is kept only if it is not cancelled, was loaded in the last 7 days,
                // belongs to the session company, returned in the last 10 days or has not returned
                // yet, and its carrier is linked to the user by a non-cancelled
                // KULLANICI_NAKLIYECI row. YUKLEME_MIKTARI reduces to full weight minus vehicle
                // tare: with 30000, 15000 and 14000 it gives 15000 + 1000 = 16000. A null in any
                // of the three makes it null.
                var sql = @"
                    select
                    s.ID SEFER_ID,
                    s.YUKLEME_TARIHI,
                    s.YUKLEME_KM,
                    s.TERMINAL_IRSALIYE_NO MUHTELIF_IRSALIYE_NO,
                    s.TERMINAL_ID,
                    s.TERMINAL_ADI,
                    s.SEFERE_CIKIS_TARIHI,
                    (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) KAMYON_CEKICI_PLAKA,
                    (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) ROMORK_PLAKA,
                    (select su.TCKN from PO_DB.dbo.SURUCULER su where su.ID = s.SURUCU_ID) SURUCU_1_TCKN,
                    (select su.TCKN from PO_DB.dbo.SURUCULER su where su.ID = s.SURUCU2_ID) SURUCU_2_TCKN,
                    s.DONUS_TARIHI,
					(s.KANTAR_DOLU_KG - s.KANTAR_BOS_KG) + (s.KANTAR_BOS_KG - s.ARAC_DARA) YUKLEME_MIKTARI
                    from PO_DB.dbo.SEFER s
                    where
                    s.IPTAL_TARIHI is null
                    and s.YUKLEME_TARIHI >= DATEADD(day,-7,GETDATE())
                    and s.LS_FIRMA_ID = @LS_FIRMA_ID
                    and (s.DONUS_TARIHI >= DATEADD(day,-10,GETDATE()) or s.DONUS_TARIHI is null)
                    and s.YUKLEME_TARIHI is not null
                    and exists(select 1 from PO_DB.dbo.KULLANICI_NAKLIYECI kn 
                    where kn.IPTAL_TARIHI is null and kn.KULLANICI_ID = @KULLANICI_ID and kn.NAKLIYECI_ID = s.NAKLIYECI_ID)
                    order by s.YUKLEME_TARIHI
                    ";
                var dr = Db.GetDataReader(sql, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));
                while (dr.Read())
                {
                    // DBNull maps to "" for strings, null for nullable fields and 0 for SEFER_ID.
                    // Each cast must match the column's SQL type exactly (TCKN is read as double);
                    // a mismatch throws InvalidCastException, and the method then returns null.
                    list.Add(new COMPLEX_SERVIS_SEFER
                    {
                        DONUS_TARIHI = dr["DONUS_TARIHI"] == DBNull.Value ? null : (DateTime?)dr["DONUS_TARIHI"],
                        KAMYON_CEKICI_PLAKA = dr["KAMYON_CEKICI_PLAKA"] == DBNull.Value ? "" : (string)dr["KAMYON_CEKICI_PLAKA"],
                        MUHTELIF_IRSALIYE_NO = dr["MUHTELIF_IRSALIYE_NO"] == DBNull.Value ? "" : (string)dr["MUHTELIF_IRSALIYE_NO"],
                        ROMORK_PLAKA = dr["ROMORK_PLAKA"] == DBNull.Value ? "" : (string)dr["ROMORK_PLAKA"],
                        SEFERE_CIKIS_TARIHI = dr["SEFERE_CIKIS_TARIHI"] == DBNull.Value ? null : (DateTime?)dr["SEFERE_CIKIS_TARIHI"],
                        SEFER_ID = dr["SEFER_ID"] == DBNull.Value ? 0 : (long)dr["SEFER_ID"],
                        SURUCU_1_TCKN = dr["SURUCU_1_TCKN"] == DBNull.Value ? null : (double?)dr["SURUCU_1_TCKN"],
                        SURUCU_2_TCKN = dr["SURUCU_2_TCKN"] == DBNull.Value ? null : (double?)dr["SURUCU_2_TCKN"],
                        TERMINAL_ADI = dr["TERMINAL_ADI"] == DBNull.Value ? "" : (string)dr["TERMINAL_ADI"],
                        TERMINAL_ID = dr["TERMINAL_ID"] == DBNull.Value ? null : (int?)dr["TERMINAL_ID"],
                        YUKLEME_KM = dr["YUKLEME_KM"] == DBNull.Value ? null : (int?)dr["YUKLEME_KM"],
                        YUKLEME_TARIHI = dr["YUKLEME_TARIHI"] == DBNull.Value ? null : (DateTime?)dr["YUKLEME_TARIHI"],
                        YUKLEME_MIKTARI = dr["YUKLEME_MIKTARI"] == DBNull.Value ? null : (double?)dr["YUKLEME_MIKTARI"],
                    });
                }
                // The reader and connection are closed before the per-trip queries start, so no
                // reader is left open when the next one is requested.
                dr.Close();
                Db.CloseConnection();

                // The inner query lists a trip's non-cancelled orders and finds a dealer code
                // shared with the order's customer. The outer query takes the title and tax code
                // from the lowest-ID non-cancelled customer with that code. If no customer
                // matches, the code is null and both texts map to "".
                sql = @"
                    select
                    w.*,
                    (select top 1 m.UNVAN from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = w.BAYI_KODU and m.IPTAL_TARIHI is null order by m.ID) BAYI_UNVAN,
                    (select top 1 m.VERGI_KODU from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = w.BAYI_KODU and m.IPTAL_TARIHI is null order by m.ID) BAYI_VERGI_KODU
                    from
                    (
                    select
                    SIP.ID SIPARIS_ID,
                    SIP.MUSTERI_ID BAYI_ID,
                    SIP.TAHLIYE_TARIHI,
                    SIP.TAHLIYE_MIKTAR,
                    SIP.OPERATOR_IRSALIYE_NO IRSALIYE_NO,
                    (select top 1 m.BAYI_KODU from PO_DB.dbo.MUSTERILER m where m.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.MUSTERILER mm where mm.ID = SIP.MUSTERI_ID and mm.BAYI_KODU = m.BAYI_KODU)) BAYI_KODU
                    from PO_DB.dbo.SEFER_SIPARISLER SIP
                    where SIP.IPTAL_TARIHI is null and SIP.SEFER_ID = @SEFER_ID
                    ) w
                    ";
                // One order query runs per trip, so N trips cost N + 1 database round trips on a
                // cache miss.
                for (int i = 0; i < list.Count; i++)
                {
                    var list1 = new List<COMPLEX_SERVIS_SEFER_SIPARIS>();
                    dr = Db.GetDataReader(sql, new CreaParameter("SEFER_ID", list[i].SEFER_ID));
                    while (dr.Read())
                    {
                        list1.Add(new COMPLEX_SERVIS_SEFER_SIPARIS
                        {
                            BAYI_ID = dr["BAYI_ID"] == DBNull.Value ? null : (int?)dr["BAYI_ID"],
                            BAYI_KODU = dr["BAYI_KODU"] == DBNull.Value ? null : (int?)dr["BAYI_KODU"],
                            BAYI_UNVAN = dr["BAYI_UNVAN"] == DBNull.Value ? "" : (string)dr["BAYI_UNVAN"],
                            BAYI_VERGI_KODU = dr["BAYI_VERGI_KODU"] == DBNull.Value ? "" : (string)dr["BAYI_VERGI_KODU"],
                            IRSALIYE_NO = dr["IRSALIYE_NO"] == DBNull.Value ? "" : (string)dr["IRSALIYE_NO"],
                            SIPARIS_ID = dr["SIPARIS_ID"] == DBNull.Value ? 0 : (long)dr["SIPARIS_ID"],
                            TAHLIYE_MIKTAR = dr["TAHLIYE_MIKTAR"] == DBNull.Value ? null : (double?)dr["TAHLIYE_MIKTAR"],
                            TAHLIYE_TARIHI = dr["TAHLIYE_TARIHI"] == DBNull.Value ? null : (DateTime?)dr["TAHLIYE_TARIHI"],
                        });
                    }
                    dr.Close();
                    Db.CloseConnection();
                    // A trip without orders gets an empty array rather than null.
                    list[i].SIPARISLER = list1.ToArray();
                }
                // The entry is cleared before the new array is added with a lifetime of 60 in
                // CacheLayer's units.
                CacheLayer.Clear("GetServisSeferler" + LsSession.KULLANICI_ID);
                CacheLayer.Add(list.ToArray(), "GetServisSeferler" + LsSession.KULLANICI_ID, 60);
                return list.ToArray();
            }
            catch
            {
                // Nothing is cached on failure, so the next call queries the database again.
                return null;
            }

        }
        #endregion

        #region TabletGuncellemeIslemKontrol

        /// <summary>
        /// Being static, these lists are created once and shared by all instances and threads that
        /// use this class.
        /// </summary>
        private static List<COMPLEX_YENI_TABLET_GUNCELLE_KONTROL> _siparisIslemListesi = new List<COMPLEX_YENI_TABLET_GUNCELLE_KONTROL>();
        private static List<COMPLEX_YENI_TABLET_GUNCELLE_KONTROL> _terminalIslemListesi = new List<COMPLEX_YENI_TABLET_GUNCELLE_KONTROL>();

        #endregion
    }
}

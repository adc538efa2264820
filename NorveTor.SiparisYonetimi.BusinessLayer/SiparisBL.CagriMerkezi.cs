/*
 * Reads delivery orders, dealer histories and trip map data from SQL through the shared Db object
 * and copies the rows into data classes. Each query opens a reader, turns DBNull columns into
 * empty strings, zeros or null, then closes the reader and calls Db.CloseConnection before the
 * next query starts. Errors are wrapped by CreateException with the method name and rethrown. The
 * trip map method chains three queries: trip header, the trip's dealers, and a thinned GPS track
 * whose time window comes from the header.
 */
#region USING
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MessagingToolkit.QRCode.Codec;
using Newtonsoft.Json;
#endregion
#pragma warning disable CS0162

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Builds the printable fields for one order, pulling trip dates and customer details
        /// through correlated subqueries keyed on the order's SEFER_ID and MUSTERI_ID.
        /// </summary>
        public SIPARIS_IRSALIYE GetSiparis(int siparisId)
        {
            try
            {
                // Created up front so that an unknown siparisId still returns an object, with
                // every field left at its default rather than null.
                SIPARIS_IRSALIYE _return = new SIPARIS_IRSALIYE();
                System.Data.Common.DbDataReader dr = Db.GetDataReader(
    @"
SELECT
(SELECT S.YUKLEME_TARIHI FROM SEFER AS S WHERE S.ID = SIP.SEFER_ID) AS DUZENLEME_TARIHI,
(SELECT S.SEFERE_CIKIS_TARIHI FROM SEFER AS S WHERE S.ID = SIP.SEFER_ID) AS SEVK_TARIHI,
(SELECT M.UNVAN FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_UNVAN,
(SELECT M.ADRES FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_ADRES,
(SELECT M.BAYI_KODU FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_KODU,
SIP.OPERATOR_IRSALIYE_NO AS IRSALIYE_NO,
(SELECT M.LPG_LISANS_NO FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS LPG_LISANS_NO,
(SELECT M.VERGI_DAIRESI FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_VERGI_DAIRESI,
(SELECT M.VERGI_KODU FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_VERGI_NUMARASI,
SIP.TAHLIYE_MIKTAR AS VERILEN_MIKTAR
FROM SEFER_SIPARISLER AS SIP
WHERE SIP.ID = @SIPARIS_ID
", new CreaParameter("SIPARIS_ID", siparisId));

                // Only the first row is read, because the query filters on the order's ID.
                if (dr.Read())
                {
                    _return.BAYI_ADRES = dr["BAYI_ADRES"] == DBNull.Value ? "" : (string)dr["BAYI_ADRES"];
                    _return.BAYI_KODU = dr["BAYI_KODU"] == DBNull.Value ? "" : dr["BAYI_KODU"].ToString();
                    _return.BAYI_UNVAN = dr["BAYI_UNVAN"] == DBNull.Value ? "" : (string)dr["BAYI_UNVAN"];
                    _return.BAYI_VERGI_DAIRESI = dr["BAYI_VERGI_DAIRESI"] == DBNull.Value ? "" : (string)dr["BAYI_VERGI_DAIRESI"];
                    _return.BAYI_VERGI_NUMARASI = dr["BAYI_VERGI_NUMARASI"] == DBNull.Value ? "" : dr["BAYI_VERGI_NUMARASI"].ToString();
                    // Both dates use the "dd.MM.yyyy HH:mm" format, so a load at 14:05 on 3 March
                    // 2024 becomes "03.03.2024 14:05".
                    _return.DUZENLEME_TARIHI = dr["DUZENLEME_TARIHI"] == DBNull.Value ? "" : ((DateTime)dr["DUZENLEME_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                    _return.IRSALIYE_NO = dr["IRSALIYE_NO"] == DBNull.Value ? "" : dr["IRSALIYE_NO"].ToString();
                    _return.LPG_LISANS_NO = dr["LPG_LISANS_NO"] == DBNull.Value ? "" : (string)dr["LPG_LISANS_NO"];
                    // Codes, tax number, waybill number and quantity go through ToString() because
                    // their column types may not be string; direct (string) casts are used only
                    // for the text columns.
                    _return.SEVK_TARIHI = dr["SEVK_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(dr["SEVK_TARIHI"]).ToString("dd.MM.yyyy HH:mm");
                    _return.VERILEN_MIKTAR = dr["VERILEN_MIKTAR"] == DBNull.Value ? "" : dr["VERILEN_MIKTAR"].ToString();
                }
                // The reader is closed before the connection so the shared Db can be reused by the
                // next call.
                dr.Close();
                Db.CloseConnection();

                return _return;
            }
            catch (Exception ex)
            {
                // Releases the connection on failure too, since the normal close steps above are
                // skipped when an exception is thrown.
                Db.CloseConnection();
                throw CreateException(ex, EHataTipi.BL, "GetSiparis", true);
            }
        }

        /// <summary>
        /// Passes the dealer code as the only parameter; the query and column mapping are handled
        /// by GetCustomEntities.
        /// </summary>
        public CUSTOM_BAYI_GECMIS[] GetCagriMerkeziBayiGecmis(int bayiKodu)
        {
            try
            {
                return GetCustomEntities<CUSTOM_BAYI_GECMIS>(
                    new CreaParameter("BAYI_KODU", bayiKodu));
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BL, "GetCagriMerkeziBayiGecmis", true);
            }
        }

        /// <summary>
        /// Loads a trip's delivery rows and fills KALAN_KM: finished deliveries are marked
        /// "Tamamlandı", and the rest get a running kilometre total.
        /// </summary>
        public CUSTOM_BAYI_GECMIS_ARAC[] GetCagriMerkeziBayiGecmisArac(int seferId)
        {
            try
            {

                CUSTOM_BAYI_GECMIS_ARAC[] bayiGecmisi = GetCustomEntities<CUSTOM_BAYI_GECMIS_ARAC>(
                    new CreaParameter("ID", seferId));

                // Guards against a null or empty result, which is then returned as is.
                if (bayiGecmisi != null && bayiGecmisi.Length > 0)
                {
                    // The total only grows on unfinished rows, so each one shows the kilometres
                    // added up to that stop. With rows of KM 10 (done), 20 and 15 (both open), the
                    // open rows show "20" and "35".
                    int totalKm = 0;
                    for (int i = 0; i < bayiGecmisi.Length; i++)
                    {
                        // A positive discharge amount means the stop is done, and its KM is left
                        // out of the total.
                        if (bayiGecmisi[i].TAHLIYE_MIKTAR > 0)
                        {
                            bayiGecmisi[i].KALAN_KM = "Tamamlandı";
                        }
                        else
                        {
                            // An open row with null KM keeps its KALAN_KM unchanged and adds
                            // nothing to the total.
                            if (bayiGecmisi[i].KM != null)
                            {
                                totalKm += (int)bayiGecmisi[i].KM;
                                bayiGecmisi[i].KALAN_KM = totalKm.ToString();
                            }
                        }
                    }
                }

                return bayiGecmisi;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BL, "GetCagriMerkeziBayiGecmis", true);
            }
        }

        /// <summary>
        /// Collects everything a trip map needs: the load and return terminals, vehicle, driver and
        /// device IMEI, the dealers on the trip, and the vehicle's GPS track between the load date
        /// and the return date.
        /// </summary>
        public COMPLEX_SEFER_HARITA_DATA GetSederHaritaData(int seferId)
        {
            try
            {

                COMPLEX_SEFER_HARITA_DATA _return = new COMPLEX_SEFER_HARITA_DATA();

                // Coordinates are built as "POINT(longitude latitude)" text with 7 decimals.
                // Terminal names longer than 15 characters are cut short and end in "...".
                // Cancelled trips are filtered out, so a cancelled ID leaves the header empty.
                System.Data.Common.DbDataReader dr = Db.GetDataReader(@"
SELECT
W.*,
CASE WHEN LEN(W.YUKLEME_ADI) > 15 THEN SUBSTRING(W.YUKLEME_ADI,0,15) + '...' ELSE W.YUKLEME_ADI END AS YUKLEME_ADI2,
CASE WHEN LEN(W.DONUS_ADI) > 15 THEN SUBSTRING(W.DONUS_ADI,0,15) + '...' ELSE W.DONUS_ADI END AS DONUS_ADI2
FROM
(
SELECT
(select top 1 'POINT(' + LTRIM(STR(t.BOYLAM, 25, 7)) + ' ' + LTRIM(STR(t.ENLEM, 25, 7)) + ')' from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) AS YUKLEME_KOORDINAT,
(select top 1 'POINT(' + LTRIM(STR(t.BOYLAM, 25, 7)) + ' ' + LTRIM(STR(t.ENLEM, 25, 7)) + ')' from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE) AS DONUS_KOORDINAT,
(select top 1 t.ADI from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) AS YUKLEME_ADI,
(select top 1 t.ADI from PO_DB.dbo.TERMINALLER as t where t.RID = S.DONUS_BOLGE) AS DONUS_ADI,
(SELECT A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(SELECT G.IMEI FROM TRACING_DB.dbo.ARAC_TAKIP_GELEN_MESAJLAR_GUNCEL AS G WHERE G.ARACLAR_ID = S.KAMYON_CEKICI_ID) AS IMEI,
(SELECT SU.ADI + ' ' + SU.SOYADI FROM PO_DB.dbo.SURUCULER AS SU WHERE SU.ID = S.SURUCU_ID) AS SURUCU,
S.YUKLEME_TARIHI,
CASE WHEN S.DONUS_TARIHI IS NULL THEN GETDATE() ELSE S.DONUS_TARIHI END AS DONUS_TARIHI
FROM PO_DB.dbo.SEFER AS S
WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @ID
) AS W
", new CreaParameter("ID", seferId));

                while (dr.Read())
                {
                    // The null check is on the full name column, but the stored value is the
                    // shortened *_ADI2 column.
                    _return.DONUS_ADI = dr["DONUS_ADI"] == DBNull.Value ? "" : (string)dr["DONUS_ADI2"];
                    _return.DONUS_KOORDINAT = dr["DONUS_KOORDINAT"] == DBNull.Value ? "" : (string)dr["DONUS_KOORDINAT"];
                    _return.PLAKA = dr["PLAKA"] == DBNull.Value ? "" : (string)dr["PLAKA"];
                    _return.SURUCU = dr["SURUCU"] == DBNull.Value ? "" : (string)dr["SURUCU"];
                    _return.YUKLEME_ADI = dr["YUKLEME_ADI"] == DBNull.Value ? "" : (string)dr["YUKLEME_ADI2"];
                    _return.YUKLEME_KOORDINAT = dr["YUKLEME_KOORDINAT"] == DBNull.Value ? "" : (string)dr["YUKLEME_KOORDINAT"];
                    _return.ARAC_IMEI = dr["IMEI"] == DBNull.Value ? "" : (string)dr["IMEI"];
                    // A null load date stays null, and that null later skips the GPS query.
                    _return.YUKLEME_TARIHI = dr["YUKLEME_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)dr["YUKLEME_TARIHI"];
                    // Never DBNull here, because the SQL puts GETDATE() in place of a missing
                    // return date, so an open trip's window ends at the server's current time.
                    _return.DONUS_TARIHI = Convert.ToDateTime(dr["DONUS_TARIHI"]);
                }
                dr.Close();
                Db.CloseConnection();


                List<COMPLEX_SEFER_HARITA_DATA_BAYILER> bayiler = new List<COMPLEX_SEFER_HARITA_DATA_BAYILER>();
                // Lists the trip's orders that are not cancelled. Each dealer's coordinate is the
                // lowest-ID delivery location that is not cancelled.
                System.Data.Common.DbDataReader dr2 = Db.GetDataReader(@"
SELECT
CASE WHEN LEN(SIP.MUSTERI_UNVAN) > 15 THEN SUBSTRING(SIP.MUSTERI_UNVAN,0,15) + '...' ELSE SIP.MUSTERI_UNVAN END AS MUSTERI_UNVAN,
(SELECT M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_KODU,
(SELECT TOP 1 MS.KOORDINAT FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = (SELECT M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AND MS.IPTAL_TARIHI IS NULL ORDER BY MS.ID) AS BAYI_KOORDINAT
FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.IPTAL_TARIHI IS NULL AND SIP.SEFER_ID = @SEFER_ID
", new CreaParameter("SEFER_ID", seferId));

                while (dr2.Read())
                {
                    COMPLEX_SEFER_HARITA_DATA_BAYILER entBayi = new COMPLEX_SEFER_HARITA_DATA_BAYILER();
                    entBayi.BAYI_ADI = dr2["MUSTERI_UNVAN"] == DBNull.Value ? "" : (string)dr2["MUSTERI_UNVAN"];
                    entBayi.BAYI_KODU = dr2["BAYI_KODU"] == DBNull.Value ? 0 : (int)dr2["BAYI_KODU"];
                    // A dealer with no location gets "POINT(0 0)", so the coordinate string always
                    // has the same shape.
                    entBayi.BAYI_KOORDINAT = dr2["BAYI_KOORDINAT"] == DBNull.Value ? "POINT(0 0)" : (string)dr2["BAYI_KOORDINAT"];
                    bayiler.Add(entBayi);
                }
                dr2.Close();
                Db.CloseConnection();

                _return.BAYILER = bayiler.ToArray();

                List<COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI> gecmis = new List<COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI>();
                // Without a load date there is no start for the time window, and ARAC_GECMIS
                // becomes an empty array.
                if (_return.YUKLEME_TARIHI.HasValue)
                {
                    // Fetches the tracking messages for the IMEI read in the header, in time
                    // order. The ordering matters to the thinning loop below.
                    System.Data.Common.DbDataReader dr3 = Db.GetDataReader(@"
SELECT
G.TARIH,
G.ENLEM,
G.BOYLAM,
G.HIZ,
G.CAN_KM,
CASE WHEN G.KONTAK_ACIKMI = 1 THEN 'EVET' ELSE 'HAYIR' END AS KONTAK,
G.YON
FROM TRACING_DB.dbo.ARAC_TAKIP_GELEN_MESAJLAR_90 AS G
WHERE G.IMEI = @IMEI AND G.TARIH >= @ILK_TARIH AND G.TARIH <= @SON_TARIH
ORDER BY G.TARIH
", new CreaParameter("IMEI", _return.ARAC_IMEI), new CreaParameter("ILK_TARIH", _return.YUKLEME_TARIHI), new CreaParameter("SON_TARIH", _return.DONUS_TARIHI));
                    // Time of the last kept point. It is seeded with the first message, which is
                    // not added itself.
                    DateTime? firstDate = null;
                    while (dr3.Read())
                    {
                        COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI entGecmis = new COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI();
                        entGecmis.BOYLAM = dr3["BOYLAM"] == DBNull.Value ? 0.0 : (double)dr3["BOYLAM"];
                        entGecmis.ENLEM = dr3["ENLEM"] == DBNull.Value ? 0.0 : (double)dr3["ENLEM"];
                        entGecmis.HIZ = dr3["HIZ"] == DBNull.Value ? 0 : (int)dr3["HIZ"];
                        entGecmis.KM = dr3["CAN_KM"] == DBNull.Value ? 0 : (int)dr3["CAN_KM"];
                        entGecmis.KONTAK = dr3["KONTAK"] == DBNull.Value ? "" : (string)dr3["KONTAK"];
                        entGecmis.YON = dr3["YON"] == DBNull.Value ? 0 : (int)dr3["YON"];
                        entGecmis.TARIH = (dr3["TARIH"]) == DBNull.Value ? "" : ((DateTime)dr3["TARIH"]).ToString("dd.MM.yyyy HH:mm");

                        DateTime txtSonGpsDate = Convert.ToDateTime(dr3["TARIH"]);
                        if (!firstDate.HasValue)
                        {
                            firstDate = txtSonGpsDate;
                        }

                        TimeSpan dif = txtSonGpsDate - firstDate.Value;
                        double timePass = dif.TotalSeconds;
                        // Keeps a point only when more than 60 seconds have passed since the last
                        // kept one. For messages at 10:00:00, 10:00:30, 10:01:05 and 10:02:10, the
                        // first sets the base, 10:00:30 is skipped (30 s), and 10:01:05 (65 s) and
                        // 10:02:10 (65 s) are kept.
                        if (timePass > 60)
                        {
                            gecmis.Add(entGecmis);
                            firstDate = txtSonGpsDate;
                        }
                    }
                    dr3.Close();
                    Db.CloseConnection();
                }

                // Set on both paths, so callers always get an array, never null.
                _return.ARAC_GECMIS = gecmis.ToArray();

                return _return;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.BL, "GetSederHaritaData", true);
            }
        }
    }
}

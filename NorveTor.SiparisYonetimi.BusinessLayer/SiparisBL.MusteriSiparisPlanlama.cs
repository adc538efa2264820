/*
 * Builds the day's order-planning list for dealers and keeps dealer coordinates and route-analysis
 * lookups in the same business class. GetMusteriSipariPlanlama runs one SQL query scoped to the
 * session's firm and the chosen date, then maps each row to a planning object. For each row it
 * derives a suggested quantity from recent discharges and a set of payment options from the
 * dealer's flags. SaveBayiKonumGuncelle checks whether the dealer already has a location row and
 * then inserts or updates one. The other lookups pass their parameters to GetCustomEntities, and
 * every method wraps failures with CreateException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;

using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns one planning row per dealer whose computed order count for the weekday of tarih
        /// is above zero. SIRA_NO numbers the rows from 0 in the order the reader returns them, and
        /// the query has no ORDER BY to fix that order.
        /// </summary>
        public COMPLEX_MUSTERI_SIPARIS_PLANLAMA[] GetMusteriSipariPlanlama(DateTime tarih)
        {
            try
            {

                // Innermost MP: uncancelled planning rows for @LS_FIRMA_ID, each with
                // ORTALAMA_TANK_SEVIYE taken from the dealer's uncancelled customer row. That
                // average is 0 when the tank update is 5 or more hours old, TANK1 alone when TANK2
                // is 0 or null, and otherwise the mean of both rounded to 2 places (40 and 60 give
                // 50). SIPARIS_ADET is 1 when all seven weekday counts are 0 and the positive
                // defined level is at or above a positive average. Otherwise it is that weekday's
                // count, with DATEPART(dw)-1 mapping Monday to 1 under the default DATEFIRST. That
                // count applies only when SEVIYE is 0 or SEVIYE >= the average (level 30, average
                // 25 uses the count; average 35 yields 0). W adds the latest qualifying discharge
                // and the maximum of the last five.
                string sql = @"
SELECT

(SELECT SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = W.SON_SIPARIS_ID) AS SON_TAHLIYE_MIKTARI,
(SELECT SIP.TAHLIYE_TARIHI FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = W.SON_SIPARIS_ID) AS SON_TAHLIYE_TARIHI,
W.BAYI_KODU,
W.BAYI_UNVAN,
W.TANK_1_SEVIYE,
W.TANK_2_SEVIYE,
W.SEVIYE_GUNCELLEME_TARIHI,
W.ORTALAMA_TANK_SEVIYE,
W.TANIMLI_SEVIYE,
W.SIPARIS_ADET,
(SELECT S.BOLGE_ID FROM PO_DB.dbo.SEFER AS S WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.SEFER_ID = S.ID AND SIP.ID = W.SON_SIPARIS_ID)) AS BOLGE_ID,
W.DBS,
W.DTS,
W.SON_5_MAX_MIKTAR
FROM
(
SELECT
MP.BAYI_KODU,
(SELECT TOP 1 MUS.DBS FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL) AS DBS,
(SELECT TOP 1 MUS.DTS FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL) AS DTS,
(SELECT TOP 1 MUS.UNVAN FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL) AS BAYI_UNVAN,
ISNULL((SELECT TOP 1 MUS.TANK1 FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL),0) AS TANK_1_SEVIYE,
ISNULL((SELECT TOP 1 MUS.TANK2 FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL),0) AS TANK_2_SEVIYE,
(SELECT TOP 1 MUS.TANK_UPDATE_TARIH FROM PO_DB.dbo.MUSTERILER AS MUS WHERE MUS.BAYI_KODU = MP.BAYI_KODU AND MUS.IPTAL_TARIHI IS NULL) AS SEVIYE_GUNCELLEME_TARIHI,


(SELECT TOP 1 SIP.ID FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP 
WHERE SIP.IPTAL_TARIHI IS NULL 
AND SIP.TAHLIYE_MIKTAR > 0
AND SIP.GAZ_CEKIMI = 0
AND SIP.TAHLIYE_IPTAL = 0
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.IPTAL_TARIHI IS NULL)
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID AND M.BAYI_KODU = MP.BAYI_KODU)
ORDER BY SIP.TAHLIYE_TARIHI DESC
) AS SON_SIPARIS_ID,

(
SELECT
MAX(Z.TAHLIYE_MIKTAR)
FROM
(
(SELECT TOP 5 SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP 
WHERE SIP.IPTAL_TARIHI IS NULL 
AND SIP.TAHLIYE_MIKTAR > 0
AND SIP.GAZ_CEKIMI = 0
AND SIP.TAHLIYE_IPTAL = 0
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER AS S WHERE S.ID = SIP.SEFER_ID AND S.IPTAL_TARIHI IS NULL)
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID AND M.BAYI_KODU = MP.BAYI_KODU)
ORDER BY SIP.TAHLIYE_TARIHI DESC
) 
) AS Z
)
AS SON_5_MAX_MIKTAR,


CASE 
WHEN 
MP.PAZARTESI_ADET = 0 AND 
MP.SALI_ADET = 0 AND 
MP.CARSAMBA_ADET = 0 AND 
MP.PERSEMBE_ADET = 0 AND 
MP.CUMA_ADET = 0 AND 
MP.CUMARTESI_ADET = 0 AND 
MP.PAZAR_ADET = 0 AND 
MP.SEVIYE > 0 AND
MP.ORTALAMA_TANK_SEVIYE > 0 AND
MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE THEN 1
WHEN (DATEPART(dw,@TARIH) - 1) = 1 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE > 0)) THEN ISNULL(MP.PAZARTESI_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 2 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.SALI_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 3 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.CARSAMBA_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 4 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.PERSEMBE_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 5 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.CUMA_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 6 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.CUMARTESI_ADET,0)
WHEN (DATEPART(dw,@TARIH) - 1) = 0 AND (MP.SEVIYE = 0 OR (MP.SEVIYE >= MP.ORTALAMA_TANK_SEVIYE AND MP.ORTALAMA_TANK_SEVIYE  > 0)) THEN ISNULL(MP.PAZAR_ADET,0)
ELSE 0 END AS SIPARIS_ADET,
MP.SEVIYE AS TANIMLI_SEVIYE,
MP.ORTALAMA_TANK_SEVIYE
FROM 
(
SELECT
P.*,
(
SELECT TOP 1
CASE 
WHEN DATEDIFF(HOUR, M.TANK_UPDATE_TARIH, GETDATE()) >= 5 THEN 0
WHEN ISNULL(M.TANK2,0) = 0 THEN ISNULL(M.TANK1,0) ELSE ROUND(((ISNULL(M.TANK1,0) + ISNULL(M.TANK2,0)) / 2),2) END
FROM PO_DB.dbo.MUSTERILER AS M
WHERE M.BAYI_KODU = P.BAYI_KODU AND M.IPTAL_TARIHI IS NULL
) AS ORTALAMA_TANK_SEVIYE
FROM PO_DB.dbo.MUSTERILER_SIPARIS_PLANLAMA AS P
WHERE P.IPTAL_TARIHI IS NULL AND P.LS_FIRMA_ID = @LS_FIRMA_ID
) AS MP
) AS W
WHERE W.SIPARIS_ADET > 0

";

                // Three payment-option lists, picked per row by the dealer's DTS and DBS flags
                // further down.
                List<string> litDbs = new List<string>();
                List<string> litDts = new List<string>();
                List<string> litPesin = new List<string>();

                litDbs.Add("DBS");
                litDbs.Add("Peşin");

                litDts.Add("DTS");
                litDts.Add("Peşin");

                litPesin.Add("Havale");
                litPesin.Add("Peşin");                

                List<COMPLEX_MUSTERI_SIPARIS_PLANLAMA> ret = new List<COMPLEX_MUSTERI_SIPARIS_PLANLAMA>();
                // The date is sent as yyyy.MM.dd text, so its time of day never reaches the query,
                // and the firm id comes from the current session.
                DbDataReader reader = Db.GetDataReader(sql, new CreaParameter("TARIH", tarih.ToString("yyyy.MM.dd")), new CreaParameter("LS_FIRMA_ID",LsSession.LS_FIRMA_ID));
                int i = 0;
                while (reader.Read())
                {

                    COMPLEX_MUSTERI_SIPARIS_PLANLAMA p = new COMPLEX_MUSTERI_SIPARIS_PLANLAMA();
                    // Direct casts such as (int) and (double) need the column to arrive as exactly
                    // that CLR type, while nulls become 0 or "".
                    p.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)reader["BAYI_KODU"];
                    p.BAYI_UNVAN = reader["BAYI_UNVAN"] == DBNull.Value ? "" : (string)reader["BAYI_UNVAN"];
                    p.ORTALAMA_TANK_SEVIYE = reader["ORTALAMA_TANK_SEVIYE"] == DBNull.Value ? 0 : (double)reader["ORTALAMA_TANK_SEVIYE"];
                    // The tank update time is shown as dd.MM.yyyy text, or as an empty string when
                    // it is null.
                    p.SEVIYE_GUNCELLEME_TARIHI = reader["SEVIYE_GUNCELLEME_TARIHI"] == DBNull.Value ? "" : Convert.ToDateTime(reader["SEVIYE_GUNCELLEME_TARIHI"]).ToString("dd.MM.yyyy");
                    p.SIPARIS_ADET = reader["SIPARIS_ADET"] == DBNull.Value ? 0 : (int)reader["SIPARIS_ADET"];
                    p.TANIMLI_SEVIYE = reader["TANIMLI_SEVIYE"] == DBNull.Value ? 0 : Convert.ToDouble(reader["TANIMLI_SEVIYE"]);
                    p.TANK_1_SEVIYE = reader["TANK_1_SEVIYE"] == DBNull.Value ? 0 : (double)reader["TANK_1_SEVIYE"];
                    p.TANK_2_SEVIYE = reader["TANK_2_SEVIYE"] == DBNull.Value ? 0 : (double)reader["TANK_2_SEVIYE"];
                    p.SON_TAHLIYE_MIKTARI = reader["SON_TAHLIYE_MIKTARI"] == DBNull.Value ? 0 : (double)reader["SON_TAHLIYE_MIKTARI"];
                    // A null maximum, which means the dealer has no qualifying discharge, becomes
                    // 0 and so falls into the first band below.
                    p.SON_5_MAX_MIKTAR = reader["SON_5_MAX_MIKTAR"] == DBNull.Value ? 0 : (double)reader["SON_5_MAX_MIKTAR"];
                    // MIKTAR rounds up to the next multiple of 500 that lies strictly above the
                    // five-discharge maximum, with 500 as the minimum. For example, 0 gives 500,
                    // 1200 gives 1500 and 1500 gives 2000. A negative value matches no branch, so
                    // MIKTAR keeps its default.
                    if (p.SON_5_MAX_MIKTAR >= 0 && p.SON_5_MAX_MIKTAR < 500) {
                        p.MIKTAR = 500;

                    } else if (p.SON_5_MAX_MIKTAR >= 500 && p.SON_5_MAX_MIKTAR < 1000) {

                        p.MIKTAR = 1000;

                    } else if (p.SON_5_MAX_MIKTAR >= 1000 && p.SON_5_MAX_MIKTAR < 1500)
                    {

                        p.MIKTAR = 1500;

                    } else if (p.SON_5_MAX_MIKTAR >= 1500 && p.SON_5_MAX_MIKTAR < 2000)
                    {

                        p.MIKTAR = 2000;

                    } else if (p.SON_5_MAX_MIKTAR >= 2000 && p.SON_5_MAX_MIKTAR < 2500)
                    {

                        p.MIKTAR = 2500;

                    } else if (p.SON_5_MAX_MIKTAR >= 2500 && p.SON_5_MAX_MIKTAR < 3000)
                    {

                        p.MIKTAR = 3000;

                    } else if (p.SON_5_MAX_MIKTAR >= 3000 && p.SON_5_MAX_MIKTAR < 3500)
                    {

                        p.MIKTAR = 3500;

                    } else if (p.SON_5_MAX_MIKTAR >= 3500 && p.SON_5_MAX_MIKTAR < 4000)
                    {

                        p.MIKTAR = 4000;

                    } else if (p.SON_5_MAX_MIKTAR >= 4000 && p.SON_5_MAX_MIKTAR < 4500)
                    {

                        p.MIKTAR = 4500;

                    } else if (p.SON_5_MAX_MIKTAR >= 4500 && p.SON_5_MAX_MIKTAR < 5000)
                    {

                        p.MIKTAR = 5000;

                    } else if (p.SON_5_MAX_MIKTAR >= 5000 && p.SON_5_MAX_MIKTAR < 5500)
                    {

                        p.MIKTAR = 5500;

                    } else if (p.SON_5_MAX_MIKTAR >= 5500 && p.SON_5_MAX_MIKTAR < 6000)
                    {

                        p.MIKTAR = 6000;

                    } else if (p.SON_5_MAX_MIKTAR >= 6000 && p.SON_5_MAX_MIKTAR < 6500)
                    {

                        p.MIKTAR = 6500;

                    } else if (p.SON_5_MAX_MIKTAR >= 6500 && p.SON_5_MAX_MIKTAR < 7000)
                    {

                        p.MIKTAR = 7000;

                    } else if (p.SON_5_MAX_MIKTAR >= 7000 && p.SON_5_MAX_MIKTAR < 7500)
                    {

                        p.MIKTAR = 7500;

                    } else if (p.SON_5_MAX_MIKTAR >= 7500 && p.SON_5_MAX_MIKTAR < 8000)
                    {

                        p.MIKTAR = 8000;

                    } else if (p.SON_5_MAX_MIKTAR >= 8000 && p.SON_5_MAX_MIKTAR < 8500)
                    {

                        p.MIKTAR = 8500;

                    } else if (p.SON_5_MAX_MIKTAR >= 8500 && p.SON_5_MAX_MIKTAR < 9000)
                    {

                        p.MIKTAR = 9000;

                    } else if (p.SON_5_MAX_MIKTAR >= 9000 && p.SON_5_MAX_MIKTAR < 9500)
                    {

                        p.MIKTAR = 9500;

                    } else if (p.SON_5_MAX_MIKTAR >= 9500 && p.SON_5_MAX_MIKTAR < 10000)
                    {

                        p.MIKTAR = 10000;

                    } else if (p.SON_5_MAX_MIKTAR >= 10000 && p.SON_5_MAX_MIKTAR < 10500)
                    {

                        p.MIKTAR = 10500;

                    } else if (p.SON_5_MAX_MIKTAR >= 10500 && p.SON_5_MAX_MIKTAR < 11000)
                    {

                        p.MIKTAR = 11000;

                    } else if (p.SON_5_MAX_MIKTAR >= 11000 && p.SON_5_MAX_MIKTAR < 11500)
                    {

                        p.MIKTAR = 11500;

                    } else if (p.SON_5_MAX_MIKTAR >= 11500 && p.SON_5_MAX_MIKTAR < 12000)
                    {

                        p.MIKTAR = 12000;

                    } else if (p.SON_5_MAX_MIKTAR >= 12000 && p.SON_5_MAX_MIKTAR < 12500)
                    {

                        p.MIKTAR = 12500;

                    } else if (p.SON_5_MAX_MIKTAR >= 12500 && p.SON_5_MAX_MIKTAR < 13000)
                    {

                        p.MIKTAR = 13000;

                    } else if (p.SON_5_MAX_MIKTAR >= 13000)
                    {

                        // The same rule expressed in arithmetic for 13000 and above: 13200 gives
                        // Floor(26.4)+1 = 27, and 27 × 500 = 13500.
                        p.MIKTAR = ((int)Math.Floor(p.SON_5_MAX_MIKTAR / 500) + 1) * 500;

                    }
                    // The last discharge date is cast straight to DateTime and formatted as
                    // dd.MM.yyyy, or "" when no such order exists.
                    p.SON_TAHLIYE_TARIHI = reader["SON_TAHLIYE_TARIHI"] == DBNull.Value ? "" : ((DateTime)reader["SON_TAHLIYE_TARIHI"]).ToString("dd.MM.yyyy");
                    p.SIRA_NO = i;
                    p.BOLGE_ID = reader["BOLGE_ID"] == DBNull.Value ? 0 : (int)reader["BOLGE_ID"];
                    p.DTS = reader["DTS"] == DBNull.Value ? 0 : (int)reader["DTS"];
                    p.DBS = reader["DBS"] == DBNull.Value ? 0 : (int)reader["DBS"];

                    // DTS is checked before DBS, so a dealer with both flags set gets the DTS
                    // list. Flag values other than 0 and 1 that match no branch leave
                    // ODEME_KOSULLARI unset. Each ToArray call gives the row its own array copy.
                    if (p.DTS == 1) {
                        p.ODEME_KOSULLARI = litDts.ToArray();

                    } else if (p.DBS == 1) {

                        p.ODEME_KOSULLARI = litDbs.ToArray();

                    } else if (p.DTS == 0 && p.DBS == 0) {

                        p.ODEME_KOSULLARI = litPesin.ToArray();
                    }

                    ret.Add(p);

                    i++;

                }
                // The reader is closed before the connection, and only after every row has been
                // mapped.
                reader.Close();
                Db.CloseConnection();
                return ret.ToArray();
            }
            catch (Exception hata)
            {
                // On failure the connection is closed, and the error is rethrown wrapped with this
                // method's name.
                Db.CloseConnection();
                throw CreateException(hata, EHataTipi.UNMANAGED, "GetMusteriSipariPlanlama", true);
            }
        }

        public CUSTOM_BAYI_KONUM_GUNCELLE[] GetBayiKonumGuncelle(string bayiKodu)
        {
            try
            {
                // Passes the dealer code as the only parameter to the base class's
                // GetCustomEntities for this entity type.
                return GetCustomEntities<CUSTOM_BAYI_KONUM_GUNCELLE>(new CreaParameter("BAYI_KODU", bayiKodu));

            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.UNMANAGED, "GetBayiKonumGuncelle", true);
            }
        }	

        /// <summary>
        /// Inserts or updates the dealer's location row and returns true; failures surface only as
        /// wrapped exceptions.
        /// </summary>
        public bool SaveBayiKonumGuncelle(string bayiKodu, double enlem , double boylam)
        {
            try
            {
                bool kontrol = false;
                // An existence probe: one row read for the dealer code is enough to choose update
                // over insert.
                DbDataReader reader = Db.GetDataReader("SELECT 1 FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI WHERE BAYI_KODU = @BAYI_KODU", new CreaParameter("BAYI_KODU",bayiKodu));
                if (reader.Read()) {

                    kontrol = true;
                }
                // The reader and connection are closed before the write command runs on Db.
                reader.Close();

                Db.CloseConnection();

                if (kontrol == false)
                {
                    // KOORDINAT is stored as text of the form POINT(longitude latitude), with
                    // longitude first. STR(x,10,8) pads to 10 characters, so a value with a
                    // two-digit integer part keeps only 7 decimals to fit.
                    Db.ExecuteNonQuery("INSERT INTO PO_DB.dbo.MUSTERILER_SEVK_YERLERI(BAYI_KODU, ENLEM, BOYLAM, KOORDINAT) VALUES(@BAYI_KODU, @ENLEM, @BOYLAM, 'POINT(' + str(@BOYLAM,10,8) + ' ' + str(@ENLEM,10,8) + ')' )", new CreaParameter("ENLEM", enlem), new CreaParameter("BOYLAM", boylam), new CreaParameter("BAYI_KODU", bayiKodu));

                }
                else {
                    // The update writes the same fields in the same POINT format as the insert,
                    // for every row with this dealer code.
                    Db.ExecuteNonQuery("UPDATE PO_DB.dbo.MUSTERILER_SEVK_YERLERI SET ENLEM=@ENLEM, BOYLAM=@BOYLAM, KOORDINAT = 'POINT(' + str(@BOYLAM,10,8) + ' ' + str(@ENLEM,10,8) + ')' WHERE BAYI_KODU = @BAYI_KODU", new CreaParameter("ENLEM", enlem), new CreaParameter("BOYLAM", boylam), new CreaParameter("BAYI_KODU", bayiKodu));

                }
                return true;


            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.UNMANAGED, "SaveBayiKonumGuncelle", true);
            }
        }

        public CUSTOM_SEFER_ROTA_ANALIZI_SEFERLER[] GetSeferRotaAliziSeferler(DateTime ilkTarih, DateTime sonTarih)
        {
            try
            {
                // Trips in the date range, filtered by the session's firm and user ids, are passed
                // along with the dates as named parameters.
                return GetCustomEntities<CUSTOM_SEFER_ROTA_ANALIZI_SEFERLER>(new CreaParameter[] { new CreaParameter("ILK_TARIH", ilkTarih), new CreaParameter("SON_TARIH", sonTarih), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID) });
            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.UNMANAGED, "GetSeferRotaAliziSeferler", true);
            }
        }

        public CUSTOM_SEFER_ROTA_ANALIZI_SIPARISLER[] GetSeferRotaAliziSiparisler(int seferId)
        {
            try
            {
                // Only the trip id is passed, so the result holds the order rows linked to that
                // one trip.
                return GetCustomEntities<CUSTOM_SEFER_ROTA_ANALIZI_SIPARISLER>(new CreaParameter[] { new CreaParameter("SEFER_ID", seferId)});
            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.UNMANAGED, "GetSeferRotaAliziSiparisler", true);
            }
        }
    }
}

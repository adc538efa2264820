/*
 * Gathers the reference data a trip-planning screen needs for the current session: dealers with
 * tank levels and coordinates, regions, order-cancellation reasons, tank volumes, terminals,
 * return points, vehicles, operations and carriers. Each method builds a fresh container. Dealers
 * are read row by row from a hand-written SQL data reader, and the other collections come from the
 * generic entity helpers, each sorted by its display field. A collection in the container is left
 * unassigned when its query yields nothing. The session's company and user ids scope the queries,
 * the region-based methods also take a region id, and all three methods rethrow any failure
 * through CreateException as a silent error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;

using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System.Data;
using System.Data.Common;
using MirolorFramework.BLBase.ServerToolkit;
using MessagingToolkit.QRCode.Codec;

namespace NorveTor.SiparisYonetimi.BusinessLayer 
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL 
    {
        #region SEFER_PLANLAMA 

        /// <summary>
        /// Loads the full planning set for the dealers and regions tied to the current user and
        /// company.
        /// </summary>
        public COMPLEX_SEFER_PLANLAMA_DATASET GetSeferPlanlamaDataset()
        {
            try
            {
                COMPLEX_SEFER_PLANLAMA_DATASET _data = new COMPLEX_SEFER_PLANLAMA_DATASET();

                #region BAYİLER

                // Dealers must be uncancelled, belong to the session company, and lie in a region
                // linked to the user through KULLANICI_BOLGE. The title is the dealer code plus
                // the name. Names over 15 characters are cut with SUBSTRING(UNVAN,0,15), which in
                // SQL Server returns the first 14 characters, and then '...' is appended. If no
                // shipment location exists, the coordinate falls back to a fixed POINT literal.
                // The tank date is style 110 (month-day-year) plus the first five characters of
                // style 114 (hours and minutes), so a null TANK_UPDATE_TARIH makes the whole
                // string null.
                string _sqlBayiler =
                    @"

                    SELECT
                    M.BAYI_KODU,
                    CONVERT(NVARCHAR(50), M.BAYI_KODU) + ' ' + CASE WHEN LEN(M.UNVAN) > 15 THEN SUBSTRING(M.UNVAN,0,15) + '...' ELSE M.UNVAN END AS UNVAN,
                    ISNULL((SELECT TOP 1 MS.KOORDINAT FROM DRADARIX.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = M.BAYI_KODU), 'POINT(35.2433 38.9637)') AS KOORDINAT,
                    ISNULL(M.TANK1,0) AS BAYI_TANK1,
                    ISNULL(M.TANK2,0) AS BAYI_TANK2,
                    CONVERT(nvarchar(10), M.TANK_UPDATE_TARIH, 110) + ' ' + CONVERT(nvarchar(5), M.TANK_UPDATE_TARIH, 114) AS BAYI_TANK_TARIH
                    FROM DRADARIX.dbo.MUSTERILER AS M
                    WHERE M.IPTAL_TARIHI IS NULL AND M.LS_FIRMA_ID = @LS_FIRMA_ID
                    AND EXISTS(SELECT 1 FROM DRADARIX.dbo.KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.BOLGE_ID = M.BOLGE_ID)
                    ORDER BY M.UNVAN

                    ";

                List<COMPLEX_SEFER_PLAN_BAYILER> list_Bayiler = new List<COMPLEX_SEFER_PLAN_BAYILER>();
                // Both parameters come from the session, so the same call returns different
                // dealers for different users.
                DbDataReader _reader = Db.GetDataReader(_sqlBayiler, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    , new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));


                while (_reader.Read())
                {
                    COMPLEX_SEFER_PLAN_BAYILER _bayi = new COMPLEX_SEFER_PLAN_BAYILER();

                    // The casts expect BAYI_KODU to arrive as int and the tank columns as double.
                    // A different column type fails here with an InvalidCastException, which
                    // reaches the catch block. ISNULL in the query already turns null tanks into
                    // 0.
                    _bayi.ISTASYON_NO = _reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)_reader["BAYI_KODU"];
                    _bayi.BAYI_UNVAN = _reader["UNVAN"] == DBNull.Value ? "" : (string)_reader["UNVAN"];
                    _bayi.KOORDINAT = _reader["KOORDINAT"] == DBNull.Value ? "" : (string)_reader["KOORDINAT"];
                    // The quantity starts at zero, because this method reads no quantity for a
                    // dealer.
                    _bayi.MIKTAR = 0;
                    _bayi.BAYI_TANK1 = _reader["BAYI_TANK1"] == DBNull.Value ? 0 : (double)_reader["BAYI_TANK1"];
                    _bayi.BAYI_TANK2 = _reader["BAYI_TANK2"] == DBNull.Value ? 0 : (double)_reader["BAYI_TANK2"];
                    // This branch is taken whenever the tank update date is null, because the
                    // concatenated SQL string is then null as well.
                    _bayi.BAYI_TANK_TARIH = _reader["BAYI_TANK_TARIH"] == DBNull.Value ? "" : (string)_reader["BAYI_TANK_TARIH"];


                    list_Bayiler.Add(_bayi);
                }
                // The reader and connection are closed here, before the generic helpers below run
                // their own queries through Db.
                _reader.Close();
                Db.CloseConnection();

                // The list is never null at this point, so only the count matters. With no rows,
                // BAYILER keeps its default value.
                if (list_Bayiler != null && list_Bayiler.Count > 0)
                {
                    _data.BAYILER = list_Bayiler.ToArray();
                }

                #endregion
                #region BÖLGELER

                // Regions are selected by user id alone and then ordered by name.
                COSTUM_BOLGELER[] _bolgeler = GetCustomEntities<COSTUM_BOLGELER>(new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                if (_bolgeler != null && _bolgeler.Count() > 0)
                {
                    _data.BOLGELER = _bolgeler.OrderBy(x => x.BOLGE_ADI).ToArray();
                }

                #endregion
                #region TABLO_ACIKLAMA

                // Cancellation reasons are the TABLO_ACIKLAMA rows whose TABLO is 'SIPARIS_IPTAL',
                // ordered by their text.
                TABLO_ACIKLAMA[] _tabloac = GetEntities<TABLO_ACIKLAMA>("TABLO=@TABLO", new CreaParameter("TABLO", "SIPARIS_IPTAL"));

                if (_tabloac != null && _tabloac.Count() > 0)
                {
                    _data.SIPARIS_IPTAL_NEDENLER = _tabloac.OrderBy(x => x.ACIKLAMA).ToArray();
                }

                #endregion
                #region TANK_HACIMLER
                // Tank volumes are sorted ascending by HACIM.
                CUSTOM_TANK_HACIMLAERI[] _hacim = GetCustomEntities<CUSTOM_TANK_HACIMLAERI>(new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                if (_hacim != null && _hacim.Count() > 0)
                {
                    _data.TANK_HACIMLER = _hacim.OrderBy(x => x.HACIM).ToArray();
                }
                #endregion

                #region TERMINALLER
                COMPLEX_SEFER_PLAN_TERMINALLER[] _terminaller = GetCustomEntities<COMPLEX_SEFER_PLAN_TERMINALLER>(
                    new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                if (_terminaller != null && _terminaller.Count() > 0)
                {
                    _data.TERMINALLER = _terminaller.OrderBy(x => x.ADI).ToArray();
                }
                #endregion
                #region DÖNÜS YERLERİ
                COMPLEX_SEFER_PLAN_DONUS_YERLERI[] _donusyerleri = GetCustomEntities<COMPLEX_SEFER_PLAN_DONUS_YERLERI>(new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    , new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                if (_donusyerleri != null && _donusyerleri.Count() > 0)
                {
                    _data.DONUS_YERLERI = _donusyerleri.OrderBy(x => x.ADI).ToArray();
                }
                #endregion
                #region ARAÇLLAR
                COMPLEX_SEFER_PLAN_ARACLAR[] _araclar = GetCustomEntities<COMPLEX_SEFER_PLAN_ARACLAR>(
                    new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                if (_araclar != null && _araclar.Count() > 0)
                {
                    _data.ARACLAR = _araclar.OrderBy(x => x.PLAKA).ToArray();
                }


                #endregion
                #region OPERASYONLAR
                CUSTOM_OPERASYONLAR[] _OPERASYON = GetCustomEntities<CUSTOM_OPERASYONLAR>(
                   new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                if (_OPERASYON != null && _OPERASYON.Count() > 0)
                {
                    _data.OPERASYONLAR = _OPERASYON.OrderBy(x => x.ADI).ToArray();
                }
                #endregion

                return _data;
            }
            catch (Exception ex)
            {
                // Any error, including an invalid cast while reading, is wrapped as a silent error
                // under this method's name.
                throw CreateException(ex, EHataTipi.SessizHata, "GetSeferPlanlamaDataset", true);
            }
        }

        /// <summary>
        /// Loads a smaller planning set for one region: dealers still free for a new trip,
        /// terminals, return points and carriers.
        /// </summary>
        public COMPLEX_SEFER_PLANLAMA_DATASET GetSeferPlanlamaDatasetYeni(int bolgeId)
        {
            try
            {
                COMPLEX_SEFER_PLANLAMA_DATASET _data = new COMPLEX_SEFER_PLANLAMA_DATASET();

                #region BAYİLER

                // The temp table collects customer ids from uncancelled orders on trips that are
                // uncancelled, not yet returned, and loaded within the last 30 days. Dealers found
                // in it are left out, so only dealers without such an open trip order appear.
                // Dealers marked PASIF = 1 are also left out. Filtering uses the given region id
                // rather than the user's region links. The table is dropped at the end so that a
                // later batch on the same connection can create it again.
                string _sqlBayiler =
                    @"

CREATE TABLE #tempSip (
[MUSTERI_ID] INT NULL,
)   

insert #tempSip
select  sip.MUSTERI_ID from DRADARIX.dbo.SEFER_SIPARISLER sip 
where sip.IPTAL_TARIHI is null
and exists(select 1 from DRADARIX.dbo.SEFER s where s.ID = sip.SEFER_ID and s.IPTAL_TARIHI is null and s.DONUS_TARIHI is null and s.YUKLEME_TARIHI > DATEADD(day, -30, getdate()))


SELECT
M.BAYI_KODU,
CONVERT(NVARCHAR(50), M.BAYI_KODU) + ' ' + CASE WHEN LEN(M.UNVAN) > 15 THEN SUBSTRING(M.UNVAN,0,15) + '...' ELSE M.UNVAN END AS UNVAN,
ISNULL((SELECT TOP 1 MS.KOORDINAT FROM DRADARIX.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = M.BAYI_KODU), 'POINT(35.2433 38.9637)') AS KOORDINAT,
(SELECT TOP 1 MS.ENLEM FROM DRADARIX.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = M.BAYI_KODU) AS ENLEM,
(SELECT TOP 1 MS.BOYLAM FROM DRADARIX.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = M.BAYI_KODU) AS BOYLAM,
ISNULL(M.TANK1,0) AS BAYI_TANK1,
ISNULL(M.TANK2,0) AS BAYI_TANK2,
CONVERT(nvarchar(10), M.TANK_UPDATE_TARIH, 110) + ' ' + CONVERT(nvarchar(5), M.TANK_UPDATE_TARIH, 114) AS BAYI_TANK_TARIH
FROM DRADARIX.dbo.MUSTERILER AS M 
WHERE 
M.IPTAL_TARIHI IS NULL 
AND M.LS_FIRMA_ID = @LS_FIRMA_ID
and m.BOLGE_ID = @BOLGE_ID
AND not exists(select 1 from #tempSip t where t.MUSTERI_ID = m.ID)
and (m.PASIF = 0 or m.PASIF is null)
ORDER BY M.UNVAN

DROP TABLE #tempSip

                    ";

                List<COMPLEX_SEFER_PLAN_BAYILER> list_Bayiler = new List<COMPLEX_SEFER_PLAN_BAYILER>();
                // BOLGE_ID drives the region filter. The query text shown does not refer to
                // KULLANICI_ID.
                DbDataReader _reader = Db.GetDataReader(_sqlBayiler, new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    , new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID), new CreaParameter("BOLGE_ID", bolgeId));


                while (_reader.Read())
                {
                    COMPLEX_SEFER_PLAN_BAYILER _bayi = new COMPLEX_SEFER_PLAN_BAYILER();

                    _bayi.ISTASYON_NO = _reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)_reader["BAYI_KODU"];
                    _bayi.BAYI_UNVAN = _reader["UNVAN"] == DBNull.Value ? "" : (string)_reader["UNVAN"];
                    _bayi.KOORDINAT = _reader["KOORDINAT"] == DBNull.Value ? "" : (string)_reader["KOORDINAT"];
                    _bayi.MIKTAR = 0;
                    _bayi.BAYI_TANK1 = _reader["BAYI_TANK1"] == DBNull.Value ? 0 : (double)_reader["BAYI_TANK1"];
                    _bayi.BAYI_TANK2 = _reader["BAYI_TANK2"] == DBNull.Value ? 0 : (double)_reader["BAYI_TANK2"];
                    _bayi.BAYI_TANK_TARIH = _reader["BAYI_TANK_TARIH"] == DBNull.Value ? "" : (string)_reader["BAYI_TANK_TARIH"];
                    // Unlike KOORDINAT, ENLEM and BOYLAM have no fallback in SQL. A dealer without
                    // a shipment location therefore gets 0 for both, while its KOORDINAT still
                    // holds the fixed POINT.
                    _bayi.ENLEM = _reader["ENLEM"] == DBNull.Value ? 0 : (double)_reader["ENLEM"];
                    _bayi.BOYLAM = _reader["BOYLAM"] == DBNull.Value ? 0 : (double)_reader["BOYLAM"];


                    list_Bayiler.Add(_bayi);
                }
                _reader.Close();
                // The connection is closed before the entity helpers below are called, matching
                // the order used in the full dataset method.
                Db.CloseConnection();

                if (list_Bayiler != null && list_Bayiler.Count > 0)
                {
                    _data.BAYILER = list_Bayiler.ToArray();
                }

                #endregion
                #region TERMINALLER
                COMPLEX_SEFER_PLAN_TERMINALLER[] _terminaller = GetCustomEntities<COMPLEX_SEFER_PLAN_TERMINALLER>(
                    new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));

                if (_terminaller != null && _terminaller.Count() > 0)
                {
                    _data.TERMINALLER = _terminaller.OrderBy(x => x.ADI).ToArray();
                }
                #endregion
                #region DÖNÜS YERLERİ
                COMPLEX_SEFER_PLAN_DONUS_YERLERI[] _donusyerleri = GetCustomEntities<COMPLEX_SEFER_PLAN_DONUS_YERLERI>(new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                    , new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));

                if (_donusyerleri != null && _donusyerleri.Count() > 0)
                {
                    _data.DONUS_YERLERI = _donusyerleri.OrderBy(x => x.ADI).ToArray();
                }
                #endregion

                #region NAKLIYECILER
                // Carriers are filtered by both user and region, then ordered by title.
                COSTUM_NAKLIYECILER[] _nakliyeciler = GetCustomEntities<COSTUM_NAKLIYECILER>(new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
                    new CreaParameter("BOLGE_ID", bolgeId));

                if (_nakliyeciler != null && _nakliyeciler.Count() > 0)
                {
                    _data.NAKLIYECILER = _nakliyeciler.OrderBy(x => x.UNVAN).ToArray();
                }
                #endregion

                return _data;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.SessizHata, "GetSeferPlanlamaDataset", true);
            }
        }

        /// <summary>
        /// Returns the dealers and carriers for one region on a given loading date, in a single
        /// trip-plan object.
        /// </summary>
        public COMPLEX_SEFER_PLAN GetSeferPlanBayiler(int bolgeId, string yuklemeTarihi)
        {
            try
            {
                COMPLEX_SEFER_PLAN _info = new COMPLEX_SEFER_PLAN();

                // The date string is converted with GetDateTime before it is passed as a
                // parameter. ROTALAMA is passed as -1, and the dealer array is kept in the order
                // the helper returns it.
                _info.BAYILER = GetCustomEntities<COMPLEX_SEFER_PLAN_BAYILER>(new CreaParameter("BOLGE_ID", bolgeId),
                    new CreaParameter("YUKLEME_TARIHI", yuklemeTarihi.GetDateTime()), new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("ROTALAMA", -1));

                // This call has no null or empty guard, unlike the other sections. If the helper
                // returned null, OrderBy would throw ArgumentNullException, and the catch below
                // would wrap and rethrow it.
                _info.NAKLIYECILER = GetCustomEntities<COSTUM_NAKLIYECILER>(new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
                    new CreaParameter("BOLGE_ID", bolgeId))
                    .OrderBy(x => x.UNVAN).ToArray();

                return _info;
            }
            catch (Exception ex)
            {
                // Failures are reported under the operation name given here as a silent error.
                throw CreateException(ex, EHataTipi.SessizHata, "GetSeferPlanlBayiler", true);
            }
        }
        #endregion





    }
}

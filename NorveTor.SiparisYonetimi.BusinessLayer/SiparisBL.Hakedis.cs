/*
 * Builds payment-period (hakedis) data for trips (SEFER) and records which trips a saved hakedis
 * covers. The two read methods run a SQL Server query scoped to the session's LS_FIRMA_ID and an
 * operation id, add optional carrier and region filters, and map each result row into a DTO array.
 * GetHakedisSeferler returns one row per trip with its billable km and freight amount.
 * GetHakedisHaftalikInceleme groups those trips into day-of-month bands and adds a rent amount.
 * SaveHakedis and SaveSeferKilitle write back to the SEFER table, each inside one transaction that
 * is rolled back and rethrown on any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.BLBase;
using System.ServiceModel;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns one CUSTOM_HAKEDIS_SEFER per non-cancelled trip of the given operation whose
        /// reference date falls in the range, ordered by carrier name and then region name. Null or
        /// empty id arrays mean no carrier or region filter.
        /// </summary>
        public CUSTOM_HAKEDIS_SEFER[] GetHakedisSeferler(int[] nakliyeciId, int[] bolgeId, DateTime ilkTarih, DateTime sonTarih, int operasyonId)
        {
            try
            {
                // The inner query W works out the per-trip km parts, and the outer SELECT combines
                // them. SEFER_KM = NAKLIYECI_KM + EKLENEN_KM - KESILEN_KM, and NAVLUN_UCRET =
                // SEFER_KM * NAVLUN_BIRIM_UCRET. NAKLIYECI_KM is DONUS_KM - YUKLEME_KM only when
                // both odometer values are non-zero, otherwise 0. Example: 1000 and 1350 give 350,
                // adding 20 and cutting 10 gives SEFER_KM 360, and a unit price of 2.5 gives 900.
                // If no price row matches, NAVLUN_UCRET is NULL. Dates are compared by day only,
                // because style 121 cut to 10 characters drops the time. When @OPERASYON_ID is 1
                // the range is tested on DONUS_TARIHI, otherwise on YUKLEME_TARIHI.
                string SQL = @"
SELECT
W.*,
((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) AS SEFER_KM,
(((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) * W.NAVLUN_BIRIM_UCRET) AS NAVLUN_UCRET
FROM
(
SELECT
S.ID,
S.KILITLE,
S.TOPLAM_YUKLEME_MIKTARI,
(SELECT TOP 1 A.PLAKA FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(SELECT TOP 1 ARC.TUR FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID =  S.KAMYON_CEKICI_ID) AS PLAKA_TURU,
S.YUKLEME_TARIHI,
S.DONUS_TARIHI,
CASE WHEN S.YUKLEME_KM <> 0 AND S.DONUS_KM <> 0 THEN 'TAMAMLANDI' ELSE 'DEVAM_EDIYOR' END AS STATU,
(CASE WHEN ISNULL(S.DONUS_KM, 0) <> 0 AND ISNULL(S.YUKLEME_KM, 0) <> 0 THEN (S.DONUS_KM - S.YUKLEME_KM) ELSE 0 END) AS NAKLIYECI_KM,
S.ATS_KM AS ARAC_TAKIP_KM,
ISNULL((SELECT
SUM(SIP.DUZELTME_KM)
FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP
WHERE 
SIP.SEFER_ID = S.ID
AND SIP.IPTAL_TARIHI IS NULL), 0) AS KESILEN_KM,
ISNULL((SELECT
SEV.KM
FROM PO_DB.DBO.SEFER_ILAVE_KM AS SEV
WHERE 
SEV.SEFER_BASLANGIC = S.DONUS_BOLGE
AND SEV.SEFER_BITIS = S.TERMINAL_ID
AND SEV.IPTAL_TARIHI IS NULL), 0) AS EKLENEN_KM,
0 AS IXDETEC_ARSIV_KM,
(SELECT TOP 1 B.FIYAT FROM PO_DB.DBO.BIRIM_FIYATLAR AS B 
WHERE 
(
(CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121)))
OR CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH  , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121))
)
AND B.BOLGE_ID = S.BOLGE_ID 
AND B.NAKLIYECI_ID = S.NAKLIYECI_ID 
AND (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE B.TANK_HACMI END)  = (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE (SELECT TOP 1 (SELECT TOP 1 T.HACMI FROM PO_DB.DBO.TANKLAR AS T WHERE T.ID = A.TANK_ID) FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) END)
AND (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE B.ARAC_TURU END)  = (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE (SELECT TOP 1 ARC.TUR FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID =  S.KAMYON_CEKICI_ID) END)
AND B.OPERASYON_ID = @OPERASYON_ID
AND B.TUR = 'NAVLUN') AS NAVLUN_BIRIM_UCRET,
S.BOLGE_ADI,
(SELECT O.UNVAN FROM PO_DB.dbo.OPERATOR_FIRMA AS O WHERE O.ID = S.NAKLIYECI_ID) AS NAKLIYECI_ADI
FROM SEFER AS S
WHERE
S.LS_FIRMA_ID = @LS_FIRMA_ID
AND CONVERT(datetime, CONVERT(nvarchar(10), (CASE WHEN @OPERASYON_ID = 1 THEN S.DONUS_TARIHI ELSE S.YUKLEME_TARIHI END), 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) 
AND CONVERT(datetime, CONVERT(nvarchar(10), (CASE WHEN @OPERASYON_ID = 1 THEN S.DONUS_TARIHI ELSE S.YUKLEME_TARIHI END), 121)) <= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH, 121))
AND S.IPTAL_TARIHI IS NULL
AND S.OPERASYON_ID = @OPERASYON_ID
{0}
{1}
) AS W 
ORDER BY W.NAKLIYECI_ADI, W.BOLGE_ADI
";
                // Turns the carrier ids into one OR group that fills the {0} slot. For ids {3, 7}
                // the loop yields " S.NAKLIYECI_ID = 3 OR S.NAKLIYECI_ID = 7 OR". The ids are
                // ints, so only digits and a possible minus sign reach the SQL text.
                string nakliyecilerective = string.Empty;
                if (nakliyeciId != null && nakliyeciId.Length > 0)
                {
                    for (int i = 0; i < nakliyeciId.Length; i++)
                    {
                        nakliyecilerective += " S.NAKLIYECI_ID = " + nakliyeciId[i].ToString() + " OR";
                    }
                }
                // Substring drops the trailing "OR", which gives "AND (  S.NAKLIYECI_ID = 3 OR
                // S.NAKLIYECI_ID = 7 )". An empty string leaves {0} blank, so no carrier condition
                // is applied.
                nakliyecilerective = !string.IsNullOrEmpty(nakliyecilerective) ? "AND ( " + nakliyecilerective.Substring(0, nakliyecilerective.Length - 2) + ")" : "";

                // Builds the region filter for {1} in the same way, including the trailing "OR"
                // removal.
                string bolgelerective = string.Empty;
                if (bolgeId != null && bolgeId.Length > 0)
                {
                    for (int i = 0; i < bolgeId.Length; i++)
                    {
                        bolgelerective += " S.BOLGE_ID = " + bolgeId[i].ToString() + " OR";
                    }
                }
                bolgelerective = !string.IsNullOrEmpty(bolgelerective) ? "AND ( " + bolgelerective.Substring(0, bolgelerective.Length - 2) + ")" : "";

                List<CUSTOM_HAKEDIS_SEFER> list = new List<CUSTOM_HAKEDIS_SEFER>();
                // string.Format fills only the {0} and {1} slots. Company, dates and operation go
                // in as named parameters. The reader is read to the end before it is closed.
                System.Data.Common.DbDataReader reader =
                    Db.GetDataReader(string.Format(SQL, nakliyecilerective, bolgelerective),
                                    new CreaParameter[] { 
                                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), 
                                        new CreaParameter("ILK_TARIH", ilkTarih), 
                                        new CreaParameter("SON_TARIH", sonTarih),
                                        new CreaParameter("OPERASYON_ID", operasyonId)
                                    }
                                    );

                // Each column is checked for DBNull before the cast. Numbers fall back to 0,
                // strings to "", and only the two date fields stay null.
                while (reader.Read())
                {
                    CUSTOM_HAKEDIS_SEFER entity = new CUSTOM_HAKEDIS_SEFER();
                    // The casts must match the provider's column types. ID is read as a
                    // non-nullable long, while most km columns come back as int.
                    entity.ARAC_TAKIP_KM = reader["ARAC_TAKIP_KM"] == DBNull.Value ? 0 : (double?)reader["ARAC_TAKIP_KM"];
                    entity.IXDETEC_ARSIV_KM = reader["IXDETEC_ARSIV_KM"] == DBNull.Value ? 0 : (int?)reader["IXDETEC_ARSIV_KM"];
                    entity.DONUS_TARIHI = reader["DONUS_TARIHI"] == DBNull.Value ? null : (DateTime?)reader["DONUS_TARIHI"];
                    entity.EKLENEN_KM = reader["EKLENEN_KM"] == DBNull.Value ? 0 : (int?)reader["EKLENEN_KM"];
                    entity.ID = reader["ID"] == DBNull.Value ? 0 : (long)reader["ID"];
                    entity.KESILEN_KM = reader["KESILEN_KM"] == DBNull.Value ? 0 : (int?)reader["KESILEN_KM"];
                    entity.NAKLIYECI_KM = reader["NAKLIYECI_KM"] == DBNull.Value ? 0 : (int?)reader["NAKLIYECI_KM"];
                    // A trip with no matching BIRIM_FIYATLAR row reaches here with NULL price and
                    // NULL amount, and both are stored as 0.
                    entity.NAVLUN_BIRIM_UCRET = reader["NAVLUN_BIRIM_UCRET"] == DBNull.Value ? 0 : (double?)reader["NAVLUN_BIRIM_UCRET"];
                    entity.NAVLUN_UCRET = reader["NAVLUN_UCRET"] == DBNull.Value ? 0 : (double?)reader["NAVLUN_UCRET"];
                    entity.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : (string)reader["PLAKA"];
                    entity.SEFER_KM = reader["SEFER_KM"] == DBNull.Value ? 0 : (int?)reader["SEFER_KM"];
                    entity.STATU = reader["STATU"] == DBNull.Value ? "" : (string)reader["STATU"];
                    entity.TOPLAM_YUKLEME_MIKTARI = reader["TOPLAM_YUKLEME_MIKTARI"] == DBNull.Value ? 0 : (double?)reader["TOPLAM_YUKLEME_MIKTARI"];
                    entity.YUKLEME_TARIHI = reader["YUKLEME_TARIHI"] == DBNull.Value ? null : (DateTime?)reader["YUKLEME_TARIHI"];
                    entity.NAKLIYECI = reader["NAKLIYECI_ADI"] == DBNull.Value ? "" : (string)reader["NAKLIYECI_ADI"];
                    entity.BOLGE = reader["BOLGE_ADI"] == DBNull.Value ? "" : (string)reader["BOLGE_ADI"];
                    // KILITLE is the value written by SaveSeferKilitle, passed through unchanged.
                    entity.KILITLE = reader["KILITLE"] == DBNull.Value ? 0 : (int?)reader["KILITLE"];
                    entity.PLAKA_TURU = reader["PLAKA_TURU"] == DBNull.Value ? "" : (string)reader["PLAKA_TURU"];
                    list.Add(entity);
                }
                reader.Close();
                // The connection is closed only on the success path, after the reader.
                Db.CloseConnection();
                return list.ToArray();
            }
            catch (Exception ex)
            {
                // Any error is wrapped by CreateException with the INFORMER type and this method's
                // name, and the result is thrown.
                throw CreateException(ex, EHataTipi.INFORMER, "GetHakedisSeferler", true);
            }
        }

        /// <summary>
        /// Returns one row per distinct combination of plate, carrier, region, freight price, rent
        /// price and rent-day count. Trip km are split into five day-of-month bands plus a total,
        /// and freight and rent amounts are added. The filters and parameters work as in
        /// GetHakedisSeferler.
        /// </summary>
        public COMPLEX_HAKKEDIS_HAFTALIK_INCELEME[] GetHakedisHaftalikInceleme(int[] nakliyeciId, int[] bolgeId, DateTime ilkTarih, DateTime sonTarih, int operasyonId)
        {
            try
            {
                // Level W repeats the per-trip km and freight-price logic and adds
                // KIRA_BIRIM_UCRET, a second price lookup with TUR 'KIRA'. It also adds KIRA_GUN,
                // a count of non-cancelled GUNLUK_ARAC_DURUMLARI rows for the vehicle in the range
                // whose status definition has KIRA = 0. Level X groups the rows and sums SEFER_KM
                // into bands by DAY(DONUS_TARIHI): 1–7, 8–14, 15–21, 22–28 and 29–31. A trip with
                // a NULL DONUS_TARIHI falls into no band but still counts in TOPLAM_KM. X also
                // turns the count into 30 - count. Level Y multiplies the figures. Example: 4
                // counted days give KIRA_GUN 26, and a rent price of 100 gives KIRA_TOPLAM_UCRET
                // 2600. TOPLAM_KM 1200 at 2.5 gives 3000, and a missing price turns either amount
                // into 0 through ISNULL.
                string SQL = @"
SELECT
Y.*,
ISNULL((Y.TOPLAM_KM * Y.NAVLUN_BIRIM_UCRET), 0) AS NAVLUN_TOPLAM_UCRET,
ISNULL((Y.KIRA_GUN * Y.KIRA_BIRIM_UCRET), 0) AS KIRA_TOPLAM_UCRET
FROM
(
SELECT
X.PLAKA,
(SELECT O.UNVAN FROM PO_DB.dbo.OPERATOR_FIRMA AS O WHERE O.ID = X.NAKLIYECI_ID) AS NAKLIYECI_ADI,
X.BOLGE_ADI,
X.NAVLUN_BIRIM_UCRET,
X.KIRA_BIRIM_UCRET,
(30 - X.KIRA_GUN) AS KIRA_GUN,
SUM(CASE WHEN X.GUN >= 1 AND X.GUN <= 7 THEN X.SEFER_KM ELSE 0 END) AS 'BIR_YEDI',
SUM(CASE WHEN X.GUN >= 8 AND X.GUN <= 14 THEN X.SEFER_KM ELSE 0 END) AS 'SEKIZ_ONDORT',
SUM(CASE WHEN X.GUN >= 15 AND X.GUN <= 21 THEN X.SEFER_KM ELSE 0 END) AS 'ONBES_YIRMIBIR',
SUM(CASE WHEN X.GUN >= 22 AND X.GUN <= 28 THEN X.SEFER_KM ELSE 0 END) AS 'YIRMIIKI_YIRMISEKIZ',
SUM(CASE WHEN X.GUN >= 29 AND X.GUN <= 31 THEN X.SEFER_KM ELSE 0 END) AS 'YIRMIDOKUS_OTUZBIR',
SUM(X.SEFER_KM) AS TOPLAM_KM
FROM
(
SELECT
W.*,
((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) AS SEFER_KM,
(((W.NAKLIYECI_KM + W.EKLENEN_KM) - W.KESILEN_KM) * W.NAVLUN_BIRIM_UCRET) AS NAVLUN_UCRET
FROM
(
SELECT
(SELECT TOP 1 A.PLAKA FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(CASE WHEN ISNULL(S.DONUS_KM, 0) <> 0 AND ISNULL(S.YUKLEME_KM, 0) <> 0 THEN (S.DONUS_KM - S.YUKLEME_KM) ELSE 0 END) AS NAKLIYECI_KM,
S.ATS_KM AS ARAC_TAKIP_KM,
ISNULL((SELECT
SUM(SIP.DUZELTME_KM)
FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP
WHERE 
SIP.SEFER_ID = S.ID
AND SIP.IPTAL_TARIHI IS NULL), 0) AS KESILEN_KM,
ISNULL((SELECT
SEV.KM
FROM PO_DB.DBO.SEFER_ILAVE_KM AS SEV
WHERE 
SEV.SEFER_BASLANGIC = S.DONUS_BOLGE
AND SEV.SEFER_BITIS = S.TERMINAL_ID
AND SEV.IPTAL_TARIHI IS NULL), 0) AS EKLENEN_KM,
0 AS IXDETEC_ARSIV_KM,
(SELECT TOP 1 B.FIYAT FROM PO_DB.DBO.BIRIM_FIYATLAR AS B 
WHERE 
(
(CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121)))
OR CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH  , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121))
)
AND B.BOLGE_ID = S.BOLGE_ID 
AND B.NAKLIYECI_ID = S.NAKLIYECI_ID 
AND (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE B.TANK_HACMI END)  = (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE (SELECT TOP 1 (SELECT TOP 1 T.HACMI FROM PO_DB.DBO.TANKLAR AS T WHERE T.ID = A.TANK_ID) FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) END)
AND (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE B.ARAC_TURU END)  = (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE (SELECT TOP 1 ARC.TUR FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID =  S.KAMYON_CEKICI_ID) END)
AND B.OPERASYON_ID = @OPERASYON_ID
AND B.TUR = 'NAVLUN') AS NAVLUN_BIRIM_UCRET,
(SELECT TOP 1 B.FIYAT FROM PO_DB.DBO.BIRIM_FIYATLAR AS B 
WHERE 
(
(CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) = CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121)))
OR CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH  , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), B.BASLANGIC_TARIH , 121)) AND CONVERT(datetime, CONVERT(nvarchar(10), B.BITIS_TARIH , 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH , 121))
)
AND B.BOLGE_ID = S.BOLGE_ID 
AND B.NAKLIYECI_ID = S.NAKLIYECI_ID 
AND (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE B.TANK_HACMI END)  = (CASE WHEN @OPERASYON_ID = 2 THEN '-1' ELSE (SELECT TOP 1 (SELECT TOP 1 T.HACMI FROM PO_DB.DBO.TANKLAR AS T WHERE T.ID = A.TANK_ID) FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) END)
AND (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE B.ARAC_TURU END)  = (CASE WHEN @OPERASYON_ID = 1 THEN '-1' ELSE (SELECT TOP 1 ARC.TUR FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID =  S.KAMYON_CEKICI_ID) END)
AND B.OPERASYON_ID = @OPERASYON_ID
AND B.TUR = 'KIRA') AS KIRA_BIRIM_UCRET,
DAY(S.DONUS_TARIHI) AS GUN,
S.NAKLIYECI_ID,
S.BOLGE_ADI,
(
SELECT
COUNT(1) AS ADET
FROM PO_DB.dbo.GUNLUK_ARAC_DURUMLARI AS G
WHERE 
G.IPTAL_TARIHI IS NULL
AND EXISTS(SELECT 1 FROM PO_DB.dbo.ARAC_DURUM_TANIMLARI AS T WHERE T.ID = G.DURUM_ID AND T.KIRA = 0)
AND G.ARAC_ID = S.KAMYON_CEKICI_ID
AND CONVERT(datetime, CONVERT(nvarchar(10), G.TARIH, 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) 
AND CONVERT(datetime, CONVERT(nvarchar(10), G.TARIH, 121)) <= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH, 121))
) AS KIRA_GUN
FROM SEFER AS S
WHERE
S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.OPERASYON_ID = @OPERASYON_ID 
{0}
{1}
AND CONVERT(datetime, CONVERT(nvarchar(10), (CASE WHEN @OPERASYON_ID = 1 THEN S.DONUS_TARIHI ELSE S.YUKLEME_TARIHI END), 121)) >= CONVERT(datetime, CONVERT(nvarchar(10), @ILK_TARIH , 121)) 
AND CONVERT(datetime, CONVERT(nvarchar(10), (CASE WHEN @OPERASYON_ID = 1 THEN S.DONUS_TARIHI ELSE S.YUKLEME_TARIHI END), 121)) <= CONVERT(datetime, CONVERT(nvarchar(10), @SON_TARIH, 121))
AND S.IPTAL_TARIHI IS NULL
) AS W 
) AS X GROUP BY X.PLAKA, X.NAKLIYECI_ID, X.BOLGE_ADI, X.NAVLUN_BIRIM_UCRET, X.KIRA_BIRIM_UCRET, X.KIRA_GUN
) AS Y
";
                // Builds the carrier and region OR groups for {0} and {1}. In this query they sit
                // before the date conditions, and the result is the same, since every condition is
                // ANDed.
                string nakliyecilerective = string.Empty;
                if (nakliyeciId != null && nakliyeciId.Length > 0)
                {
                    for (int i = 0; i < nakliyeciId.Length; i++)
                    {
                        nakliyecilerective += " S.NAKLIYECI_ID = " + nakliyeciId[i].ToString() + " OR";
                    }
                }
                nakliyecilerective = !string.IsNullOrEmpty(nakliyecilerective) ? "AND ( " + nakliyecilerective.Substring(0, nakliyecilerective.Length - 2) + ")" : "";

                string bolgelerective = string.Empty;
                if (bolgeId != null && bolgeId.Length > 0)
                {
                    for (int i = 0; i < bolgeId.Length; i++)
                    {
                        bolgelerective += " S.BOLGE_ID = " + bolgeId[i].ToString() + " OR";
                    }
                }
                bolgelerective = !string.IsNullOrEmpty(bolgelerective) ? "AND ( " + bolgelerective.Substring(0, bolgelerective.Length - 2) + ")" : "";

                List<COMPLEX_HAKKEDIS_HAFTALIK_INCELEME> list = new List<COMPLEX_HAKKEDIS_HAFTALIK_INCELEME>();
                // Uses the same four named parameters as GetHakedisSeferler. The SQL has no ORDER
                // BY, so row order is not fixed.
                System.Data.Common.DbDataReader reader =
                    Db.GetDataReader(string.Format(SQL, nakliyecilerective, bolgelerective),
                                    new CreaParameter[] { 
                                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), 
                                        new CreaParameter("ILK_TARIH", ilkTarih), 
                                        new CreaParameter("SON_TARIH", sonTarih),
                                        new CreaParameter("OPERASYON_ID", operasyonId)
                                    }
                                    );

                // Maps each grouped row. NULL numbers become 0 and NULL names become "".
                while (reader.Read())
                {
                    COMPLEX_HAKKEDIS_HAFTALIK_INCELEME entity = new COMPLEX_HAKKEDIS_HAFTALIK_INCELEME();
                    // KIRA_GUN here is already 30 minus the counted days, not the raw count, and
                    // it can be negative if more than 30 rows are counted.
                    entity.KIRA_GUN = reader["KIRA_GUN"] == DBNull.Value ? 0 : (int?)reader["KIRA_GUN"];
                    entity.KIRA_BIRIM_UCRET = reader["KIRA_BIRIM_UCRET"] == DBNull.Value ? 0 : (double?)reader["KIRA_BIRIM_UCRET"];
                    entity.KIRA_TOPLAM_UCRET = reader["KIRA_TOPLAM_UCRET"] == DBNull.Value ? 0 : (double?)reader["KIRA_TOPLAM_UCRET"];
                    entity.NAVLUN_BIRIM_UCRET = reader["NAVLUN_BIRIM_UCRET"] == DBNull.Value ? 0 : (double?)reader["NAVLUN_BIRIM_UCRET"];
                    entity.NAVLUN_TOPLAM_UCRET = reader["NAVLUN_TOPLAM_UCRET"] == DBNull.Value ? 0 : (double?)reader["NAVLUN_TOPLAM_UCRET"];
                    entity.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : (string)reader["PLAKA"];
                    entity.NAKLIYECI = reader["NAKLIYECI_ADI"] == DBNull.Value ? "" : (string)reader["NAKLIYECI_ADI"];
                    entity.BOLGE = reader["BOLGE_ADI"] == DBNull.Value ? "" : (string)reader["BOLGE_ADI"];
                    // The five band columns together equal TOPLAM_KM, except for trips with no
                    // return date, which appear only in the total.
                    entity.BIR_YEDI = reader["BIR_YEDI"] == DBNull.Value ? 0 : (int?)reader["BIR_YEDI"];
                    entity.SEKIZ_ONDORT = reader["SEKIZ_ONDORT"] == DBNull.Value ? 0 : (int?)reader["SEKIZ_ONDORT"];
                    entity.ONBES_YIRMIBIR = reader["ONBES_YIRMIBIR"] == DBNull.Value ? 0 : (int?)reader["ONBES_YIRMIBIR"];
                    entity.YIRMIIKI_YIRMISEKIZ = reader["YIRMIIKI_YIRMISEKIZ"] == DBNull.Value ? 0 : (int?)reader["YIRMIIKI_YIRMISEKIZ"];
                    entity.YIRMIDOKUS_OTUZBIR = reader["YIRMIDOKUS_OTUZBIR"] == DBNull.Value ? 0 : (int?)reader["YIRMIDOKUS_OTUZBIR"];
                    entity.TOPLAM_KM = reader["TOPLAM_KM"] == DBNull.Value ? 0 : (int?)reader["TOPLAM_KM"];

                    list.Add(entity);
                }
                // The reader is closed before the connection, as in GetHakedisSeferler.
                reader.Close();
                Db.CloseConnection();
                return list.ToArray();
            }
            catch (Exception ex)
            {
                // Errors are wrapped the same way as in GetHakedisSeferler, with this method's
                // name.
                throw CreateException(ex, EHataTipi.INFORMER, "GetHakedisHaftalikInceleme", true);
            }
        }

        /// <summary>
        /// Saves the hakedis record and stamps its ID on every listed trip, all in one transaction.
        /// It returns true on success and throws otherwise, so it never returns false. An empty
        /// array saves only the hakedis. A null array fails inside the transaction and is rolled
        /// back.
        /// </summary>
        public bool SaveHakedis(long[] seferlerIdler, HAKEDIS hakedis)
        {
            try
            {
                // The transaction opens before SaveEntity, so the new hakedis row is rolled back
                // too if a later trip update fails.
                Db.BeginTransaction();
                // The saved entity's ID is read here so every UPDATE below points at the row just
                // created.
                int hakedisId = SaveEntity(hakedis).ID;
                // One UPDATE is run per trip id. An id with no SEFER row changes nothing and
                // raises no error. A repeated id just sets the same value again.
                for (int i = 0; i < seferlerIdler.Length; i++)
                {
                    Db.ExecuteNonQuery("UPDATE SEFER SET HAKEDIS_ID = @HAKEDIS_ID WHERE ID = @ID",
                        new CreaParameter("ID", seferlerIdler[i]),
                        new CreaParameter("HAKEDIS_ID", hakedisId));
                }
                // The hakedis and the trip links only become visible together at this commit.
                Db.CommitTransaction();
                return true;
            }
            catch (Exception)
            {
                // Undoes the hakedis insert and any trip updates already run. A bare throw then
                // rethrows the original exception with its stack trace.
                Db.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Sets SEFER.KILITLE to the given value for each listed trip in one transaction. That
        /// value comes back as KILITLE in GetHakedisSeferler. The method returns true or throws.
        /// </summary>
        public bool SaveSeferKilitle(long[] seferlerIdler, int kilit)
        {
            try
            {
                // Every update below runs inside this transaction, so either all listed trips get
                // the new value or none do.
                Db.BeginTransaction();

                // One UPDATE per id. An empty array commits an empty transaction and still returns
                // true.
                for (int i = 0; i < seferlerIdler.Length; i++)
                {
                    Db.ExecuteNonQuery("UPDATE SEFER SET KILITLE = @KILIT WHERE ID = @ID",
                        new CreaParameter("ID", seferlerIdler[i]),
                        new CreaParameter("KILIT", kilit));
                }
                // All the KILITLE changes are committed here in a single step.
                Db.CommitTransaction();
                return true;
            }
            catch (Exception)
            {
                // After rollback no trip keeps a partial change, and the original exception is
                // rethrown unchanged.
                Db.RollbackTransaction();
                throw;
            }
        }
    }
}

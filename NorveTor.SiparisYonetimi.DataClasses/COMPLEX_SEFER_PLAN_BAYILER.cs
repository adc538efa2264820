/*
 * Describes one row of the dealer list for trip planning. The SQL on the class selects active
 * planned orders for a loading date, firm and region, and adds dealer details looked up by
 * ISTASYON_NO. The column attributes map each result column onto a property. The caller must
 * supply @BOLGE_ID, @YUKLEME_TARIHI, @LS_FIRMA_ID and @ROTALAMA. The last four properties have no
 * column attribute and no matching query column, so only code outside the query sets them.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // An order row is kept only if it is uncancelled, has DURUMU 0, and has OPERASYON_ID 1 or
    // null. Its dealer code must also have an uncancelled customer in region @BOLGE_ID. Passing
    // @ROTALAMA as -1 compares ROTALAMA with itself, which keeps every non-null value; any other
    // value keeps only rows equal to it. Each dealer detail comes from its own TOP 1 subquery on
    // the customer table.
    [CreaEntity("COMPLEX_SEFER_PLAN_BAYILER", "CUSTOM_ENTITY", @"

SELECT
W.*
FROM
(
SELECT
PSIP.ID,
PSIP.ISTASYON_NO,
(SELECT TOP 1 M.SEHIR FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL) AS ISTASYON_SEHIR,
(SELECT TOP 1 M.ILCE FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL) AS ISTASYON_ILCE,
(SELECT TOP 1 convert(nvarchar(50),PSIP.ISTASYON_NO) + ' ' + CASE WHEN LEN(M.UNVAN) > 15 THEN SUBSTRING(M.UNVAN,0,15) + '...' ELSE M.UNVAN END FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL) AS BAYI_UNVAN,
(SELECT TOP 1 ISNULL(M.TANK1,0) FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL) AS BAYI_TANK1,
(SELECT TOP 1 ISNULL(M.TANK2,0) FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL) AS BAYI_TANK2,
(SELECT TOP 1 CONVERT(nvarchar(10), M.TANK_UPDATE_TARIH, 110) + ' ' + CONVERT(nvarchar(5), M.TANK_UPDATE_TARIH, 114) FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO  AND M.IPTAL_TARIHI IS NULL) AS BAYI_TANK_TARIH,
ISNULL((SELECT TOP 1  MS.KOORDINAT FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MS WHERE MS.BAYI_KODU = PSIP.ISTASYON_NO), 'POINT(35.2433 38.9637)') AS KOORDINAT,
convert(int,(SELECT TOP 1 case when M.TERMINALE_UZAKLIK_KM > 0 then CEILING((convert(float,M.TERMINALE_UZAKLIK_KM)/40)*1.10) else 0 end FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = PSIP.ISTASYON_NO AND M.IPTAL_TARIHI IS NULL)) AS TESLIM_ZAMANI_MINIMUM,
PSIP.MIKTAR,
PSIP.IPTAL,
PSIP.IPTAL_ACIKLAMA,
PSIP.IPTAL_ACIKLAMA_SECIM,
PSIP.SEFER_SIPARIS_ID,
ISNULL((SELECT TOP 1 SPAB.ID FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC_BAYI AS SPAB 
WHERE 
SPAB.PLAN_ID = PSIP.ID 
AND SPAB.IPTAL_TARIHI IS NULL
AND EXISTS(SELECT 1 FROM PO_DB.dbo.SEFER_PLANLANAN_ARAC AS ARC WHERE ARC.ID = SPAB.SEFER_PLANLANAN_ARAC_ID AND ARC.IPTAL_TARIHI IS NULL)),0) AS SEFER_PLAN_ARAC_BAYI_ID,
ISNULL(PSIP.TESLIM_SAATI_ILK,0) AS TESLIM_ZAMANI_ILK,
case when PSIP.TESLIM_SAATI_SON = 0 then 168 else  ISNULL(PSIP.TESLIM_SAATI_SON, 168) end AS TESLIM_ZAMANI_SON
FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP
WHERE PSIP.IPTAL_TARIHI IS NULL 
AND EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS M WHERE M.IPTAL_TARIHI IS NULL AND M.BAYI_KODU = PSIP.ISTASYON_NO AND M.BOLGE_ID = @BOLGE_ID)
AND PSIP.YUKLEME_TARIHI = @YUKLEME_TARIHI AND PSIP.LS_FIRMA_ID = @LS_FIRMA_ID AND PSIP.DURUMU = 0 AND (PSIP.OPERASYON_ID = 1 OR PSIP.OPERASYON_ID IS NULL)
AND PSIP.ROTALAMA = (case when @ROTALAMA = -1 then PSIP.ROTALAMA else @ROTALAMA end)
) AS W
")]
    public class COMPLEX_SEFER_PLAN_BAYILER
    {
        public COMPLEX_SEFER_PLAN_BAYILER()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID
        {
            get;
            set;
        }
        [CreaColumn("ISTASYON_NO", "int?", true, 0, 2)]
        public Nullable<int> ISTASYON_NO
        {
            get;
            set;
        }

        [CreaColumn("ISTASYON_SEHIR", "string", true, 0, 3)]
        public string ISTASYON_SEHIR
        {
            get;
            set;
        }
        [CreaColumn("ISTASYON_ILCE", "string", true, 0, 4)]
        public string ISTASYON_ILCE
        {
            get;
            set;
        }

        // This is the station number, a space and the title. A title longer than 15 characters is
        // cut with SUBSTRING starting at position 0, which in SQL Server returns only its first 14
        // characters, and then '...' is appended.
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 5)]
        public string BAYI_UNVAN
        {
            get;
            set;
        }
        // ISNULL turns a missing tank value into 0, so 0 can mean an empty tank or no recorded
        // value.
        [CreaColumn("BAYI_TANK1", "double?", true, 0, 6)]
        public Nullable<double> BAYI_TANK1
        {
            get;
            set;
        }

        [CreaColumn("BAYI_TANK2", "double?", true, 0, 7)]
        public Nullable<double> BAYI_TANK2
        {
            get;
            set;
        }
        // Returned as text: month-day-year from style 110, then hours and minutes taken from the
        // first five characters of style 114.
        [CreaColumn("BAYI_TANK_TARIH", "string", true, 0, 8)]
        public string BAYI_TANK_TARIH
        {
            get;
            set;
        }
        // Comes from the dealer's first shipping-place row. When no such row exists, the query
        // returns a fixed WKT point instead of null.
        [CreaColumn("KOORDINAT", "string", true, 0, 9)]
        public string KOORDINAT
        {
            get;
            set;
        }
        [CreaColumn("MIKTAR", "double?", true, 0, 10)]
        public Nullable<double> MIKTAR
        {
            get;
            set;
        }

        [CreaColumn("IPTAL", "int?", true, 0, 11)]
        public Nullable<int> IPTAL
        {
            get;
            set;
        }
        [CreaColumn("IPTAL_ACIKLAMA", "string", true, 0, 12)]
        public string IPTAL_ACIKLAMA
        {
            get;
            set;
        }
        [CreaColumn("IPTAL_ACIKLAMA_SECIM", "string", true, 0, 13)]
        public string IPTAL_ACIKLAMA_SECIM
        {
            get;
            set;
        }
        [CreaColumn("SEFER_SIPARIS_ID", "int?", true, 0, 14)]
        public Nullable<int> SEFER_SIPARIS_ID
        {
            get;
            set;
        }
        // This is the id of an uncancelled vehicle-dealer plan row for this order whose vehicle
        // row is also uncancelled. When there is none it is 0, not null.
        [CreaColumn("SEFER_PLAN_ARAC_BAYI_ID", "int?", true, 0, 15)]
        public Nullable<int> SEFER_PLAN_ARAC_BAYI_ID
        {
            get;
            set;
        }
        // Computed as CEILING(TERMINALE_UZAKLIK_KM / 40 * 1.10), and 0 when the distance is not
        // positive. For 100 km: 100/40 = 2.5, times 1.10 = 2.75, rounded up to 3.
        [CreaColumn("TESLIM_ZAMANI_MINIMUM", "int?", true, 0, 15)]
        public Nullable<int> TESLIM_ZAMANI_MINIMUM
        {
            get;
            set;
        }
        [CreaColumn("TESLIM_ZAMANI_ILK", "int?", true, 0, 15)]
        public Nullable<int> TESLIM_ZAMANI_ILK
        {
            get;
            set;
        }
        // A stored 0 and a null both become 168. TESLIM_ZAMANI_ILK likewise turns null into 0.
        [CreaColumn("TESLIM_ZAMANI_SON", "int?", true, 0, 15)]
        public Nullable<int> TESLIM_ZAMANI_SON
        {
            get;
            set;
        }

        // ENLEM and BOYLAM are plain doubles with no column mapping, so the query never fills
        // them.
        public double ENLEM
        {
            get;
            set;
        }

        public double BOYLAM
        {
            get;
            set;
        }

        public int SEC
        {
            get;
            set;
        }
        public string VALIDATION_MESSAGE
        {
            get;
            set;
        }
    }

}

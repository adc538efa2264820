/*
 * Maps the recent delivery history of one dealer. The SQL pairs each uncancelled trip with its
 * uncancelled order rows and keeps rows for customers with dealer code @BAYI_KODU on operation 1.
 * It returns the 50 rows with the latest loading time. Dates come back as preformatted text.
 * Plate, driver names and coordinates are looked up by scalar subqueries.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The join emits one row per order line, so a trip with several deliveries to this dealer
    /// fills several of the 50 slots. ORDER BY YUKLEME_TARIHI DESC decides which rows TOP 50 keeps.
    /// </summary>
    [CreaEntity("CUSTOM_BAYI_GECMIS", "CUSTOM_ENTITY", @"

SELECT TOP 50
S.ID,
(SELECT ARC.PLAKA FROM PO_DB.dbo.ARACLAR AS ARC WHERE ARC.ID = S.KAMYON_CEKICI_ID) AS PLAKA,
(SELECT SRC.ADI + ' ' + SRC.SOYADI FROM PO_DB.dbo.SURUCULER AS SRC WHERE SRC.ID = S.SURUCU_ID) AS SURUCU1,
(SELECT SRC.ADI + ' ' + SRC.SOYADI FROM PO_DB.dbo.SURUCULER AS SRC WHERE SRC.ID = S.SURUCU2_ID) AS SURUCU2,
CONVERT(varchar, S.YUKLEME_TARIHI, 104) + ' ' + CONVERT(varchar, S.YUKLEME_TARIHI, 108) AS YUKLEME_TARIHI,
CONVERT(varchar, S.SEFERE_CIKIS_TARIHI, 104) + ' ' + CONVERT(varchar, S.SEFERE_CIKIS_TARIHI, 108) AS SEFERE_CIKIS_TARIHI,
S.TERMINAL_ADI,
CASE WHEN LEN(SIP.MUSTERI_UNVAN) > 19 THEN SUBSTRING(SIP.MUSTERI_UNVAN,0,20) + '...' ELSE SIP.MUSTERI_UNVAN END AS MUSTERI_UNVAN,
CONVERT(varchar, SIP.TAHLIYE_TARIHI, 104) + ' ' + CONVERT(varchar, SIP.TAHLIYE_TARIHI, 108) AS TAHLIYE_TARIHI,
ISNULL(SIP.TAHLIYE_MIKTAR,0) AS TAHLIYE_MIKTAR,
SIP.DOLUM_ONCESI_SEVIYE,
SIP.DOLUM_SONRASI_SEVIYE,
(SELECT M.DATA FROM FENBERIO_SOFT_DB.dbo.MAP_BOLGE AS M WHERE M.ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID) AS KOORDINAT,
S.KAMYON_CEKICI_ID,
SIP.TAHLIYE_IPTAL,
SIP.TAHLIYE_IPTAL_ACIKLAMA
FROM PO_DB.dbo.SEFER AS S 
INNER JOIN PO_DB.dbo.SEFER_SIPARISLER AS SIP ON SIP.SEFER_ID = S.ID AND SIP.IPTAL_TARIHI IS NULL AND S.IPTAL_TARIHI IS NULL
WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.MUSTERILER AS MST WHERE MST.ID = SIP.MUSTERI_ID AND MST.BAYI_KODU = @BAYI_KODU) AND S.OPERASYON_ID = 1
ORDER BY S.YUKLEME_TARIHI DESC

")]
    public class CUSTOM_BAYI_GECMIS
    {
        public CUSTOM_BAYI_GECMIS()
        {

        }
       
        // This is the trip id, so it repeats when one trip yields several rows.
        [CreaColumn("ID", "long?", true, 0, 1)]
        public Nullable<long> ID
        {
            get;
            set;
        }
        [CreaColumn("PLAKA", "string", true, 0, 2)]
        public string PLAKA
        {
            get;
            set;
        }
        [CreaColumn("SURUCU1", "string", true, 0, 3)]
        public string SURUCU1
        {
            get;
            set;
        }
        // Null when SURUCU2_ID matches no driver row, because the subquery then returns nothing. A
        // null first or last name also makes the whole name null.
        [CreaColumn("SURUCU2", "string", true, 0, 4)]
        public string SURUCU2
        {
            get;
            set;
        }
        // Styles 104 and 108 give day.month.year and hours:minutes:seconds, joined by a space. The
        // result is text, so it sorts as a string, not as a time.
        [CreaColumn("YUKLEME_TARIHI", "string", true, 0, 5)]
        public string YUKLEME_TARIHI
        {
            get;
            set;
        }
        [CreaColumn("SEFERE_CIKIS_TARIHI", "string", true, 0, 6)]
        public string SEFERE_CIKIS_TARIHI
        {
            get;
            set;
        }
        [CreaColumn("TERMINAL_ADI", "string", true, 0, 7)]
        public string TERMINAL_ADI
        {
            get;
            set;
        }
        // A title longer than 19 characters becomes its first 19 characters plus '...', since
        // SUBSTRING from position 0 with length 20 returns 19 characters.
        [CreaColumn("MUSTERI_UNVAN", "string", true, 0, 8)]
        public string MUSTERI_UNVAN
        {
            get;
            set;
        }
        [CreaColumn("TAHLIYE_TARIHI", "string", true, 0, 9)]
        public string TAHLIYE_TARIHI
        {
            get;
            set;
        }
        // ISNULL turns a missing unloaded amount into 0, while the before and after filling levels
        // stay nullable.
        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, 0, 10)]
        public Nullable<double> TAHLIYE_MIKTAR
        {
            get;
            set;
        }
        [CreaColumn("DOLUM_ONCESI_SEVIYE", "double?", true, 0, 11)]
        public Nullable<double> DOLUM_ONCESI_SEVIYE
        {
            get;
            set;
        }
        [CreaColumn("DOLUM_SONRASI_SEVIYE", "double?", true, 0, 12)]
        public Nullable<double> DOLUM_SONRASI_SEVIYE
        {
            get;
            set;
        }
        // This is the DATA text of the map region referenced by MUSTERI_SEVK_YERI_BOLGE_ID, or
        // null when no such region exists.
        [CreaColumn("KOORDINAT", "string", true, 0, 13)]
        public string KOORDINAT
        {
            get;
            set;
        }
        [CreaColumn("KAMYON_CEKICI_ID", "int?", true, 0, 13)]
        public Nullable<int> KAMYON_CEKICI_ID
        {
            get;
            set;
        }
        [CreaColumn("TAHLIYE_IPTAL", "int?", true, 0, 13)]
        public Nullable<int> TAHLIYE_IPTAL
        {
            get;
            set;
        }
        [CreaColumn("TAHLIYE_IPTAL_ACIKLAMA", "string", true, 0, 13)]
        public string TAHLIYE_IPTAL_ACIKLAMA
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

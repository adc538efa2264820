/*
 * Maps one row per active trip from a two-level SQL query into CUSTOM_SEFER properties, for a
 * given company, operation, user and loading-date range. The inner query takes all columns of the
 * SEFER row. It adds counts of the trip's active orders and shipments, and looks up vehicle tare,
 * plates, seal numbers and driver names. The outer query uses those values to derive a status
 * text, a carrier distance and the terminal address. Each of these columns has a matching
 * CreaColumn-tagged property, while VALIDATION_MESSAGE has none.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // The query needs @LS_FIRMA_ID, @OPERASYON_ID, @KULLANICI_ID, @ILK_TARIH and @SON_TARIH, and
    // drops trips that have an IPTAL_TARIHI. A user with no KULLANICI_BOLGE rows sees all regions,
    // otherwise only the listed ones, so a user linked only to region 4 sees no trip with BOLGE_ID
    // 7; KULLANICI_TERMINAL restricts terminals the same way. The loading date is converted to
    // text with style 101 and back, which drops its time. A trip loaded at 18:30 on the @SON_TARIH
    // day therefore still passes when @SON_TARIH is midnight, and both bounds are inclusive.
    [CreaEntity("CUSTOM_SEFER", "CUSTOM_ENTITY", @"

SELECT
W.*,
(CASE WHEN W.OPERASYON_ID = 1 
THEN 
(CASE WHEN W.YUKLEME_TARIHI IS NULL THEN '1 - YUKLEME_GIRILMEDI'
WHEN W.MUSTERI_SAYISI = 0 THEN '2 - MUSTERILER_GIRILMEDI' 
WHEN W.MUSTERI_SAYISI <> W.MUSTERI_TAHLIYE_SAYISI THEN '4 - TAHLIYE'
WHEN W.SEVKIYAT_SAYISI <> W.MUSTERI_SEVKIYAT_SAYISI THEN '5 - SEVKIYAT'
WHEN W.MUSTERI_SAYISI = W.MUSTERI_TAHLIYE_SAYISI  THEN '9 - TAMAMLANDI'
ELSE '10 - ?' END)
WHEN W.OPERASYON_ID = 2
THEN
(
CASE WHEN (W.DONUS_KM = 0 OR W.DONUS_KM IS NULL) AND (W.YUKLEME_KM = 0 OR W.YUKLEME_KM IS NULL) THEN '1- IMPORT'
WHEN W.MUSTERI_SAYISI = W.MUSTERI_TAHLIYE_SAYISI  AND W.DONUS_KM <> 0 AND W.YUKLEME_KM <> 0 THEN '9- TAMAMLANDI' ELSE '10 - ?' END )
END) AS STATU,
(CASE WHEN ISNULL(W.DONUS_KM, 0) <> 0 AND ISNULL(W.YUKLEME_KM, 0) <> 0 THEN (W.DONUS_KM - W.YUKLEME_KM) ELSE 0 END) AS NAKLIYECI_KM,
(SELECT M.ADRES FROM FENBERIO_SOFT_DB.DBO.MAP_BOLGE AS M WHERE M.ID = W.TERMINAL_ID) AS 'TERMINAL_ADRES'
FROM
(
SELECT
SFR.*,
(SELECT COUNT(1) FROM SEFER_SIPARISLER AS SFRS WHERE SFRS.SEFER_ID = SFR.ID AND SFRS.IPTAL_TARIHI IS NULL AND SFRS.TAHLIYE_IPTAL = 0) AS MUSTERI_SAYISI,
(SELECT COUNT(1) FROM SEFER_SEVKIYATLAR AS SFRS WHERE SFRS.SEFER_ID = SFR.ID AND SFRS.IPTAL_TARIHI IS NULL) AS SEVKIYAT_SAYISI,
(SELECT COUNT(1) FROM SEFER_SIPARISLER AS SFRS WHERE SFRS.SEFER_ID = SFR.ID AND SFRS.IPTAL_TARIHI IS NULL AND SFRS.TAHLIYE_MIKTAR <> 0) AS MUSTERI_TAHLIYE_SAYISI,
(SELECT COUNT(1) FROM SEFER_SEVKIYATLAR AS SFRS WHERE SFRS.SEFER_ID = SFR.ID AND SFRS.IPTAL_TARIHI IS NULL AND SFRS.CIKIS_KM <> 0 AND SFRS.VARIS_KM <> 0) AS MUSTERI_SEVKIYAT_SAYISI,
(SELECT TOP 1 A.DARA FROM ARACLAR AS A WHERE A.ID = SFR.KAMYON_CEKICI_ID) AS DARA,
SFR.ARAC_DARA AS ARAC_SABIT_DARA,
(SELECT TOP 1 A.PLAKA FROM ARACLAR AS A WHERE A.ID = SFR.KAMYON_CEKICI_ID) AS KAMYON_CEKICI_PLAKA,
(SELECT TOP 1 A.PLAKA FROM ARACLAR AS A WHERE A.ID = SFR.ROMORK_ID) AS ROMORK_PLAKA,
(SELECT TOP 1 A.BIRINCI_MUHUR_NO FROM ARACLAR AS A WHERE A.ID = SFR.KAMYON_CEKICI_ID) AS MUHUR_NO1,
(SELECT TOP 1 A.IKINCI_MUHUR_NO FROM ARACLAR AS A WHERE A.ID = SFR.KAMYON_CEKICI_ID) AS MUHUR_NO2,
(SELECT TOP 1 S.ADI + ' ' + S.SOYADI FROM SURUCULER AS S WHERE S.ID = SFR.SURUCU_ID) AS SURUCU1_ADI_SOYADI,
(SELECT TOP 1 S.ADI + ' ' + S.SOYADI FROM SURUCULER AS S WHERE S.ID = SFR.SURUCU2_ID) AS SURUCU2_ADI_SOYADI
FROM SEFER AS SFR
WHERE 
SFR.IPTAL_TARIHI IS NULL
AND SFR.LS_FIRMA_ID = @LS_FIRMA_ID
AND SFR.OPERASYON_ID = @OPERASYON_ID

AND 1 = CASE WHEN NOT EXISTS(SELECT 1 FROM KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID) THEN 1 
WHEN EXISTS(SELECT 1 FROM KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.BOLGE_ID = SFR.BOLGE_ID) THEN 1 ELSE 0 END

--AND 1 = CASE WHEN NOT EXISTS(SELECT 1 FROM KULLANICI_NAKLIYECI AS B WHERE B.KULLANICI_ID = @KULLANICI_ID) THEN 1 
--WHEN EXISTS(SELECT 1 FROM KULLANICI_NAKLIYECI AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.NAKLIYECI_ID = SFR.NAKLIYECI_ID) THEN 1 ELSE 0 END

AND 1 = CASE WHEN NOT EXISTS(SELECT 1 FROM KULLANICI_TERMINAL AS B WHERE B.KULLANICI_ID = @KULLANICI_ID) THEN 1 
WHEN EXISTS(SELECT 1 FROM KULLANICI_TERMINAL AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.TERMINAL_ID = SFR.TERMINAL_ID) THEN 1 ELSE 0 END

AND CONVERT(DATETIME, CONVERT(NVARCHAR(10), SFR.YUKLEME_TARIHI, 101), 101) >= @ILK_TARIH AND CONVERT(DATETIME, CONVERT(NVARCHAR(10), SFR.YUKLEME_TARIHI, 101), 101) <= @SON_TARIH

) AS W

")]
    public class CUSTOM_SEFER
    {

        [CreaColumn("ID", "long?", true, 0, 1)]
        public long? ID { get; set; }

        [CreaColumn("KAYIT_TARIHI", "DateTime?", true, 0, 2)]
        public DateTime? KAYIT_TARIHI { get; set; }

        [CreaColumn("SEFER_NO", "string", true, 0, 3)]
        public string SEFER_NO { get; set; }

        [CreaColumn("BOLGE_ID", "int?", true, 0, 4)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("BOLGE_ADI", "string", true, 0, 5)]
        public string BOLGE_ADI { get; set; }

        [CreaColumn("TERMINAL_IRSALIYE_NO", "string", true, 0, 6)]
        public string TERMINAL_IRSALIYE_NO { get; set; }

        [CreaColumn("TERMINAL_ID", "int?", true, 0, 7)]
        public int? TERMINAL_ID { get; set; }

        [CreaColumn("TERMINAL_ADI", "string", true, 0, 8)]
        public string TERMINAL_ADI { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, 0, 9)]
        public int? NAKLIYECI_ID { get; set; }

        [CreaColumn("NAKLIYECI_ADI", "string", true, 0, 10)]
        public string NAKLIYECI_ADI { get; set; }

        [CreaColumn("HAKEDIS_ID", "int?", true, 0, 11)]
        public int? HAKEDIS_ID { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 12)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 13)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("TOPLAM_YUKLEME_MIKTARI", "double?", true, 0, 14)]
        public double? TOPLAM_YUKLEME_MIKTARI { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 15)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("GID", "string", true, 0, 16)]
        public string GID { get; set; }

        [CreaColumn("PLANLANAN_YUKLEME_TARIHI", "DateTime?", true, 0, 17)]
        public DateTime? PLANLANAN_YUKLEME_TARIHI { get; set; }

        [CreaColumn("TERMINAL_CIKIS_ISLEM_ENLEM", "double?", true, 0, 18)]
        public double? TERMINAL_CIKIS_ISLEM_ENLEM { get; set; }

        [CreaColumn("TERMINAL_CIKIS_ISLEM_BOYLAM", "double?", true, 0, 19)]
        public double? TERMINAL_CIKIS_ISLEM_BOYLAM { get; set; }

        [CreaColumn("TERMINAL_VARIS_ISLEM_ENLEM", "double?", true, 0, 20)]
        public double? TERMINAL_VARIS_ISLEM_ENLEM { get; set; }

        [CreaColumn("TERMINAL_VARIS_ISLEM_BOYLAM", "double?", true, 0, 21)]
        public double? TERMINAL_VARIS_ISLEM_BOYLAM { get; set; }

        [CreaColumn("TERMINAL_CIKIS_MAS", "long?", true, 0, 22)]
        public long? TERMINAL_CIKIS_MAS { get; set; }

        [CreaColumn("TERMINAL_VARIS_MAS", "long?", true, 0, 23)]
        public long? TERMINAL_VARIS_MAS { get; set; }

        [CreaColumn("MUHUR_NO", "string", true, 0, 24)]
        public string MUHUR_NO { get; set; }

        [CreaColumn("IRSALIYE_MIKTAR", "double?", true, 0, 25)]
        public double? IRSALIYE_MIKTAR { get; set; }

        [CreaColumn("ATS_KM", "double?", true, 0, 26)]
        public double? ATS_KM { get; set; }

        [CreaColumn("ATS_DENEME", "int?", true, 0, 27)]
        public int? ATS_DENEME { get; set; }

        [CreaColumn("KANTAR_DOLU_KG", "double?", true, 0, 28)]
        public double? KANTAR_DOLU_KG { get; set; }

        [CreaColumn("KANTAR_BOS_KG", "double?", true, 0, 29)]
        public double? KANTAR_BOS_KG { get; set; }

        [CreaColumn("SURUCU_ID", "int?", true, 0, 30)]
        public int? SURUCU_ID { get; set; }

        [CreaColumn("KAMYON_CEKICI_ID", "int?", true, 0, 31)]
        public int? KAMYON_CEKICI_ID { get; set; }

        [CreaColumn("ROMORK_ID", "int?", true, 0, 32)]
        public int? ROMORK_ID { get; set; }

        [CreaColumn("YUKLEME_KM", "int?", true, 0, 33)]
        public int? YUKLEME_KM { get; set; }

        [CreaColumn("DONUS_BOLGE", "int?", true, 0, 34)]
        public int? DONUS_BOLGE { get; set; }

        [CreaColumn("DONUS_KM", "int?", true, 0, 35)]
        public int? DONUS_KM { get; set; }

        [CreaColumn("SURUCU2_ID", "int?", true, 0, 36)]
        public int? SURUCU2_ID { get; set; }

        [CreaColumn("DONUS_TARIHI", "DateTime?", true, 0, 37)]
        public DateTime? DONUS_TARIHI { get; set; }

        [CreaColumn("ARAC_DARA", "double?", true, 0, 38)]
        public double? ARAC_DARA { get; set; }

        [CreaColumn("SEFERE_CIKIS_TARIHI", "DateTime?", true, 0, 39)]
        public DateTime? SEFERE_CIKIS_TARIHI { get; set; }

        [CreaColumn("KILITLE", "int?", true, 0, 40)]
        public int? KILITLE { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, 0, 41)]
        public int? OPERASYON_ID { get; set; }

        // Counts this trip's SEFER_SIPARISLER rows that are not cancelled and have TAHLIYE_IPTAL =
        // 0; STATU compares it with MUSTERI_TAHLIYE_SAYISI.
        [CreaColumn("MUSTERI_SAYISI", "int?", true, 0, 42)]
        public int? MUSTERI_SAYISI { get; set; }

        // Counts the trip's SEFER_SEVKIYATLAR rows that are not cancelled.
        [CreaColumn("SEVKIYAT_SAYISI", "int?", true, 0, 43)]
        public int? SEVKIYAT_SAYISI { get; set; }

        // Counts the trip's non-cancelled SEFER_SIPARISLER rows whose TAHLIYE_MIKTAR is non-zero.
        [CreaColumn("MUSTERI_TAHLIYE_SAYISI", "int?", true, 0, 44)]
        public int? MUSTERI_TAHLIYE_SAYISI { get; set; }

        // Counts non-cancelled shipments whose CIKIS_KM and VARIS_KM are both non-zero; when it
        // differs from SEVKIYAT_SAYISI, STATU can become '5 - SEVKIYAT'.
        [CreaColumn("MUSTERI_SEVKIYAT_SAYISI", "int?", true, 0, 45)]
        public int? MUSTERI_SEVKIYAT_SAYISI { get; set; }

        // Read from the ARACLAR row of KAMYON_CEKICI_ID, whereas ARAC_SABIT_DARA copies the trip's
        // own ARAC_DARA column, so the two can hold different values.
        [CreaColumn("DARA", "double?", true, 0, 46)]
        public double? DARA { get; set; }

        [CreaColumn("ARAC_SABIT_DARA", "double?", true, 0, 47)]
        public double? ARAC_SABIT_DARA { get; set; }

        // Both plates come from ARACLAR, by KAMYON_CEKICI_ID and by ROMORK_ID; each is null when
        // its id matches no vehicle.
        [CreaColumn("KAMYON_CEKICI_PLAKA", "string", true, 0, 48)]
        public string KAMYON_CEKICI_PLAKA { get; set; }

        [CreaColumn("ROMORK_PLAKA", "string", true, 0, 49)]
        public string ROMORK_PLAKA { get; set; }

        // Both seal numbers are read from the tractor's ARACLAR row, not from the trip's own
        // MUHUR_NO.
        [CreaColumn("MUHUR_NO1", "string", true, 0, 50)]
        public string MUHUR_NO1 { get; set; }

        [CreaColumn("MUHUR_NO2", "string", true, 0, 51)]
        public string MUHUR_NO2 { get; set; }

        // Built as ADI + ' ' + SOYADI from the SURUCULER row of SURUCU_ID; SURUCU2_ADI_SOYADI does
        // the same with SURUCU2_ID.
        [CreaColumn("SURUCU1_ADI_SOYADI", "string", true, 0, 52)]
        public string SURUCU1_ADI_SOYADI { get; set; }

        [CreaColumn("SURUCU2_ADI_SOYADI", "string", true, 0, 53)]
        public string SURUCU2_ADI_SOYADI { get; set; }

        // For OPERASYON_ID 1 the first matching WHEN wins, checked in this order: no loading date,
        // zero customers, unequal customer and discharge counts, unequal shipment counts, then
        // equal counts give '9 - TAMAMLANDI'. So 3 customers with 2 discharged gives '4 -
        // TAHLIYE', and 3 of 3 discharged but 2 of 4 shipments with both km gives '5 - SEVKIYAT'.
        // For OPERASYON_ID 2, zero or null DONUS_KM and YUKLEME_KM give '1- IMPORT'. Equal counts
        // with both km non-zero give '9- TAMAMLANDI'. Any other OPERASYON_ID leaves STATU null.
        [CreaColumn("STATU", "string", true, 0, 54)]
        public string STATU { get; set; }

        // DONUS_KM minus YUKLEME_KM when both are non-null and non-zero, otherwise 0; loading at
        // 1200 km and returning at 1450 km gives 250.
        [CreaColumn("NAKLIYECI_KM", "int?", true, 0, 55)]
        public int? NAKLIYECI_KM { get; set; }

        // Looked up in MAP_BOLGE of the FENBERIO_SOFT_DB database by matching its ID to
        // TERMINAL_ID.
        [CreaColumn("TERMINAL_ADRES", "string", true, 0, 56)]
        public string TERMINAL_ADRES { get; set; }

        [CreaColumn("ARAC_DEPO_SEVIYE", "int?", true, 0, 57)]
        public int? ARAC_DEPO_SEVIYE { get; set; }


        // Has no CreaColumn attribute, so it is not one of the columns the query maps.
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps each non-cancelled order of each non-cancelled trip to one flat read-only row, using the
 * SQL script in the CreaEntity attribute with the @TARIH_STATU, @ILK_TARIH and @SON_TARIH
 * parameters. The CreaColumn properties take the script's aliased columns one for one, in SELECT
 * order numbered 1 to 24. The last four properties have no column and are left for other code to
 * fill.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
	// The INNER JOIN yields one row per order, so a trip with three orders gives three rows
	// sharing SEFER_ID, and both sides need IPTAL_TARIHI NULL. @TARIH_STATU picks the date tested
	// against the range. TESLIM_TARIHI and SEFERE_CIKIS_TARIHI are cut to the day through style
	// 21. 'YUKLEME_TARIHI' compares the full load timestamp, and any other value falls back to the
	// day-truncated load date. So a load at 14:30 on the same day as a midnight @SON_TARIH passes
	// the default branch but fails 'YUKLEME_TARIHI'.
	[CreaEntity(tableName: "COMPLEX_FATURA_KONTROL", type: "CUSTOM_ENTITY", script:

@"

SELECT
CASE WHEN S.FATURA_KONTROL IS NULL THEN 0 ELSE S.FATURA_KONTROL END FATURA_KONTROL,
CONVERT(VARCHAR(19), S.FATURA_KONTROL_TARIHI, 120) AS FATURA_KONTROL_TARIHI,
S.ID AS SEFER_ID,
S.TERMINAL_ADI AS DOLUM_TESISI,
(SELECT B.SEVK_YERI_KODU FROM LIKID_SOFT_DB.dbo.MAP_BOLGE AS B WHERE B.ID = S.TERMINAL_ID) AS LOKASYON_KODU,
(SELECT A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.KAMYON_CEKICI_ID) AS CEKICI_KAMYON_PLAKA,
(SELECT A.PLAKA FROM PO_DB.dbo.ARACLAR AS A WHERE A.ID = S.ROMORK_ID) AS REMORK_PLAKA,
(SELECT M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS ORACLE_BAYI_KODU,
SIP.ID AS SIPARIS_ID,
SIP.MUSTERI_UNVAN AS ISTASYON_UNVANI,
(SELECT PSIP.MIKTAR FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = SIP.ID) AS PLANLANAN_MIKTAR,
SIP.YUKLEME_MIKTAR AS SIPARIS_MIKTARI,
CONVERT(VARCHAR(19), S.YUKLEME_TARIHI, 120) AS MUHTELIF_IRSALIYE_TARIHI,
S.TERMINAL_IRSALIYE_NO AS MUHTELIF_IRSALIYE_NUMARASI,
S.TOPLAM_YUKLEME_MIKTARI AS YUKLEME_MIKTARI,
S.KANTAR_BOS_KG - S.ARAC_DARA AS ARACTAKI_MIKTAR,
S.KANTAR_DOLU_KG - S.ARAC_DARA AS MUHTELIF_IRSALIYE_MIKTARI,
SIP.OPERATOR_IRSALIYE_NO AS MUSTERI_IRSALIYE_NUMARASI,
CONVERT(VARCHAR(19), S.SEFERE_CIKIS_TARIHI, 120) AS SEFERE_CIKIS_TARIHI,
CONVERT(VARCHAR(19), SIP.TAHLIYE_TARIHI, 120) AS TESLIM_TARIHI,
SIP.TAHLIYE_MIKTAR AS TESLIM_EDILEN_MIKTAR,
CASE WHEN SIP.TAHLIYE_IPTAL = 1 THEN 'EVET' ELSE 'HAYIR' END TAHLIYE_IPTAL,
SIP.TAHLIYE_IPTAL_ACIKLAMA AS TAHLIYE_IPTAL_NEDEN_KODU,
SIP.TAHLIYE_IPTAL_STATU AS TAHLIYE_IPTAL_STATU
FROM PO_DB.dbo.SEFER AS S
INNER JOIN PO_DB.dbo.SEFER_SIPARISLER AS SIP ON SIP.SEFER_ID = S.ID AND SIP.IPTAL_TARIHI IS NULL
WHERE 
S.IPTAL_TARIHI IS NULL
AND CASE WHEN @TARIH_STATU = 'TESLIM_TARIHI' THEN CONVERT(datetime, convert(nvarchar(10), SIP.TAHLIYE_TARIHI, 21))
WHEN @TARIH_STATU = 'SEFERE_CIKIS_TARIHI' THEN CONVERT(datetime, convert(nvarchar(10), S.SEFERE_CIKIS_TARIHI, 21)) 
WHEN @TARIH_STATU = 'YUKLEME_TARIHI' THEN S.YUKLEME_TARIHI ELSE CONVERT(datetime, convert(nvarchar(10), S.YUKLEME_TARIHI, 21)) END >= @ILK_TARIH
AND CASE WHEN @TARIH_STATU = 'TESLIM_TARIHI' THEN CONVERT(datetime, convert(nvarchar(10), SIP.TAHLIYE_TARIHI, 21))   
WHEN @TARIH_STATU = 'SEFERE_CIKIS_TARIHI' THEN CONVERT(datetime, convert(nvarchar(10), S.SEFERE_CIKIS_TARIHI, 21)) 
WHEN @TARIH_STATU = 'YUKLEME_TARIHI' THEN S.YUKLEME_TARIHI ELSE CONVERT(datetime, convert(nvarchar(10), S.YUKLEME_TARIHI, 21)) END <= @SON_TARIH

")]
	public class COMPLEX_FATURA_KONTROL
	{
        public COMPLEX_FATURA_KONTROL()
        {
		}
        // The script replaces a NULL FATURA_KONTROL with 0, so rows from it carry 0 or the stored
        // value, never null.
        [CreaColumn(columnName: "FATURA_KONTROL", type: "int?", readOnly: true, rowNumber: 1)]
		public Nullable<Int32> FATURA_KONTROL { get; set; }
        // Dates arrive as text from CONVERT style 120, a 19-character 'yyyy-mm-dd hh:mi:ss'
        // string. The same holds for MUHTELIF_IRSALIYE_TARIHI, SEFERE_CIKIS_TARIHI and
        // TESLIM_TARIHI.
        [CreaColumn(columnName: "FATURA_KONTROL_TARIHI", type: "string", readOnly: true, rowNumber: 2)]
		public String FATURA_KONTROL_TARIHI { get; set; }
        [CreaColumn(columnName: "SEFER_ID", type: "long?", readOnly: true, rowNumber: 3)]
		public Nullable<Int64> SEFER_ID { get; set; }
        [CreaColumn(columnName: "DOLUM_TESISI", type: "string", readOnly: true, rowNumber: 4)]
		public String DOLUM_TESISI { get; set; }
        // Like the other per-row lookups, this scalar subquery yields NULL when no row matches. It
        // must match at most one row, or SQL Server raises an error for the whole query.
        [CreaColumn(columnName: "LOKASYON_KODU", type: "string", readOnly: true, rowNumber: 5)]
		public String LOKASYON_KODU { get; set; }
        [CreaColumn(columnName: "CEKICI_KAMYON_PLAKA", type: "string", readOnly: true, rowNumber: 6)]
		public String CEKICI_KAMYON_PLAKA { get; set; }
        [CreaColumn(columnName: "REMORK_PLAKA", type: "string", readOnly: true, rowNumber: 7)]
		public String REMORK_PLAKA { get; set; }
        [CreaColumn(columnName: "ORACLE_BAYI_KODU", type: "int?", readOnly: true, rowNumber: 8)]
		public Nullable<Int32> ORACLE_BAYI_KODU { get; set; }
        [CreaColumn(columnName: "SIPARIS_ID", type: "long?", readOnly: true, rowNumber: 9)]
		public Nullable<Int64> SIPARIS_ID { get; set; }
        [CreaColumn(columnName: "ISTASYON_UNVANI", type: "string", readOnly: true, rowNumber: 10)]
		public String ISTASYON_UNVANI { get; set; }
        // Looked up by SEFER_SIPARIS_ID equal to the order ID, so an order without a planned row
        // gets null.
        [CreaColumn(columnName: "PLANLANAN_MIKTAR", type: "double?", readOnly: true, rowNumber: 11)]
		public Nullable<Double> PLANLANAN_MIKTAR { get; set; }
        [CreaColumn(columnName: "SIPARIS_MIKTARI", type: "double?", readOnly: true, rowNumber: 12)]
		public Nullable<Double> SIPARIS_MIKTARI { get; set; }
        [CreaColumn(columnName: "MUHTELIF_IRSALIYE_TARIHI", type: "string", readOnly: true, rowNumber: 13)]
		public String MUHTELIF_IRSALIYE_TARIHI { get; set; }
        [CreaColumn(columnName: "MUHTELIF_IRSALIYE_NUMARASI", type: "string", readOnly: true, rowNumber: 14)]
		public String MUHTELIF_IRSALIYE_NUMARASI { get; set; }
        [CreaColumn(columnName: "YUKLEME_MIKTARI", type: "double?", readOnly: true, rowNumber: 15)]
		public Nullable<Double> YUKLEME_MIKTARI { get; set; }
        // Computed as KANTAR_BOS_KG minus ARAC_DARA, for example 15,000 − 14,000 = 1,000; a NULL
        // operand gives null.
        [CreaColumn(columnName: "ARACTAKI_MIKTAR", type: "double?", readOnly: true, rowNumber: 16)]
		public Nullable<Double> ARACTAKI_MIKTAR { get; set; }
        // Computed as KANTAR_DOLU_KG minus ARAC_DARA, for example 30,000 − 14,000 = 16,000; a NULL
        // operand gives null.
        [CreaColumn(columnName: "MUHTELIF_IRSALIYE_MIKTARI", type: "double?", readOnly: true, rowNumber: 17)]
		public Nullable<Double> MUHTELIF_IRSALIYE_MIKTARI { get; set; }
        [CreaColumn(columnName: "MUSTERI_IRSALIYE_NUMARASI", type: "string", readOnly: true, rowNumber: 18)]
		public String MUSTERI_IRSALIYE_NUMARASI { get; set; }
        [CreaColumn(columnName: "SEFERE_CIKIS_TARIHI", type: "string", readOnly: true, rowNumber: 19)]
		public String SEFERE_CIKIS_TARIHI { get; set; }
        [CreaColumn(columnName: "TESLIM_TARIHI", type: "string", readOnly: true, rowNumber: 20)]
		public String TESLIM_TARIHI { get; set; }
        [CreaColumn(columnName: "TESLIM_EDILEN_MIKTAR", type: "double?", readOnly: true, rowNumber: 21)]
		public Nullable<Double> TESLIM_EDILEN_MIKTAR { get; set; }
        // 'EVET' only when the stored flag is 1; both 0 and NULL map to 'HAYIR'.
        [CreaColumn(columnName: "TAHLIYE_IPTAL", type: "string", readOnly: true, rowNumber: 22)]
		public String TAHLIYE_IPTAL { get; set; }
        [CreaColumn(columnName: "TAHLIYE_IPTAL_NEDEN_KODU", type: "string", readOnly: true, rowNumber: 23)]
		public String TAHLIYE_IPTAL_NEDEN_KODU { get; set; }
        [CreaColumn(columnName: "TAHLIYE_IPTAL_STATU", type: "string", readOnly: true, rowNumber: 24)]
		public String TAHLIYE_IPTAL_STATU { get; set; }

		// These four properties and VALIDATION_MESSAGE have no CreaColumn, so the script never
		// fills them; they keep false, 0 or null until other code sets them.
		public bool _FATURA_KONTROL { get; set; }
		public int KONTROL_HATA { get; set; }
		public int KONTROL_HATA_ACIKLAMA { get; set; }

		public String VALIDATION_MESSAGE { get; set; }
	}
}

/*
 * Loads at most one open trip for a given @LS_FIRMA_ID and @ARAC_ID through the SQL in the
 * CreaEntity attribute. It adds unmapped fields, including arrays of
 * COMPLEX_OTOMASYON_SEFER_SIPARISLER and SEFER_RESIMLER, that other code sets later. The script
 * filters trips and builds driver names, odometer values and a formatted MERKEZI string per row,
 * then keeps only the row with the earliest load time. The CreaColumn properties take the script's
 * aliased columns in SELECT order, numbered 1 to 25.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
// A trip qualifies only when its IPTAL_TARIHI and DONUS_TARIHI are NULL and its LS_FIRMA_ID equals
// @LS_FIRMA_ID. At least one non-cancelled SEFER_SEVKIYATLAR row must also link it to @ARAC_ID as
// KAMYON_CEKICI_ID. TOP 1 with ORDER BY YUKLEME_TARIHI keeps the earliest trip, and because that
// column is a style-20 'yyyy-mm-dd hh:mi' string, text order matches time order. With no
// qualifying trip the query returns no row.
[CreaEntity(tableName: "COMPLEX_OTOMASYON_SEFER", type: "CUSTOM_ENTITY", script:

@"

SELECT TOP 1
W.*
FROM
(
SELECT
S.ID,
S.GID,
S.TERMINAL_ADI,
S.TERMINAL_ID,
S.TERMINAL_IRSALIYE_NO AS TERMINAL_IRSALIYE_NO_,
S.PLANLANAN_YUKLEME_TARIHI,
S.TERMINAL_CIKIS_ISLEM_ENLEM,
S.TERMINAL_CIKIS_ISLEM_BOYLAM,
S.TERMINAL_VARIS_ISLEM_ENLEM,
S.TERMINAL_VARIS_ISLEM_BOYLAM,
S.TERMINAL_CIKIS_MAS,
S.TERMINAL_VARIS_MAS,
S.SURUCU_ID AS SURUCU1_ID,
(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU_ID) AS SURUCU1_ADI,
S.SURUCU2_ID AS SURUCU2_ID,
(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE SUR.ID = S.SURUCU2_ID) AS SURUCU2_ADI,
CONVERT(NVARCHAR(16), S.YUKLEME_TARIHI, 20) AS CIKIS_TARIHI,
(SELECT TOP 1 SEV.CIKIS_KM FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = S.ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.CIKIS_TESIS_ID = S.TERMINAL_ID) AS CIKIS_KM,
(SELECT TOP 1 CONVERT(NVARCHAR(16), SEV.VARIS_TARIHI, 20) FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = S.ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.VARIS_TESIS_ID = S.TERMINAL_ID) AS VARIS_TARIHI,
(SELECT TOP 1 SEV.VARIS_KM FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = S.ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.VARIS_TESIS_ID = S.TERMINAL_ID) AS VARIS_KM,
CONVERT(NVARCHAR(16), S.YUKLEME_TARIHI, 20) AS YUKLEME_TARIHI,
S.TOPLAM_YUKLEME_MIKTARI AS TOPLAM_YUKLEME_MIKTARI_,
KANTAR_DOLU_KG,
KANTAR_BOS_KG,

(SELECT TOP 1
SUBSTRING(Y.MERKEZI, CHARINDEX(' ', Y.MERKEZI)+1, LEN(Y.MERKEZI) -  LEN(SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)))) + '%20' + SUBSTRING(Y.MERKEZI, 0, CHARINDEX(' ', Y.MERKEZI)) AS MERKEZI
FROM
(
SELECT
(CASE WHEN W.CINSI = 0 THEN
SUBSTRING(SUBSTRING(W.MERKEZI,7, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,6, LEN(W.MERKEZI)))-1) 
ELSE
SUBSTRING(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)), 0 ,LEN(SUBSTRING(W.MERKEZI,8, LEN(W.MERKEZI)))-1) 
END) AS MERKEZI,
0 AS DURUM,
0 AS ONCELIGI
FROM
(
SELECT
B.CINSI,
(CASE WHEN B.CINSI = 0 THEN B.DATA ELSE TRACING_DB.dbo.fn_bolgeMerkezKoordinat(B.ID) END) AS MERKEZI
FROM LIKID_SOFT_DB.DBO.MAP_BOLGE AS B
WHERE B.ID = S.TERMINAL_ID
) AS W
) AS Y
) AS MERKEZI

FROM PO_DB.DBO.SEFER AS S
WHERE 
S.IPTAL_TARIHI IS NULL
AND S.LS_FIRMA_ID = @LS_FIRMA_ID
AND S.DONUS_TARIHI IS NULL
AND EXISTS(SELECT 1 FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.KAMYON_CEKICI_ID = @ARAC_ID AND SEV.SEFER_ID = S.ID AND SEV.IPTAL_TARIHI IS NULL)
)
AS W  ORDER BY W.YUKLEME_TARIHI

")]
public class COMPLEX_OTOMASYON_SEFER
{
    public COMPLEX_OTOMASYON_SEFER()
    {
    }
    [CreaColumn(columnName: "ID", type: "long?", readOnly: true, rowNumber: 1)]
    public Nullable<Int64> ID {
        get;
        set;
    }
    [CreaColumn(columnName: "GID", type: "string", readOnly: true, rowNumber: 2)]
    public String GID {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_ADI", type: "string", readOnly: true, rowNumber: 3)]
    public String TERMINAL_ADI {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_ID", type: "int?", readOnly: true, rowNumber: 4)]
    public Nullable<Int32> TERMINAL_ID {
        get;
        set;
    }
    // Underscored alias of SEFER.TERMINAL_IRSALIYE_NO; the unsuffixed TERMINAL_IRSALIYE_NO
    // property below has no CreaColumn and is not set by the script.
    [CreaColumn(columnName: "TERMINAL_IRSALIYE_NO_", type: "string", readOnly: true, rowNumber: 5)]
    public String TERMINAL_IRSALIYE_NO_ {
        get;
        set;
    }
    // Only this date stays a DateTime?; CIKIS_TARIHI, VARIS_TARIHI and YUKLEME_TARIHI arrive as
    // 16-character style-20 strings.
    [CreaColumn(columnName: "PLANLANAN_YUKLEME_TARIHI", type: "DateTime?", readOnly: true, rowNumber: 6)]
    public Nullable<DateTime> PLANLANAN_YUKLEME_TARIHI {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_CIKIS_ISLEM_ENLEM", type: "double?", readOnly: true, rowNumber: 7)]
    public Nullable<Double> TERMINAL_CIKIS_ISLEM_ENLEM {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_CIKIS_ISLEM_BOYLAM", type: "double?", readOnly: true, rowNumber: 8)]
    public Nullable<Double> TERMINAL_CIKIS_ISLEM_BOYLAM {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_VARIS_ISLEM_ENLEM", type: "double?", readOnly: true, rowNumber: 9)]
    public Nullable<Double> TERMINAL_VARIS_ISLEM_ENLEM {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_VARIS_ISLEM_BOYLAM", type: "double?", readOnly: true, rowNumber: 10)]
    public Nullable<Double> TERMINAL_VARIS_ISLEM_BOYLAM {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_CIKIS_MAS", type: "long?", readOnly: true, rowNumber: 11)]
    public Nullable<Int64> TERMINAL_CIKIS_MAS {
        get;
        set;
    }
    [CreaColumn(columnName: "TERMINAL_VARIS_MAS", type: "long?", readOnly: true, rowNumber: 12)]
    public Nullable<Int64> TERMINAL_VARIS_MAS {
        get;
        set;
    }
    [CreaColumn(columnName: "SURUCU1_ID", type: "int?", readOnly: true, rowNumber: 13)]
    public Nullable<Int32> SURUCU1_ID {
        get;
        set;
    }
    // Concatenates ADI, a space and SOYADI from SURUCULER. Under the default
    // CONCAT_NULL_YIELDS_NULL setting, a NULL part or a missing driver gives null, as SURUCU2_ADI
    // does when SURUCU2_ID is NULL.
    [CreaColumn(columnName: "SURUCU1_ADI", type: "string", readOnly: true, rowNumber: 14)]
    public String SURUCU1_ADI {
        get;
        set;
    }
    [CreaColumn(columnName: "SURUCU2_ID", type: "int?", readOnly: true, rowNumber: 15)]
    public Nullable<Int32> SURUCU2_ID {
        get;
        set;
    }
    [CreaColumn(columnName: "SURUCU2_ADI", type: "string", readOnly: true, rowNumber: 16)]
    public String SURUCU2_ADI {
        get;
        set;
    }
    // Same source as YUKLEME_TARIHI: both are S.YUKLEME_TARIHI formatted as 'yyyy-mm-dd hh:mi'.
    [CreaColumn(columnName: "CIKIS_TARIHI", type: "string", readOnly: true, rowNumber: 17)]
    public String CIKIS_TARIHI {
        get;
        set;
    }
    // Taken via TOP 1 from a non-cancelled shipment of this trip whose CIKIS_TESIS_ID is the
    // terminal; null if none exists.
    [CreaColumn(columnName: "CIKIS_KM", type: "int?", readOnly: true, rowNumber: 18)]
    public Nullable<Int32> CIKIS_KM {
        get;
        set;
    }
    // VARIS_TARIHI and VARIS_KM each come from their own TOP 1 subquery over non-cancelled
    // shipments whose VARIS_TESIS_ID is the terminal.
    [CreaColumn(columnName: "VARIS_TARIHI", type: "string", readOnly: true, rowNumber: 19)]
    public String VARIS_TARIHI {
        get;
        set;
    }
    [CreaColumn(columnName: "VARIS_KM", type: "int?", readOnly: true, rowNumber: 20)]
    public Nullable<Int32> VARIS_KM {
        get;
        set;
    }
    [CreaColumn(columnName: "YUKLEME_TARIHI", type: "string", readOnly: true, rowNumber: 21)]
    public String YUKLEME_TARIHI {
        get;
        set;
    }
    // Filled as a number from SEFER.TOPLAM_YUKLEME_MIKTARI; the string TOPLAM_YUKLEME_MIKTARI
    // property further down is separate and not set by the script.
    [CreaColumn(columnName: "TOPLAM_YUKLEME_MIKTARI_", type: "double?", readOnly: true, rowNumber: 22)]
    public Nullable<Double> TOPLAM_YUKLEME_MIKTARI_ {
        get;
        set;
    }
    // Read straight from the SEFER columns KANTAR_DOLU_KG and KANTAR_BOS_KG, with no subtraction
    // applied.
    [CreaColumn(columnName: "KANTAR_DOLU_KG", type: "double?", readOnly: true, rowNumber: 23)]
    public Nullable<Double> KANTAR_DOLU_KG {
        get;
        set;
    }
    [CreaColumn(columnName: "KANTAR_BOS_KG", type: "double?", readOnly: true, rowNumber: 24)]
    public Nullable<Double> KANTAR_BOS_KG {
        get;
        set;
    }
    // Built from the terminal's MAP_BOLGE row: DATA when CINSI is 0, otherwise
    // TRACING_DB.dbo.fn_bolgeMerkezKoordinat. For CINSI 0 the first 6 characters and the last 1
    // are cut, and otherwise the first 7 and the last 2, since SUBSTRING from 0 returns one
    // character fewer than its length. The text is then split at its first space and the halves
    // are swapped around '%20', so '12.5 34.5' becomes '34.5%2012.5'. With no space the whole text
    // is followed by '%20', and with no MAP_BOLGE row the value is null.
    [CreaColumn(columnName: "MERKEZI", type: "string", readOnly: true, rowNumber: 25)]
    public String MERKEZI {
        get;
        set;
    }

    // These six properties have no CreaColumn, so the script leaves them null or 0 until other
    // code sets them.
    public String VALIDATION_MESSAGE { get; set; }
    public String TOPLAM_YUKLEME_MIKTARI { get; set; }
    public int DEPO_SEVIYE { get; set; }
    public String TERMINAL_IRSALIYE_NO { get; set; }
    public COMPLEX_OTOMASYON_SEFER_SIPARISLER[] SIPARISLER { get; set; }
    public SEFER_RESIMLER[] RESIMLER { get; set; }
}
}

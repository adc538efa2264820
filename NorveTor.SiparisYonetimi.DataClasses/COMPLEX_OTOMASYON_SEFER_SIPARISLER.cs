/*
 * Describes the rows of the SQL query attached through CreaEntity. The query reads the uncancelled
 * SEFER_SIPARISLER rows of one firm and one SEFER. It adds customer fields, a vehicle-and-driver
 * text, departure and arrival times and odometer values taken from the shipments, and a
 * reformatted MAP_BOLGE coordinate. Each CreaColumn names a result column and its C# type, and the
 * trailing numbers run 1 to 28 in SELECT-list order. Every mapped property type is nullable, which
 * matches the NULLs that the correlated subqueries return when no row matches.
 */
using MirolorFramework.EntityBase;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // The query needs @LS_FIRMA_ID and @SEFER_ID and keeps only rows whose IPTAL_TARIHI is NULL.
    // It sorts by ONCELIK_BOLGE, then ONCELIK, and ONCELIK_BOLGE is used only for ordering and is
    // not returned. Tables are read from PO_DB, LIKID_SOFT_DB and TRACING_DB by three-part names,
    // except MUSTERILER, which comes from the connection's current database, so all of them must
    // be reachable from that one connection.
    [CreaEntity("COMPLEX_OTOMASYON_SEFER_SIPARISLER", "CUSTOM_ENTITY", @"

SELECT
SIP.ID,
SIP.ONCELIK,
SIP.SEFER_ID,
SIP.MUSTERI_ID,
SIP.MUSTERI_UNVAN,
SIP.MUSTERI_SEVK_YERI_BOLGE_ID,
(SELECT M.ISTASYON_NO FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS ISTASYON_NO,
(SELECT M.VERGI_KODU FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS VERGI_KODU,
(SELECT M.VERGI_DAIRESI FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS VERGI_DAIRESI,
(SELECT M.EPDK_LISANS_NO FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS EPDK_LISANS_NO,
(SELECT M.BAYI_KODU FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_KODU,
(SELECT M.ADRES FROM MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS ADRES,
SIP.OPERATOR_IRSALIYE_NO,
CONVERT(NVARCHAR(16), SIP.TAHLIYE_TARIHI, 20) AS TAHLIYE_TARIHI,
SIP.TAHLIYE_MIKTAR,
SIP.ISLEM_ENLEM,
SIP.ISLEM_BOYLAM,
SIP.ISTASYON_CIKIS_MAS,
SIP.ISTASYON_VARIS_MAS,
SIP.TAHLIYE_IPTAL,
SIP.TAHLIYE_IPTAL_ACIKLAMA,
SIP.TAHLIYE_IPTAL_STATU,

(SELECT TOP 1 (SELECT A.PLAKA FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = SEV.KAMYON_CEKICI_ID) + ' - ' +  (SELECT S.ADI + ' ' + S.SOYADI FROM PO_DB.DBO.SURUCULER AS S WHERE S.ID = SEV.SURUCU_ID) FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV 
WHERE SEV.SEFER_ID = SIP.SEFER_ID AND SEV.IPTAL_TARIHI IS NULL) AS IMZA,

(SELECT TOP 1 CONVERT(NVARCHAR(16), SEV.CIKIS_TARIHI, 20) FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = SIP.SEFER_ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.CIKIS_TESIS_ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID) AS CIKIS_TARIHI,
(SELECT TOP 1 CONVERT(NVARCHAR(16), SEV.VARIS_TARIHI, 20) FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = SIP.SEFER_ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.VARIS_TESIS_ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID) AS VARIS_TARIHI,
(SELECT TOP 1 SEV.CIKIS_KM FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = SIP.SEFER_ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.CIKIS_TESIS_ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID) AS CIKIS_KM,
(SELECT TOP 1 SEV.VARIS_KM FROM PO_DB.DBO.SEFER_SEVKIYATLAR AS SEV WHERE SEV.SEFER_ID = SIP.SEFER_ID AND SEV.IPTAL_TARIHI IS NULL AND SEV.VARIS_TESIS_ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID) AS VARIS_KM,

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
WHERE B.ID = SIP.MUSTERI_SEVK_YERI_BOLGE_ID
) AS W
) AS Y
) AS MERKEZI

FROM PO_DB.DBO.SEFER_SIPARISLER AS SIP
WHERE
SIP.IPTAL_TARIHI IS NULL
AND SIP.LS_FIRMA_ID = @LS_FIRMA_ID
AND SIP.SEFER_ID = @SEFER_ID
ORDER BY SIP.ONCELIK_BOLGE, SIP.ONCELIK

")]
    public class COMPLEX_OTOMASYON_SEFER_SIPARISLER
    {
        public COMPLEX_OTOMASYON_SEFER_SIPARISLER() { }


        [CreaColumn("ID", "long?", true, ValiationTypes.NONE, 1)]
        public long? ID { get; set; }
        
        [CreaColumn("ONCELIK", "int?", true, ValiationTypes.NONE, 2)]
        public int? ONCELIK { get; set; }

        [CreaColumn("SEFER_ID", "long?", true, ValiationTypes.NONE, 3)]
        public long? SEFER_ID { get; set; }

        [CreaColumn("MUSTERI_ID", "int?", true, ValiationTypes.NONE, 4)]
        public int? MUSTERI_ID { get; set; }

        [CreaColumn("MUSTERI_UNVAN", "string", true, ValiationTypes.NONE, 5)]
        public string MUSTERI_UNVAN { get; set; }

        [CreaColumn("MUSTERI_SEVK_YERI_BOLGE_ID", "int?", true, ValiationTypes.NONE, 6)]
        public int? MUSTERI_SEVK_YERI_BOLGE_ID { get; set; }

        // ISTASYON_NO through ADRES each come from a separate lookup of MUSTERILER by MUSTERI_ID,
        // so a missing customer leaves all six NULL while the order's own columns still load.
        [CreaColumn("ISTASYON_NO", "int?", true, ValiationTypes.NONE, 7)]
        public int? ISTASYON_NO { get; set; }

        [CreaColumn("VERGI_KODU", "string", true, ValiationTypes.NONE, 8)]
        public string VERGI_KODU { get; set; }

        [CreaColumn("VERGI_DAIRESI", "string", true, ValiationTypes.NONE, 9)]
        public string VERGI_DAIRESI { get; set; }

        [CreaColumn("EPDK_LISANS_NO", "string", true, ValiationTypes.NONE, 10)]
        public string EPDK_LISANS_NO { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, ValiationTypes.NONE, 11)]
        public int? BAYI_KODU { get; set; }

        [CreaColumn("ADRES", "string", true, ValiationTypes.NONE, 12)]
        public string ADRES { get; set; }

        [CreaColumn("OPERATOR_IRSALIYE_NO", "string", true, ValiationTypes.NONE, 13)]
        public string OPERATOR_IRSALIYE_NO { get; set; }

        // CONVERT style 20 into NVARCHAR(16) yields the text yyyy-mm-dd hh:mi with the seconds cut
        // off, so this arrives as a string rather than a DateTime; CIKIS_TARIHI and VARIS_TARIHI
        // use the same format.
        [CreaColumn("TAHLIYE_TARIHI", "string", true, ValiationTypes.NONE, 14)]
        public string TAHLIYE_TARIHI { get; set; }

        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, ValiationTypes.NONE, 15)]
        public double? TAHLIYE_MIKTAR { get; set; }

        [CreaColumn("ISLEM_ENLEM", "double?", true, ValiationTypes.NONE, 16)]
        public double? ISLEM_ENLEM { get; set; }

        [CreaColumn("ISLEM_BOYLAM", "double?", true, ValiationTypes.NONE, 17)]
        public double? ISLEM_BOYLAM { get; set; }

        [CreaColumn("ISTASYON_CIKIS_MAS", "long?", true, ValiationTypes.NONE, 18)]
        public long? ISTASYON_CIKIS_MAS { get; set; }

        [CreaColumn("ISTASYON_VARIS_MAS", "long?", true, ValiationTypes.NONE, 19)]
        public long? ISTASYON_VARIS_MAS { get; set; }

        [CreaColumn("TAHLIYE_IPTAL", "int?", true, ValiationTypes.NONE, 20)]
        public int? TAHLIYE_IPTAL { get; set; }

        [CreaColumn("TAHLIYE_IPTAL_ACIKLAMA", "string", true, ValiationTypes.NONE, 21)]
        public string TAHLIYE_IPTAL_ACIKLAMA { get; set; }

        [CreaColumn("TAHLIYE_IPTAL_STATU", "string", true, ValiationTypes.NONE, 22)]
        public string TAHLIYE_IPTAL_STATU { get; set; }

        // Built from a single uncancelled SEFER_SEVKIYATLAR row of the same SEFER as the plate of
        // KAMYON_CEKICI_ID, then ' - ', then the driver's ADI and SOYADI joined by a space. Under
        // default SQL Server NULL concatenation, a missing plate or name makes the whole text
        // NULL.
        [CreaColumn("IMZA", "string", true, ValiationTypes.NONE, 23)]
        public string IMZA { get; set; }

        // CIKIS_TARIHI and CIKIS_KM come from an uncancelled shipment of this SEFER whose
        // CIKIS_TESIS_ID equals MUSTERI_SEVK_YERI_BOLGE_ID. VARIS_TARIHI and VARIS_KM match on
        // VARIS_TESIS_ID instead. Each is NULL when no such shipment exists.
        [CreaColumn("CIKIS_TARIHI", "string", true, ValiationTypes.NONE, 24)]
        public string CIKIS_TARIHI { get; set; }

        [CreaColumn("VARIS_TARIHI", "string", true, ValiationTypes.NONE, 25)]
        public string VARIS_TARIHI { get; set; }

        [CreaColumn("CIKIS_KM", "int?", true, ValiationTypes.NONE, 26)]
        public int? CIKIS_KM { get; set; }

        [CreaColumn("VARIS_KM", "int?", true, ValiationTypes.NONE, 27)]
        public int? VARIS_KM { get; set; }

        // Built from the MAP_BOLGE row whose ID is MUSTERI_SEVK_YERI_BOLGE_ID, starting from DATA
        // when CINSI is 0 and from TRACING_DB.dbo.fn_bolgeMerkezKoordinat otherwise. A fixed
        // number of leading and trailing characters, set by CINSI, is cut off. The parts before
        // and after the first space are then swapped and joined with '%20', so a trimmed '12 34'
        // becomes '34%2012'. With no space, CHARINDEX returns 0 and the result is the whole
        // trimmed text followed by '%20'.
        [CreaColumn("MERKEZI", "string", true, ValiationTypes.NONE, 28)]
        public string MERKEZI { get; set; }

        // Has no CreaColumn and is not in the SELECT list, so the query does not fill it; it stays
        // null unless other code sets it.
        public string VALIDATION_MESSAGE { get; set; }



    }
}

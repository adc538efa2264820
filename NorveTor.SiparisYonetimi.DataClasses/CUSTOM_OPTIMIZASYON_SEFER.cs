/*
 * Reads, for the one trip whose SEFER.ID equals @ID and that is not cancelled, every non-cancelled
 * order on that trip, and returns one instance per order. The inner query W joins SEFER to
 * SEFER_SIPARISLER and gets the customer code and title from MUSTERILER. The outer query then adds
 * coordinates for three places on each row: the customer's shipment point, the trip's terminal
 * region and its return region. Each place comes both as separate latitude and longitude numbers
 * and as one text value. MESAFE and VALIDATION_MESSAGE have no column in the query and keep their
 * defaults until other code sets them.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
#pragma warning restore

// A cancelled or unknown trip yields zero rows, and so does a trip with no live orders, because of
// the inner join. The customer location takes the first non-cancelled MUSTERILER_SEVK_YERLERI row
// by lowest ID; with no such row all three BAYI_ location columns are NULL. Terminal and return
// coordinates come from parsing MAP_BOLGE.DATA with geography::Parse and reading Lat and Long. The
// text form formats each part with STR(x,10,7), trims it with LTRIM and joins the two with '%20',
// so 41.0123456 and 28.9876543 become "41.0123456%2028.9876543".
[CreaEntity("CUSTOM_OPTIMIZASYON_SEFER", "CUSTOM_ENTITY",
@"
SELECT
W.*,
(SELECT TOP 1 LTRIM(STR(MSY.ENLEM,10,7)) + '%20' + LTRIM(STR(MSY.BOYLAM,10,7)) FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSY WHERE MSY.BAYI_KODU = W.BAYI_KODU AND MSY.IPTAL_TARIHI IS NULL ORDER BY MSY.ID) AS BAYI_KONUM,
(SELECT TOP 1 MSY.ENLEM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSY WHERE MSY.BAYI_KODU = W.BAYI_KODU AND MSY.IPTAL_TARIHI IS NULL ORDER BY MSY.ID) AS BAYI_ENLEM,
(SELECT TOP 1 MSY.BOYLAM FROM PO_DB.dbo.MUSTERILER_SEVK_YERLERI AS MSY WHERE MSY.BAYI_KODU = W.BAYI_KODU AND MSY.IPTAL_TARIHI IS NULL ORDER BY MSY.ID) AS BAYI_BOYLAM,
(SELECT MAP.ADI FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.TERMINAL_ID) AS TERMINAL_ADI,
(SELECT LTRIM(STR(geography::Parse(MAP.DATA).Lat,10,7)) + '%20' + LTRIM(STR(geography::Parse(MAP.DATA).Long,10,7)) FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.TERMINAL_ID) AS TERMINAL_KONUM,
(SELECT geography::Parse(MAP.DATA).Lat FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.TERMINAL_ID) AS TERMINAL_ENLEM,
(SELECT geography::Parse(MAP.DATA).Long FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.TERMINAL_ID) AS TERMINAL_BOYLAM,
(SELECT MAP.ADI FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.DONUS_BOLGE) AS DONUS_ADI,
(SELECT LTRIM(STR(geography::Parse(MAP.DATA).Lat,10,7)) + '%20' + LTRIM(STR(geography::Parse(MAP.DATA).Long,10,7)) FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.DONUS_BOLGE) AS DONUS_KONUM,
(SELECT geography::Parse(MAP.DATA).Lat FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.DONUS_BOLGE) AS DONUS_ENLEM,
(SELECT geography::Parse(MAP.DATA).Long FROM TALMERIX_DB.dbo.MAP_BOLGE AS MAP WHERE MAP.ID = W.DONUS_BOLGE) AS DONUS_BOYLAM
FROM
(
SELECT
SIP.ID AS SIPARIS_ID,
S.TERMINAL_ID,
S.DONUS_BOLGE,
(SELECT M.BAYI_KODU FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_KODU,
(SELECT M.UNVAN FROM PO_DB.dbo.MUSTERILER AS M WHERE M.ID = SIP.MUSTERI_ID) AS BAYI_UNVAN
FROM PO_DB.dbo.SEFER AS S INNER JOIN PO_DB.dbo.SEFER_SIPARISLER AS SIP ON SIP.SEFER_ID = S.ID AND SIP.IPTAL_TARIHI IS NULL
WHERE S.IPTAL_TARIHI IS NULL AND S.ID = @ID
) AS W
")]
public class CUSTOM_OPTIMIZASYON_SEFER
{



#pragma warning disable
#region SIPARIS_ID        
#pragma warning restore
        // SEFER_SIPARISLER.ID of the order; each row of a result is one order of the trip.
        [CreaColumn("SIPARIS_ID", "long?", true, 0, 1)] 
        public long? SIPARIS_ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region TERMINAL_ID        
#pragma warning restore
        // Terminal region id copied from SEFER. It is the MAP_BOLGE.ID looked up for TERMINAL_ADI,
        // TERMINAL_KONUM, TERMINAL_ENLEM and TERMINAL_BOYLAM, so all four are NULL when no region
        // matches.
        [CreaColumn("TERMINAL_ID", "int?", true, 0, 2)] 
        public int? TERMINAL_ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region DONUS_BOLGE        
#pragma warning restore
        // Return region id from SEFER, looked up in MAP_BOLGE the same way for the four DONUS_
        // columns.
        [CreaColumn("DONUS_BOLGE", "int?", true, 0, 3)] 
        public int? DONUS_BOLGE {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_KODU        
#pragma warning restore
        // Customer code found through SEFER_SIPARISLER.MUSTERI_ID. It is the key for the
        // shipment-point lookup, so a NULL here also leaves BAYI_KONUM, BAYI_ENLEM and BAYI_BOYLAM
        // NULL.
        [CreaColumn("BAYI_KODU", "int?", true, 0, 4)] 
        public int? BAYI_KODU {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_UNVAN        
#pragma warning restore
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 5)] 
        public string BAYI_UNVAN {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_KONUM        
#pragma warning restore
        // Customer coordinates as one text value, latitude then '%20' then longitude, with seven
        // decimals each. It comes from the same shipment-point row as BAYI_ENLEM and BAYI_BOYLAM,
        // because all three subqueries use the same filter and ORDER BY.
        [CreaColumn("BAYI_KONUM", "string", true, 0, 6)] 
        public string BAYI_KONUM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_ENLEM        
#pragma warning restore
        [CreaColumn("BAYI_ENLEM", "double?", true, 0, 7)] 
        public double? BAYI_ENLEM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_BOYLAM        
#pragma warning restore
        [CreaColumn("BAYI_BOYLAM", "double?", true, 0, 8)] 
        public double? BAYI_BOYLAM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region TERMINAL_ADI        
#pragma warning restore
        [CreaColumn("TERMINAL_ADI", "string", true, 0, 9)] 
        public string TERMINAL_ADI {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region TERMINAL_KONUM        
#pragma warning restore
        [CreaColumn("TERMINAL_KONUM", "string", true, 0, 10)] 
        public string TERMINAL_KONUM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region TERMINAL_ENLEM        
#pragma warning restore
        [CreaColumn("TERMINAL_ENLEM", "double?", true, 0, 11)] 
        public double? TERMINAL_ENLEM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region TERMINAL_BOYLAM        
#pragma warning restore
        [CreaColumn("TERMINAL_BOYLAM", "double?", true, 0, 12)] 
        public double? TERMINAL_BOYLAM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region DONUS_ADI        
#pragma warning restore
        [CreaColumn("DONUS_ADI", "string", true, 0, 13)] 
        public string DONUS_ADI {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region DONUS_KONUM        
#pragma warning restore
        [CreaColumn("DONUS_KONUM", "string", true, 0, 14)] 
        public string DONUS_KONUM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region DONUS_ENLEM        
#pragma warning restore
        [CreaColumn("DONUS_ENLEM", "double?", true, 0, 15)] 
        public double? DONUS_ENLEM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region DONUS_BOYLAM        
#pragma warning restore
        [CreaColumn("DONUS_BOYLAM", "double?", true, 0, 16)] 
        public double? DONUS_BOYLAM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
       // Has no CreaColumn attribute and no column in the query, so it reads 0 after loading until
       // code assigns it.
       public int MESAFE { get; set; }


#pragma warning restore
        /// <summary>
        /// Kayıt eklerken ya da güncellerken hata oluşursa o hatayı burda dolduruyoruz
        /// </summary>
        public String VALIDATION_MESSAGE {get; set;}
    }


#pragma warning restore

}

/*
 * Loads the stops of one vehicle: non-cancelled ROTALAMA_ARACLAR_SIPARISLER rows for @LS_FIRMA_ID
 * and @ROTALAMA_ARACLAR_ID, sorted by IKMAL_SIRA_NO. Each stop is enriched from the live
 * MUSTERILER record for its customer code (title, tank level, stock-out level, tank capacity),
 * today's sales average and a shipment point's coordinates. When @LINE is 1 it also gets the route
 * geometry. A row with no BAYI_KODU is titled 'DÖNÜŞ' and its customer fields come back NULL,
 * while ANLIK_KG becomes 0. VARIS_SEVIYE, VARIS_ZAMANI and ROTA_DATA are not produced by the
 * query.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
#pragma warning restore

// BAYI_UNVAN is cut only when longer than 15 characters, and SUBSTRING starting at 0 then returns
// the first 14, so a 20-character title shows 14 characters while a 15-character one stays whole.
// BAYI_SEVIYE averages TANK1 and TANK2 when TANK2 is above 0, otherwise uses TANK1, then divides
// by 100. Tank capacity adds both capacities in the same way. ANLIK_KG is capacity × 0.56 × (level
// − stock-out level), floored at 0 and rounded to a whole number, so 10000 at level 0.5 with
// stock-out 0.2 gives 1680.
[CreaEntity("CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER", "CUSTOM_ENTITY",
@"

select
w.*,
isnull((select round((w.BAYI_TANK_KAPASITE_LT * 0.56) * (case when m.STOK_OUT_SEVIYE > w.BAYI_SEVIYE then 0 else  w.BAYI_SEVIYE - m.STOK_OUT_SEVIYE end),0) from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = w.BAYI_KODU and m.IPTAL_TARIHI is null),0) AS ANLIK_KG
from
(
select
rs.ID,
rs.BAYI_KODU,
case when rs.BAYI_KODU is null then 'DÖNÜŞ' else
(select (case when LEN(m.UNVAN) > 15 then SUBSTRING(m.UNVAN, 0, 15) else m.UNVAN end) from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null) end AS BAYI_UNVAN,
(select (case when m.TANK2 > 0 then (m.TANK1 + m.TANK2) / 2 else m.TANK1 end) from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null) / 100 AS BAYI_SEVIYE,
(select m.STOK_OUT_SEVIYE from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null) AS BAYI_STOK_OUT_SEVIYE,
(select (case when m.TANK2_KAPESITE > 0 then (m.TANK1_KAPESITE + m.TANK2_KAPESITE) else m.TANK1_KAPESITE end) from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null) AS BAYI_TANK_KAPASITE_LT,
(select top 1 (cast(so.GUNDUZ_SATIS as float)/18) from PO_DB.dbo.MUSTERI_GUNLUK_SATIS_ORTALAMALARI as so where so.TARIH = convert(datetime, format(getdate(), 'yyyy-MM-dd')) and exists(select 1 from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null and so.BAYI_KODU = m.BAYI_KODU)) AS BAYI_SATIS_ORTALAMA,
rs.ULASIM_KM,
(select top 1 s.ENLEM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as s where s.BAYI_KODU = rs.BAYI_KODU) ENLEM,
(select top 1 s.BOYLAM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as s where s.BAYI_KODU = rs.BAYI_KODU) BOYLAM,
rs.IKMAL_SIRA_NO,
rs.SIPARIS_MIKTARI,
(case when @LINE = 1 then
(select dbo.fn_rotaKarekterTemizle(b.ROUTE_KOORDINATLAR) from PO_DB.dbo.BAYILER_ARASI as b where b.ID = rs.ROTA_ID)
else '' end) as ROTA,
rs.TALEP_EDILEN_TESLIM_ZAMANI,
rs.ROTALAMA_ARACLAR_ID,
rs.PSIP_ID
from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs
where rs.IPTAL_TARIHI is null and rs.LS_FIRMA_ID = @LS_FIRMA_ID and rs.ROTALAMA_ARACLAR_ID = @ROTALAMA_ARACLAR_ID
) as w
order by w.IKMAL_SIRA_NO

")]
public class CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER
{



#pragma warning disable
#region ID        
#pragma warning restore
        [CreaColumn("ID", "int?", true, 0, 1)] 
        public int? ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_KODU        
#pragma warning restore
        // NULL marks a return stop: the title becomes 'DÖNÜŞ' and the vehicle's SIPARIS_SAYISI
        // does not count the row.
        [CreaColumn("BAYI_KODU", "int?", true, 0, 2)] 
        public int? BAYI_KODU {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_UNVAN        
#pragma warning restore
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 3)] 
        public string BAYI_UNVAN {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region ULASIM_KM        
#pragma warning restore
        // Summed per vehicle into ROTA_KM and per solution into TOPLAM_KM.
        [CreaColumn("ULASIM_KM", "int?", true, 0, 4)] 
        public int? ULASIM_KM {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region ENLEM        
#pragma warning restore
        // Taken from the first shipment point the server returns for the customer code, with no
        // ordering and no cancellation filter; NULL for a 'DÖNÜŞ' row.
        [CreaColumn("ENLEM", "double?", true, 0, 5)] 
        public double? ENLEM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BOYLAM        
#pragma warning restore
        [CreaColumn("BOYLAM", "double?", true, 0, 6)] 
        public double? BOYLAM {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region IKMAL_SIRA_NO        
#pragma warning restore
        // Sort key of the result, giving the stop order within the vehicle.
        [CreaColumn("IKMAL_SIRA_NO", "int?", true, 0, 4)] 
        public int? IKMAL_SIRA_NO {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region SIPARIS_MIKTARI        
#pragma warning restore
        // Summed per vehicle into MIKTAR and per solution into TOPLAM_MIKTAR.
        [CreaColumn("SIPARIS_MIKTARI", "int?", true, 0, 4)] 
        public int? SIPARIS_MIKTARI {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region ROTA        
#pragma warning restore
        // Route text from BAYILER_ARASI, looked up by ROTA_ID and passed through
        // dbo.fn_rotaKarekterTemizle, only when @LINE is 1. Any other @LINE gives an empty string,
        // not NULL.
        [CreaColumn("ROTA", "string", true, 0, 3)] 
        public string ROTA {get; set;}
#pragma warning disable
#endregion



#pragma warning restore
#region TALEP_EDILEN_TESLIM_ZAMANI        
#pragma warning restore
        [CreaColumn("TALEP_EDILEN_TESLIM_ZAMANI", "string", true, 0, 3)] 
        public string TALEP_EDILEN_TESLIM_ZAMANI {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region ROTALAMA_ARACLAR_ID        
#pragma warning restore
        [CreaColumn("ROTALAMA_ARACLAR_ID", "int?", true, 0, 4)] 
        public int? ROTALAMA_ARACLAR_ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region PSIP_ID        
#pragma warning restore
        [CreaColumn("PSIP_ID", "int?", true, 0, 4)] 
        public int? PSIP_ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region BAYI_SEVIYE         
#pragma warning restore
        [CreaColumn("BAYI_SEVIYE", "double?", true, 0, 6)] 
        public double? BAYI_SEVIYE {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region BAYI_SATIS_ORTALAMA         
#pragma warning restore
        // GUNDUZ_SATIS of the row dated today, divided by 18, so 360 gives 20. Formatting
        // getdate() as yyyy-MM-dd cuts the date to midnight before comparing. With no row for
        // today the value is NULL.
        [CreaColumn("BAYI_SATIS_ORTALAMA", "double?", true, 0, 6)] 
        public double? BAYI_SATIS_ORTALAMA {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region ANLIK_KG         
#pragma warning restore
        // 0 rather than NULL when no live customer row matches, because of the outer ISNULL.
        [CreaColumn("ANLIK_KG", "double?", true, 0, 6)] 
        public double? ANLIK_KG {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region BAYI_STOK_OUT_SEVIYE         
#pragma warning restore
        [CreaColumn("BAYI_STOK_OUT_SEVIYE", "double?", true, 0, 6)] 
        public double? BAYI_STOK_OUT_SEVIYE {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region BAYI_TANK_KAPASITE_LT        
#pragma warning restore
        [CreaColumn("BAYI_TANK_KAPASITE_LT", "int?", true, 0, 6)] 
        public int? BAYI_TANK_KAPASITE_LT {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
       // Plain double with no column mapping; it reads 0 until code sets it.
       public double VARIS_SEVIYE { get; set; }


#pragma warning restore
       public string VARIS_ZAMANI { get; set; }


#pragma warning restore
       // Jagged array not produced by the query; it is null until code assigns it.
       public double[][] ROTA_DATA { get; set; }


#pragma warning restore
        /// <summary>
        /// Kayıt eklerken ya da güncellerken hata oluşursa o hatayı burda dolduruyoruz
        /// </summary>
        public String VALIDATION_MESSAGE {get; set;}
    }


#pragma warning restore

}

/*
 * Loads the vehicles of one routing solution: non-cancelled ROTALAMA_ARACLAR rows for @LS_FIRMA_ID
 * and @ROTALAMA_ID. An @ID of 0 returns all vehicles; any other value selects that one vehicle.
 * Each vehicle gets totals over its non-cancelled order rows, plus the coordinates of the
 * solution's region from BOLGELER, which are the same point for every vehicle of the solution.
 * Rows come heaviest load first. ID is the value the CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER
 * query filters on through @ROTALAMA_ARACLAR_ID, and ROTALAMA_ARACLAR_SIPARISLER holds those rows
 * once code fills it.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
#pragma warning restore

/// <summary>
/// ISNULL turns a vehicle with no order rows into 0, so ROTA_KM, SIPARIS_SAYISI and MIKTAR are
/// never NULL; such a vehicle shows 0 km and "0". Sorting uses the numeric TOPLAM_MIKTAR of the
/// inner query, before it is converted to text. Descending by value, 12000 therefore comes before
/// 900, whereas text order would put "900" first.
/// </summary>
[CreaEntity("CUSTOM_SOLDALOR_ROTALAMA_ARACLAR", "CUSTOM_ENTITY",
@"

select
w.ID,
w.PLAKA,
w.ROTA_KM,
w.SIPARIS_SAYISI,
w.ENLEM,
w.BOYLAM,
convert(nvarchar(50),w.TOPLAM_MIKTAR) as MIKTAR,
w.COZUM_ID,
w.KAPASITE,
w.SEFER_ID
from
(
select
ra.ID,
ra.PLAKA,
ra.KAPASITE,
ISNULL((select SUM(rs.ULASIM_KM) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null and rs.ROTALAMA_ARACLAR_ID = ra.ID),0) AS ROTA_KM,
ISNULL((select COUNT(1) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null and rs.ROTALAMA_ARACLAR_ID = ra.ID and rs.BAYI_KODU is not null),0) AS SIPARIS_SAYISI,
(select top 1 b.ENLEM from PO_DB.dbo.BOLGELER as b where exists(select 1 from PO_DB.dbo.ROTALAMA as r where r.ID = ra.ROTALAMA_ID and r.BOLGE_ID = b.ID)) ENLEM,
(select top 1 b.BOYLAM from PO_DB.dbo.BOLGELER as b where exists(select 1 from PO_DB.dbo.ROTALAMA as r where r.ID = ra.ROTALAMA_ID and r.BOLGE_ID = b.ID)) BOYLAM,
ISNULL((select SUM(rs.SIPARIS_MIKTARI) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null and rs.ROTALAMA_ARACLAR_ID = ra.ID),0) AS TOPLAM_MIKTAR,
ra.ROTALAMA_ID as COZUM_ID,
ra.SEFER_ID
from PO_DB.dbo.ROTALAMA_ARACLAR as ra
where 
ra.IPTAL_TARIHI is null 
and ra.LS_FIRMA_ID = @LS_FIRMA_ID 
and ra.ROTALAMA_ID = @ROTALAMA_ID
and ra.ID = (case when @ID = 0 then ra.ID else @ID end)
) as w order by w.TOPLAM_MIKTAR desc

")]
public class CUSTOM_SOLDALOR_ROTALAMA_ARACLAR
{



#pragma warning disable
#region ID        
#pragma warning restore
        [CreaColumn("ID", "int?", true, 0, 1)] 
        public int? ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region PLAKA        
#pragma warning restore
        [CreaColumn("PLAKA", "string", true, 0, 2)] 
        public string PLAKA {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region ROTA_KM        
#pragma warning restore
        [CreaColumn("ROTA_KM", "int?", true, 0, 3)] 
        public int? ROTA_KM {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region SIPARIS_SAYISI        
#pragma warning restore
        /// <summary>
        /// Counts only order rows with a customer code. Rows with a NULL BAYI_KODU, which the order
        /// query labels 'DÖNÜŞ', are left out.
        /// </summary>
        [CreaColumn("SIPARIS_SAYISI", "int?", true, 0, 3)] 
        public int? SIPARIS_SAYISI {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region ENLEM        
#pragma warning restore
        [CreaColumn("ENLEM", "double?", true, 0, 4)] 
        public double? ENLEM {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region BOYLAM        
#pragma warning restore
        [CreaColumn("BOYLAM", "double?", true, 0, 5)] 
        public double? BOYLAM {get; set;}
#pragma warning disable
#endregion



#pragma warning restore
#region MIKTAR        
#pragma warning restore
        /// <summary>
        /// Total ordered quantity held as text, so comparing two values as strings does not order
        /// them by size.
        /// </summary>
        [CreaColumn("MIKTAR", "string", true, 0, 2)] 
        public string MIKTAR {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region COZUM_ID        
#pragma warning restore
        /// <summary>
        /// The vehicle's ROTALAMA_ID, i.e. the solution it belongs to.
        /// </summary>
        [CreaColumn("COZUM_ID", "int?", true, 0, 3)] 
        public int? COZUM_ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region KAPASITE        
#pragma warning restore
        [CreaColumn("KAPASITE", "int?", true, 0, 3)] 
        public int? KAPASITE {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region SEFER_ID        
#pragma warning restore
        /// <summary>
        /// Read directly from ROTALAMA_ARACLAR.SEFER_ID; CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_DONUS_YOK
        /// has no such column.
        /// </summary>
        [CreaColumn("SEFER_ID", "int?", true, 0, 3)] 
        public int? SEFER_ID {get; set;}
#pragma warning disable
#endregion



#pragma warning restore
       public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER[] ROTALAMA_ARACLAR_SIPARISLER { get; set; }


#pragma warning restore
        /// <summary>
        /// Kayıt eklerken ya da güncellerken hata oluşursa o hatayı burda dolduruyoruz
        /// </summary>
        public String VALIDATION_MESSAGE {get; set;}
    }


#pragma warning restore

}

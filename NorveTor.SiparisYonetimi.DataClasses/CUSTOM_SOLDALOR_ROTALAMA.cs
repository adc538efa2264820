/*
 * Loads summary rows for routing solutions: each non-cancelled ROTALAMA row for the given firm,
 * region, loading date and MASTER value, with totals computed from its non-cancelled vehicles and
 * their non-cancelled order rows. Passing 0 for @ID or @MASTER_COZUM_ID turns that filter off by
 * comparing the column with itself. ID is the value the CUSTOM_SOLDALOR_ROTALAMA_ARACLAR query
 * filters on through @ROTALAMA_ID. ARACLAR holds those vehicle rows once code fills it.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
#pragma warning restore

// SISTEM is 'IXDETEC' when MASTER is 1 and 'USER' otherwise; since MASTER must equal @MASTER,
// every row of one result has the same SISTEM. Comparing a column with itself is not true for
// NULL, so rows with a NULL MASTER_COZUM_ID never match, even when the parameter is 0. ARAC_SAYISI
// is all vehicles '/' vehicles with at least one order row, so 5 and 3 give "5/3". KM_TON is
// TOPLAM_KM / TOPLAM_MIKTAR * 1000 rounded to one decimal, so 420 over 14000 gives 30.0. It is
// NULL when the quantity total is 0 or there are no order rows.
[CreaEntity("CUSTOM_SOLDALOR_ROTALAMA", "CUSTOM_ENTITY",
@"

select
w.*,
round((w.TOPLAM_KM/NULLIF(w.TOPLAM_MIKTAR,0))*1000,1) AS KM_TON
from
(
select
r.ID,
case when r.MASTER = 1 then 'IXDETEC' else 'USER' end AS SISTEM,
r.TALEP_TARIHI,
r.COZUM_TARIHI,
r.HATA AS MSJ,
(select SUM(RS.ULASIM_KM) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null 
and exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.IPTAL_TARIHI is null and ra.ID = rs.ROTALAMA_ARACLAR_ID and ra.ROTALAMA_ID = r.ID)) AS TOPLAM_KM,
CONVERT(nvarchar(50),(select COUNT(1) from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.IPTAL_TARIHI is null and  ra.ROTALAMA_ID = r.ID)) + '/' +
CONVERT(nvarchar(50),(select COUNT(1) from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.IPTAL_TARIHI is null and ra.ROTALAMA_ID = r.ID and exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null and rs.ROTALAMA_ARACLAR_ID = ra.ID))) AS ARAC_SAYISI,
(select count(1) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null 
and exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.IPTAL_TARIHI is null and ra.ID = rs.ROTALAMA_ARACLAR_ID and ra.ROTALAMA_ID = r.ID)) AS SIPARIS_SAYISI,
convert(float,(select SUM(RS.SIPARIS_MIKTARI) from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs where rs.IPTAL_TARIHI is null 
and exists(select 1 from PO_DB.dbo.ROTALAMA_ARACLAR as ra where ra.IPTAL_TARIHI is null and ra.ID = rs.ROTALAMA_ARACLAR_ID and ra.ROTALAMA_ID = r.ID))) AS TOPLAM_MIKTAR
from PO_DB.dbo.ROTALAMA as r
where 
r.IPTAL_TARIHI is null 
and r.LS_FIRMA_ID = @LS_FIRMA_ID
and r.BOLGE_ID = @BOLGE_ID
and r.YUKLEME_TARIHI = @YUKLEME_TARIHI
and r.ID = (case when @ID = 0 then r.ID else @ID end)
and r.MASTER = @MASTER
and r.MASTER_COZUM_ID = (case when @MASTER_COZUM_ID = 0 then r.MASTER_COZUM_ID else @MASTER_COZUM_ID end)
) as w
")]
public class CUSTOM_SOLDALOR_ROTALAMA
{



#pragma warning disable
#region ID        
#pragma warning restore
        [CreaColumn("ID", "int?", true, 0, 1)] 
        public int? ID {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region SISTEM        
#pragma warning restore
        [CreaColumn("SISTEM", "string", true, 0, 2)] 
        public string SISTEM {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region TALEP_TARIHI        
#pragma warning restore
        [CreaColumn("TALEP_TARIHI", "string", true, 0, 2)] 
        public string TALEP_TARIHI {get; set;}
#pragma warning disable
#endregion

#pragma warning restore
#region COZUM_TARIHI        
#pragma warning restore
        [CreaColumn("COZUM_TARIHI", "string", true, 0, 3)] 
        public string COZUM_TARIHI {get; set;}
#pragma warning disable
#endregion



#pragma warning restore
#region TOPLAM_KM        
#pragma warning restore
        [CreaColumn("TOPLAM_KM", "int?", true, 0, 4)] 
        public int? TOPLAM_KM {get; set;}
#pragma warning disable
#endregion

#pragma warning restore
#region TOPLAM_MIKTAR        
#pragma warning restore
        [CreaColumn("TOPLAM_MIKTAR", "double?", true, 0, 4)] 
        public double? TOPLAM_MIKTAR {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region ARAC_SAYISI        
#pragma warning restore
        [CreaColumn("ARAC_SAYISI", "string", true, 0, 4)] 
        public string ARAC_SAYISI {get; set;}
#pragma warning disable
#endregion





#pragma warning restore
#region SIPARIS_SAYISI        
#pragma warning restore
        // Counts every live order row of the solution, including rows without a customer code. The
        // per-vehicle SIPARIS_SAYISI skips those rows, so the vehicle counts can add up to less
        // than this total.
        [CreaColumn("SIPARIS_SAYISI", "int?", true, 0, 4)] 
        public int? SIPARIS_SAYISI {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region MSJ        
#pragma warning restore
        // Taken from ROTALAMA.HATA.
        [CreaColumn("MSJ", "string", true, 0, 4)] 
        public string MSJ {get; set;}
#pragma warning disable
#endregion




#pragma warning restore
#region KM_TON        
#pragma warning restore
        [CreaColumn("KM_TON", "double?", true, 0, 4)] 
        public double? KM_TON {get; set;}
#pragma warning disable
#endregion


#pragma warning restore
       // Not filled by the entity query; it stays null until code assigns the vehicle rows.
       public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR[] ARACLAR { get; set; }


#pragma warning restore
        /// <summary>
        /// Kayıt eklerken ya da güncellerken hata oluşursa o hatayı burda dolduruyoruz
        /// </summary>
        public String VALIDATION_MESSAGE {get; set;}
    }


#pragma warning restore

}

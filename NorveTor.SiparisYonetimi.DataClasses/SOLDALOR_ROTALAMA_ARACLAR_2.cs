/*
 * Counts vehicles per capacity for @LS_FIRMA_ID and @BOLGE_ID. It uses the same tank-volume lookup
 * as SOLDALOR_ROTALAMA_ARACLAR but keeps only uncancelled vehicles whose TUR is 'KAMYON' or
 * 'CEKICI'.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_ROTALAMA_ARACLAR_2", "CUSTOM_ENTITY", @"

select
count(w.ID) as ADET,
w.KAPASITE
from
(
select
a.ID,
(select top 1 th.MAX_YUKLEME from PO_DB.dbo.TANK_HACMI as th where th.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.TANKLAR as t where t.IPTAL_TARIHI is null and t.HACMI = th.HACIM and t.ID = a.TANK_ID)) AS KAPASITE
from PO_DB.dbo.ARACLAR as a
where 
a.IPTAL_TARIHI is null 
and a.LS_FIRMA_ID = @LS_FIRMA_ID 
and a.BOLGE_ID = @BOLGE_ID
and (a.TUR = 'KAMYON' or a.TUR = 'CEKICI')
) as w group by w.KAPASITE

")]
    public class SOLDALOR_ROTALAMA_ARACLAR_2
    {
        public SOLDALOR_ROTALAMA_ARACLAR_2()
        {

        }

        /// <summary>
        /// There is one row per distinct KAPASITE: three vehicles at 20000 and two at 15000 give
        /// (3, 20000) and (2, 15000). Vehicles with no capacity found fall together into a single
        /// row with null KAPASITE.
        /// </summary>
        [CreaColumn("ADET", "int?", true, 0, 1)]
        public int? ADET { get; set; }
        [CreaColumn("KAPASITE", "double?", true, 0, 2)]
        public double? KAPASITE { get; set; }
        public string VALIDATION_MESSAGE { get; set; }

    }
}

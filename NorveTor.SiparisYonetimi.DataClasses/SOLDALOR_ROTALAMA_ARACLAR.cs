/*
 * Lists the uncancelled vehicles of the firm and region given by @LS_FIRMA_ID and @BOLGE_ID, with
 * each vehicle's plate and a load capacity looked up from tank data.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_ROTALAMA_ARACLAR", "CUSTOM_ENTITY", @"

select
a.ID,
a.PLAKA,
(select top 1 th.MAX_YUKLEME from PO_DB.dbo.TANK_HACMI as th where th.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.TANKLAR as t where t.IPTAL_TARIHI is null and t.HACMI = th.HACIM and t.ID = a.TANK_ID)) AS KAPASITE
from PO_DB.dbo.ARACLAR as a
where 
a.IPTAL_TARIHI is null 
and a.LS_FIRMA_ID = @LS_FIRMA_ID 
and a.BOLGE_ID =@BOLGE_ID

")]
    public class SOLDALOR_ROTALAMA_ARACLAR
    {
        public SOLDALOR_ROTALAMA_ARACLAR()
        {

        }

        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }
        [CreaColumn("PLAKA", "string", true, 0, 2)]
        public string PLAKA { get; set; }
        /// <summary>
        /// The MAX_YUKLEME of an uncancelled TANK_HACMI row whose HACIM equals the HACMI of the
        /// vehicle's uncancelled tank. It is null when the vehicle has no such tank or no matching
        /// volume row.
        /// </summary>
        [CreaColumn("KAPASITE", "double?", true, 0, 3)]
        public double? KAPASITE { get; set; }
        public string VALIDATION_MESSAGE { get; set; }

    }
}

/*
 * Lists active trips for one firm and region that were loaded within the last fifteen days and
 * have no active order rows yet. Each trip comes back as an ID and label pair, sorted by loading
 * date.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The label is the tractor plate when one exists, then the trip ID and the loading date as
    /// dd.MM.yyyy. A trip with plate P and ID 5 reads 'P - 5 - dd.MM.yyyy'; a trip without a plate
    /// reads '5 - dd.MM.yyyy'.
    /// </summary>
    [CreaEntity( "CUSTOM_SEFER_ON_DOLUM", "CUSTOM_ENTITY", @"

select
w.ID,
(case when w.PLAKA is null then '' else w.PLAKA + ' - ' end) + w.ADI ADI
from
(
select
s.ID,
convert(nvarchar(50), s.ID) + ' - ' + format(s.YUKLEME_TARIHI, 'dd.MM.yyyy') ADI,
(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
s.YUKLEME_TARIHI
from PO_DB.dbo.SEFER s where 
s.IPTAL_TARIHI is null
and not exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER SIP where SIP.SEFER_ID = s.ID and SIP.IPTAL_TARIHI is null)
and s.YUKLEME_TARIHI > DATEADD(DAY,-15,GETDATE())
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and s.BOLGE_ID = @BOLGE_ID
) w order by w.YUKLEME_TARIHI

" )]
    public class CUSTOM_SEFER_ON_DOLUM
    {
        public CUSTOM_SEFER_ON_DOLUM() { }
        [CreaColumn( "ID", "long?", true, 0, 1 )]
        public long? ID { get; set; }
        [CreaColumn( "ADI", "string", true, 0, 2 )]
        public string ADI { get; set; }

        /// <summary>
        /// Has no column attribute and matches no query alias.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

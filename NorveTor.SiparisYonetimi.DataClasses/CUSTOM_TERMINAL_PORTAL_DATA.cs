/*
 * Defines a CUSTOM_ENTITY whose rows come from the SQL in its attribute rather than from one
 * table. The query selects SEFER rows for one LS_FIRMA_ID that have a null IPTAL_TARIHI and
 * TERMINAL_IRSALIYE_NO, a non-null YUKLEME_TARIHI and KAMYON_CEKICI_ID, and a TERMINALLER row with
 * the given KODU. Results are ordered newest YUKLEME_TARIHI first.
 */
using MirolorFramework.EntityBase;
using System;
using System.Linq;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_TERMINAL_PORTAL_DATA", CreaEntityTypes.CUSTOM_ENTITY, @"

select
s.ID,
s.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
s.TERMINAL_IRSALIYE_NO
from PO_DB.dbo.SEFER s
where 
s.IPTAL_TARIHI is null
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and exists(select 1 from PO_DB.dbo.TERMINALLER t where t.LS_FIRMA_ID = @LS_FIRMA_ID and t.RID = s.TERMINAL_ID and t.KODU = @TERMINAL_KODU)
and s.TERMINAL_IRSALIYE_NO is null
and s.YUKLEME_TARIHI is not null
and s.KAMYON_CEKICI_ID is not null
order by s.YUKLEME_TARIHI desc

")]
    public class CUSTOM_TERMINAL_PORTAL_DATA
    {
        public CUSTOM_TERMINAL_PORTAL_DATA()
        {
        }

        [CreaColumn("ID", true, 0, 1, "long?", false)]
        public Nullable<long> ID { get; set; }

        [CreaColumn("YUKLEME_TARIHI", true, 0, 2, "string", false)]
        public string YUKLEME_TARIHI { get; set; }

        [CreaColumn("PLAKA", true, 0, 3, "string", false)]
        public string PLAKA { get; set; }

        /// <summary>
        /// TERMINAL_IRSALIYE_NO is mapped, but the query keeps only rows where it is null, so it is
        /// null on every loaded row.
        /// </summary>
        [CreaColumn("TERMINAL_IRSALIYE_NO", true, 0, 4, "string", false)]
        public string TERMINAL_IRSALIYE_NO { get; set; }

        /// <summary>
        /// From KANTAR_BOS_KG onward, the properties have no CreaColumn attribute, and the query
        /// selects nothing under these names. They keep 0 or null until code assigns them.
        /// </summary>
        public double KANTAR_BOS_KG { get; set; }

        public double KANTAR_DOLU_KG { get; set; }

        public double YUKLEME_MIKTARI { get; set; }

        public double IRSALIYE_MIKTARI { get; set; }

        public double ARAC_DARA { get; set; }
        public string UUID { get; set; }
        public string IRSALIYE_DOSYA_ADI { get; set; }
        public string TASIMA_EVRAKI_DOSYA_ADI { get; set; }
        public string E_IRSALIYE_SONUC { get; set; }
        public string RENK { get; set; }
        public string SEVK_TURU { get; set; }
        public string D_PLAKA { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

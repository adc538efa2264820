/*
 * Returns the active orders of trip @SEFER_ID in ascending arrival-kilometre order. Each row
 * carries the customer's dealer code and title, and the discharge time as 'dd-MM-yyyy HH:mm' text.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity( "CUSTOM_SEFER_ROTA_ANALIZI_SIPARISLER", "CUSTOM_ENTITY", @"

select
sip.ID,
sip.ONCELIK SIRA,
(select m.BAYI_KODU from PO_DB.dbo.MUSTERILER m where m.ID = sip.MUSTERI_ID) BAYI_KODU,
(select m.UNVAN from PO_DB.dbo.MUSTERILER m where m.ID = sip.MUSTERI_ID) BAYI_UNVAN,
format(sip.TAHLIYE_TARIHI, 'dd-MM-yyyy HH:mm') TAHLIYE_TARIHI,
sip.VARIS_KM
from PO_DB.dbo.SEFER_SIPARISLER sip
where sip.IPTAL_TARIHI is null
AND sip.SEFER_ID = @SEFER_ID
order by sip.VARIS_KM

" )]
    public class CUSTOM_SEFER_ROTA_ANALIZI_SIPARISLER
    {
        public CUSTOM_SEFER_ROTA_ANALIZI_SIPARISLER() { }
        [CreaColumn( "ID", " long?", true, 0, 1 )]
        public long? ID { get; set; }
        /// <summary>
        /// SIRA is the order's ONCELIK value under another alias, not a row position; the rows are
        /// sorted by VARIS_KM instead.
        /// </summary>
        [CreaColumn( "SIRA", "int?", true, 0, 1 )]
        public int? SIRA { get; set; }
        [CreaColumn( "BAYI_KODU", "int?", true, 0, 1 )]
        public int? BAYI_KODU { get; set; }
        [CreaColumn( "BAYI_UNVAN", "string", true, 0, 2 )]
        public string BAYI_UNVAN { get; set; }
        [CreaColumn( "TAHLIYE_TARIHI", "string", true, 0, 2 )]
        public string TAHLIYE_TARIHI { get; set; }
        [CreaColumn( "VARIS_KM", "int?", true, 0, 3 )]
        public int? VARIS_KM { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

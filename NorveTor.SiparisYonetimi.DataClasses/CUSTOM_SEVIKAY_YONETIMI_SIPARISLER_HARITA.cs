/*
 * Feeds a map of pending deliveries. It returns one row per active order whose customer is active
 * and whose trip is active, not yet returned, and in a region assigned to @KULLANICI_ID. Optional
 * filters narrow the result by region, loading day and trip. Coordinates come back as text with
 * six decimals, and missing tank values become 0.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // A @BOLGE_ID or @SEFER_ID of 0 turns both sides of its comparison into 0, so that filter
    // passes every trip. A @YUKLEME_TARIH equal to the text 'null' skips the date filter;
    // otherwise only the calendar day is compared. A title longer than 25 characters is cut by
    // SUBSTRING from position 0, which keeps its first 24 characters, and then gets '...'. A user
    // with no KULLANICI_BOLGE rows sees nothing here.
    [CreaEntity( "CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA", "CUSTOM_ENTITY", @"

select
convert(nvarchar(50), m.BAYI_KODU) + ' ' + case when len(m.UNVAN) > 25 then SUBSTRING(m.UNVAN,0,25) + '...' else m.UNVAN end as BAYI,
(select top 1 LTRIM(STR(ms.ENLEM, 25, 6)) from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as ms where ms.IPTAL_TARIHI is null and ms.BAYI_KODU = m.BAYI_KODU) as ENLEM,
(select top 1 LTRIM(STR(ms.BOYLAM, 25, 6)) from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as ms where ms.IPTAL_TARIHI is null and ms.BAYI_KODU = m.BAYI_KODU) as BOYLAM,
isnull(m.TANK1,0) TANK1,
isnull(m.TANK2,0) TANK2,
sip.ONCELIK IKMAL_SIRA,
sip.TAHLIYE_MIKTAR IKMAL_MIKTARI,
sip.TAHLIYE_IPTAL TAHLIYE_IPTAL,
sip.GAZ_CEKIMI
from PO_DB.dbo.SEFER_SIPARISLER as sip inner join PO_DB.dbo.MUSTERILER as m on m.IPTAL_TARIHI is null and m.ID = sip.MUSTERI_ID
where 
sip.IPTAL_TARIHI is null
and exists(select  1 from PO_DB.dbo.SEFER s where 
s.IPTAL_TARIHI is null 
and s.ID = sip.SEFER_ID 
and s.DONUS_TARIHI is null 
and exists(select 1 from PO_DB.dbo.KULLANICI_BOLGE as kb where kb.BOLGE_ID = s.BOLGE_ID and kb.KULLANICI_ID = @KULLANICI_ID)
and (case when @BOLGE_ID = 0 then 0 else s.BOLGE_ID end) = (case when @BOLGE_ID = 0 then 0 else @BOLGE_ID end)
and (case when @YUKLEME_TARIH = 'null' then 1 when format(s.YUKLEME_TARIHI,'yyyy-MM-dd') = format(convert(datetime,@YUKLEME_TARIH),'yyyy-MM-dd') then 1 else 0 end) = 1
and (case when @SEFER_ID = 0 then 0 else s.ID end) = (case when @SEFER_ID = 0 then 0 else @SEFER_ID end)
)

" )]
    public class CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA
    {
        public CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA() { }
        [CreaColumn( "BAYI", "string", true, 0, 1 )]
        public string BAYI { get; set; }
        // STR(value, 25, 6) pads the value to 25 characters with six decimals, and LTRIM removes
        // the padding, so 41.0082 becomes '41.008200'. A dealer with no active shipping location
        // yields NULL.
        [CreaColumn( "ENLEM", "string", true, 0, 2 )]
        public string ENLEM { get; set; }
        [CreaColumn( "BOYLAM", "string", true, 0, 3 )]
        public string BOYLAM { get; set; }
        [CreaColumn( "TANK1", "double?", true, 0, 4 )]
        public double? TANK1 { get; set; }
        [CreaColumn( "TANK2", "double?", true, 0, 5 )]
        public double? TANK2 { get; set; }
        [CreaColumn( "IKMAL_SIRA", "int?", true, 0, 6 )]
        public int? IKMAL_SIRA { get; set; }
        [CreaColumn( "IKMAL_MIKTARI", "double?", true, 0, 7 )]
        public double? IKMAL_MIKTARI { get; set; }
        [CreaColumn( "TAHLIYE_IPTAL", "int?", true, 0, 8 )]
        public int? TAHLIYE_IPTAL { get; set; }
        [CreaColumn( "GAZ_CEKIMI", "int?", true, 0, 9 )]
        public int? GAZ_CEKIMI { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

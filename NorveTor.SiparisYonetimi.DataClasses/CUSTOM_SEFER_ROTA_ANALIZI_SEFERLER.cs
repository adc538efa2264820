/*
 * Lists a firm's active trips that have a recorded return, loaded between @ILK_TARIH and
 * @SON_TARIH, newest first. Each row carries the carrier, plate, loading terminal, return place,
 * active order count and driven kilometres. Both dates come back as preformatted 'dd-MM-yyyy
 * HH:mm' strings, so those properties hold text rather than DateTime values.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity( "CUSTOM_SEFER_ROTA_ANALIZI_SEFERLER", "CUSTOM_ENTITY", @"

select
s.ID,
(select op.UNVAN from PO_DB.dbo.OPERATOR_FIRMA op where op.ID = s.NAKLIYECI_ID) NAKLIYECI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) PLAKA,
(select t.ADI from PO_DB.dbo.TERMINALLER t where t.RID = s.TERMINAL_ID) YUKLEME_TERMINALI,
format(s.YUKLEME_TARIHI, 'dd-MM-yyyy HH:mm') YUKLEME_TARIHI,
s.YUKLEME_KM,
(select m.ADI from LIKID_SOFT_DB.dbo.MAP_BOLGE m where m.ID = s.DONUS_BOLGE) DONUS_YERI,
format(s.DONUS_TARIHI, 'dd-MM-yyyy HH:mm') DONUS_TARIHI,
s.DONUS_KM,
(select COUNT(1) from PO_DB.dbo.SEFER_SIPARISLER sip where sip.IPTAL_TARIHI is null and sip.SEFER_ID = s.ID) DROP_SAYISI,
(s.DONUS_KM - s.YUKLEME_KM) SEFER_KM
from PO_DB.dbo.SEFER s
where s.IPTAL_TARIHI is null
and s.YUKLEME_TARIHI >= @ILK_TARIH
and s.YUKLEME_TARIHI <= @SON_TARIH
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and s.DONUS_KM > 0
and 1 = CASE WHEN NOT EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID) THEN 1 
WHEN EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.BOLGE_ID = s.BOLGE_ID) THEN 1 ELSE 0 END
order by s.YUKLEME_TARIHI desc

" )]
    public class CUSTOM_SEFER_ROTA_ANALIZI_SEFERLER
    {
        public CUSTOM_SEFER_ROTA_ANALIZI_SEFERLER() { }
        [CreaColumn( "ID", "long?", true, 0, 1 )]
        public long? ID { get; set; }
        [CreaColumn( "NAKLIYECI", "string", true, 0, 2 )]
        public string NAKLIYECI { get; set; }
        [CreaColumn( "PLAKA", "string", true, 0, 3 )]
        public string PLAKA { get; set; }
        [CreaColumn( "YUKLEME_TERMINALI", "string", true, 0, 4 )]
        public string YUKLEME_TERMINALI { get; set; }
        [CreaColumn( "YUKLEME_TARIHI", "string", true, 0, 5 )]
        public string YUKLEME_TARIHI { get; set; }
        [CreaColumn( "YUKLEME_KM", "int?", true, 0, 6 )]
        public int? YUKLEME_KM { get; set; }
        [CreaColumn( "DONUS_YERI", "string", true, 0, 7 )]
        public string DONUS_YERI { get; set; }
        [CreaColumn( "DONUS_TARIHI", "string", true, 0, 8 )]
        public string DONUS_TARIHI { get; set; }
        [CreaColumn( "DONUS_KM", "int?", true, 0, 9 )]
        public int? DONUS_KM { get; set; }
        /// <summary>
        /// Counts only non-cancelled orders of the trip and is 0 when there are none.
        /// </summary>
        [CreaColumn( "DROP_SAYISI", "int?", true, 0, 10 )]
        public int? DROP_SAYISI { get; set; }
        /// <summary>
        /// Computed as DONUS_KM minus YUKLEME_KM, so 15200 - 14800 = 400.
        /// </summary>
        [CreaColumn( "SEFER_KM", "int?", true, 0, 11 )]
        public int? SEFER_KM { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

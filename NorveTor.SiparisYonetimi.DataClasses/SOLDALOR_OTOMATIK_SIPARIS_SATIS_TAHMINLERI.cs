/*
 * Reads uncancelled rows of MUSTERI_GUNLUK_SATIS_ORTALAMALARI, giving each dealer's day and night
 * sales figures per date. The window starts at the @TARIH parameter, which the caller must supply.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI", "CUSTOM_ENTITY", @"

select
g.BAYI_KODU,
g.GUNDUZ_SATIS,
g.GECE_SATIS,
g.TARIH
from PO_DB.dbo.MUSTERI_GUNLUK_SATIS_ORTALAMALARI as g
where 
g.IPTAL_TARIHI is null
and g.TARIH >= @TARIH and g.TARIH <= DATEADD(DAY,6, @TARIH)

")]
    public class SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI
    {
        public SOLDALOR_OTOMATIK_SIPARIS_SATIS_TAHMINLERI()
        {

        }
        [CreaColumn("BAYI_KODU", "int?", true, 0, 1)]
        public int? BAYI_KODU { get; set; }
        [CreaColumn("GUNDUZ_SATIS", "int?", true, 0, 2)]
        public int? GUNDUZ_SATIS { get; set; }
        [CreaColumn("GECE_SATIS", "int?", true, 0, 2)]
        public int? GECE_SATIS { get; set; }
        [CreaColumn("TARIH", "DateTime?", true, 0, 3)]
        public DateTime? TARIH { get; set; }
        public string VALIDATION_MESSAGE { get; set; }

    }
}

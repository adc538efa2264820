/*
 * Builds the per-order input for one trip's route analysis, one row for each active order of the
 * trip given by @SEFER_ID, ordered by arrival kilometre. Every row repeats the trip's own loading,
 * return, terminal and region values and its kilometre readings. The outer query adds the dealer's
 * coordinates, taken from the first active shipping location with that dealer code, and the
 * region's coordinates from the region table. Properties mirror the query aliases;
 * VALIDATION_MESSAGE has no column attribute.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // ROW_NO numbers the orders from 1 by ascending VARIS_KM, so orders at 40, 12 and 75 km get 2,
    // 1 and 3, and the final order by uses the same key. ARAC_KM is DONUS_KM minus YUKLEME_KM:
    // 12480 - 12100 = 380, and it is NULL if either reading is NULL. IMEI comes from a
    // tracking-message row of the trip's tractor and is NULL when that tractor has none. A trip
    // with no active orders returns no rows at all, so its trip-level values are not available
    // either.
    [CreaEntity( "CUSTOM_SEFER_ROTA_ANALIZI_ROTA_HAZIRLIK", "CUSTOM_ENTITY", @"

select
w.*,
(select top 1 ms.ENLEM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI ms where ms.IPTAL_TARIHI is null and ms.BAYI_KODU = w.BAYI_KODU) BAYI_ENLEM,
(select top 1 ms.BOYLAM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI ms where ms.IPTAL_TARIHI is null and ms.BAYI_KODU = w.BAYI_KODU) BAYI_BOYLAM,
(select top 1 b.ENLEM from PO_DB.dbo.BOLGELER b where b.ID = w.BOLGE_ID) BOLGE_ENLEM,
(select top 1 b.BOYLAM from PO_DB.dbo.BOLGELER b where b.ID = w.BOLGE_ID) BOLGE_BOYLAM
from
(
select
ROW_NUMBER() OVER(ORDER BY VARIS_KM) AS ROW_NO,
sip.ID,
sip.ONCELIK SIRA,
(select m.BAYI_KODU from PO_DB.dbo.MUSTERILER m where m.ID = sip.MUSTERI_ID) BAYI_KODU,
sip.TAHLIYE_TARIHI,
sip.VARIS_KM,
(select top 1 g.IMEI from TRACING_DB.dbo.ARAC_TAKIP_GELEN_MESAJLAR_GUNCEL g 
where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and s.KAMYON_CEKICI_ID = g.ARACLAR_ID)) IMEI,
(select s.YUKLEME_TARIHI from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) YUKLEME_TARIHI,
(select s.DONUS_TARIHI from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) DONUS_TARIHI,
(select s.TERMINAL_ID from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) TERMINAL_ID,
(select s.BOLGE_ID from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) BOLGE_ID,
(select s.DONUS_BOLGE from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) DONUS_BOLGE,
(select s.DONUS_KM - s.YUKLEME_KM from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) ARAC_KM,
(select s.DONUS_KM from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) DONUS_KM,
(select s.YUKLEME_KM from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID) YUKLEME_KM
from PO_DB.dbo.SEFER_SIPARISLER sip
where sip.IPTAL_TARIHI is null
and sip.SEFER_ID = @SEFER_ID
) w
order by w.VARIS_KM

" )]
    public class CUSTOM_SEFER_ROTA_ANALIZI_ROTA_HAZIRLIK
    {
        public CUSTOM_SEFER_ROTA_ANALIZI_ROTA_HAZIRLIK() { }
        [CreaColumn( "ROW_NO", "long?", true, 0, 1 )]
        public long? ROW_NO { get; set; }
        [CreaColumn( "ID", "long?", true, 0, 2 )]
        public long? ID { get; set; }
        [CreaColumn( "SIRA", "int?", true, 0, 3 )]
        public int? SIRA { get; set; }
        // Comes from the order's customer and is also the key for BAYI_ENLEM and BAYI_BOYLAM, so a
        // NULL code leaves both of those coordinates NULL.
        [CreaColumn( "BAYI_KODU", "int?", true, 0, 4 )]
        public int? BAYI_KODU { get; set; }
        [CreaColumn( "TAHLIYE_TARIHI", "DateTime?", true, 0, 5 )]
        public DateTime? TAHLIYE_TARIHI { get; set; }
        [CreaColumn( "VARIS_KM", "int?", true, 0, 6 )]
        public int? VARIS_KM { get; set; }
        [CreaColumn( "IMEI", "string", true, 0, 7 )]
        public string IMEI { get; set; }
        [CreaColumn( "YUKLEME_TARIHI", "DateTime?", true, 0, 8 )]
        public DateTime? YUKLEME_TARIHI { get; set; }
        [CreaColumn( "DONUS_TARIHI", "DateTime?", true, 0, 9 )]
        public DateTime? DONUS_TARIHI { get; set; }
        [CreaColumn( "TERMINAL_ID", "int?", true, 0, 10 )]
        public int? TERMINAL_ID { get; set; }
        [CreaColumn( "BOLGE_ID", "int?", true, 0, 11 )]
        public int? BOLGE_ID { get; set; }
        [CreaColumn( "DONUS_BOLGE", "int?", true, 0, 12 )]
        public int? DONUS_BOLGE { get; set; }
        [CreaColumn( "ARAC_KM", "int?", true, 0, 13 )]
        public int? ARAC_KM { get; set; }
        [CreaColumn( "BAYI_ENLEM", "double?", true, 0, 14 )]
        public double? BAYI_ENLEM { get; set; }
        [CreaColumn( "BAYI_BOYLAM", "double?", true, 0, 15 )]
        public double? BAYI_BOYLAM { get; set; }
        // Region coordinates follow the trip's BOLGE_ID, not DONUS_BOLGE.
        [CreaColumn( "BOLGE_ENLEM", "double?", true, 0, 16 )]
        public double? BOLGE_ENLEM { get; set; }
        [CreaColumn( "BOLGE_BOYLAM", "double?", true, 0, 17 )]
        public double? BOLGE_BOYLAM { get; set; }
        [CreaColumn( "DONUS_KM", "int?", true, 0, 13 )]
        public int? DONUS_KM { get; set; }
        [CreaColumn( "YUKLEME_KM", "int?", true, 0, 13 )]
        public int? YUKLEME_KM { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

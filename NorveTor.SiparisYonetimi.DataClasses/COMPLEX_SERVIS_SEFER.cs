/*
 * Two query-backed row types for trip service data. COMPLEX_SERVIS_SEFER reads recent trips of
 * company @LS_FIRMA_ID whose carrier is linked to user @KULLANICI_ID. COMPLEX_SERVIS_SEFER_SIPARIS
 * reads the live deliveries of the single trip given by @SEFER_ID. YUKLEME_MIKTARI and SIPARISLER
 * on the trip have no column attribute, so the trip query does not supply them; SIPARISLER has the
 * per-trip delivery type.
 */
using System;
using System.Linq;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// A trip is kept only when it has a loading date, no cancel date, and either no return date or
    /// one within the last 10 days of GETDATE(). Plates and driver ids come from scalar subqueries,
    /// so a missing vehicle or driver gives null rather than dropping the trip.
    /// </summary>
    [CreaEntity("COMPLEX_SERVIS_SEFER", "CUSTOM_ENTITY", @"

select
s.ID SEFER_ID,
s.YUKLEME_TARIHI,
s.YUKLEME_KM,
s.TERMINAL_IRSALIYE_NO MUHTELIF_IRSALIYE_NO,
s.TERMINAL_ID,
s.TERMINAL_ADI,
s.SEFERE_CIKIS_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) KAMYON_CEKICI_PLAKA,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) ROMORK_PLAKA,
(select su.TCKN from PO_DB.dbo.SURUCULER su where su.ID = s.SURUCU_ID) SURUCU_1_TCKN,
(select su.TCKN from PO_DB.dbo.SURUCULER su where su.ID = s.SURUCU2_ID) SURUCU_2_TCKN,
s.DONUS_TARIHI
from PO_DB.dbo.SEFER s
where
s.IPTAL_TARIHI is null
and s.LS_FIRMA_ID = @LS_FIRMA_ID
and (s.DONUS_TARIHI >= DATEADD(day,-10,GETDATE()) or s.DONUS_TARIHI is null)
and s.YUKLEME_TARIHI is not null
and exists(select 1 from PO_DB.dbo.KULLANICI_NAKLIYECI kn 
where kn.IPTAL_TARIHI is null and kn.KULLANICI_ID = @KULLANICI_ID and kn.NAKLIYECI_ID = s.NAKLIYECI_ID)
order by s.YUKLEME_TARIHI

")]
    public class COMPLEX_SERVIS_SEFER
    {
        public COMPLEX_SERVIS_SEFER()
        {

        }

        [CreaColumn("SEFER_ID", "long?", true, 0, 1)]
        public Nullable<long> SEFER_ID { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 2)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("YUKLEME_KM", "int?", true, 0, 3)]
        public int? YUKLEME_KM { get; set; }

        /// <summary>
        /// Read from the trip's TERMINAL_IRSALIYE_NO column under this alias.
        /// </summary>
        [CreaColumn("MUHTELIF_IRSALIYE_NO", "string", true, 0, 4)]
        public string MUHTELIF_IRSALIYE_NO { get; set; }

        [CreaColumn("TERMINAL_ID", "int?", true, 0, 5)]
        public int? TERMINAL_ID { get; set; }

        [CreaColumn("TERMINAL_ADI", "string", true, 0, 6)]
        public string TERMINAL_ADI { get; set; }

        [CreaColumn("SEFERE_CIKIS_TARIHI", "DateTime?", true, 0, 7)]
        public DateTime? SEFERE_CIKIS_TARIHI { get; set; }

        [CreaColumn("KAMYON_CEKICI_PLAKA", "string", true, 0, 8)]
        public string KAMYON_CEKICI_PLAKA { get; set; }

        [CreaColumn("ROMORK_PLAKA", "string", true, 0, 9)]
        public string ROMORK_PLAKA { get; set; }

        [CreaColumn("SURUCU_1_TCKN", "double?", true, 0, 10)]
        public double? SURUCU_1_TCKN { get; set; }

        [CreaColumn("SURUCU_2_TCKN", "double?", true, 0, 11)]
        public double? SURUCU_2_TCKN { get; set; }

        [CreaColumn("DONUS_TARIHI", "DateTime?", true, 0, 12)]
        public DateTime? DONUS_TARIHI { get; set; }

        public double? YUKLEME_MIKTARI { get; set; }

        public COMPLEX_SERVIS_SEFER_SIPARIS[] SIPARISLER { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }

    /// <summary>
    /// The inner query maps MUSTERI_ID to a dealer code only through an active MUSTERILER row
    /// sharing that customer's code, and gives null when none is active. The outer query takes the
    /// title and tax code from the lowest-ID active row with that code.
    /// </summary>
    [CreaEntity("COMPLEX_SERVIS_SEFER_SIPARIS", "CUSTOM_ENTITY", @"

select
w.*,
(select top 1 m.UNVAN from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = w.BAYI_KODU and m.IPTAL_TARIHI is null order by m.ID) BAYI_UNVAN,
(select top 1 m.VERGI_KODU from PO_DB.dbo.MUSTERILER m where m.BAYI_KODU = w.BAYI_KODU and m.IPTAL_TARIHI is null order by m.ID) BAYI_VERGI_KODU
from
(
select
SIP.ID SIPARIS_ID,
SIP.MUSTERI_ID BAYI_ID,
SIP.TAHLIYE_TARIHI,
SIP.TAHLIYE_MIKTAR,
SIP.OPERATOR_IRSALIYE_NO IRSALIYE_NO,
(select top 1 m.BAYI_KODU from PO_DB.dbo.MUSTERILER m where m.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.MUSTERILER mm where mm.ID = SIP.MUSTERI_ID and mm.BAYI_KODU = m.BAYI_KODU)) BAYI_KODU
from PO_DB.dbo.SEFER_SIPARISLER SIP
where SIP.IPTAL_TARIHI is null and SIP.SEFER_ID = @SEFER_ID
) w

")]
    public class COMPLEX_SERVIS_SEFER_SIPARIS
    {
        public COMPLEX_SERVIS_SEFER_SIPARIS()
        {

        }

        [CreaColumn("SIPARIS_ID", "long?", true, 0, 1)]
        public Nullable<long> SIPARIS_ID { get; set; }

        /// <summary>
        /// Holds the delivery's MUSTERI_ID, a customer row id, not the dealer code.
        /// </summary>
        [CreaColumn("BAYI_ID", "int?", true, 0, 2)]
        public int? BAYI_ID { get; set; }

        [CreaColumn("TAHLIYE_TARIHI", "DateTime?", true, 0, 3)]
        public DateTime? TAHLIYE_TARIHI { get; set; }

        [CreaColumn("TAHLIYE_MIKTAR", "double?", true, 0, 4)]
        public double? TAHLIYE_MIKTAR { get; set; }

        [CreaColumn("IRSALIYE_NO", "string", true, 0, 5)]
        public string IRSALIYE_NO { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 6)]
        public int? BAYI_KODU { get; set; }

        [CreaColumn("BAYI_UNVAN", "string", true, 0, 7)]
        public string BAYI_UNVAN { get; set; }

        [CreaColumn("BAYI_VERGI_KODU", "string", true, 0, 8)]
        public string BAYI_VERGI_KODU { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Loads one company's non-cancelled order stops for one routed vehicle, keeping only rows that
 * have a dealer code and sorting them by IKMAL_SIRA_NO. Each row gets a dealer title that may be
 * shortened, coordinates from the dealer's shipping place, and a route string from BAYILER_ARASI
 * passed through fn_rotaKarekterTemizle.
 */
using System.Linq;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// BAYI_UNVAN is cut only when the title is longer than 15 characters. ENLEM and BOYLAM each
    /// come from a TOP 1 row of MUSTERILER_SEVK_YERLERI for the dealer code, so both are null when
    /// the dealer has no shipping place.
    /// </summary>
    [CreaEntity("CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK", "CUSTOM_ENTITY", @"

select
rs.ID,
rs.BAYI_KODU,
case when rs.BAYI_KODU is null then 'DÖNÜŞ' else
(select (case when LEN(m.UNVAN) > 15 then SUBSTRING(m.UNVAN, 0, 15) else m.UNVAN end) from PO_DB.dbo.MUSTERILER as m where m.BAYI_KODU = rs.BAYI_KODU and m.IPTAL_TARIHI is null) end AS BAYI_UNVAN,
rs.ULASIM_KM,
(select top 1 s.ENLEM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as s where s.BAYI_KODU = rs.BAYI_KODU) ENLEM,
(select top 1 s.BOYLAM from PO_DB.dbo.MUSTERILER_SEVK_YERLERI as s where s.BAYI_KODU = rs.BAYI_KODU) BOYLAM,
rs.IKMAL_SIRA_NO,
rs.SIPARIS_MIKTARI,
(select [dbo].[fn_rotaKarekterTemizle](b.ROUTE_KOORDINATLAR) from PO_DB.dbo.BAYILER_ARASI as b where b.ID = rs.ROTA_ID) as ROTA,
rs.TALEP_EDILEN_TESLIM_ZAMANI,
rs.ROTALAMA_ARACLAR_ID,
rs.PSIP_ID
from PO_DB.dbo.ROTALAMA_ARACLAR_SIPARISLER as rs
where rs.IPTAL_TARIHI is null and rs.LS_FIRMA_ID = @LS_FIRMA_ID and rs.ROTALAMA_ARACLAR_ID = @ROTALAMA_ARACLAR_ID and rs.BAYI_KODU is not null
order by rs.IKMAL_SIRA_NO

")]
    public class CUSTOM_SOLDALOR_ROTALAMA_ARACLAR_SIPARISLER_DONUS_YOK
    {
        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }
        [CreaColumn("BAYI_KODU", "int?", true, 0, 2)]
        public int? BAYI_KODU { get; set; }
        [CreaColumn("BAYI_UNVAN", "string", true, 0, 3)]
        public string BAYI_UNVAN { get; set; }
        [CreaColumn("ULASIM_KM", "int?", true, 0, 4)]
        public int? ULASIM_KM { get; set; }
        [CreaColumn("ENLEM", "double?", true, 0, 5)]
        public double? ENLEM { get; set; }
        [CreaColumn("BOYLAM", "double?", true, 0, 6)]
        public double? BOYLAM { get; set; }

        [CreaColumn("IKMAL_SIRA_NO", "int?", true, 0, 4)]
        public int? IKMAL_SIRA_NO { get; set; }
        [CreaColumn("SIPARIS_MIKTARI", "int?", true, 0, 4)]
        public int? SIPARIS_MIKTARI { get; set; }
        [CreaColumn("ROTA", "string", true, 0, 3)]
        public string ROTA { get; set; }
        [CreaColumn("TALEP_EDILEN_TESLIM_ZAMANI", "string", true, 0, 3)]
        public string TALEP_EDILEN_TESLIM_ZAMANI { get; set; }
        [CreaColumn("ROTALAMA_ARACLAR_ID", "int?", true, 0, 4)]
        public int? ROTALAMA_ARACLAR_ID { get; set; }
        [CreaColumn("PSIP_ID", "int?", true, 0, 4)]
        public int? PSIP_ID { get; set; }
        /// <summary>
        /// VARIS_SEVIYE and ROTA_DATA have no CreaColumn attribute and are not filled by the query;
        /// VARIS_SEVIYE stays 0 and ROTA_DATA stays null until other code sets them.
        /// </summary>
        public int VARIS_SEVIYE { get; set; }
        public double[][] ROTA_DATA { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Fills transport document data for one trip from the SQL in its entity attribute, which takes @ID
 * and @SEVK_TURU and picks the trip table by that type; two extra text fields are not filled by
 * the query.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    // 'BAYI' reads SEFER and 'DEPO' reads SEFER_DEPOLAR_ARASI with the same five output columns;
    // any other @SEVK_TURU runs neither block and returns no result set.
    [CreaEntity("TERMINAL_TASIMA_EVRAKI_DATA", "CUSTOM_ENTITY", @"

if @SEVK_TURU = 'BAYI'
begin
select 
(select stk.SATIN_ALMA_SIPARIS_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.SEFER_ID = @ID and stk.TESLIMAT_BELGESI_NO is not null) ERP_NO,
(s.KANTAR_DOLU_KG - s.KANTAR_BOS_KG) + (case when s.KANTAR_BOS_KG > s.ARAC_DARA then (s.KANTAR_BOS_KG-s.ARAC_DARA) else 0 end) MIKTAR_KG,
s.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) + 
(case when s.ROMORK_ID > 0 then + ' - ' + (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) else '' end) PLAKA,
(select src.ADI + ' ' + src.SOYADI from PO_DB.dbo.SURUCULER src where src.ID = s.SURUCU_ID) SURUCU
from PO_DB.dbo.SEFER s where s.ID = @ID
end

if @SEVK_TURU = 'DEPO'
begin
select 
(select stk.SATIN_ALMA_SIPARIS_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.SEFER_ID = @ID and stk.TESLIMAT_BELGESI_NO is not null) ERP_NO,
(s.YUKLEME_DOLU_KANTAR_KG - s.YUKLEME_BOS_KANTAR_KG) + (case when s.YUKLEME_BOS_KANTAR_KG > s.ARAC_DARA then (s.YUKLEME_BOS_KANTAR_KG-s.ARAC_DARA) else 0 end) MIKTAR_KG,
s.YUKLEME_TARIHI,
(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) + 
(case when s.ROMORK_ID > 0 then + ' - ' + (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) else '' end) PLAKA,
(select src.ADI + ' ' + src.SOYADI from PO_DB.dbo.SURUCULER src where src.ID = s.SURUCU_ID) SURUCU
from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @ID
end

")]
    public class TERMINAL_TASIMA_EVRAKI_DATA
    {
        [CreaColumn("ERP_NO", "string", true, 0, 1)]
        public string ERP_NO { get; set; }

        // Net scale weight plus any empty weight above the vehicle tare, e.g. full 30000, empty
        // 12000, tare 11500 gives 18000 + 500 = 18500; an empty weight at or below tare adds 0.
        [CreaColumn("MIKTAR_KG", "int?", true, 0, 2)]
        public int? MIKTAR_KG { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 3)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        // The tractor plate, followed by " - " and the trailer plate only when ROMORK_ID is above
        // zero.
        [CreaColumn("PLAKA", "string", true, 0, 4)]
        public string PLAKA { get; set; }

        [CreaColumn("SURUCU", "string", true, 0, 5)]
        public string SURUCU { get; set; }

        // TARIH and ADRES have no column attribute and are not in the query's select list.
        public string TARIH { get; set; }

        public string ADRES{ get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }


}

/*
 * Reads every non-cancelled SEFER_BAYI_TALEPLERI row for the @TARIH shipment date. Each row is
 * labelled with a status taken from the ERP_STATU of the SOLDALOR_ENTEGRASYON_SIPARIS row that
 * matches its e-order number and order number.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("CUSTOM_SEFER_BAYI_TALEPLER_ISLEM", "CUSTOM_ENTITY", @"
SELECT
CASE 
WHEN (W.ERP_STATU = 0 OR W.ERP_STATU IS NULL) THEN 'ORACLE-CEVAP-BEKLIYOR'
WHEN W.ERP_STATU = 8 THEN 'ORACLE-RED'
WHEN W.ERP_STATU = 1 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = W.ORDER_NUMBER AND D.SEVKIYAT = 0 AND D.KALDIRILDIGI_TARIH IS NULL) THEN 'SIPARIS_DURDURMALI_REDDEDILDI'
WHEN W.ERP_STATU = 1 AND EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = W.ORDER_NUMBER AND D.SEVKIYAT = 1 AND D.KALDIRILDIGI_TARIH IS NULL) THEN 'SIPARIS_DURDURMALI_ONAYLANDI'
WHEN W.ERP_STATU = 1 THEN 'ONAYLANDI'
ELSE 'BILINMIYOR' END AS STATU,
W.DOLUM_TERMINALI,
W.MUSTERI_NO,
W.ISTASYON_ADI,
W.ODEME_KOSULU,
W.URUN_KODU,
W.MIKTAR,
W.ACIKLAMA,
W.ORDER_NUMBER,
W.E_ORDER_SIPARIS_NO,
W.ID
FROM
(
SELECT
SB.ID,
SB.E_ORDER_SIPARIS_NO,
SB.ORDER_NUMBER,
(SELECT TOP 1 S.ERP_STATU FROM PO_DB.DBO.SOLDALOR_ENTEGRASYON_SIPARIS AS S WHERE S.E_ORDER_SIPARIS_ID = SB.E_ORDER_SIPARIS_NO AND S.ORDER_NUMBER = SB.ORDER_NUMBER) AS ERP_STATU,
SB.DOLUM_TERMINALI,
SB.MUSTERI_NO,
SB.ISTASYON_ADI,
SB.ODEME_KOSULU,
SB.URUN_KODU,
SB.MIKTAR,
SB.ACIKLAMA
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS SB
WHERE SB.IPTAL_TARIHI IS NULL AND SB.SEVKIYAT_TARIHI = @TARIH
) AS W
")]
    public class CUSTOM_SEFER_BAYI_TALEPLER_ISLEM
    {
        /// <summary>
        /// The first true WHEN wins: ERP_STATU 0 or null gives ORACLE-CEVAP-BEKLIYOR, and 8 gives
        /// ORACLE-RED. Status 1 is checked against open stop records (KALDIRILDIGI_TARIH null) for
        /// the ORDER_NUMBER. An open stop with SEVKIYAT = 0 is tested first, so an order that has
        /// both kinds of open stop is labelled SIPARIS_DURDURMALI_REDDEDILDI. Status 1 with no open
        /// stop gives ONAYLANDI, and any other ERP_STATU gives BILINMIYOR.
        /// </summary>
        [CreaColumn("STATU", "string", true, 0, 1)]
        public string STATU { get; set; }


        [CreaColumn("DOLUM_TERMINALI", "string", true, 0, 2)]
        public string DOLUM_TERMINALI { get; set; }


        [CreaColumn("MUSTERI_NO", "int?", true, 0, 3)]
        public int? MUSTERI_NO { get; set; }

        [CreaColumn("ISTASYON_ADI", "string", true, 0, 4)]
        public string ISTASYON_ADI { get; set; }


        [CreaColumn("ODEME_KOSULU", "string", true, 0, 5)]
        public string ODEME_KOSULU { get; set; }

        [CreaColumn("URUN_KODU", "string", true, 0, 6)]
        public string URUN_KODU { get; set; }


        [CreaColumn("MIKTAR", "double?", true, 0, 7)]
        public double? MIKTAR { get; set; }


        [CreaColumn("ACIKLAMA", "string", true, 0, 8)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("ORDER_NUMBER", "int?", true, 0, 9)]
        public int? ORDER_NUMBER { get; set; }

        [CreaColumn("E_ORDER_SIPARIS_NO", "int?", true, 0, 9)]
        public int? E_ORDER_SIPARIS_NO { get; set; }


        [CreaColumn("ID", "int?", true, 0, 9)]
        public int? ID { get; set; }


        /// <summary>
        /// Not filled by the query, since it carries no CreaColumn attribute.
        /// </summary>
        public SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR[] DURDURMALAR { get; set; }

        public string VALIDATION_MESSAGE { get; set; }

    }
}

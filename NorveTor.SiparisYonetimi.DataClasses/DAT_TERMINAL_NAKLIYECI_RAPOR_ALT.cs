/*
 * Holds one row of a per-trip order report built by the SQL attached to the class. The query reads
 * the planned orders of the trip whose SEFER_PLANLANAN_ID equals @ID, drops rows with a non-null
 * IPTAL_TARIHI, and sorts them by ARAC_GOZ_NO. Each result column is bound to the property whose
 * CreaColumn attribute carries the same name.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Three correlated subqueries each fetch the SEFER_BAYI_TALEPLERI row whose ID equals the
    /// order's TALEP_ID, taking SEVK_YERI_KODU as ISTASYON_ADRES, DOLUM_TERMINALI and ORDER_NUMBER.
    /// TOP 1 keeps each to a single value, and a missing request yields NULL.
    /// </summary>
    [CreaEntity("DAT_TERMINAL_NAKLIYECI_RAPOR_ALT", CreaEntity.TableTypes.CustomEntity, "\r\n\r\nSELECT\r\nSIP.ID,\r\nSIP.ARAC_GOZ_NO,\r\nSIP.URUN_CINSI,\r\nCONVERT(NVARCHAR(50), SIP.ISTASYON_NO) AS ISTASYON_NO,\r\nSIP.ISTASYONUN_ADI,\r\nSIP.ISTASYON_SEHIR,\r\n(SELECT TOP 1 T.SEVK_YERI_KODU FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = SIP.TALEP_ID)  AS ISTASYON_ADRES,\r\nSIP.ACIKLAMA,\r\n'(' + CONVERT(NVARCHAR(50), FORMAT(SIP.MIKTAR, '###,###')) + ' LT)' AS MIKTAR,\r\nSIP.MIKTAR AS MIKTAR2,\r\n(SELECT TOP 1 T.DOLUM_TERMINALI FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = SIP.TALEP_ID)  AS DOLUM_TERMINALI,\r\n(SELECT TOP 1 CONVERT(NVARCHAR(50), T.ORDER_NUMBER) FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS T WHERE T.ID = SIP.TALEP_ID) AS ORDER_NO\r\nFROM PO_DB.DBO.SEFER_PLANLANAN_SIPARISLER AS SIP\r\nWHERE SIP.SEFER_PLANLANAN_ID = @ID AND SIP.IPTAL_TARIHI IS NULL\r\nORDER BY SIP.ARAC_GOZ_NO\r\n\r\n")]
    public class DAT_TERMINAL_NAKLIYECI_RAPOR_ALT
    {
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID { get; set; }
        [CreaColumn("ARAC_GOZ_NO", "int?", true, 0, 2)]
        public Nullable<int> ARAC_GOZ_NO { get; set; }
        [CreaColumn("URUN_CINSI", "string", true, 0, 3)]
        public string URUN_CINSI { get; set; }
        [CreaColumn("ISTASYON_NO", "string", true, 0, 4)]
        public string ISTASYON_NO { get; set; }
        [CreaColumn("ISTASYONUN_ADI", "string", true, 0, 5)]
        public string ISTASYONUN_ADI { get; set; }
        [CreaColumn("ISTASYON_SEHIR", "string", true, 0, 6)]
        public string ISTASYON_SEHIR { get; set; }
        [CreaColumn("ISTASYON_ADRES", "string", true, 0, 7)]
        public string ISTASYON_ADRES { get; set; }
        [CreaColumn("ACIKLAMA", "string", true, 0, 8)]
        public string ACIKLAMA { get; set; }
        /// <summary>
        /// MIKTAR is display text made by the query: FORMAT with '###,###' groups the digits and
        /// the result is wrapped as '(… LT)', so 12000 shows as '(12,000 LT)' with a comma
        /// separator; MIKTAR2 keeps the raw number for arithmetic.
        /// </summary>
        [CreaColumn("MIKTAR", "string", true, 0, 8)]
        public string MIKTAR { get; set; }
        [CreaColumn("MIKTAR2", "double?", true, 0, 8)]
        public Nullable<double> MIKTAR2 { get; set; }
        [CreaColumn("DOLUM_TERMINALI", "string", true, 0, 8)]
        public string DOLUM_TERMINALI { get; set; }
        [CreaColumn("ORDER_NO", "string", true, 0, 8)]
        public string ORDER_NO { get; set; }

        /// <summary>
        /// islem and VALIDATION_MESSAGE have no CreaColumn attribute, so no query column is
        /// declared for them.
        /// </summary>
        public Nullable<int> islem { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Entity for the PO_DB table SEFER_PLANLANAN_ARAC_BAYI, linking a planned vehicle and plan to a
 * dealer code, with quantity, order id and a SIRA position.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    [CreaEntity("SEFER_PLANLANAN_ARAC_BAYI", "ENTITY", "PO_DB", 0)]
    public class SEFER_PLANLANAN_ARAC_BAYI
    {
        public SEFER_PLANLANAN_ARAC_BAYI()
        {

        }

        /// <summary>
        /// ID is the only column declared non-nullable.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("SEFER_PLANLANAN_ARAC_ID", "int?", true, 0, 2)]
        public int? SEFER_PLANLANAN_ARAC_ID { get; set; }

        [CreaColumn("PLAN_ID", "int?", true, 0, 3)]
        public int? PLAN_ID { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 4)]
        public int? BAYI_KODU { get; set; }

        /// <summary>
        /// Unlike the other columns, its attribute also names MUSTERILER, UNVAN and BAYI_KODU,
        /// tying this string to the dealer title in MUSTERILER by BAYI_KODU.
        /// </summary>
        [CreaColumn("BAYI_KODU_REF_ADI", "int?", true, 0, 4, true, "MUSTERILER", "UNVAN", "BAYI_KODU", "BAYI_KODU")]
        public string BAYI_KODU_REF_ADI { get; set; }

        [CreaColumn("YEDEK", "int?", true, 0, 5)]
        public int? YEDEK { get; set; }

        [CreaColumn("MIKTAR", "double?", true, 0, 6)]
        public double? MIKTAR { get; set; }

        [CreaColumn("SIRA", "int?", true, 0, 7)]
        public int? SIRA { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 8)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 9)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("SIPARIS_ID", "int?", true, 0, 10)]
        public int? SIPARIS_ID { get; set; }

        [CreaColumn("GAZ_CEKIMI", "int?", true, 0, 11)]
        public int? GAZ_CEKIMI { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

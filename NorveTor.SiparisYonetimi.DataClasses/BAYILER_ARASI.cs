/*
 * Maps the PO_DB table BAYILER_ARASI, whose rows pair a CIKIS_BAYI_KODU with a VARIS_BAYI_KODU
 * under one BOLGE_ID and carry MESAFE, SURE and route text for that pair.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region BAYILER_ARASI

    [CreaEntity("BAYILER_ARASI",CreaEntityTypes.ENTITY,"PO_DB")]
    public class BAYILER_ARASI
    {
        public BAYILER_ARASI()
        {
        }

        /// <summary>
        /// ID is an Int64 here, declared with the type string "long", whereas ARACLAR and BOLGELER
        /// use Int32 IDs; an ID above Int32.MaxValue would not fit in those.
        /// </summary>
        [CreaColumn("ID", false, 0, 1, "long", false)]
        public Int64 ID { get; set; }

        [CreaColumn("BOLGE_ID", true, 0, 2, "int?", false)]
        public Nullable<Int32> BOLGE_ID { get; set; }

        [CreaColumn("CIKIS_BAYI_KODU", true, 0, 3, "int?", false)]
        public Nullable<Int32> CIKIS_BAYI_KODU { get; set; }

        [CreaColumn("VARIS_BAYI_KODU", true, 0, 4, "int?", false)]
        public Nullable<Int32> VARIS_BAYI_KODU { get; set; }

        [CreaColumn("MESAFE", true, 0, 5, "double?", false)]
        public Nullable<Double> MESAFE { get; set; }

        [CreaColumn("SURE", true, 0, 6, "double?", false)]
        public Nullable<Double> SURE { get; set; }

        /// <summary>
        /// ROUTE_KOORDINATLAR and ROUTE_DETAY pass -1 as the third argument, as do CIHAZ_LOG.DATA
        /// and SOLDALOR_ENTEGRASYON_LOG.MESAJ. Other string columns pass a positive value such as
        /// 50 or 500.
        /// </summary>
        [CreaColumn("ROUTE_KOORDINATLAR", true, -1, 7, "string", false)]
        public string ROUTE_KOORDINATLAR { get; set; }

        [CreaColumn("ROUTE_DETAY", true, -1, 8, "string", false)]
        public string ROUTE_DETAY { get; set; }

        /// <summary>
        /// ISLEM_TARIHI_BASLANGIC and ISLEM_TARIHI_BITIS are independent nullable values, and
        /// nothing in this class checks their order.
        /// </summary>
        [CreaColumn("ISLEM_TARIHI_BASLANGIC", true, 0, 9, "DateTime?", false)]
        public Nullable<DateTime> ISLEM_TARIHI_BASLANGIC { get; set; }

        [CreaColumn("ISLEM_TARIHI_BITIS", true, 0, 10, "DateTime?", false)]
        public Nullable<DateTime> ISLEM_TARIHI_BITIS { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 11, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 12, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        /// <summary>
        /// TUR is an int? here, while ARACLAR.TUR is a string column.
        /// </summary>
        [CreaColumn("TUR", true, 0, 13, "int?", false)]
        public Nullable<Int32> TUR { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion
}

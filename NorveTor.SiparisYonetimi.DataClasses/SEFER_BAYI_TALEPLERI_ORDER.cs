/*
 * Maps the PO_DB table SEFER_BAYI_TALEPLERI_ORDER, whose rows link a TALEP_ID to an EORDER_NO, an
 * ORDER_NO and a STATU. All four are int?, so any of them can be null on a row.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region SEFER_BAYI_TALEPLERI_ORDER

    [CreaEntity("SEFER_BAYI_TALEPLERI_ORDER",CreaEntityTypes.ENTITY,"PO_DB")]
    public class SEFER_BAYI_TALEPLERI_ORDER
    {
        public SEFER_BAYI_TALEPLERI_ORDER()
        {
        }

        [CreaColumn("ID", false, 0, 1, "int", false)]
        public Int32 ID { get; set; }

        [CreaColumn("TALEP_ID", true, 0, 2, "int?", false)]
        public Nullable<Int32> TALEP_ID { get; set; }

        /// <summary>
        /// EORDER_NO is an int? here, while E_ORDER_SIPARIS_NO in SEFER_BAYI_TALEPLERI_DT is a
        /// string column with 50 as its third argument, so values moved between the two need
        /// conversion.
        /// </summary>
        [CreaColumn("EORDER_NO", true, 0, 3, "int?", false)]
        public Nullable<Int32> EORDER_NO { get; set; }

        [CreaColumn("ORDER_NO", true, 0, 4, "int?", false)]
        public Nullable<Int32> ORDER_NO { get; set; }

        [CreaColumn("STATU", true, 0, 5, "int?", false)]
        public Nullable<Int32> STATU { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 6, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 7, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }


        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion


}

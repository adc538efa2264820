/*
 * Maps the PO_DB table CIHAZ_LOG, whose rows carry a TARIH, an optional SEFER_ID and SIPARIS_ID, a
 * position as ENLEM and BOYLAM, and text in ACIKLAMA and DATA.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region CIHAZ_LOG

    [CreaEntity("CIHAZ_LOG",CreaEntityTypes.ENTITY,"PO_DB")]
    public class CIHAZ_LOG
    {
        public CIHAZ_LOG()
        {
        }

        [CreaColumn("ID", false, 0, 1, "int", false)]
        public Int32 ID { get; set; }

        [CreaColumn("TARIH", true, 0, 2, "DateTime?", false)]
        public Nullable<DateTime> TARIH { get; set; }

        /// <summary>
        /// ACIKLAMA passes 500 as its third argument, while DATA passes -1.
        /// </summary>
        [CreaColumn("ACIKLAMA", true, 500, 3, "string", false)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("DATA", true, -1, 4, "string", false)]
        public string DATA { get; set; }

        /// <summary>
        /// SEFER_ID and SIPARIS_ID are both nullable, so a row may refer to either, both or
        /// neither.
        /// </summary>
        [CreaColumn("SEFER_ID", true, 0, 5, "int?", false)]
        public Nullable<Int32> SEFER_ID { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 6, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 7, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        [CreaColumn("ENLEM", true, 0, 8, "double?", false)]
        public Nullable<Double> ENLEM { get; set; }

        [CreaColumn("BOYLAM", true, 0, 9, "double?", false)]
        public Nullable<Double> BOYLAM { get; set; }

        [CreaColumn("SIPARIS_ID", true, 0, 10, "int?", false)]
        public Nullable<Int32> SIPARIS_ID { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion


}

/*
 * Maps the PO_DB table BOLGELER. The CUSTOM_YOL_KAPAMA_BAYILER query reads this table by ID, along
 * with BOLGE_ADI, ENLEM and BOYLAM. This class declares no ENLEM or BOYLAM, so those two values
 * reach code only through that query's class.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region BOLGELER

    [CreaEntity("BOLGELER",CreaEntityTypes.ENTITY,"PO_DB")]
    public class BOLGELER
    {
        public BOLGELER()
        {
        }

        [CreaColumn("ID", false, 0, 1, "int", false)]
        public Int32 ID { get; set; }

        [CreaColumn("BOLGE_ADI", true, 50, 2, "string", false)]
        public string BOLGE_ADI { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 3, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 4, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion

}

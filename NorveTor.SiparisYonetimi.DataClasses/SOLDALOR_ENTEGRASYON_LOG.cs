/*
 * Maps the PO_DB table SOLDALOR_ENTEGRASYON_LOG, whose rows hold a SIPARIS_ID, a TARIH and a
 * MESAJ, plus a SAP_SERVIS_ADI and a numeric SAP_SERVIS_SURESI.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region SOLDALOR_ENTEGRASYON_LOG

    [CreaEntity("SOLDALOR_ENTEGRASYON_LOG",CreaEntityTypes.ENTITY,"PO_DB")]
    public class SOLDALOR_ENTEGRASYON_LOG
    {
        public SOLDALOR_ENTEGRASYON_LOG()
        {
        }

        [CreaColumn("ID", false, 0, 1, "int", false)]
        public Int32 ID { get; set; }

        /// <summary>
        /// SIPARIS_ID is nullable, so a row can exist without one.
        /// </summary>
        [CreaColumn("SIPARIS_ID", true, 0, 2, "int?", false)]
        public Nullable<Int32> SIPARIS_ID { get; set; }

        [CreaColumn("TARIH", true, 0, 3, "DateTime?", false)]
        public Nullable<DateTime> TARIH { get; set; }

        [CreaColumn("MESAJ", true, -1, 4, "string", false)]
        public string MESAJ { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 5, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", true, 0, 6, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        [CreaColumn("SAP_SERVIS_ADI", true, -1, 4, "string", false)]
        public string SAP_SERVIS_ADI { get; set; }

        [CreaColumn("SAP_SERVIS_SURESI", true, -1, 4, "double?", false)]
        public Nullable<Double> SAP_SERVIS_SURESI { get; set; }

        /// <summary>
        /// TARIH2, TABLO and DATA have no CreaColumn attribute, so they are not among this table's
        /// mapped columns. TARIH2 is a string that sits alongside the DateTime? TARIH.
        /// </summary>
        public string TARIH2 { get; set; }
        public string TABLO { get; set; }
        public string DATA { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion


}

/*
 * Declares a data class that CreaEntity binds to "SEFER_BILDIRIM" in "PO_DB", with
 * CreaColumn-tagged properties and an attribute-free VALIDATION_MESSAGE.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_BILDIRIM", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER_BILDIRIM
    {
        public SEFER_BILDIRIM()
        { }

        /// <summary>
        /// ID is non-nullable and starts at 0, while SEFER_ID, SIPARIS_ID and the dates start as
        /// null.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("SEFER_ID", "int?", true, 0, 2)]
        public int? SEFER_ID { get; set; }

        [CreaColumn("SIPARIS_ID", "int?", true, 0, 3)]
        public int? SIPARIS_ID { get; set; }

        [CreaColumn("GONDERIM_TARIHI", "DateTime?", true, 0, 4)]
        public DateTime? GONDERIM_TARIHI { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 5)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 6)]
        public int? LS_FIRMA_ID { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

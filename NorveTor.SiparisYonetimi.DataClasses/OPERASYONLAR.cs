/*
 * Maps rows of the OPERASYONLAR table in PO_DB: an ID, an ADI text, an LS_FIRMA_ID and a nullable
 * IPTAL_TARIHI.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("OPERASYONLAR", CreaEntity.TableTypes.Entity, "PO_DB", CreaEntity.DataSourceSelection.OnlineDb)]
    public class OPERASYONLAR
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("ADI", "string", true, 50, 2)]
        public string ADI { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 3)]
        public Nullable<int> LS_FIRMA_ID { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 4)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        /// <summary>
        /// VALIDATION_MESSAGE has no CreaColumn attribute, so it is not a declared column.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps the KULLANICI_NAKLIYECI table of PO_DB, where each row pairs a KULLANICI_ID with a
 * NAKLIYECI_ID, both nullable ints.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("KULLANICI_NAKLIYECI", CreaEntity.TableTypes.Entity, "PO_DB", CreaEntity.DataSourceSelection.OnlineDb)]
    public class KULLANICI_NAKLIYECI
    {
        /// <summary>
        /// ID is the only non-nullable column; its attribute passes false as the third argument,
        /// where every other column passes true.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, 0, 2)]
        public Nullable<int> NAKLIYECI_ID { get; set; }


        [CreaColumn("KULLANICI_ID", "int?", true, 0, 3)]
        public Nullable<int> KULLANICI_ID { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 4)]
        public Nullable<int> LS_FIRMA_ID { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 5)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

		public string VALIDATION_MESSAGE { get; set; }
	}
}

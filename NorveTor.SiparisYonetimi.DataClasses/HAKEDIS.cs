/*
 * Maps rows of the HAKEDIS table in PO_DB: a record tying a NAKLIYECI_ID to a period from
 * ILK_TARIH to SON_TARIH, with a FATURA_NO and a TOPLAM_NAVLUN total. Every column except ID is
 * nullable.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("HAKEDIS", CreaEntity.TableTypes.Entity, "PO_DB", CreaEntity.DataSourceSelection.OnlineDb)]
    public class HAKEDIS
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, 0, 2)]
        public Nullable<int> NAKLIYECI_ID { get; set; }


        [CreaColumn("ILK_TARIH", "DateTime?", true, 0, 3)]
        public Nullable<DateTime> ILK_TARIH { get; set; }


        [CreaColumn("SON_TARIH", "DateTime?", true, 0, 4)]
        public Nullable<DateTime> SON_TARIH { get; set; }


        [CreaColumn("FATURA_NO", "string", true, 50, 5)]
        public string FATURA_NO { get; set; }


        [CreaColumn("TOPLAM_NAVLUN", "double?", true, 0, 6)]
        public Nullable<double> TOPLAM_NAVLUN { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 8)]
        public Nullable<int> LS_FIRMA_ID { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 9)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

		/// <summary>
		/// VALIDATION_MESSAGE has no CreaColumn attribute, so it is not declared as a column of
		/// HAKEDIS and only travels with the object.
		/// </summary>
		public string VALIDATION_MESSAGE { get; set; }
	}
}

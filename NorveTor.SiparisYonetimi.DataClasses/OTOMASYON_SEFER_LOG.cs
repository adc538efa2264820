/*
 * Maps the OTOMASYON_SEFER_LOG table of PO_DB. It carries the same position fields as
 * OTOMASYON_GUNCEL (ENLEM, BOYLAM, HIZ, YUKSEKLIK, YON, TARIH, PIL), tied to a SEFER_ID. It has no
 * KULLANICI_ID and instead adds BOLGE_ID, an ACIKLAMA text and an EYLEM code.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("OTOMASYON_SEFER_LOG", CreaEntity.TableTypes.Entity, "PO_DB", CreaEntity.DataSourceSelection.OnlineDb)]
    public class OTOMASYON_SEFER_LOG
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("SEFER_ID", "int?", true, 0, 2)]
        public Nullable<int> SEFER_ID { get; set; }


        [CreaColumn("BOLGE_ID", "int?", true, 0, 3)]
        public Nullable<int> BOLGE_ID { get; set; }


        [CreaColumn("ENLEM", "double?", true, 0, 4)]
        public Nullable<double> ENLEM { get; set; }


        [CreaColumn("BOYLAM", "double?", true, 0, 5)]
        public Nullable<double> BOYLAM { get; set; }


        [CreaColumn("HIZ", "int?", true, 0, 6)]
        public Nullable<int> HIZ { get; set; }


        [CreaColumn("YUKSEKLIK", "int?", true, 0, 7)]
        public Nullable<int> YUKSEKLIK { get; set; }


        [CreaColumn("YON", "int?", true, 0, 8)]
        public Nullable<int> YON { get; set; }


        [CreaColumn("TARIH", "DateTime?", true, 0, 9)]
        public Nullable<DateTime> TARIH { get; set; }


        [CreaColumn("ACIKLAMA", "string", true, 250, 10)]
        public string ACIKLAMA { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 11)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 12)]
        public Nullable<int> LS_FIRMA_ID { get; set; }


        /// <summary>
        /// EYLEM is a bare nullable int; this class declares no set of allowed values for it.
        /// </summary>
        [CreaColumn("EYLEM", "int?", true, 0, 13)]
        public Nullable<int> EYLEM { get; set; }


        [CreaColumn("PIL", "int?", true, 0, 14)]
        public Nullable<int> PIL { get; set; }

		public string VALIDATION_MESSAGE { get; set; }
	}
}

/*
 * Describes one row of SIPARIS, which the attribute places in the IXDETEC_LYS database rather than
 * PO_DB. It carries a long ID, a SIPARIS_NO of at most 13 characters, and OPERATOR_, MUSTERI_,
 * GONDERICI_ and ALICI_ IDs, each with a matching _REFERANS text. It also holds TANKCONTAINER_
 * columns and an EYLEMLER array of SIPARIS_EYLEMLER, whose long? SIPARIS_ID has the same width as
 * this ID.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SIPARIS", "ENTITY", "IXDETEC_LYS", 0)]
    public class SIPARIS
    {
        public SIPARIS()
        {
        }

        [CreaColumn("ID", "long", false, 0, 1)]
        public long ID { get; set; }


        /// <summary>
        /// Its size argument, 13, is the smallest string length in these classes, so a SIPARIS_NO
        /// longer than that does not fit the described column.
        /// </summary>
        [CreaColumn("SIPARIS_NO", "string", true, 13, 2)]
        public string SIPARIS_NO
        {
            get; set;
        }


        [CreaColumn("SIPARIS_TARIHI", "DateTime?", true, 0, 3)]
        public DateTime? SIPARIS_TARIHI
        {
            get; set;
        }


        [CreaColumn("OPERATOR_ID", "int?", true, 0, 4)]
        public int? OPERATOR_ID
        {
            get; set;
        }


        [CreaColumn("MUSTERI_ID", "int?", true, 0, 5)]
        public int? MUSTERI_ID
        {
            get; set;
        }


        [CreaColumn("GONDERICI_ID", "int?", true, 0, 6)]
        public int? GONDERICI_ID
        {
            get; set;
        }


        [CreaColumn("ALICI_ID", "int?", true, 0, 7)]
        public int? ALICI_ID
        {
            get; set;
        }


        [CreaColumn("OPERATOR_REFERANS", "string", true, 50, 8)]
        public string OPERATOR_REFERANS
        {
            get; set;
        }


        [CreaColumn("MUSTERI_REFERANS", "string", true, 50, 9)]
        public string MUSTERI_REFERANS
        {
            get; set;
        }


        [CreaColumn("GONDERICI_REFERANS", "string", true, 50, 10)]
        public string GONDERICI_REFERANS
        {
            get; set;
        }


        [CreaColumn("ALICI_REFERANS", "string", true, 50, 11)]
        public string ALICI_REFERANS
        {
            get; set;
        }


        [CreaColumn("SIPARIS_REFERANS", "string", true, 50, 12)]
        public string SIPARIS_REFERANS
        {
            get; set;
        }


        [CreaColumn("MAL_CINSI_ID", "int?", true, 0, 13)]
        public int? MAL_CINSI_ID
        {
            get; set;
        }


        /// <summary>
        /// TANKCONTAINER_NO, TANKCONTAINER_OLCU_ID and TANKCONTAINER_TEST_TARIHI are independent
        /// nullable columns, and nothing here requires them to be set together.
        /// </summary>
        [CreaColumn("TANKCONTAINER_NO", "string", true, 50, 14)]
        public string TANKCONTAINER_NO
        {
            get; set;
        }


        [CreaColumn("TANKCONTAINER_OLCU_ID", "int?", true, 0, 15)]
        public int? TANKCONTAINER_OLCU_ID
        {
            get; set;
        }


        [CreaColumn("TANKCONTAINER_TEST_TARIHI", "DateTime?", true, 0, 16)]
        public DateTime? TANKCONTAINER_TEST_TARIHI
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 17)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 18)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }

        /// <summary>
        /// EYLEMLER has no column attribute and is null until assigned. Each element points back
        /// through SIPARIS_EYLEMLER.SIPARIS_ID, and its SIRA value is separate from its array
        /// position.
        /// </summary>
        public SIPARIS_EYLEMLER[] EYLEMLER { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

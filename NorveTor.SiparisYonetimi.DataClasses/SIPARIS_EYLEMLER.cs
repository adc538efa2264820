/*
 * Describes one row of SIPARIS_EYLEMLER in IXDETEC_LYS, linking a SIPARIS through a long?
 * SIPARIS_ID to an EYLEM_ID with a SIRA value. SIPARIS collects these objects in its EYLEMLER
 * array.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SIPARIS_EYLEMLER", "ENTITY", "IXDETEC_LYS", 0)]
    public class SIPARIS_EYLEMLER
    {
        public SIPARIS_EYLEMLER()
        {
        }

        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }


        [CreaColumn("SIPARIS_ID", "long?", true, 0, 2)]
        public long? SIPARIS_ID
        {
            get; set;
        }


        [CreaColumn("EYLEM_ID", "int?", true, 0, 3)]
        public int? EYLEM_ID
        {
            get; set;
        }

        /// <summary>
        /// The trailing arguments match EYLEM_ID against ID in SIPARIS_EYLEM_TANIMLAR and name its
        /// ADI column, so this string describes that looked-up text. It shares ordinal 3 with
        /// EYLEM_ID.
        /// </summary>
        [CreaColumn("EYLEM_ID_REF_ADI", "int?", true, 0, 3, true, "SIPARIS_EYLEM_TANIMLAR", "ADI", "EYLEM_ID", "ID")]
        public string EYLEM_ID_REF_ADI
        {
            get; set;
        }


        /// <summary>
        /// SIRA is nullable, so any ordering by it must decide where rows without a value go.
        /// </summary>
        [CreaColumn("SIRA", "int?", true, 0, 4)]
        public int? SIRA
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 5)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 6)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

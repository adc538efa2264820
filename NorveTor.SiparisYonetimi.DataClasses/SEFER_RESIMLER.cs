/*
 * Describes one row of SEFER_RESIMLER in PO_DB, tying a string RESIM value to a SEFER_ID, a
 * BOLGE_ID and a nullable pair of double coordinates. SEFER_SIPARISLER exposes an array of these
 * objects.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_RESIMLER", "ENTITY", "PO_DB", 0)]
    public class SEFER_RESIMLER
    {
        /// <summary>
        /// Sets nothing, so ID starts at 0 and every other property at null.
        /// </summary>
        public SEFER_RESIMLER()
        {
        }

        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }


        [CreaColumn("SEFER_ID", "int?", true, 0, 2)]
        public int? SEFER_ID
        {
            get; set;
        }


        [CreaColumn("BOLGE_ID", "int?", true, 0, 3)]
        public int? BOLGE_ID
        {
            get; set;
        }


        [CreaColumn("KONU", "string", true, 50, 4)]
        public string KONU
        {
            get; set;
        }


        /// <summary>
        /// RESIM is the only column in these classes whose size argument is -1 rather than a
        /// positive length.
        /// </summary>
        [CreaColumn("RESIM", "string", true, -1, 5)]
        public string RESIM
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 6)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 7)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }


        /// <summary>
        /// ISLEM_ENLEM and ISLEM_BOYLAM are nullable, so a missing position stays null instead of
        /// reading as 0, 0.
        /// </summary>
        [CreaColumn("ISLEM_ENLEM", "double?", true, 0, 8)]
        public double? ISLEM_ENLEM
        {
            get; set;
        }


        [CreaColumn("ISLEM_BOYLAM", "double?", true, 0, 9)]
        public double? ISLEM_BOYLAM
        {
            get; set;
        }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps one row of ROTALAMA_ARACLAR in PO_DB. Each row is a vehicle entry of a ROTALAMA row, linked
 * to it by ROTALAMA_ID, and holds plate, route kilometres, capacity, trip id and its own
 * cancellation timestamp.
 */
using System;
using System.Runtime.CompilerServices;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("ROTALAMA_ARACLAR", "ENTITY", "PO_DB", 0)]
    public class ROTALAMA_ARACLAR
    {
        public ROTALAMA_ARACLAR()
        {

        }
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        /// <summary>
        /// Holds the ID of the owning ROTALAMA row; it is nullable, so a row may carry no parent
        /// link.
        /// </summary>
        [CreaColumn("ROTALAMA_ID", "int?", true, 0, 2)]
        public int? ROTALAMA_ID { get; set; }
        [CreaColumn("ARAC_ID", "int?", true, 0, 3)]
        public int? ARAC_ID { get; set; }
        [CreaColumn("PLAKA", "string", true, 50, 4)]
        public string PLAKA { get; set; }
        [CreaColumn("ROTA_KM", "int?", true, 0, 5)]
        public int? ROTA_KM { get; set; }
        [CreaColumn("KAPASITE", "int?", true, 0, 5)]
        public int? KAPASITE { get; set; }
        [CreaColumn("SEFER_ID", "int?", true, 0, 6)]
        public int? SEFER_ID { get; set; }
        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 6)]
        public int? LS_FIRMA_ID { get; set; }
        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 7)]
        public DateTime? IPTAL_TARIHI { get; set; }


        /// <summary>
        /// Not a declared column, so it is filled only by code outside these classes; its element
        /// type is ROTALAMA_ARACLAR_SIPARISLER.
        /// </summary>
        public ROTALAMA_ARACLAR_SIPARISLER[] ROTALAMA_ARACLAR_SIPARISLER { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Maps a row of the TAKIP_VERI table in PO_DB that records, for a plate, a driver text, an
 * address, a timestamp and several nullable numeric readings, with an optional SEFER_ID.
 */
using System;
using MirolorFramework.EntityBase;
namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("TAKIP_VERI", "ENTITY", "PO_DB")]
    public class TAKIP_VERI
    {
        /// <summary>
        /// ID is a long here, while every other entity shown with an ID uses int.
        /// </summary>
        [CreaColumn("ID", "long", false, 0, 1)]
        public long ID { get; set; }

        [CreaColumn("PLAKA", "string", true, 50, 2)]
        public string PLAKA { get; set; }

        /// <summary>
        /// The driver is stored as free text of up to 50 characters, not as a numeric id.
        /// </summary>
        [CreaColumn("SURUCU", "string", true, 50, 3)]
        public string SURUCU { get; set; }

        /// <summary>
        /// At 500 characters, ADRES allows ten times the length of PLAKA and SURUCU.
        /// </summary>
        [CreaColumn("ADRES", "string", true, 500, 4)]
        public string ADRES { get; set; }

        [CreaColumn("TARIH", "DateTime?", true, 0, 5)]
        public DateTime? TARIH { get; set; }

        [CreaColumn("HIZ", "int?", true, 0, 6)]
        public int? HIZ { get; set; }

        [CreaColumn("ENLEM", "double?", true, 0, 7)]
        public double? ENLEM { get; set; }

        [CreaColumn("BOYLAM", "double?", true, 0, 8)]
        public double? BOYLAM { get; set; }

        [CreaColumn("KM", "int?", true, 0, 9)]
        public int? KM { get; set; }

        [CreaColumn("SEFER_ID", "long?", true, 0, 10)]
        public long? SEFER_ID { get; set; }

        /// <summary>
        /// No column attribute, unlike the ten mapped properties above.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

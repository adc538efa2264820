/*
 * Declares a plain data class that CreaEntity binds to "ROTALAMA_ARACLAR_SIPARISLER" in "PO_DB".
 * Each column property carries a CreaColumn with the property's own name, a type string that
 * mirrors its C# type, a flag that is false only where that type is not nullable, a length and a
 * trailing number.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("ROTALAMA_ARACLAR_SIPARISLER", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class ROTALAMA_ARACLAR_SIPARISLER
    {
        public ROTALAMA_ARACLAR_SIPARISLER()
        { }

        /// <summary>
        /// ID is the only non-nullable column here, so a new instance holds 0 until set, while
        /// every other column reads null.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("ROTALAMA_ARACLAR_ID", "int?", true, 0, 2)]
        public int? ROTALAMA_ARACLAR_ID { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 3)]
        public int? BAYI_KODU { get; set; }

        [CreaColumn("IKMAL_SIRA_NO", "int?", true, 0, 4)]
        public int? IKMAL_SIRA_NO { get; set; }

        [CreaColumn("SIPARIS_MIKTARI", "int?", true, 0, 5)]
        public int? SIPARIS_MIKTARI { get; set; }

        [CreaColumn("ULASIM_KM", "int?", true, 0, 6)]
        public int? ULASIM_KM { get; set; }

        /// <summary>
        /// ROTA_ID is the one long? column in this class, and its type string says "long?" to
        /// match.
        /// </summary>
        [CreaColumn("ROTA_ID", "long?", true, 0, 7)]
        public long? ROTA_ID { get; set; }

        /// <summary>
        /// This is the only string column, and it passes 50 as its fourth argument where the other
        /// columns pass 0.
        /// </summary>
        [CreaColumn("TALEP_EDILEN_TESLIM_ZAMANI", "string", true, 50, 8)]
        public string TALEP_EDILEN_TESLIM_ZAMANI { get; set; }

        [CreaColumn("PSIP_ID", "int?", true, 0, 9)]
        public int? PSIP_ID { get; set; }

        [CreaColumn("GAZ_CEKIMI", "int?", true, 0, 9)]
        public int? GAZ_CEKIMI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 10)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 11)]
        public DateTime? IPTAL_TARIHI { get; set; }

        /// <summary>
        /// This property has no CreaColumn, so it lies outside the attribute-described column set.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }
}

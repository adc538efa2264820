/*
 * Declares a data class that CreaEntity binds to "SEFER_PLANLANAN_ARAC" in "PO_DB", with
 * CreaColumn-tagged columns and two attribute-free strings, _YUKLEME_TARIHI and
 * VALIDATION_MESSAGE.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_PLANLANAN_ARAC", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER_PLANLANAN_ARAC
    {
        public SEFER_PLANLANAN_ARAC()
        { }

        /// <summary>
        /// ID is non-nullable and reads 0 until set, while every other column reads null.
        /// </summary>
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("SEFER_ID", "int?", true, 0, 2)]
        public int? SEFER_ID { get; set; }

        [CreaColumn("BOLGE_ID", "int?", true, 0, 3)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("TANK_TIPI", "int?", true, 0, 4)]
        public int? TANK_TIPI { get; set; }

        [CreaColumn("ARAC_ID", "int?", true, 0, 5)]
        public int? ARAC_ID { get; set; }

        /// <summary>
        /// ACIKLAMA is the only string column and passes 500 as its length argument.
        /// </summary>
        [CreaColumn("ACIKLAMA", "string", true, 500, 6)]
        public string ACIKLAMA { get; set; }

        [CreaColumn("YUKLEME_YERI", "int?", true, 0, 7)]
        public int? YUKLEME_YERI { get; set; }

        [CreaColumn("DONUS_YERI", "int?", true, 0, 8)]
        public int? DONUS_YERI { get; set; }

        /// <summary>
        /// YUKLEME_TARIHI is a DateTime? column, and the string _YUKLEME_TARIHI below is stored
        /// separately.
        /// </summary>
        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 9)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 10)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 11)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, 0, 12)]
        public int? OPERASYON_ID { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, 0, 13)]
        public int? NAKLIYECI_ID { get; set; }

        /// <summary>
        /// This string carries no CreaColumn, and as a plain auto-property it is not kept in step
        /// with YUKLEME_TARIHI, so whoever sets one must set or convert the other.
        /// </summary>
        public string _YUKLEME_TARIHI { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

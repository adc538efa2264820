/*
 * Maps the PO_DB table ARACLAR onto plain auto-properties through CreaEntity and CreaColumn
 * attributes, with no logic of its own. The CUSTOM_TERMINAL_PORTAL_DATA query matches
 * PO_DB.dbo.ARACLAR on ID = KAMYON_CEKICI_ID to read PLAKA, so other code here depends on ID and
 * PLAKA.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region ARACLAR

    /// <summary>
    /// The third argument, PO_DB, is the same database that the custom queries in this namespace
    /// name as PO_DB.dbo. Entity classes pair it with CreaEntityTypes.ENTITY, while custom classes
    /// pass SQL text in that position.
    /// </summary>
    [CreaEntity("ARACLAR",CreaEntityTypes.ENTITY,"PO_DB")]
    public class ARACLAR
    {
        public ARACLAR()
        {
        }

        /// <summary>
        /// ID is the only column in this class that passes false as the second argument and has a
        /// non-nullable C# type. Every other column passes true and has a nullable or string type.
        /// </summary>
        [CreaColumn("ID", false, 0, 1, "int", false)]
        public Int32 ID { get; set; }

        /// <summary>
        /// In this class the third argument is 50 for string columns and 0 for numeric and date
        /// columns.
        /// </summary>
        [CreaColumn("PLAKA", true, 50, 2, "string", false)]
        public string PLAKA { get; set; }

        [CreaColumn("TUR", true, 50, 3, "string", false)]
        public string TUR { get; set; }

        [CreaColumn("ISTIHAP_HADDI", true, 0, 4, "double?", false)]
        public Nullable<Double> ISTIHAP_HADDI { get; set; }

        [CreaColumn("OPERATOR_FIRMA", true, 0, 5, "int?", false)]
        public Nullable<Int32> OPERATOR_FIRMA { get; set; }

        [CreaColumn("LS_FIRMA_ID", true, 0, 6, "int?", false)]
        public Nullable<Int32> LS_FIRMA_ID { get; set; }

        /// <summary>
        /// The custom queries in this namespace treat a null IPTAL_TARIHI as a row still in use,
        /// filtering SEFER, MUSTERILER and MUSTERILER_SEVK_YERLERI on it.
        /// </summary>
        [CreaColumn("IPTAL_TARIHI", true, 0, 7, "DateTime?", false)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }

        [CreaColumn("TANK_ID", true, 0, 8, "int?", false)]
        public Nullable<Int32> TANK_ID { get; set; }

        [CreaColumn("BOLGE_ID", true, 0, 9, "int?", false)]
        public Nullable<Int32> BOLGE_ID { get; set; }

        [CreaColumn("ENTEGRE_TAKIP_KAYIT", true, 0, 10, "int?", false)]
        public Nullable<Int32> ENTEGRE_TAKIP_KAYIT { get; set; }

        [CreaColumn("DARA", true, 0, 11, "double?", false)]
        public Nullable<Double> DARA { get; set; }

        [CreaColumn("BIRINCI_MUHUR_NO", true, 50, 12, "string", false)]
        public string BIRINCI_MUHUR_NO { get; set; }

        [CreaColumn("IKINCI_MUHUR_NO", true, 50, 13, "string", false)]
        public string IKINCI_MUHUR_NO { get; set; }

        [CreaColumn("OPERASYON_ID", true, 0, 14, "int?", false)]
        public Nullable<Int32> OPERASYON_ID { get; set; }

        [CreaColumn("KAPESITE_M3", true, 0, 15, "double?", false)]
        public Nullable<Double> KAPESITE_M3 { get; set; }

        [CreaColumn("KAPESITE_LITRE", true, 0, 16, "double?", false)]
        public Nullable<Double> KAPESITE_LITRE { get; set; }

        [CreaColumn("GOZ_ADETI", true, 0, 17, "int?", false)]
        public Nullable<Int32> GOZ_ADETI { get; set; }

        [CreaColumn("BIRINCI_GOZ", true, 0, 18, "double?", false)]
        public Nullable<Double> BIRINCI_GOZ { get; set; }

        [CreaColumn("IKINCI_GOZ", true, 0, 19, "double?", false)]
        public Nullable<Double> IKINCI_GOZ { get; set; }

        [CreaColumn("UCUNCU_GOZ", true, 0, 20, "double?", false)]
        public Nullable<Double> UCUNCU_GOZ { get; set; }

        [CreaColumn("DORDUNCU_GOZ", true, 0, 21, "double?", false)]
        public Nullable<Double> DORDUNCU_GOZ { get; set; }

        [CreaColumn("BESINCI_GOZ", true, 0, 22, "double?", false)]
        public Nullable<Double> BESINCI_GOZ { get; set; }

        [CreaColumn("ALTINCI_GOZ", true, 0, 23, "double?", false)]
        public Nullable<Double> ALTINCI_GOZ { get; set; }

        [CreaColumn("YEDINCI_GOZ", true, 0, 24, "double?", false)]
        public Nullable<Double> YEDINCI_GOZ { get; set; }

        [CreaColumn("SEKIZINCI_GOZ", true, 0, 25, "double?", false)]
        public Nullable<Double> SEKIZINCI_GOZ { get; set; }

        [CreaColumn("DOKUZUNCU_GOZ", true, 0, 26, "double?", false)]
        public Nullable<Double> DOKUZUNCU_GOZ { get; set; }

        [CreaColumn("ONUNCU_GOZ", true, 0, 27, "double?", false)]
        public Nullable<Double> ONUNCU_GOZ { get; set; }

        [CreaColumn("ROMORK_ID", true, 0, 17, "int?", false)]
        public Nullable<Int32> ROMORK_ID { get; set; }

        /// <summary>
        /// Unlike every property above it, VALIDATION_MESSAGE has no CreaColumn attribute, so it is
        /// not among this table's columns.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }
    }

        #endregion



}

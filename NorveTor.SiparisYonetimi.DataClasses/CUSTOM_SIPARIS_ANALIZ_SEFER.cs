/*
 * A record type for one row of an order and trip analysis. Its first fourteen properties carry
 * CreaColumn attributes that give a column name and a type text, with a last argument running 1 to
 * 14 in declaration order. The properties after them carry no attribute, and they include
 * non-nullable numbers and arrays of other entity types.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Unlike the other entities in this namespace, the query text passed here is empty.
    /// </summary>
    [CreaEntity("CUSTOM_SIPARIS_ANALIZ_SEFER", "CUSTOM_ENTITY", @"")]
    public class CUSTOM_SIPARIS_ANALIZ_SEFER
    {


        [CreaColumn("SEFER_ID", "long?", true, 0, 1)]
        public long? SEFER_ID { get; set; }

        [CreaColumn("OLUSTURAN", "string", true, 0, 2)]
        public string OLUSTURAN { get; set; }

        [CreaColumn("BAYI_KODU", "int?", true, 0, 3)]
        public int? BAYI_KODU { get; set; }

        [CreaColumn("BAYI_UNVAN", "string", true, 0, 4)]
        public string BAYI_UNVAN { get; set; }

        /// <summary>
        /// YUKLEME_TARIHI, SEFERE_CIKIS_TARIHI and TAHLIYE_TARIHI are declared as string, so any
        /// date format is set by whoever fills or reads them.
        /// </summary>
        [CreaColumn("YUKLEME_TARIHI", "string", true, 0, 5)]
        public string YUKLEME_TARIHI { get; set; }

        [CreaColumn("MUHTELIF_IRSALIYE_NO", "string", true, 0, 6)]
        public string MUHTELIF_IRSALIYE_NO { get; set; }

        [CreaColumn("SEFERE_CIKIS_TARIHI", "string", true, 0, 7)]
        public string SEFERE_CIKIS_TARIHI { get; set; }

        [CreaColumn("PLANLANAN_MIKTAR", "double?", true, 0, 8)]
        public double? PLANLANAN_MIKTAR { get; set; }

        [CreaColumn("TAHLIYE_TARIHI", "string", true, 0, 9)]
        public string TAHLIYE_TARIHI { get; set; }

        [CreaColumn("TAHLIYE_MIKTARI", "double?", true, 0, 10)]
        public double? TAHLIYE_MIKTARI { get; set; }

        [CreaColumn("SIPARIS_IPTAL", "string", true, 0, 11)]
        public string SIPARIS_IPTAL { get; set; }

        [CreaColumn("SIPARIS_IPTAL_ACIKLAMA", "string", true, 0, 12)]
        public string SIPARIS_IPTAL_ACIKLAMA { get; set; }

        [CreaColumn("TAHLIYE_IPTAL", "string", true, 0, 13)]
        public string TAHLIYE_IPTAL { get; set; }

        [CreaColumn("TAHLIYE_IPTAL_ACIKLAMA", "string", true, 0, 14)]
        public string TAHLIYE_IPTAL_ACIKLAMA { get; set; }

        /// <summary>
        /// The properties from here on have no CreaColumn attribute. The int ones are non-nullable,
        /// so they read 0 rather than null until they are set.
        /// </summary>
        public string RENK { get; set; }

        public int PLAN_SIPARIS_ID { get; set; }

        public int SIRA_NO { get; set; }

        public string STATU { get; set; }

        public int ORACLE_SIPARIS_NO { get; set; }

        public string BOLGE_ADI { get; set; }

        public string ODEME_KOSULU { get; set; }

        public int SIPARIS_ID { get; set; }

        /// <summary>
        /// DURDURMALAR and SIPARIS_LOGLAR stay null until something assigns them, so check them
        /// before you iterate.
        /// </summary>
        public SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR[] DURDURMALAR { get; set; }

        public SOLDALOR_ENTEGRASYON_LOG[] SIPARIS_LOGLAR { get; set; }

        /// <summary>
        /// KARA_LISTE_BAYI defaults to false when it is never set.
        /// </summary>
        public bool KARA_LISTE_BAYI { get; set; }

        public int ODEME_KOSULU_MASTER { get; set; }

        public string DURDURMA_LISTESI { get; set; }

        
	 public string VALIDATION_MESSAGE { get; set; }





	}
}

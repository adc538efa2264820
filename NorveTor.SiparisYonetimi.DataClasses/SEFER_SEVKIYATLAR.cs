/*
 * Describes one row of SEFER_SEVKIYATLAR in PO_DB, keyed by a long ID and linked through a long?
 * SEFER_ID. It pairs several IDs with stored text copies (SURUCU_ADI_SOYADI, KAMYON_CEKICI_PLAKA,
 * ROMORK_PLAKA, CIKIS_TESIS_ADI, VARIS_TESIS_ADI), so changing an ID does not update its text
 * here. It keeps CIKIS_ and VARIS_ sites, dates and KM values beside several further KM and date
 * columns, and it computes none of them.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_SEVKIYATLAR", "ENTITY", "PO_DB", 0)]
    public class SEFER_SEVKIYATLAR
    {
        /// <summary>
        /// Leaves ID and NAKLIYECI_KM at 0 and every nullable or string property at null.
        /// </summary>
        public SEFER_SEVKIYATLAR()
        {
        }

        /// <summary>
        /// ID and SEFER_ID are long here, the same width as SEFER_SIPARISLER.ID and
        /// SEFER_SIPARISLER.SEFER_ID.
        /// </summary>
        [CreaColumn("ID", "long", false, 0, 1)]
        public long ID { get; set; }


        [CreaColumn("SEFER_ID", "long?", true, 0, 2)]
        public long? SEFER_ID
        {
            get; set;
        }


        [CreaColumn("SURUCU_ID", "int?", true, 0, 3)]
        public int? SURUCU_ID
        {
            get; set;
        }


        [CreaColumn("SURUCU_ADI_SOYADI", "string", true, 50, 4)]
        public string SURUCU_ADI_SOYADI
        {
            get; set;
        }


        [CreaColumn("KAMYON_CEKICI_ID", "int?", true, 0, 5)]
        public int? KAMYON_CEKICI_ID
        {
            get; set;
        }

        /// <summary>
        /// The trailing arguments name the ARACLAR table, its PLAKA column and the pair
        /// KAMYON_CEKICI_ID and ID. The attribute therefore describes a string drawn from ARACLAR
        /// by matching KAMYON_CEKICI_ID against its ID. Like the other _REF_ADI members, it reuses
        /// the ordinal of its key column, 5.
        /// </summary>
        [CreaColumn("KAMYON_CEKICI_ID_REF_ADI", "int?", true, 0, 5, true, "ARACLAR", "PLAKA", "KAMYON_CEKICI_ID", "ID")]
        public string KAMYON_CEKICI_ID_REF_ADI
        {
            get; set;
        }


        /// <summary>
        /// KAMYON_CEKICI_PLAKA is a stored copy held beside KAMYON_CEKICI_ID_REF_ADI, and the class
        /// does not keep the two equal.
        /// </summary>
        [CreaColumn("KAMYON_CEKICI_PLAKA", "string", true, 50, 6)]
        public string KAMYON_CEKICI_PLAKA
        {
            get; set;
        }


        [CreaColumn("ROMORK_ID", "int?", true, 0, 7)]
        public int? ROMORK_ID
        {
            get; set;
        }


        [CreaColumn("ROMORK_PLAKA", "string", true, 50, 8)]
        public string ROMORK_PLAKA
        {
            get; set;
        }


        [CreaColumn("CIKIS_TESIS_ID", "int?", true, 0, 9)]
        public int? CIKIS_TESIS_ID
        {
            get; set;
        }


        [CreaColumn("CIKIS_TESIS_ADI", "string", true, 250, 10)]
        public string CIKIS_TESIS_ADI
        {
            get; set;
        }


        [CreaColumn("CIKIS_TARIHI", "DateTime?", true, 0, 11)]
        public DateTime? CIKIS_TARIHI
        {
            get; set;
        }


        /// <summary>
        /// CIKIS_KM and VARIS_KM are nullable ints. With C# lifted subtraction, CIKIS_KM 120400 and
        /// VARIS_KM 120650 give 250, while a null on either side gives null, so callers must handle
        /// that case.
        /// </summary>
        [CreaColumn("CIKIS_KM", "int?", true, 0, 12)]
        public int? CIKIS_KM
        {
            get; set;
        }


        [CreaColumn("VARIS_TESIS_ID", "int?", true, 0, 13)]
        public int? VARIS_TESIS_ID
        {
            get; set;
        }

		/// <summary>
		/// NAKLIYECI_KM has no column attribute and is a non-nullable int, so it reads 0 when never
		/// set and cannot express an unknown value.
		/// </summary>
		public int NAKLIYECI_KM { get; set; }

		[CreaColumn("VARIS_TARIHI", "DateTime?", true, 0, 14)]
        public DateTime? VARIS_TARIHI
        {
            get; set;
        }


        [CreaColumn("VARIS_KM", "int?", true, 0, 15)]
        public int? VARIS_KM
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 16)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 17)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }


        [CreaColumn("VARIS_TESIS_ADI", "string", true, 250, 18)]
        public string VARIS_TESIS_ADI
        {
            get; set;
        }


        [CreaColumn("ONCELIK", "int?", true, 0, 19)]
        public int? ONCELIK
        {
            get; set;
        }


        /// <summary>
        /// IXDETEC_KM, DUZELTME_KM and ATS_KM are further nullable KM values held beside CIKIS_KM
        /// and VARIS_KM, and nothing here derives any of them.
        /// </summary>
        [CreaColumn("IXDETEC_KM", "int?", true, 0, 20)]
        public int? IXDETEC_KM
        {
            get; set;
        }


        [CreaColumn("ONCELIK_ACIKLAMA", "string", true, 50, 21)]
        public string ONCELIK_ACIKLAMA
        {
            get; set;
        }


        /// <summary>
        /// SEVKIYAT_KM_IHLAL is text of up to 50 characters rather than a bool, and
        /// SEVKIYAT_KM_IHLAL_NOT allows 500.
        /// </summary>
        [CreaColumn("SEVKIYAT_KM_IHLAL", "string", true, 50, 22)]
        public string SEVKIYAT_KM_IHLAL
        {
            get; set;
        }


        [CreaColumn("DUZELTME_KM", "int?", true, 0, 23)]
        public int? DUZELTME_KM
        {
            get; set;
        }


        [CreaColumn("SEVKIYAT_KM_IHLAL_NOT", "string", true, 500, 24)]
        public string SEVKIYAT_KM_IHLAL_NOT
        {
            get; set;
        }


        /// <summary>
        /// There are two separate nullable order IDs, one for the CIKIS side and one for the VARIS
        /// side, matching the prefixes used for the site, date and KM columns above.
        /// </summary>
        [CreaColumn("CIKIS_SIPARIS_ID", "int?", true, 0, 25)]
        public int? CIKIS_SIPARIS_ID
        {
            get; set;
        }


        [CreaColumn("VARIS_SIPARIS_ID", "int?", true, 0, 26)]
        public int? VARIS_SIPARIS_ID
        {
            get; set;
        }


        [CreaColumn("STATU", "string", true, 50, 27)]
        public string STATU
        {
            get; set;
        }


        /// <summary>
        /// ATS_CIKIS_TARIHI and ATS_VARIS_TARIHI sit beside CIKIS_TARIHI and VARIS_TARIHI as
        /// separate nullable dates, and nothing here reconciles the two sets.
        /// </summary>
        [CreaColumn("ATS_CIKIS_TARIHI", "DateTime?", true, 0, 28)]
        public DateTime? ATS_CIKIS_TARIHI
        {
            get; set;
        }


        [CreaColumn("ATS_VARIS_TARIHI", "DateTime?", true, 0, 29)]
        public DateTime? ATS_VARIS_TARIHI
        {
            get; set;
        }


        [CreaColumn("ATS_KM", "int?", true, 0, 30)]
        public int? ATS_KM
        {
            get; set;
        }


        /// <summary>
        /// SURUCU2_ID is a second nullable SURUCU reference, and unlike SURUCU_ID it has no stored
        /// name copy.
        /// </summary>
        [CreaColumn("SURUCU2_ID", "int?", true, 0, 31)]
        public int? SURUCU2_ID
        {
            get; set;
        }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

/*
 * Holds one row per PLAKA with its NAKLIYECI and BOLGE, KIRA and NAVLUN unit and total amounts,
 * five integer bucket counts and TOPLAM_KM. Every numeric field is nullable, so a missing value
 * stays null instead of becoming zero.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_HAKKEDIS_HAFTALIK_INCELEME
    {
        public string PLAKA { get; set; }
        public string NAKLIYECI { get; set; }
        public string BOLGE { get; set; }
        public int? KIRA_GUN { get; set; }
        public double? KIRA_BIRIM_UCRET { get; set; }
        public double? KIRA_TOPLAM_UCRET { get; set; }
        public double? NAVLUN_BIRIM_UCRET { get; set; }
        public double? NAVLUN_TOPLAM_UCRET { get; set; }
        /// <summary>
        /// The five buckets, BIR_YEDI through YIRMIDOKUS_OTUZBIR, are independent nullable ints,
        /// and this class does not sum them into TOPLAM_KM.
        /// </summary>
        public int? BIR_YEDI { get; set; }
        public int? SEKIZ_ONDORT { get; set; }
        public int? ONBES_YIRMIBIR { get; set; }
        public int? YIRMIIKI_YIRMISEKIZ { get; set; }
        public int? YIRMIDOKUS_OTUZBIR { get; set; }
        public int? TOPLAM_KM { get; set; }
    }
}

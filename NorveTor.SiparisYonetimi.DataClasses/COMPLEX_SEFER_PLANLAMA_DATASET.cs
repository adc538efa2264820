/*
 * Bundles nine arrays into one object with no logic: BAYILER, BOLGELER, TANK_HACIMLER,
 * SIPARIS_IPTAL_NEDENLER, DONUS_YERLERI, TERMINALLER, ARACLAR, OPERASYONLAR and NAKLIYECILER. Each
 * array stays null until assigned.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_PLANLAMA_DATASET
    {
        public COMPLEX_SEFER_PLAN_BAYILER[] BAYILER { get; set; }
        public COSTUM_BOLGELER[] BOLGELER { get; set; }
        public CUSTOM_TANK_HACIMLAERI[] TANK_HACIMLER { get; set; }
        public TABLO_ACIKLAMA[] SIPARIS_IPTAL_NEDENLER { get; set; }
        public COMPLEX_SEFER_PLAN_DONUS_YERLERI[] DONUS_YERLERI { get; set; }
        public COMPLEX_SEFER_PLAN_TERMINALLER[] TERMINALLER { get; set; }
        public COMPLEX_SEFER_PLAN_ARACLAR[] ARACLAR { get; set; }
        public CUSTOM_OPERASYONLAR[] OPERASYONLAR { get; set; }
        public COSTUM_NAKLIYECILER[] NAKLIYECILER { get; set; }
    }
}

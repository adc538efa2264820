/*
 * Combines a validation message, arrays of plan dealers and carriers, and an OZET string in one
 * result object.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_PLAN
    {
        public string VALIDATION_MESSAGE { get; set; }
        public COMPLEX_SEFER_PLAN_BAYILER[] BAYILER { get; set; }
        public COSTUM_NAKLIYECILER[] NAKLIYECILER { get; set; }
        public string OZET { get; set; }
    }
}

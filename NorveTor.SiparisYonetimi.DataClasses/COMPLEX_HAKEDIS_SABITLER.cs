/*
 * Groups three arrays, of COSTUM_BOLGELER, COSTUM_NAKLIYECILER_TUMU and CUSTOM_OPERASYONLAR items,
 * so they travel together in one object.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_HAKEDIS_SABITLER
    {
        public COSTUM_BOLGELER[] BOLGELER { get; set; }
        public COSTUM_NAKLIYECILER_TUMU[] OPERATOR_FIRMALAR { get; set; }
        public CUSTOM_OPERASYONLAR[] OPERASYONLAR { get; set; }
    }
}

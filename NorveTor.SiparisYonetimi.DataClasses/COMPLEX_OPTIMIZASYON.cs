/*
 * Describes one pairing between a CIKIS region, facility and order and a VARIS one, with an ASAMA
 * step, ONCELIK and KM. COMPLEX_OPTIMIZASYON_SONUC wraps an array of these, and every field is a
 * non-nullable int or a string.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_OPTIMIZASYON
    {
        public int ASAMA { get; set; }
        public string CIKIS_BOLGE_ADI { get; set; }
        public int CIKIS_BOLGE_ID { get; set; }
        public int CIKIS_BOLGE_TESIS_ID { get; set; }
        public int CIKIS_SIPARIS_ID { get; set; }
        public string VARIS_BOLGE_ADI { get; set; }
        public int VARIS_BOLGE_ID { get; set; }
        public int VARIS_BOLGE_TESIS_ID { get; set; }
        public int VARIS_SIPARIS_ID { get; set; }
        public int ONCELIK { get; set; }
        public int KM { get; set; }
    }
}

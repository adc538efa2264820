/*
 * Holds two CUSTOM_SOLDALOR_ROTALAMA_ARACLAR records, ONCEKI and SONRAKI, together in one object.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_ROTA_SIRA_DEGISIMI
    {
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR ONCEKI { get; set; }
        public CUSTOM_SOLDALOR_ROTALAMA_ARACLAR SONRAKI { get; set; }
    }
}

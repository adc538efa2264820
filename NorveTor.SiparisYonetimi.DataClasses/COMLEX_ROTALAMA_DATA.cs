/*
 * Pairs two CUSTOM_SOLDALOR_ROTALAMA values, MASTER_COZUM and USER_COZUM, with one
 * VALIDATION_MESSAGE.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMLEX_ROTALAMA_DATA
    {
        public CUSTOM_SOLDALOR_ROTALAMA MASTER_COZUM { get; set; }
        public CUSTOM_SOLDALOR_ROTALAMA USER_COZUM { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

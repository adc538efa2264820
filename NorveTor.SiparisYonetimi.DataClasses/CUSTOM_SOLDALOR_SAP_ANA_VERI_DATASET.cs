/*
 * Plain container pairing arrays of CUSTOM_SOLDALOR_SAP_MUSTERILER and
 * CUSTOM_SOLDALOR_SAP_TERMINALLER. Both arrays are null until assigned.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET
    {
        public CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET () { }
        public CUSTOM_SOLDALOR_SAP_MUSTERILER[] MUSTERILER { get; set; }
        public CUSTOM_SOLDALOR_SAP_TERMINALLER[] TERMINALLER { get; set; }

    }
}

/*
 * Groups seven arrays of CUSTOM_SELECT_BOX_DATA ID and TANIM pairs into one object, one array per
 * category from OPERATORLER to EYLEMLER. Any array stays null until it is assigned.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_SIPARIS_DATASET </summary>
    public class CUSTOM_SIPARIS_DATASET
    {
        public CUSTOM_SELECT_BOX_DATA[] OPERATORLER { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] MUSTERILER { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] GONDERICILER { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] ALICILAR { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] MAL_CINSLERI { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] TANK_OLCULERI { get; set; }
        public CUSTOM_SELECT_BOX_DATA[] EYLEMLER { get; set; }
    }
}

/*
 * Groups terminal portal rows into three arrays, ISLEMI_DEVAM_EDEN, TAMAMLANAN and IRSALIYE, plus
 * a VALIDATION_MESSAGE text. Each array is null until it is set, not empty.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_TERMINAL_PORTAL </summary>
    public class CUSTOM_TERMINAL_PORTAL
    {
        public CUSTOM_TERMINAL_PORTAL_DATA[] ISLEMI_DEVAM_EDEN { get; set; }
        public CUSTOM_TERMINAL_PORTAL_DATA[] TAMAMLANAN { get; set; }
        public CUSTOM_TERMINAL_PORTAL_DATA[] IRSALIYE { get; set; }
        public string VALIDATION_MESSAGE { get; set; }
    }
}

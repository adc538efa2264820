namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_SELECT_BOX_DATA </summary>
    public class CUSTOM_SELECT_BOX_DATA
    {
        /// <summary>
        /// ID defaults to 0 and TANIM to null when not assigned.
        /// </summary>
        public int ID { get; set; }
        public string TANIM { get; set; }
    }
}

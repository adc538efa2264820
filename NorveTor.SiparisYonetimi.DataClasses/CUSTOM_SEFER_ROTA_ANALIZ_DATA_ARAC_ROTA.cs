/*
 * One entry of the ARAC_ROTA array in CUSTOM_SEFER_ROTA_ANALIZ_DATA, with ENLEM and BOYLAM as
 * doubles and the other three values as integers.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    ///Business Class For Entity: CUSTOM_SEFER_ROTA_ANALIZ_DATA_ARAC_ROTA </summary>
    public class CUSTOM_SEFER_ROTA_ANALIZ_DATA_ARAC_ROTA
    {
        public int HIZ { get; set; }
        public int YON { get; set; }
        public double ENLEM { get; set; }
        public double BOYLAM { get; set; }
        public int MESAFE { get; set; }
    }
}

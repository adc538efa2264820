/*
 * One chart series: its name, integer points in data, and the display options turboThreshold,
 * allowPointSelect and type.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class GRAFIK_DATA_SERIES
    {
        public string name { get; set; }
        public int[] data { get; set; }
        public int turboThreshold { get; set; }
        public bool allowPointSelect { get; set; }
        public string type { get; set; }
    }
}

/*
 * One dealer point: a name, a non-nullable integer BAYI_KODU and a coordinate string.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_HARITA_DATA_BAYILER
    {
        public string BAYI_ADI { get; set; }
        public int BAYI_KODU { get; set; }
        public string BAYI_KOORDINAT { get; set; }
    }
}

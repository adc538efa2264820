/*
 * One position sample, with TARIH as text and ENLEM and BOYLAM as doubles. HIZ, KM and YON are
 * non-nullable ints that read 0 when unset.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_HARITA_DATA_ARAC_GECMISI
    {
        public string TARIH { get; set; }
        public double ENLEM { get; set; }
        public double BOYLAM { get; set; }
        public int HIZ { get; set; }
        public int KM { get; set; }
        public string KONTAK { get; set; }
        public int YON { get; set; }
    }
}

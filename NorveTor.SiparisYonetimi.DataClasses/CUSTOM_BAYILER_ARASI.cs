/*
 * A plain record of distance and duration between two dealers, with a type code TUR and a long ID.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_BAYILER_ARASI
    {
        public int CIKIS_BAYI_KODU { get; set; }
        public int VARIS_BAYI_KODU { get; set; }
        public double MESAFE { get; set; }
        public double SURE { get; set; }
        public int TUR { get; set; }
        public long ID { get; set; }
    }
}

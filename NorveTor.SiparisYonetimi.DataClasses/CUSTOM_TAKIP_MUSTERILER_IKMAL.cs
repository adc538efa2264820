/*
 * A plain record of five properties with no entity or column attributes. Its numbers are
 * non-nullable double and int, so unset values read as 0, while the strings read as null.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class CUSTOM_TAKIP_MUSTERILER_IKMAL
    {
        

        public string MUSTERI_UNVAN { get; set; }

        public int SIRA { get; set; }

            public double PLANLANAN_TAHLIYE_MIKTARI { get; set; }

            public string TAHLIYE_TARIHI { get; set; }

            public double TAHLIYE_MIKTARI { get; set; }
        
        
    }
}

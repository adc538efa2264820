/*
 * Carries one image as raw bytes in RESIM, tagged with BOLGE and KONU strings.
 */
using System.Data.SqlClient;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFERLER_RESIMLER
    {
        public string BOLGE { get; set; }
        public string KONU { get; set; }
        public byte[] RESIM { get; set; }
    }
}

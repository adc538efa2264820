/*
 * Pairs a SIPARIS_ID with an ORDER_NUMBER and IS_TIPI, names that DURDURMALAR also carries.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class DURDURMA_KONTROL
    {
        public int SIPARIS_ID { get; set; }
        public int ORDER_NUMBER { get; set; }
        public string IS_TIPI { get; set; }
    }
}

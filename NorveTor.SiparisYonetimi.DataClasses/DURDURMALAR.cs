/*
 * A plain holder with no mapping attributes that ties a DURDURMA_KODU and IS_TIPI to ORDER_NUMBER,
 * SEVKIYAT, PSIP_ID, BAYI_KODU and LISANS. Unset int fields read as 0.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class DURDURMALAR
    {
        public int ID { get; set; }
        public string DURDURMA_KODU { get; set; }
        public int ORDER_NUMBER { get; set; }
        public int SEVKIYAT { get; set; }
        public int PSIP_ID { get; set; }
        public string IS_TIPI { get; set; }
        public int BAYI_KODU { get; set; }
        public int LISANS { get; set; }
    }
}

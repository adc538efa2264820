/*
 * Pairs an int BAYI_KODU with an int ARAC_KAPASITE and carries no mapping attributes.
 */
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class ROTALAMA_ARAC_BAYI_IZINLER
    {
        public int BAYI_KODU { get; set; }
        public int ARAC_KAPASITE { get; set; }
    }
}

/*
 * Declares an internal class with no members, visible only inside its own assembly.
 */
using System.Data.SqlTypes;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    class CUSTOM_SIPARIS_ODEME_KOSULLARI
    {
    }
}

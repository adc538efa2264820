/*
 * Plain carrier of document fields for a dealer order, every one held as a string, dates and
 * quantity included; unlike its neighbours it has no table-mapping attribute.
 */
using System.Data.SqlClient;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class SIPARIS_IRSALIYE
    {
        public string DUZENLEME_TARIHI { get; set; }
        public string SEVK_TARIHI { get; set; }
        public string BAYI_UNVAN { get; set; }
        public string BAYI_ADRES { get; set; }
        public string BAYI_KODU { get; set; }
        public string IRSALIYE_NO { get; set; }
        public string LPG_LISANS_NO { get; set; }
        public string BAYI_VERGI_DAIRESI { get; set; }
        public string BAYI_VERGI_NUMARASI { get; set; }
        /// <summary>
        /// The quantity is text, so any arithmetic on it needs parsing first.
        /// </summary>
        public string VERILEN_MIKTAR { get; set; }
    }
}

/*
 * Plain record with nullable start and end dates, a string IHLAL_SURESI, an address, an
 * ENLEM/BOYLAM double pair, a name and an integer DURAKLAMA value.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_DURAKLAMA
    {
        /// <summary>
        /// Both dates are nullable, so an unset value stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? BASLANGIC_TARIHI { get; set; }
        public DateTime? BITIS_TARIHI { get; set; }
        public string IHLAL_SURESI { get; set; }
        public string ADRES { get; set; }
        public double ENLEM { get; set; }
        public double BOYLAM { get; set; }
        public string ADI { get; set; }
        public int DURAKLAMA { get; set; }
    }
}

/*
 * Groups drivers, vehicles, shipment map regions and description rows into one object, as plain
 * arrays.
 */
namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SEFER_SEVKIYAT_SABITLER
    {
        public SURUCULER[] SURUCULER { get; set; }
        public ARACLAR[] ARACLAR { get; set; }
        public CUSTOM_MAP_BOLGE_SEVKIYAT[] MAP_BOLGELER { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
    }
}

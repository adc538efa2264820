/*
 * Bundles seven GRAFIK_DATA charts, one per breakdown named by its property; AY and HAFTA
 * correspond to the monthly and weekly queries of the classes with those suffixes.
 */
using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class OTOMATIK_SIPARIS_GUNLUK_ANALIZ
    {
        public GRAFIK_DATA YIL { get; set; }
        public GRAFIK_DATA AY { get; set; }
        public GRAFIK_DATA HAFTA { get; set; }
        public GRAFIK_DATA HAFTA_ICI_HAFTA_SONU { get; set; }
        public GRAFIK_DATA HAFTANIN_GUNLERI { get; set; }
        public GRAFIK_DATA OZEL_GUNLER { get; set; }
        public GRAFIK_DATA TUM_SATISLAR { get; set; }
    }
}

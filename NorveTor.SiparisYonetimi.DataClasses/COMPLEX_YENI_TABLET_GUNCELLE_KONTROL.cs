/*
 * Plain holder of a SEFER_ID, a non-nullable ZAMAN timestamp and an integer KONTROL, with no query
 * mapping.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_YENI_TABLET_GUNCELLE_KONTROL
    {
        public COMPLEX_YENI_TABLET_GUNCELLE_KONTROL () { }
        public int SEFER_ID { get; set; } /* 0 */
        public System.DateTime ZAMAN { get; set; } /* 1 */
        public int KONTROL { get; set; } /* 2 */

    }
}

/*
 * Holds one tank record per dealer and tank number: level, sales rate, capacity and reading time.
 * It has no mapping attributes.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_BAYI_TANK_SEVIYELERI
    {
        public int BAYI_KODU { get; set; }
        public int TANK_NO { get; set; }
        public double SEVIYE { get; set; }
        public DateTime TARIH { get; set; }
        public double SATIS_HIZI { get; set; }
        public double TANK_KAPESITE { get; set; }
    }
}

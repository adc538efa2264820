/*
 * Holds readings either as one TARIH/SEVIYE pair per object or as three arrays, TARIH, TANK1 and
 * TANK2; nothing here keeps the three arrays the same length.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_BAYI_TANK_SEVIYE_LINE
    {
        public string TARIH { get; set; }
        public double SEVIYE { get; set; }
    }

    public class COMPLEX_BAYI_TANK_SEVIYE_LINE_TANK
    {
        public string[] TARIH { get; set; }
        public double[] TANK1 { get; set; }
        public double[] TANK2 { get; set; }
    }
}

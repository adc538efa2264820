/*
 * Chart payload: CATEGORIES lists the labels and SERIES holds the data series drawn against them.
 */
using MirolorFramework.EntityBase;
using System;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class GRAFIK_DATA
    {
        public String[] CATEGORIES{ get; set; }
        public GRAFIK_DATA_SERIES[] SERIES { get; set; }
    }
}

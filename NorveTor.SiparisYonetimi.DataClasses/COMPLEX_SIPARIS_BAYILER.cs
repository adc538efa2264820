/*
 * A plain record of an order per dealer: date, dealer code, quantity, region and payment term.
 * ILK_TARIH and SON_TARIH are stored as integers, not as dates.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_SIPARIS_BAYILER
    {
        public DateTime TARIH { get; set; }
        public int BAYI_KODU { get; set; }
        public double MIKTAR { get; set; }
        public int BOLGE_ID { get; set; }
        public string ODEME_KOSULU { get; set; }
        public int ILK_TARIH { get; set; }
        public int SON_TARIH { get; set; }
    }
}

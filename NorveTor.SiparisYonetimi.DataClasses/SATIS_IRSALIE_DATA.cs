/*
 * A plain holder tying ORDER_NUMBER and PSIP_ID to TCKN, PLAKA, BAYI_IRSALIYE_NO and ACIKLAMA.
 * MATBU is an int, and TAHLIYE_TARIHI is the only nullable field.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class SATIS_IRSALIE_DATA
    {
        public int ID { get; set; }
        public int ORDER_NUMBER { get; set; }
        public string TCKN { get; set; }
        public string PLAKA { get; set; }
        public int PSIP_ID { get; set; }
        public int MATBU { get; set; }
        public string BAYI_IRSALIYE_NO { get; set; }
        public string ACIKLAMA { get; set; }
        public Nullable<DateTime> TAHLIYE_TARIHI { get; set; }
    }
}

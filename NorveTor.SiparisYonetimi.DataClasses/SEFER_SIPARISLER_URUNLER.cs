/*
 * Describes one row of SEFER_SIPARISLER_URUNLER in PO_DB: a GOZ_NO with two separate quantities,
 * MIKTAR_LT and MIKTAR_KG, an URUN_CINSI code, and the SEFER_ID and SIPARIS_ID it belongs to.
 * SEFER_SIPARISLER holds an array of these in its URUNLER property.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER_SIPARISLER_URUNLER", "ENTITY", "PO_DB", 0)]
    public class SEFER_SIPARISLER_URUNLER
    {
        public SEFER_SIPARISLER_URUNLER()
        {
        }

        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }


        [CreaColumn("GOZ_NO", "int?", true, 0, 2)]
        public int? GOZ_NO
        {
            get; set;
        }


        /// <summary>
        /// MIKTAR_LT and MIKTAR_KG are both stored and nullable. The class does not derive one from
        /// the other, so callers must keep them consistent.
        /// </summary>
        [CreaColumn("MIKTAR_LT", "double?", true, 0, 3)]
        public double? MIKTAR_LT
        {
            get; set;
        }


        [CreaColumn("MIKTAR_KG", "double?", true, 0, 4)]
        public double? MIKTAR_KG
        {
            get; set;
        }


        /// <summary>
        /// URUN_CINSI is an int? here, while SEFER_PLANLANAN_SIPARISLER keeps URUN_CINSI as text
        /// and SEFER_SIPARISLER uses URUN_CINSI_ID.
        /// </summary>
        [CreaColumn("URUN_CINSI", "int?", true, 0, 5)]
        public int? URUN_CINSI
        {
            get; set;
        }


        [CreaColumn("SEFER_ID", "int?", true, 0, 6)]
        public int? SEFER_ID
        {
            get; set;
        }


        [CreaColumn("SIPARIS_ID", "int?", true, 0, 7)]
        public int? SIPARIS_ID
        {
            get; set;
        }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 8)]
        public int? LS_FIRMA_ID
        {
            get; set;
        }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 9)]
        public DateTime? IPTAL_TARIHI
        {
            get; set;
        }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

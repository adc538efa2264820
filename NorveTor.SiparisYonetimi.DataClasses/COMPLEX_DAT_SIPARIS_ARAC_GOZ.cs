/*
 * Groups a DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI, a DAT_SIPARIS_BAYI_TALEPLERI and a
 * DAT_SIPARIS_ARACLAR record with a VALIDATION_MESSAGE string, so they can be passed as one
 * object.
 */
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class COMPLEX_DAT_SIPARIS_ARAC_GOZ
    {
        public DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI TALEP_MUSTERI { get; set; }
        public DAT_SIPARIS_BAYI_TALEPLERI TALEP { get; set; }
        public DAT_SIPARIS_ARACLAR ARAC { get; set; }
        public String VALIDATION_MESSAGE { get; set; }
    }
}

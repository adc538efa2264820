/*
 * Declares the SEFER data class, bound by CreaEntity to "SEFER" in "PO_DB", and the small
 * SEFER_CIHAZ_DONUS_YERLERI class that its DONUS_YERLERI array holds. The upper block of
 * auto-properties carries CreaColumn attributes whose arguments repeat the property name and C#
 * type, with a nullability flag, a length and a trailing number. The lower block has no attributes
 * and groups child arrays, device and session values, plain counters and coordinate strings on the
 * same object, outside the described column set.
 */
using MirolorFramework.EntityBase;
using System;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SEFER", CreaEntity.EntityType.ENTITY, "PO_DB")]
    public class SEFER
    {
        /// <summary>
        /// The parameterless constructor is empty, so every property keeps its default until set: 0
        /// for ID, null for the nullable and reference members, and 0 or false for the plain value
        /// types below.
        /// </summary>
        public SEFER()
        { }

        /// <summary>
        /// ID is long rather than int and is the only column whose flag is false.
        /// </summary>
        [CreaColumn("ID", "long", false, 0, 1)]
        public long ID { get; set; }

        [CreaColumn("KAYIT_TARIHI", "DateTime?", true, 0, 2)]
        public DateTime? KAYIT_TARIHI { get; set; }

        /// <summary>
        /// String columns pass their length as the fourth argument (50 here, 100 for
        /// NAKLIYECI_ADI), and non-string columns pass 0.
        /// </summary>
        [CreaColumn("SEFER_NO", "string", true, 50, 3)]
        public string SEFER_NO { get; set; }

        [CreaColumn("BOLGE_ID", "int?", true, 0, 4)]
        public int? BOLGE_ID { get; set; }

        [CreaColumn("BOLGE_ADI", "string", true, 50, 5)]
        public string BOLGE_ADI { get; set; }

        [CreaColumn("TERMINAL_IRSALIYE_NO", "string", true, 50, 6)]
        public string TERMINAL_IRSALIYE_NO { get; set; }

        [CreaColumn("TERMINAL_ID", "int?", true, 0, 7)]
        public int? TERMINAL_ID { get; set; }

        [CreaColumn("TERMINAL_ADI", "string", true, 50, 8)]
        public string TERMINAL_ADI { get; set; }

        [CreaColumn("NAKLIYECI_ID", "int?", true, 0, 9)]
        public int? NAKLIYECI_ID { get; set; }

        [CreaColumn("NAKLIYECI_ADI", "string", true, 100, 10)]
        public string NAKLIYECI_ADI { get; set; }

        [CreaColumn("HAKEDIS_ID", "int?", true, 0, 11)]
        public int? HAKEDIS_ID { get; set; }

        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 12)]
        public int? LS_FIRMA_ID { get; set; }

        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 13)]
        public DateTime? IPTAL_TARIHI { get; set; }

        [CreaColumn("TOPLAM_YUKLEME_MIKTARI", "double?", true, 0, 14)]
        public double? TOPLAM_YUKLEME_MIKTARI { get; set; }

        [CreaColumn("YUKLEME_TARIHI", "DateTime?", true, 0, 15)]
        public DateTime? YUKLEME_TARIHI { get; set; }

        [CreaColumn("GID", "string", true, 50, 16)]
        public string GID { get; set; }

        [CreaColumn("PLANLANAN_YUKLEME_TARIHI", "DateTime?", true, 0, 17)]
        public DateTime? PLANLANAN_YUKLEME_TARIHI { get; set; }

        /// <summary>
        /// The four TERMINAL_..._ENLEM and ..._BOYLAM columns are double?, whereas YUKLEME_ENLEM
        /// and the other coordinate-named members below are strings, so moving values between the
        /// two needs parsing or formatting.
        /// </summary>
        [CreaColumn("TERMINAL_CIKIS_ISLEM_ENLEM", "double?", true, 0, 18)]
        public double? TERMINAL_CIKIS_ISLEM_ENLEM { get; set; }

        [CreaColumn("TERMINAL_CIKIS_ISLEM_BOYLAM", "double?", true, 0, 19)]
        public double? TERMINAL_CIKIS_ISLEM_BOYLAM { get; set; }

        [CreaColumn("TERMINAL_VARIS_ISLEM_ENLEM", "double?", true, 0, 20)]
        public double? TERMINAL_VARIS_ISLEM_ENLEM { get; set; }

        [CreaColumn("TERMINAL_VARIS_ISLEM_BOYLAM", "double?", true, 0, 21)]
        public double? TERMINAL_VARIS_ISLEM_BOYLAM { get; set; }

        /// <summary>
        /// TERMINAL_CIKIS_MAS and TERMINAL_VARIS_MAS are long? instead of int?, so they can hold
        /// values beyond the Int32 range.
        /// </summary>
        [CreaColumn("TERMINAL_CIKIS_MAS", "long?", true, 0, 22)]
        public long? TERMINAL_CIKIS_MAS { get; set; }

        [CreaColumn("TERMINAL_VARIS_MAS", "long?", true, 0, 23)]
        public long? TERMINAL_VARIS_MAS { get; set; }

        [CreaColumn("MUHUR_NO", "string", true, 50, 24)]
        public string MUHUR_NO { get; set; }

        [CreaColumn("IRSALIYE_MIKTAR", "double?", true, 0, 25)]
        public double? IRSALIYE_MIKTAR { get; set; }

        [CreaColumn("ATS_KM", "double?", true, 0, 26)]
        public double? ATS_KM { get; set; }

        [CreaColumn("ATS_DENEME", "int?", true, 0, 27)]
        public int? ATS_DENEME { get; set; }

        /// <summary>
        /// KANTAR_DOLU_KG and KANTAR_BOS_KG are independent nullable doubles, and nothing in this
        /// class derives one from the other or checks their order.
        /// </summary>
        [CreaColumn("KANTAR_DOLU_KG", "double?", true, 0, 28)]
        public double? KANTAR_DOLU_KG { get; set; }

        [CreaColumn("KANTAR_BOS_KG", "double?", true, 0, 29)]
        public double? KANTAR_BOS_KG { get; set; }

        [CreaColumn("SURUCU_ID", "int?", true, 0, 30)]
        public int? SURUCU_ID { get; set; }

        [CreaColumn("KAMYON_CEKICI_ID", "int?", true, 0, 31)]
        public int? KAMYON_CEKICI_ID { get; set; }

        [CreaColumn("ROMORK_ID", "int?", true, 0, 32)]
        public int? ROMORK_ID { get; set; }

        [CreaColumn("YUKLEME_KM", "int?", true, 0, 33)]
        public int? YUKLEME_KM { get; set; }

        [CreaColumn("DONUS_BOLGE", "int?", true, 0, 34)]
        public int? DONUS_BOLGE { get; set; }

        [CreaColumn("DONUS_KM", "int?", true, 0, 35)]
        public int? DONUS_KM { get; set; }

        [CreaColumn("SURUCU2_ID", "int?", true, 0, 36)]
        public int? SURUCU2_ID { get; set; }

        [CreaColumn("DONUS_TARIHI", "DateTime?", true, 0, 37)]
        public DateTime? DONUS_TARIHI { get; set; }

        [CreaColumn("ARAC_DARA", "double?", true, 0, 38)]
        public double? ARAC_DARA { get; set; }

        [CreaColumn("SEFERE_CIKIS_TARIHI", "DateTime?", true, 0, 39)]
        public DateTime? SEFERE_CIKIS_TARIHI { get; set; }

        [CreaColumn("KILITLE", "int?", true, 0, 40)]
        public int? KILITLE { get; set; }

        [CreaColumn("OPERASYON_ID", "int?", true, 0, 41)]
        public int? OPERASYON_ID { get; set; }

        [CreaColumn("FATURA_KONTROL", "int?", true, 0, 42)]
        public int? FATURA_KONTROL { get; set; }

        [CreaColumn("FATURA_KONTROL_TARIHI", "DateTime?", true, 0, 43)]
        public DateTime? FATURA_KONTROL_TARIHI { get; set; }

        /// <summary>
        /// YUKLEME_TARIHI2 is a separate column from YUKLEME_TARIHI, and the class does not keep
        /// the two in step.
        /// </summary>
        [CreaColumn("YUKLEME_TARIHI2", "DateTime?", true, 0, 44)]
        public DateTime? YUKLEME_TARIHI2 { get; set; }

        [CreaColumn("ARAC_DEPO_SEVIYE", "int?", true, 0, 45)]
        public int? ARAC_DEPO_SEVIYE { get; set; }

        /// <summary>
        /// From here down no member carries CreaColumn, so these values are not part of the
        /// attribute-described column set.
        /// </summary>
        public string VALIDATION_MESSAGE { get; set; }

        /// <summary>
        /// Array properties start as null, not empty, so callers must check them before iterating
        /// or taking Length.
        /// </summary>
        public SEFER_SIPARISLER[] SIPARISLER { get; set; }
        public TABLO_ACIKLAMA[] ACIKLAMALAR { get; set; }
        public string CIHAZ_ID { get; set; }
        public string SESSION { get; set; }
        public string CIHAZ_SERI_NO { get; set; }
        /// <summary>
        /// HATA is a plain Boolean, so it reads false unless something sets it.
        /// </summary>
        public Boolean HATA { get; set; }
        /// <summary>
        /// YUKLEME and DONUS are plain ints, unlike the nullable YUKLEME_KM and DONUS_KM columns,
        /// so an unset value reads 0 and cannot be told apart from an explicit 0.
        /// </summary>
        public int YUKLEME { get; set; }
        public int DONUS { get; set; }
        public string VERSIYON_CIHAZ { get; set; }
        public string VERSIYON_TABLET { get; set; }
        /// <summary>
        /// These non-nullable doubles default to 0.0, so an unset temperature or battery level
        /// looks like a real zero reading.
        /// </summary>
        public double CIHAZ_ISI { get; set; }
        public double TABLET_ISI { get; set; }
        public double TABLET_PIL_SEVIYESI { get; set; }
        public int LOG { get; set; }
        /// <summary>
        /// These coordinates are held as strings, so any numeric use has to parse them and must
        /// handle null or empty text.
        /// </summary>
        public string YUKLEME_ENLEM { get; set; }
        public string YUKLEME_BOYLAM { get; set; }
        public string DONUS_ENLEM { get; set; }
        public string DONUS_BOYLAM { get; set; }
        /// <summary>
        /// MANUEL_BARKOD is a plain int that defaults to 0.
        /// </summary>
        public int MANUEL_BARKOD { get; set; }
        public string SURUCU_1_ISIM { get; set; }
        public string SURUCU_2_ISIM { get; set; }
        public string PLAKA { get; set; }
        /// <summary>
        /// The property shares its name with its element type CIHAZ_LOG, which C# allows, and
        /// inside SEFER the name resolves to the type or the property depending on context.
        /// </summary>
        public CIHAZ_LOG[] CIHAZ_LOG { get; set; }
        /// <summary>
        /// Its element type is the attribute-free class declared below.
        /// </summary>
        public SEFER_CIHAZ_DONUS_YERLERI[] DONUS_YERLERI { get; set; }
    }

    /// <summary>
    /// A plain class with no CreaEntity or CreaColumn attributes that serves as the element type of
    /// SEFER.DONUS_YERLERI.
    /// </summary>
    public class SEFER_CIHAZ_DONUS_YERLERI
    {
        /// <summary>
        /// ID is a non-nullable int that reads 0 when unset, and ENLEM and BOYLAM are strings like
        /// the coordinate members of SEFER.
        /// </summary>
        public int ID { get; set; }
        public string ADI { get; set; }
        public string ENLEM { get; set; }
        public string BOYLAM { get; set; }
    }
}

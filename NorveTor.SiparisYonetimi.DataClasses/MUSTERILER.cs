/*
 * Maps the MUSTERILER table of PO_DB: one row per customer with identity, licence, tax, tank,
 * level, distance and sales-rate columns, each bound by its CreaColumn attribute. The properties
 * from KOORDINAT to BAYI_TANK_TARIH, and VALIDATION_MESSAGE, carry no attribute, so they are not
 * declared as columns of the table and must be filled by whatever code loads the row.
 */
using MirolorFramework.EntityBase;
using System;



namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("MUSTERILER", CreaEntity.TableTypes.Entity, "PO_DB", CreaEntity.DataSourceSelection.OnlineDb)]
    public class MUSTERILER
    {
        [CreaColumn("ID", "int", false, 0, 1)]
        public int ID { get; set; }

        [CreaColumn("UNVAN", "string", true, 250, 2)]
        public string UNVAN { get; set; }


        [CreaColumn("ADRES", "string", true, 500, 3)]
        public string ADRES { get; set; }


        [CreaColumn("SEHIR", "string", true, 50, 4)]
        public string SEHIR { get; set; }


        /// <summary>
        /// BAYI_KODU is an int? here, while LPG_SIPARIS_EXCEL_DATA keeps the same field as a
        /// string, so moving a value between them needs a conversion that can fail on non-numeric
        /// text.
        /// </summary>
        [CreaColumn("BAYI_KODU", "int?", true, 0, 5)]
        public Nullable<int> BAYI_KODU { get; set; }


        [CreaColumn("EPDK_ID", "string", true, 50, 6)]
        public string EPDK_ID { get; set; }


        [CreaColumn("LISANS_NO", "string", true, 50, 7)]
        public string LISANS_NO { get; set; }


        [CreaColumn("IPTAL_TARIHI", "DateTime?", true, 0, 8)]
        public Nullable<DateTime> IPTAL_TARIHI { get; set; }


        [CreaColumn("LS_FIRMA_ID", "int?", true, 0, 9)]
        public Nullable<int> LS_FIRMA_ID { get; set; }


        /// <summary>
        /// ISTASYON_NO is an int? here, whereas the report row DAT_TERMINAL_NAKLIYECI_RAPOR_ALT
        /// receives its ISTASYON_NO already converted to NVARCHAR(50) text.
        /// </summary>
        [CreaColumn("ISTASYON_NO", "int?", true, 0, 10)]
        public Nullable<int> ISTASYON_NO { get; set; }


        [CreaColumn("VERGI_KODU", "string", true, 50, 11)]
        public string VERGI_KODU { get; set; }


        [CreaColumn("VERGI_DAIRESI", "string", true, 50, 12)]
        public string VERGI_DAIRESI { get; set; }


        [CreaColumn("EPDK_LISANS_NO", "string", true, 50, 13)]
        public string EPDK_LISANS_NO { get; set; }


        [CreaColumn("LPG_LISANS_NO", "string", true, 50, 14)]
        public string LPG_LISANS_NO { get; set; }


        [CreaColumn("EMAIL", "string", true, 50, 15)]
        public string EMAIL { get; set; }


        [CreaColumn("BOLGE_ID", "int?", true, 0, 16)]
        public Nullable<int> BOLGE_ID { get; set; }


        /// <summary>
        /// Tank readings TANK1 and TANK2 are doubles, while the capacities TANK1_KAPESITE and
        /// TANK2_KAPESITE are whole-number ints; TANK_UPDATE_TARIH is a separate nullable DateTime
        /// beside them.
        /// </summary>
        [CreaColumn("TANK1", "double?", true, 0, 17)]
        public Nullable<double> TANK1 { get; set; }


        [CreaColumn("TANK2", "double?", true, 0, 18)]
        public Nullable<double> TANK2 { get; set; }


        [CreaColumn("TANK_UPDATE_TARIH", "DateTime?", true, 0, 19)]
        public Nullable<DateTime> TANK_UPDATE_TARIH { get; set; }


        [CreaColumn("TANK1_KAPESITE", "int?", true, 0, 20)]
        public Nullable<int> TANK1_KAPESITE { get; set; }


        [CreaColumn("TANK2_KAPESITE", "int?", true, 0, 21)]
        public Nullable<int> TANK2_KAPESITE { get; set; }


        [CreaColumn("DBS", "int?", true, 0, 22)]
        public Nullable<int> DBS { get; set; }


        [CreaColumn("DTS", "int?", true, 0, 23)]
        public Nullable<int> DTS { get; set; }


        /// <summary>
        /// SEVK_YERI_KODU is an int? here; the report query reads a SEVK_YERI_KODU from
        /// SEFER_BAYI_TALEPLERI instead and exposes it as the string ISTASYON_ADRES.
        /// </summary>
        [CreaColumn("SEVK_YERI_KODU", "int?", true, 0, 24)]
        public Nullable<int> SEVK_YERI_KODU { get; set; }


        [CreaColumn("SATIS_MUDURLUGU", "string", true, 50, 25)]
        public string SATIS_MUDURLUGU { get; set; }


        [CreaColumn("BOLGE", "string", true, 50, 26)]
        public string BOLGE { get; set; }


        [CreaColumn("ADRES_FATURA", "string", true, 500, 27)]
        public string ADRES_FATURA { get; set; }


        /// <summary>
        /// The _KG amounts are ints while MAX_DOLUM_SEVIYESI, KIRITIK_SEVIYE and STOK_OUT_SEVIYE
        /// are doubles; no range is checked in this class, so any stored value is accepted.
        /// </summary>
        [CreaColumn("TOPLAM_TANK_KAPASITE_KG", "int?", true, 0, 28)]
        public Nullable<int> TOPLAM_TANK_KAPASITE_KG { get; set; }


        [CreaColumn("MAX_DOLUM_SEVIYESI", "double?", true, 0, 29)]
        public Nullable<double> MAX_DOLUM_SEVIYESI { get; set; }


        [CreaColumn("MAX_DOLUM_MIKTARI_KG", "int?", true, 0, 30)]
        public Nullable<int> MAX_DOLUM_MIKTARI_KG { get; set; }


        [CreaColumn("KIRITIK_SEVIYE", "double?", true, 0, 31)]
        public Nullable<double> KIRITIK_SEVIYE { get; set; }


        [CreaColumn("STOK_OUT_SEVIYE", "double?", true, 0, 32)]
        public Nullable<double> STOK_OUT_SEVIYE { get; set; }


        [CreaColumn("TERMINALE_UZAKLIK_KM", "int?", true, 0, 33)]
        public Nullable<int> TERMINALE_UZAKLIK_KM { get; set; }


        [CreaColumn("DIREK_VARIS_SURESI_DK", "int?", true, 0, 34)]
        public Nullable<int> DIREK_VARIS_SURESI_DK { get; set; }


        [CreaColumn("GENEL_VARIS_SURESI_DK", "int?", true, 0, 35)]
        public Nullable<int> GENEL_VARIS_SURESI_DK { get; set; }


        /// <summary>
        /// SATIS_HIZI and SATIS_HIZI_KG are both nullable doubles; nothing in this class derives
        /// one from the other.
        /// </summary>
        [CreaColumn("SATIS_HIZI", "double?", true, 0, 36)]
        public Nullable<double> SATIS_HIZI { get; set; }


        [CreaColumn("SATIS_HIZI_KG", "double?", true, 0, 37)]
        public Nullable<double> SATIS_HIZI_KG { get; set; }


        [CreaColumn("MUHASEBE_HESAP_KODU", "string", true, 50, 38)]
        public string MUHASEBE_HESAP_KODU { get; set; }


        [CreaColumn("AMBAR", "int?", true, 0, 39)]
        public Nullable<int> AMBAR { get; set; }


        /// <summary>
        /// KOORDINAT is a plain string with no attribute, so any coordinate format is up to the
        /// code that sets it.
        /// </summary>
        public string KOORDINAT { get; set; }

        /// <summary>
        /// MIKTAR is a non-nullable float, so an unset value reads as 0 rather than null, unlike
        /// every attributed numeric property here.
        /// </summary>
        public float MIKTAR { get; set; }
        /// <summary>
        /// UNVAN2 is separate from the mapped UNVAN and has no column of its own.
        /// </summary>
        public string UNVAN2 { get; set; }

        /// <summary>
        /// BAYI_TANK1, BAYI_TANK2 and BAYI_TANK_TARIH sit outside the mapped TANK columns;
        /// BAYI_TANK_TARIH is a string, unlike the DateTime? TANK_UPDATE_TARIH, so any date placed
        /// there must already be formatted.
        /// </summary>
        public Nullable<double> BAYI_TANK1 { get; set; }

        public Nullable<double> BAYI_TANK2 { get; set; }

        public string BAYI_TANK_TARIH { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
}

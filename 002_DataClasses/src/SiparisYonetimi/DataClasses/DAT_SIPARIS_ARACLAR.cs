using MirolorFramework.EntityBase;


namespace NorveTor.SiparisYonetimi.DataClasses
{
    public class DAT_SIPARIS_ARACLAR
    {
        [CreaColumn("ID", "int?", true, 0, 1)]
        public int? ID { get; set; }

        [CreaColumn("PLAN_ID", "int?", true, 0, 2)]
        public int? PLAN_ID { get; set; }


        [CreaColumn("ONAY", "int?", true, 0, 2)]
        public int? ONAY { get; set; }

        [CreaColumn("PLAKA", "string", true, 0, 3)]
        public string PLAKA { get; set; }

        [CreaColumn("PLAKA2", "string", true, 0, 3)]
        public string PLAKA2 { get; set; }

        [CreaColumn("TERMINAL", "string", true, 0, 4)]
        public string TERMINAL { get; set; }

        [CreaColumn("ISTIHAP_HADDI", "double?", true, 0, 5)]
        public double? ISTIHAP_HADDI { get; set; }

            [CreaColumn("BIRINCI_GOZ_KAPASITE", "double?", true, 0, 6)]
            public double? BIRINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("IKINCI_GOZ_KAPASITE", "double?", true, 0, 7)]
            public double? IKINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("UCUNCU_GOZ_KAPASITE", "double?", true, 0, 8)]
            public double? UCUNCU_GOZ_KAPASITE { get; set; }

            [CreaColumn("DORDUNCU_GOZ_KAPASITE", "double?", true, 0, 9)]
            public double? DORDUNCU_GOZ_KAPASITE { get; set; }

            [CreaColumn("BESINCI_GOZ_KAPASITE", "double?", true, 0, 10)]
            public double? BESINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("ALTINCI_GOZ_KAPASITE", "double?", true, 0, 11)]
            public double? ALTINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("YEDINCI_GOZ_KAPASITE", "double?", true, 0, 12)]
            public double? YEDINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_KAPASITE", "double?", true, 0, 13)]
            public double? SEKIZINCI_GOZ_KAPASITE { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_KAPASITE", "double?", true, 0, 14)]
            public double? DOKUZUNCU_GOZ_KAPASITE { get; set; }

            [CreaColumn("ONUNCU_GOZ_KAPASITE", "double?", true, 0, 15)]
            public double? ONUNCU_GOZ_KAPASITE { get; set; }


            [CreaColumn("TUR", "string", true, 0, 15)]
            public string TUR { get; set; }

            [CreaColumn("BIRINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 16)]
            public double? BIRINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("IKINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 17)]
            public double? IKINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("UCUNCU_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 18)]
            public double? UCUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("DORDUNCU_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 19)]
            public double? DORDUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("BESINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 20)]
            public double? BESINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("ALTINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 21)]
            public double? ALTINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("YEDINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 22)]
            public double? YEDINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 23)]
            public double? SEKIZINCI_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 24)]
            public double? DOKUZUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }

            [CreaColumn("ONUNCU_GOZ_YUKLENEN_MIKTAR", "double?", true, 0, 25)]
            public double? ONUNCU_GOZ_YUKLENEN_MIKTAR { get; set; }




            [CreaColumn("BIRINCI_GOZ_URUN", "string", true, 0, 26)]
            public string BIRINCI_GOZ_URUN { get; set; }

            [CreaColumn("IKINCI_GOZ_URUN", "string", true, 0, 27)]
            public string IKINCI_GOZ_URUN { get; set; }

            [CreaColumn("UCUNCU_GOZ_URUN", "string", true, 0, 28)]
            public string UCUNCU_GOZ_URUN { get; set; }

            [CreaColumn("DORDUNCU_GOZ_URUN", "string", true, 0, 29)]
            public string DORDUNCU_GOZ_URUN { get; set; }

            [CreaColumn("BESINCI_GOZ_URUN", "string", true, 0, 30)]
            public string BESINCI_GOZ_URUN { get; set; }

            [CreaColumn("ALTINCI_GOZ_URUN", "string", true, 0, 31)]
            public string ALTINCI_GOZ_URUN { get; set; }

            [CreaColumn("YEDINCI_GOZ_URUN", "string", true, 0, 32)]
            public string YEDINCI_GOZ_URUN { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_URUN", "string", true, 0, 33)]
            public string SEKIZINCI_GOZ_URUN { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_URUN", "string", true, 0, 34)]
            public string DOKUZUNCU_GOZ_URUN { get; set; }

            [CreaColumn("ONUNCU_GOZ_URUN", "string", true, 0, 35)]
            public string ONUNCU_GOZ_URUN { get; set; }

            [CreaColumn("BIRINCI_GOZ_BAYI_KODU", "string", true, 0, 36)]
            public string BIRINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("IKINCI_GOZ_BAYI_KODU", "string", true, 0, 37)]
            public string IKINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("UCUNCU_GOZ_BAYI_KODU", "string", true, 0, 38)]
            public string UCUNCU_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("DORDUNCU_GOZ_BAYI_KODU", "string", true, 0, 39)]
            public string DORDUNCU_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("BESINCI_GOZ_BAYI_KODU", "string", true, 0, 40)]
            public string BESINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("ALTINCI_GOZ_BAYI_KODU", "string", true, 0, 41)]
            public string ALTINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("YEDINCI_GOZ_BAYI_KODU", "string", true, 0, 42)]
            public string YEDINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_BAYI_KODU", "string", true, 0, 43)]
            public string SEKIZINCI_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_BAYI_KODU", "string", true, 0, 44)]
            public string DOKUZUNCU_GOZ_BAYI_KODU { get; set; }

            [CreaColumn("ONUNCU_GOZ_BAYI_KODU", "string", true, 0, 45)]
            public string ONUNCU_GOZ_BAYI_KODU { get; set; }


            [CreaColumn("BIRINCI_GOZ_MUSTERI_NO", "int?", true, 0, 46)]
            public int? BIRINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("IKINCI_GOZ_MUSTERI_NO", "int?", true, 0, 47)]
            public int? IKINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("UCUNCU_GOZ_MUSTERI_NO", "int?", true, 0, 48)]
            public int? UCUNCU_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("DORDUNCU_GOZ_MUSTERI_NO", "int?", true, 0, 49)]
            public int? DORDUNCU_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("BESINCI_GOZ_MUSTERI_NO", "int?", true, 0, 50)]
            public int? BESINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("ALTINCI_GOZ_MUSTERI_NO", "int?", true, 0, 51)]
            public int? ALTINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("YEDINCI_GOZ_MUSTERI_NO", "int?", true, 0, 52)]
            public int? YEDINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_MUSTERI_NO", "int?", true, 0, 53)]
            public int? SEKIZINCI_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_MUSTERI_NO", "int?", true, 0, 54)]
            public int? DOKUZUNCU_GOZ_MUSTERI_NO { get; set; }

            [CreaColumn("ONUNCU_GOZ_MUSTERI_NO", "int?", true, 0, 55)]
            public int? ONUNCU_GOZ_MUSTERI_NO { get; set; }




            [CreaColumn("BIRINCI_GOZ_URUN_KESAFET", "double?", true, 0, 56)]
            public double? BIRINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("IKINCI_GOZ_URUN_KESAFET", "double?", true, 0, 57)]
            public double? IKINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("UCUNCU_GOZ_URUN_KESAFET", "double?", true, 0, 58)]
            public double? UCUNCU_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("DORDUNCU_GOZ_URUN_KESAFET", "double?", true, 0, 59)]
            public double? DORDUNCU_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("BESINCI_GOZ_URUN_KESAFET", "double?", true, 0, 60)]
            public double? BESINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("ALTINCI_GOZ_URUN_KESAFET", "double?", true, 0, 61)]
            public double? ALTINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("YEDINCI_GOZ_URUN_KESAFET", "double?", true, 0, 62)]
            public double? YEDINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_URUN_KESAFET", "double?", true, 0, 63)]
            public double? SEKIZINCI_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_URUN_KESAFET", "double?", true, 0, 64)]
            public double? DOKUZUNCU_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("ONUNCU_GOZ_URUN_KESAFET", "double?", true, 0, 65)]
            public double? ONUNCU_GOZ_URUN_KESAFET { get; set; }

            [CreaColumn("BIRINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 36)]
            public string BIRINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("IKINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 37)]
            public string IKINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("UCUNCU_GOZ_SEVK_YERI_KODU", "string", true, 0, 38)]
            public string UCUNCU_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("DORDUNCU_GOZ_SEVK_YERI_KODU", "string", true, 0, 39)]
            public string DORDUNCU_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("BESINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 40)]
            public string BESINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("ALTINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 41)]
            public string ALTINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("YEDINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 42)]
            public string YEDINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("SEKIZINCI_GOZ_SEVK_YERI_KODU", "string", true, 0, 43)]
            public string SEKIZINCI_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("DOKUZUNCU_GOZ_SEVK_YERI_KODU", "string", true, 0, 44)]
            public string DOKUZUNCU_GOZ_SEVK_YERI_KODU { get; set; }

            [CreaColumn("ONUNCU_GOZ_SEVK_YERI_KODU", "string", true, 0, 45)]
            public string ONUNCU_GOZ_SEVK_YERI_KODU { get; set; }

            public double ISTIHAP_HADDI_LT { get; set; }

            public double TOPLAM_YUKLEME_LT { get; set; }

            public double TOPLAM_YUKLEME_KG { get; set; }

            public double KALAN_YUKLEME_KG { get; set; }

            public double KALAN_YUKLEME_LT { get; set; }

            public bool SIRA_NO_ISLEM { get; set; }

            public string VALIDATION_MESSAGE { get; set; }



    }
}

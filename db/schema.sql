-- The product's database schema, in T-SQL: every table and column that the jobs' SQL and entities use.
-- Load it with the sqlcmd stand-in (stubs/sqlcmd): mono sqlcmd.exe -i db/schema.sql

CREATE TABLE PO_DB.dbo.[ARACLAR] (
    [ALTINCI_GOZ] float NULL,
    [BESINCI_GOZ] float NULL,
    [BIRINCI_GOZ] float NULL,
    [BIRINCI_MUHUR_NO] nvarchar(50) NULL,
    [BOLGE_ID] int NULL,
    [DARA] float NULL,
    [DOKUZUNCU_GOZ] float NULL,
    [DORDUNCU_GOZ] float NULL,
    [ENTEGRE_TAKIP_KAYIT] int NULL,
    [GECERLILIK_TARIHI] datetime NULL,
    [GOZ_ADETI] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IKINCI_GOZ] float NULL,
    [IKINCI_MUHUR_NO] nvarchar(50) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [ISTIHAP_HADDI] float NULL,
    [KAPESITE_LITRE] float NULL,
    [KAPESITE_M3] float NULL,
    [LS_FIRMA_ID] int NULL,
    [MUHASEBE_KODU] nvarchar(250) NULL,
    [ONUNCU_GOZ] float NULL,
    [OPERASYON_ID] int NULL,
    [OPERATOR_FIRMA] int NULL,
    [PLAKA] nvarchar(50) NULL,
    [ROMORK_ID] int NULL,
    [SEKIZINCI_GOZ] float NULL,
    [TABLET_ARIZA] int NULL,
    [TANK_ID] int NULL,
    [TERMINAL_KODU] nvarchar(50) NULL,
    [TUR] nvarchar(50) NULL,
    [UCUNCU_GOZ] float NULL,
    [YEDINCI_GOZ] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[ARAC_DURUM_TANIMLARI] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KIRA] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[BAYILER_ARASI] (
    [BOLGE_ID] int NULL,
    [CIKIS_BAYI_KODU] int NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [ISLEM_TARIHI_BASLANGIC] datetime NULL,
    [ISLEM_TARIHI_BITIS] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MESAFE] float NULL,
    [ROUTE_DETAY] nvarchar(max) NULL,
    [ROUTE_KOORDINATLAR] nvarchar(max) NULL,
    [SURE] float NULL,
    [TUR] int NULL,
    [VARIS_BAYI_KODU] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[BAYILER_ARASI_HATALAR] (
    [CIKIS_BAYI_KODU] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[BAYI_TANK_SEVIYELERI] (
    [BAYI_KODU] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SEVIYE] float NULL,
    [TANK_NO] int NULL,
    [TARIH] datetime NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE PO_DB.dbo.[BIRIM_FIYATLAR] (
    [ARAC_TURU] nvarchar(50) NULL,
    [BASLANGIC_TARIH] datetime NULL,
    [BITIS_TARIH] datetime NULL,
    [BOLGE_ID] int NULL,
    [FIYAT] float NULL,
    [NAKLIYECI_ID] int NULL,
    [OPERASYON_ID] int NULL,
    [TANK_HACMI] float NULL,
    [TUR] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[BOLGELER] (
    [BOLGE_ADI] nvarchar(50) NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[CIHAZ_LOG] (
    [ACIKLAMA] nvarchar(500) NULL,
    [BOYLAM] float NULL,
    [DATA] nvarchar(max) NULL,
    [ENLEM] float NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SEFER_ID] int NULL,
    [SIPARIS_ID] int NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[CIHAZ_SEFER_LOG] (
    [CIHAZ_ID] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MSJ] nvarchar(250) NULL,
    [PLAKA] nvarchar(50) NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[GUNLUK_ARAC_DURUMLARI] (
    [ARAC_ID] int NULL,
    [DURUM_ID] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[HAKEDIS] (
    [FATURA_NO] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ILK_TARIH] datetime NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [NAKLIYECI_ID] int NULL,
    [SON_TARIH] datetime NULL,
    [TOPLAM_NAVLUN] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[IKI_BOLGE] (
    [CIKIS_BOLGE] int NULL,
    [CIKIS_BOLGE_ID] int NULL,
    [CIKIS_BOLGE_KONUM] nvarchar(250) NULL,
    [CIKIS_BOLGE_TURU] int NULL,
    [CIKIS_BOYLAM] float NULL,
    [CIKIS_ENLEM] float NULL,
    [LS_FIRMA_ID] int NULL,
    [ROUTE_DATA] nvarchar(250) NULL,
    [ROUTE_KM] int NULL,
    [TARIH] datetime NULL,
    [VARIS_BOLGE] int NULL,
    [VARIS_BOLGE_ID] int NULL,
    [VARIS_BOLGE_KONUM] nvarchar(250) NULL,
    [VARIS_BOLGE_TURU] int NULL,
    [VARIS_BOYLAM] float NULL,
    [VARIS_ENLEM] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[IL] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IL_ADI] nvarchar(50) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_BOLGE] (
    [BOLGE_ID] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_DONUS_YERI] (
    [DONUS_YERI] int NULL,
    [KULLANICI_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_NAKLIYECI] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL,
    [LS_FIRMA_ID] int NULL,
    [NAKLIYECI_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_OPERASYON] (
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL,
    [OPERASYON_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_TANK_HACMI] (
    [KULLANICI_ID] int NULL,
    [TANK_HACIM_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[KULLANICI_TERMINAL] (
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL,
    [TERMINAL_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERILER] (
    [ADRES] nvarchar(500) NULL,
    [ADRES_FATURA] nvarchar(500) NULL,
    [AMBAR] int NULL,
    [BAYI_KODU] int NULL,
    [BK] int NULL,
    [BOLGE] nvarchar(50) NULL,
    [BOLGE_ID] int NULL,
    [DBS] int NULL,
    [DIREK_VARIS_SURESI_DK] int NULL,
    [DTS] int NULL,
    [EMAIL] nvarchar(50) NULL,
    [EPDK_ID] nvarchar(50) NULL,
    [EPDK_LISANS_NO] nvarchar(50) NULL,
    [GENEL_VARIS_SURESI_DK] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IKMAL_BASLANGIC_SEVIYE] float NULL,
    [ILCE] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [ISTASYON_NO] int NULL,
    [KIRITIK_SEVIYE] float NULL,
    [KISA_TANIM] nvarchar(250) NULL,
    [LISANS_NO] nvarchar(50) NULL,
    [LPG_LISANS_NO] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL,
    [MAX_DOLUM_MIKTARI_KG] int NULL,
    [MAX_DOLUM_SEVIYESI] float NULL,
    [MUHASEBE_HESAP_KODU] nvarchar(50) NULL,
    [OPERASYON_ID] int NULL,
    [PASIF] int NULL,
    [PORTAL] int NULL,
    [SABIT_MIKTAR] float NULL,
    [SABIT_SIPARIS_ILK_ZAMANI] nvarchar(250) NULL,
    [SABIT_SIPARIS_SON_ZAMANI] nvarchar(250) NULL,
    [SAP_UPDATE_TIME] datetime NULL,
    [SATIS_BASLANGIC_SAATI] nvarchar(250) NULL,
    [SATIS_BITIS_SAATI] nvarchar(250) NULL,
    [SATIS_HIZI] float NULL,
    [SATIS_HIZI_KG] float NULL,
    [SATIS_MUDURLUGU] nvarchar(50) NULL,
    [SEHIR] nvarchar(50) NULL,
    [SEVIYE_OTOMASYON] float NULL,
    [SEVK_YERI_KODU] int NULL,
    [SIPARIS_DUSUK_ORAN] int NULL,
    [STOK_OUT_SEVIYE] float NULL,
    [TANK1] float NULL,
    [TANK1_KAPESITE] int NULL,
    [TANK2] float NULL,
    [TANK2_KAPESITE] int NULL,
    [TANK_UPDATE_TARIH] datetime NULL,
    [TERMINALE_UZAKLIK_KM] int NULL,
    [TOPLAM_TANK_KAPASITE_KG] int NULL,
    [UNVAN] nvarchar(250) NULL,
    [VERGI_DAIRESI] nvarchar(50) NULL,
    [VERGI_KODU] nvarchar(50) NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERILER_ARAC_TIPLERI] (
    [ARAC_TIPI] float NULL,
    [BAYI_KODU] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERILER_BIRIM_FIYAT] (
    [FIYAT] float NULL,
    [IPTAL_TARIHI] datetime NULL,
    [KDV] float NULL,
    [MUSTERI_CARI_KODU] nvarchar(50) NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERILER_SEVK_YERLERI] (
    [BAYI_KODU] int NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KOORDINAT] nvarchar(250) NULL,
    [SEVK_YERI_KODU] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERILER_SIPARIS_PLANLAMA] (
    [BAYI_KODU] int NULL,
    [CARSAMBA_ADET] int NULL,
    [CUMARTESI_ADET] int NULL,
    [CUMA_ADET] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [PAZARTESI_ADET] int NULL,
    [PAZAR_ADET] int NULL,
    [PERSEMBE_ADET] int NULL,
    [SALI_ADET] int NULL,
    [SEVIYE] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERI_GUNLUK_SATISLAR] (
    [BAYI_KODU] int NULL,
    [TARIH] datetime NULL,
    [TOPLAM_SATIS] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERI_GUNLUK_SATIS_ORTALAMALARI] (
    [BAYI_KODU] int NULL,
    [GECE_SATIS] int NULL,
    [GUNDUZ_SATIS] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[MUSTERI_IZLEME_LISTESI] (
    [BAYI_KODU] int NULL,
    [IPTAL_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[NAKLIYECI_BOLGELER] (
    [BOLGE_ID] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [NAKLIYECI_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[OPERASYONLAR] (
    [ADI] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[OPERATOR_FIRMA] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SEVKIYAT_YONTEMI] nvarchar(50) NULL,
    [UNVAN] nvarchar(500) NULL
)
GO

CREATE TABLE PO_DB.dbo.[OTOMASYON_GUNCEL] (
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [HIZ] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL,
    [LS_FIRMA_ID] int NULL,
    [PIL] int NULL,
    [SEFER_ID] int NULL,
    [TARIH] datetime NULL,
    [YON] int NULL,
    [YUKSEKLIK] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[OTOMASYON_SEFER_LOG] (
    [ACIKLAMA] nvarchar(250) NULL,
    [BOLGE_ID] int NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [EYLEM] int NULL,
    [HIZ] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [PIL] int NULL,
    [SEFER_ID] int NULL,
    [TARIH] datetime NULL,
    [YON] int NULL,
    [YUKSEKLIK] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[OTOMATIK_SIPARIS_OZEL_GUNLER] (
    [ADI] nvarchar(250) NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[PARAMETRELER] (
    [DEGER] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [KODU] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[ROTALAMA] (
    [ARACLAR] nvarchar(max) NULL,
    [ARAC_BILGILERI] nvarchar(max) NULL,
    [BAYILER] nvarchar(max) NULL,
    [BOLGE_ID] int NULL,
    [COZUM] nvarchar(max) NULL,
    [COZUM_TARIHI] nvarchar(50) NULL,
    [HATA] nvarchar(max) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [IZINLI_ARACLAR] nvarchar(max) NULL,
    [LS_FIRMA_ID] int NULL,
    [MASTER] int NULL,
    [MASTER_COZUM_ID] int NULL,
    [MATRIX] nvarchar(max) NULL,
    [SIPARISLER] nvarchar(max) NULL,
    [SIPARIS_MIKTARLARI] nvarchar(max) NULL,
    [SIPARIS_MIKTAR_KISITLAMA] nvarchar(max) NULL,
    [SIPARIS_SAYISI] int NULL,
    [SIPARIS_ZAMANLARI] nvarchar(max) NULL,
    [SONUC] int NULL,
    [TALEP_TARIHI] nvarchar(50) NULL,
    [TOPLAM_ARAC_MIKTAR] float NULL,
    [TOPLAM_KM] int NULL,
    [TOPLAM_MIKTAR] float NULL,
    [YUKLEME_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[ROTALAMA_ARACLAR] (
    [ARAC_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KAPASITE] int NULL,
    [LS_FIRMA_ID] int NULL,
    [PLAKA] nvarchar(50) NULL,
    [ROTALAMA_ID] int NULL,
    [ROTA_KM] int NULL,
    [SEFER_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[ROTALAMA_ARACLAR_SIPARISLER] (
    [BAYI_KODU] int NULL,
    [GAZ_CEKIMI] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IKMAL_SIRA_NO] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [PSIP_ID] int NULL,
    [ROTALAMA_ARACLAR_ID] int NULL,
    [ROTA_ID] bigint NULL,
    [SIPARIS_MIKTARI] int NULL,
    [TALEP_EDILEN_TESLIM_ZAMANI] nvarchar(50) NULL,
    [ULASIM_KM] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SAP_DAT_SIPARISLER] (
    [BAYI_KODU] nvarchar(250) NULL,
    [BAYI_UNVAN] nvarchar(250) NULL,
    [CEKICI_PLAKA] nvarchar(250) NULL,
    [FATURA_NO] nvarchar(250) NULL,
    [FATURA_TARIHI] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [ROMORK_PLAKA] nvarchar(250) NULL,
    [SEVK_ID] int NULL,
    [SIPARIS_NO] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER] (
    [ARAC_DARA] float NULL,
    [ARAC_DEPO_SEVIYE] int NULL,
    [ATS_DENEME] int NULL,
    [ATS_KM] float NULL,
    [BOLGE_ADI] nvarchar(50) NULL,
    [BOLGE_ID] int NULL,
    [DOCUMENT_ID] nvarchar(250) NULL,
    [DONUS] int NULL,
    [DONUS_BOLGE] int NULL,
    [DONUS_KM] int NULL,
    [DONUS_TARIHI] datetime NULL,
    [E_IRSALIYE] int NULL,
    [FATURA_KONTROL] int NULL,
    [FATURA_KONTROL_TARIHI] datetime NULL,
    [GID] nvarchar(50) NULL,
    [GUNCELLENME_TARIHI] datetime NULL,
    [HAKEDIS_ID] int NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [IRSALIYE_DOSYA_ADI] nvarchar(250) NULL,
    [IRSALIYE_MIKTAR] float NULL,
    [KAMYON_CEKICI_ID] int NULL,
    [KANTAR_BOS_KG] float NULL,
    [KANTAR_DOLU_KG] float NULL,
    [KAYIT_TARIHI] datetime NULL,
    [KILITLE] int NULL,
    [LS_FIRMA_ID] int NULL,
    [MALZEME_BELGESI_NO] nvarchar(250) NULL,
    [MALZEME_BELGESI_YILI] nvarchar(250) NULL,
    [MUHUR_NO] nvarchar(50) NULL,
    [NAKLIYECI_ADI] nvarchar(100) NULL,
    [NAKLIYECI_ID] int NULL,
    [OPERASYON_ID] int NULL,
    [PLANLANAN_YUKLEME_TARIHI] datetime NULL,
    [ROMORK_ID] int NULL,
    [SATIN_ALMA_SIPARIS_NO] nvarchar(250) NULL,
    [SEFERE_CIKIS_TARIHI] datetime NULL,
    [SEFER_NO] nvarchar(50) NULL,
    [SURUCU2_ID] int NULL,
    [SURUCU_ID] int NULL,
    [TASIMA_EVRAKI_DOSYA_ADI] nvarchar(250) NULL,
    [TERMINAL_ADI] nvarchar(50) NULL,
    [TERMINAL_CIKIS_ISLEM_BOYLAM] float NULL,
    [TERMINAL_CIKIS_ISLEM_ENLEM] float NULL,
    [TERMINAL_CIKIS_MAS] bigint NULL,
    [TERMINAL_ID] int NULL,
    [TERMINAL_IRSALIYE_NO] nvarchar(50) NULL,
    [TERMINAL_IRSALIYE_YAZDIRMA_TARIHI] datetime NULL,
    [TERMINAL_KANTAR_GIRIS_TARIHI] datetime NULL,
    [TERMINAL_KONTROL_KOD] int NULL,
    [TERMINAL_VARIS_ISLEM_BOYLAM] float NULL,
    [TERMINAL_VARIS_ISLEM_ENLEM] float NULL,
    [TERMINAL_VARIS_MAS] bigint NULL,
    [TESLIMAT_BELGESI_NO] nvarchar(250) NULL,
    [TOPLAM_YUKLEME_MIKTARI] float NULL,
    [UUID] nvarchar(250) NULL,
    [YUKLEME] int NULL,
    [YUKLEME_KM] int NULL,
    [YUKLEME_TARIHI] datetime NULL,
    [YUKLEME_TARIHI2] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_BAYI_TALEPLERI] (
    [ACIKLAMA] nvarchar(500) NULL,
    [DOLUM_TERMINALI] nvarchar(50) NULL,
    [ESKI_SEVK_TARIHI] datetime NULL,
    [E_ORDER_SIPARIS_NO] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [ISTASYON_ADI] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [MIKTAR] float NULL,
    [MUKERRER] int NULL,
    [MUSTERI_NO] int NULL,
    [ODEME_KOSULU] nvarchar(50) NULL,
    [ORACLE] int NULL,
    [ORDER_NUMBER] int NULL,
    [PLAKA] nvarchar(250) NULL,
    [SEVKIYAT_TARIHI] datetime NULL,
    [SEVK_YERI_KODU] nvarchar(500) NULL,
    [SIPARIS_TARIHI] datetime NULL,
    [URUN_KESAFET] float NULL,
    [URUN_KODU] nvarchar(50) NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_BAYI_TALEPLERI_EXCEL] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ID] int NULL,
    [LS_FIRMA_ID] int NULL,
    [SIPARIS_ADET] int NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_BAYI_TALEPLERI_ORDER] (
    [EORDER_NO] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [ORDER_NO] int NULL,
    [STATU] int NULL,
    [TALEP_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_BILDIRIM] (
    [GONDERIM_TARIHI] datetime NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KONU] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [MSJ] nvarchar(250) NULL,
    [MUSTERI_ID] int NULL,
    [OLUSTURMA_TARIHI] datetime NULL,
    [SEFER_ID] int NULL,
    [SIPARIS_ID] int NULL,
    [TUR] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_DEPOLAR_ARASI] (
    [ARAC_DARA] float NULL,
    [DOCUMENT_ID] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [IRSALIYE_DOSYA_ADI] nvarchar(250) NULL,
    [KAMYON_CEKICI_ID] int NULL,
    [LS_FIRMA_ID] int NULL,
    [PLAN_YUKLEME_TARIH] datetime NULL,
    [ROMORK_ID] int NULL,
    [SURUCU_ID] int NULL,
    [TAHLIYE_BOS_KANTAR_KG] float NULL,
    [TAHLIYE_DOLU_KANTAR_KG] float NULL,
    [TAHLIYE_KOD1] nvarchar(250) NULL,
    [TAHLIYE_MALZEME_BELGESI_NO] nvarchar(250) NULL,
    [TAHLIYE_TARIHI] datetime NULL,
    [TAHLIYE_TERMINAL_KANTAR_GIRIS_TARIHI] datetime NULL,
    [TASIMA_EVRAKI_DOSYA_ADI] nvarchar(250) NULL,
    [TERMINAL_IRSALIYE_NO] nvarchar(250) NULL,
    [TERMINAL_IRSALIYE_YAZDIRMA_TARIHI] datetime NULL,
    [TERMINAL_KANTAR_GIRIS_TARIHI] datetime NULL,
    [UUID] nvarchar(250) NULL,
    [YUKLEME_BOS_KANTAR_KG] float NULL,
    [YUKLEME_DOLU_KANTAR_KG] float NULL,
    [YUKLEME_KOD1] nvarchar(250) NULL,
    [YUKLEME_MALZEME_BELGESI_NO] nvarchar(250) NULL,
    [YUKLEME_TARIHI] datetime NULL,
    [YUKLEME_TERMINAL_KANTAR_GIRIS_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_ILAVE_KM] (
    [IPTAL_TARIHI] datetime NULL,
    [KM] int NULL,
    [SEFER_BASLANGIC] int NULL,
    [SEFER_BITIS] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_PLANLANAN] (
    [ARAC_ID] int NULL,
    [BOLGE_ADI] nvarchar(50) NULL,
    [BOLGE_ID] int NULL,
    [CEKICI_ARAC_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KULLANICI_ADI_SOYADI] nvarchar(50) NULL,
    [KULLANICI_ID] int NULL,
    [LS_FIRMA_ID] int NULL,
    [ONAY] int NULL,
    [OPERASYON_ID] int NULL,
    [SURUCU_ID2] int NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_PLANLANAN_ARAC] (
    [ACIKLAMA] nvarchar(500) NULL,
    [ARAC_ID] int NULL,
    [BOLGE_ID] int NULL,
    [DONUS_YERI] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [NAKLIYECI_ID] int NULL,
    [OPERASYON_ID] int NULL,
    [SEFER_ID] int NULL,
    [TANK_TIPI] int NULL,
    [YUKLEME_TARIHI] datetime NULL,
    [YUKLEME_YERI] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_PLANLANAN_ARAC_BAYI] (
    [BAYI_KODU] int NULL,
    [GAZ_CEKIMI] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MIKTAR] float NULL,
    [PLAN_ID] int NULL,
    [SEFER_PLANLANAN_ARAC_ID] int NULL,
    [SIPARIS_ID] int NULL,
    [SIRA] int NULL,
    [YEDEK] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_PLANLANAN_SIPARISLER] (
    [ACIKLAMA] nvarchar(500) NULL,
    [ARAC_GOZ_NO] int NULL,
    [ARAC_ID] int NULL,
    [BOLGE_ID] int NULL,
    [DOLUM_TESIS] nvarchar(50) NULL,
    [DURUMU] int NULL,
    [EKLEME] int NULL,
    [E_IRSALIYE_STATU] int NULL,
    [E_ORDER_TALEP_ID] int NULL,
    [FATURA_NO] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL] int NULL,
    [IPTAL_ACIKLAMA] nvarchar(500) NULL,
    [IPTAL_ACIKLAMA_SECIM] nvarchar(50) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [ISTASYONUN_ADI] nvarchar(250) NULL,
    [ISTASYON_ILCE] nvarchar(50) NULL,
    [ISTASYON_NO] int NULL,
    [ISTASYON_SEHIR] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL,
    [MIKTAR] float NULL,
    [MIKTAR_YENI] int NULL,
    [ODEME_KOSULU] nvarchar(50) NULL,
    [OPERASYON_ID] int NULL,
    [ORDER_NUMBER] int NULL,
    [ROTALAMA] int NULL DEFAULT (0),
    [ROTALAMA_ZAMAN_REVIZYON] int NULL,
    [SEFER_PLANLANAN_ID] int NULL,
    [SEFER_SIPARIS_ID] int NULL,
    [SEVK_ADRESI] nvarchar(250) NULL,
    [SEVK_YERI_KODU] nvarchar(500) NULL,
    [TALEP_ID] int NULL,
    [TESLIM_SAATI_ILK] int NULL,
    [TESLIM_SAATI_SON] int NULL,
    [URUN_CINSI] nvarchar(50) NULL,
    [URUN_KESAFET] float NULL,
    [YUKLEME_TARIHI] date NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_RESIMLER] (
    [BOLGE_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [ISLEM_BOYLAM] float NULL,
    [ISLEM_ENLEM] float NULL,
    [KONU] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL,
    [RESIM] nvarchar(max) NULL,
    [SEFER_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_SEVKIYATLAR] (
    [ATS_CIKIS_TARIHI] datetime NULL,
    [ATS_KM] int NULL,
    [ATS_VARIS_TARIHI] datetime NULL,
    [CIKIS_KM] int NULL,
    [CIKIS_SIPARIS_ID] int NULL,
    [CIKIS_TARIHI] datetime NULL,
    [CIKIS_TESIS_ADI] nvarchar(250) NULL,
    [CIKIS_TESIS_ID] int NULL,
    [DUZELTME_KM] int NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [IXDETEC_KM] int NULL,
    [KAMYON_CEKICI_ID] int NULL,
    [KAMYON_CEKICI_PLAKA] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL,
    [ONCELIK] int NULL,
    [ONCELIK_ACIKLAMA] nvarchar(50) NULL,
    [ROMORK_ID] int NULL,
    [ROMORK_PLAKA] nvarchar(50) NULL,
    [SEFER_ID] bigint NULL,
    [SEVKIYAT_KM_IHLAL] nvarchar(50) NULL,
    [SEVKIYAT_KM_IHLAL_NOT] nvarchar(500) NULL,
    [STATU] nvarchar(50) NULL,
    [SURUCU2_ID] int NULL,
    [SURUCU_ADI_SOYADI] nvarchar(50) NULL,
    [SURUCU_ID] int NULL,
    [VARIS_KM] int NULL,
    [VARIS_SIPARIS_ID] int NULL,
    [VARIS_TARIHI] datetime NULL,
    [VARIS_TESIS_ADI] nvarchar(250) NULL,
    [VARIS_TESIS_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_SIPARISLER] (
    [BASINC] nvarchar(250) NULL,
    [DOCUMENT_ID] nvarchar(250) NULL,
    [DOLUM_ONCESI_SEVIYE] float NULL,
    [DOLUM_SONRASI_SEVIYE] float NULL,
    [DUZELTME_KM] int NULL,
    [E_IRSALIYE] int NULL,
    [E_IRSALIYE_NO] nvarchar(250) NULL,
    [E_IRSALIYE_OLUSTURMA_TARIHI] datetime NULL,
    [FATURA_NO] nvarchar(250) NULL,
    [GAZ_CEKIMI] int NULL DEFAULT (0),
    [GAZ_CEKIM_MIKTARI] float NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ILAVE_FATURA] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [IRSALIYE_DOSYA_ADI] nvarchar(250) NULL,
    [ISLEM_BOYLAM] float NULL,
    [ISLEM_ENLEM] float NULL,
    [ISTASYON_CIKIS_MAS] bigint NULL,
    [ISTASYON_VARIS_MAS] bigint NULL,
    [ISTASYON_VARIS_MAS_HAM] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [MALZEME_BELGESI_NO] nvarchar(250) NULL,
    [MANUEL_E_IRSALIYE] int NULL,
    [MATBU] int NULL,
    [MUSTERI_ID] int NULL,
    [MUSTERI_SEVK_YERI_BOLGE_ID] int NULL,
    [MUSTERI_SEVK_YERI_KODU] int NULL,
    [MUSTERI_UNVAN] nvarchar(250) NULL,
    [ONCELIK] int NULL,
    [ONCELIK_ACIKLAMA] nvarchar(50) NULL,
    [ONCELIK_BOLGE] int NULL,
    [ONCELIK_GERCEKLESEN] int NULL,
    [ONCELIK_NAKLIYECI] int NULL,
    [OPERATOR_IRSALIYE_NO] nvarchar(50) NULL,
    [ORACLE_FATURA_ACIKLAMA] nvarchar(250) NULL,
    [OTOMASYON] int NULL,
    [PLANLANAN_TAHLIYE_MIKTAR] float NULL,
    [PLANLANAN_TAHLIYE_TARIHI] datetime NULL,
    [PLANLANAN_YUKLEME_MIKTAR] float NULL,
    [PLAN_SIPARIS_ID] int NULL,
    [SEFER_ID] bigint NULL,
    [SICAKLIK] nvarchar(250) NULL,
    [TAHLIYE_IPTAL] int NULL DEFAULT (0),
    [TAHLIYE_IPTAL_ACIKLAMA] nvarchar(50) NULL,
    [TAHLIYE_IPTAL_STATU] nvarchar(50) NULL,
    [TAHLIYE_IPTAL_TARIH] datetime NULL,
    [TAHLIYE_MIKTAR] float NULL,
    [TAHLIYE_TARIHI] datetime NULL,
    [TESLIMAT_BELGESI_NO] nvarchar(250) NULL,
    [TESLIM_FIS_NO] nvarchar(250) NULL,
    [URUN_CINSI_ID] int NULL,
    [UUID] nvarchar(250) NULL,
    [VARIS_KM] int NULL,
    [YEDEK] int NULL,
    [YOGUNLUK] nvarchar(250) NULL,
    [YUKLEME_MIKTAR] float NULL,
    [YUKLEME_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SEFER_SIPARISLER_URUNLER] (
    [GOZ_NO] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MIKTAR_KG] float NULL,
    [MIKTAR_LT] float NULL,
    [SEFER_ID] int NULL,
    [SIPARIS_ID] int NULL,
    [URUN_CINSI] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SIPARIS_EYLEMLER] (
    [EYLEM_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LS_FIRMA_ID] int NULL,
    [SIPARIS_ID] bigint NULL,
    [SIRA] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SOLDALOR_ENTEGRASYON_LOG] (
    [DATA] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MESAJ] nvarchar(max) NULL,
    [SAP_SERVIS_ADI] nvarchar(max) NULL,
    [SAP_SERVIS_SURESI] float NULL,
    [SIPARIS_ID] int NULL,
    [TABLO] nvarchar(250) NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS] (
    [BAYI_IRSALIYE_NO] nvarchar(50) NULL,
    [BAYI_KODU] int NULL,
    [CREA_STATU] int NULL,
    [C_PLAKA] nvarchar(250) NULL,
    [EORDER_KONTROL] int NULL,
    [ERP_STATU] int NULL,
    [E_IRSALIYE_DESPATCH_NUMBER] nvarchar(250) NULL,
    [E_IRSALIYE_DOCUMENT_ID] nvarchar(250) NULL,
    [E_IRSALIYE_GIBE_GONDERILDI] nvarchar(250) NULL,
    [E_IRSALIYE_HATA] int NULL,
    [E_IRSALIYE_HATA_SAYISI] int NULL,
    [E_IRSALIYE_UUID] nvarchar(250) NULL,
    [E_ORDER_SIPARIS_ID] int NULL,
    [GONDERILDI] int NULL,
    [GONDERIM_SAYISI] int NULL,
    [GONDERIM_TARIHI] datetime NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL] int NULL DEFAULT (0),
    [IPTAL_ACIKLAMA] nvarchar(500) NULL,
    [IPTAL_KODU] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL,
    [IS_TIPI] nvarchar(50) NULL,
    [KAYIT_TARIHI] datetime NULL DEFAULT (GETDATE()),
    [KESAFET] float NULL,
    [LS_FIRMA_ID] int NULL,
    [MIKTAR] float NULL,
    [MUHTELIF_IRSALIYE_NO] nvarchar(50) NULL,
    [ODEME_KOSULU] nvarchar(50) NULL,
    [ONCELIKLI] nvarchar(1) NULL,
    [ORDER_ID] int NULL,
    [ORDER_NUMBER] int NULL,
    [PAR_E_IRSALIYE] int NULL,
    [PLAKA] nvarchar(50) NULL,
    [PLAN_ID] int NULL,
    [PLAN_YUKLEME_TARIHI] datetime NULL,
    [PORSUK] int NULL,
    [P_SIPARIS_ID] int NULL,
    [SEFER_ID] int NULL,
    [SEVKIYAT_YONTEMI] nvarchar(50) NULL,
    [SEVK_YERI_KODU] nvarchar(50) NULL,
    [SIPARIS_ID] int NULL,
    [SISTEM] nvarchar(50) NULL,
    [SURUCU] nvarchar(50) NULL,
    [SURUCU_TCKN] nvarchar(250) NULL,
    [TAHLIYE_TARIHI] datetime NULL,
    [TAMAMLANDI] int NULL,
    [TERMINAL_ID] int NULL,
    [TERMINAL_KODU] nvarchar(50) NULL,
    [TESLIMAT] int NULL,
    [TESLIM_FIS_NO] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR] (
    [DURDURMA_KODU] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [IS_TIPI] nvarchar(250) NULL,
    [KALDIRILDIGI_TARIH] datetime NULL,
    [KONULDUGU_TARIH] datetime NULL,
    [LISANS] int NULL,
    [LS_FIRMA_ID] int NULL,
    [ORDER_NUMBER] int NULL,
    [SEVKIYAT] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER] (
    [BAYI_TALEPLERI_ID] int NULL,
    [ENTEGRASYON_SIPARIS_ID] bigint NULL,
    [GOZ_NO] int NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [MIKTAR] float NULL,
    [ODEME_KOSULU] nvarchar(50) NULL,
    [OLCU_BIRIMI] nvarchar(50) NULL,
    [SIRA_NO] int NULL,
    [URUN_KODU] nvarchar(50) NULL
)
GO

CREATE TABLE PO_DB.dbo.[SOLDALOR_ENTEGRASYON_STOK] (
    [ARAC_DARA] float NULL,
    [BOS_KANTAR_KG] float NULL,
    [CREA_STATU] int NULL,
    [DESPATCH_NUMBER] nvarchar(250) NULL,
    [DOCUMENT_ID] nvarchar(250) NULL,
    [DOLU_KANTAR_KG] float NULL,
    [ERP_STATU] int NULL,
    [E_IRSALIYE_HATA] int NULL,
    [E_IRSALIYE_HATA_SAYISI] int NULL,
    [GIBE_GONDERILDI] nvarchar(250) NULL,
    [GONDERILDI] int NULL,
    [GONDERIM_SAYISI] int NULL,
    [GONDERIM_TARIHI] datetime NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MALZEME_BELGESI_NO] nvarchar(250) NULL,
    [MALZEME_BELGESI_YILI] nvarchar(250) NULL,
    [PAR_E_IRSALIYE] int NULL,
    [PLAKA] nvarchar(250) NULL,
    [SATIN_ALMA_SIPARIS_NO] nvarchar(250) NULL,
    [SEFER_ID] int NULL,
    [SURUCU] nvarchar(250) NULL,
    [TAMAMLANDI] int NULL,
    [TERMINAL_IRSALIYE_NO] nvarchar(250) NULL,
    [TERMINAL_KODU] nvarchar(250) NULL,
    [TERMINAL_KODU2] nvarchar(250) NULL,
    [TESLIMAT_BELGESI_NO] nvarchar(250) NULL,
    [UUID] nvarchar(250) NULL,
    [YUKLEME_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[SURUCULER] (
    [ADI] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [OPERATOR_FIRMA] int NULL,
    [SOYADI] nvarchar(50) NULL,
    [TCKN] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[TABLO_ACIKLAMA] (
    [ACIKLAMA] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KODU] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL,
    [OLUSTURMA_TARIHI] datetime NULL,
    [TABLO] nvarchar(50) NULL
)
GO

CREATE TABLE PO_DB.dbo.[TAKIP_VERI] (
    [ADRES] nvarchar(500) NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [HIZ] int NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KM] int NULL,
    [PLAKA] nvarchar(50) NULL,
    [SEFER_ID] bigint NULL,
    [SURUCU] nvarchar(50) NULL,
    [TARIH] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[TANKLAR] (
    [HACMI] float NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL
)
GO

CREATE TABLE PO_DB.dbo.[TANK_HACMI] (
    [HACIM] float NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MAX_YUKLEME] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[TELDETIX_MD_DISPATCH_TRANSFER_020] (
    [AMOUNT] float NULL,
    [CREATEDATE] datetime NULL,
    [CRGUID] int NULL,
    [CRIRSALIYETARIHI] datetime NULL,
    [CRORDERID] bigint NULL,
    [CRSEFERID] bigint NULL,
    [CRSEVKTARIHI] datetime NULL,
    [CRSTATUS] int NULL,
    [CRTESLIMTARIHI] datetime NULL,
    [CUSTOMERCODE] nvarchar(250) NULL,
    [DESTINDEX] nvarchar(250) NULL,
    [DESTINDEXNAME] nvarchar(250) NULL,
    [DORSENO] nvarchar(50) NULL,
    [ERPSTATUS] int NULL,
    [ERPSTATUS2] int NULL,
    [E_IRSALIYE] int NULL,
    [IRSALIYENO] nvarchar(50) NULL,
    [LINETYPE] int NULL,
    [MODULNR] int NULL,
    [PLAKANO] nvarchar(50) NULL,
    [PRICE] float NULL,
    [SOURCEINDEX] nvarchar(250) NULL,
    [SOURCEINDEXNAME] nvarchar(250) NULL,
    [STOCKCODE] nvarchar(250) NULL,
    [SURUCUADI] nvarchar(50) NULL,
    [SURUCUSOYADI] nvarchar(50) NULL,
    [SURUCUTCKNO] nvarchar(250) NULL,
    [TRCODE] int NULL,
    [VAT] float NULL
)
GO

CREATE TABLE PO_DB.dbo.[TERMINALLER] (
    [ADI] nvarchar(50) NULL,
    [ADRES] nvarchar(250) NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [ENTEGRASYON] nvarchar(10) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KODU] nvarchar(50) NULL,
    [KODU2] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [OPERASYON_ID] int NULL,
    [ORTAK] int NULL,
    [RID] int NULL,
    [SAP_UPDATE_TIME] datetime NULL,
    [TABLET_DOGRULAMA] int NULL,
    [TUR] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[TERMINAL_RENK_KODLARI] (
    [IPTAL_TARIHI] datetime NULL,
    [RENK] nvarchar(250) NULL,
    [TERMINAL_KODU] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[TMP_BAYI_YUKLEME_ANALIZI_BAYILER] (
    [BAYI_KODU] int NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [RENK] nvarchar(250) NULL,
    [TERMINAL_ADI] nvarchar(250) NULL,
    [TERMINAL_ID] int NULL,
    [TERMINAL_KODU] nvarchar(250) NULL,
    [UNVAN] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[TMP_SIPARIS_OLUSTURMA] (
    [BAYI_KODU] int NULL,
    [TERMINAL_ID] int NULL,
    [TERMINAL_KODU] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[URUNLER] (
    [ADI] nvarchar(50) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE PO_DB.dbo.[URUN_CINSI] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [STOK_KODU] nvarchar(250) NULL
)
GO

CREATE TABLE PO_DB.dbo.[YOL_KAPAMA_BOLGELER] (
    [ADI] nvarchar(250) NULL,
    [BOLGE_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KOORDINAT1] nvarchar(50) NULL,
    [KOORDINAT2] nvarchar(50) NULL,
    [KOORDINAT3] nvarchar(50) NULL,
    [KOORDINAT4] nvarchar(50) NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE IXDETEC.dbo.[LS_CIHAZLAR] (
    [ARAC_ID] int NULL,
    [CIHAZ_ID] nvarchar(250) NULL,
    [GUNCELLEME_TARIHI] datetime NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [PLAKA] nvarchar(50) NULL,
    [VERSIYON_TABLET] nvarchar(250) NULL
)
GO

CREATE TABLE IXDETEC.dbo.[LS_CIHAZLAR_DONANIM] (
    [CIHAZ_ID] int NULL,
    [DONANIM_ADI] nvarchar(250) NULL,
    [DONANIM_KODU] nvarchar(250) NULL,
    [IPTAL_TARIHI] datetime NULL
)
GO

CREATE TABLE IXDETEC.dbo.[LS_KULLANICI] (
    [ADI] nvarchar(250) NULL,
    [KULLANICI_ADI] nvarchar(250) NULL,
    [KULLANICI_ID] int NULL,
    [SOYADI] nvarchar(250) NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[CARI_HESAPLAR] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KISA_TANIM] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [OPERASYON_ALICI] int NULL,
    [OPERASYON_GONDERICI] int NULL,
    [OPERASYON_MUSTERI] int NULL,
    [OPERASYON_OPERATOR] int NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[REFERANS_TABLOLAR] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LS_FIRMA_ID] int NULL,
    [TUR] nvarchar(250) NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[SIPARIS] (
    [ALICI_ID] int NULL,
    [ALICI_REFERANS] nvarchar(50) NULL,
    [GONDERICI_ID] int NULL,
    [GONDERICI_REFERANS] nvarchar(50) NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [MAL_CINSI_ID] int NULL,
    [MUSTERI_ID] int NULL,
    [MUSTERI_REFERANS] nvarchar(50) NULL,
    [OPERATOR_ID] int NULL,
    [OPERATOR_REFERANS] nvarchar(50) NULL,
    [SIPARIS_NO] nvarchar(13) NULL,
    [SIPARIS_REFERANS] nvarchar(50) NULL,
    [SIPARIS_TARIHI] datetime NULL,
    [TANKCONTAINER_NO] nvarchar(50) NULL,
    [TANKCONTAINER_OLCU_ID] int NULL,
    [TANKCONTAINER_TEST_TARIHI] datetime NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[SIPARISLER] (
    [BOS_TC_CIKIS_TERMINALI_ID] int NULL,
    [BOS_TC_GEMI_ADI] nvarchar(250) NULL,
    [BOS_TC_TASIMA_SEKLI_ID] int NULL,
    [BOS_TC_TERMINAL_CIKIS_TARIHI] datetime NULL,
    [BOS_TC_VAGON_DISPO_NO] nvarchar(250) NULL,
    [CARI_ALICI_ID] int NULL,
    [CARI_GONDERICI_ID] int NULL,
    [CARI_MUSTERI_ID] int NULL,
    [CIKIS_TERMINALI_ID] int NULL,
    [CIKIS_TERMINAL_TARIHI] datetime NULL,
    [GEMI_ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [KONTEYNER_NO] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL,
    [SIPARIS_TURU_ID] int NULL,
    [TAHLIYE_TARIHI] datetime NULL,
    [TASIMA_SEKLI_ID] int NULL,
    [TERMINAL_VARIS_TARIHI] datetime NULL,
    [VAGON_DISPO_NO] nvarchar(250) NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[SIPARIS_EYLEMLER] (
    [EYLEM_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SIPARIS_ID] bigint NULL,
    [SIRA] int NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[SIPARIS_EYLEM_TANIMLAR] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[TESIS] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TURU] nvarchar(250) NULL
)
GO

CREATE TABLE IXDETEC_LYS.dbo.[YUK_TANIMLARI] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LS_FIRMA_ID] int NULL,
    [YUK_ADI] nvarchar(250) NULL
)
GO

CREATE TABLE DRADARIX.dbo.[KULLANICI_BOLGE] (
    [BOLGE_ID] int NULL,
    [KULLANICI_ID] int NULL
)
GO

CREATE TABLE DRADARIX.dbo.[MUSTERILER] (
    [BAYI_KODU] int NULL,
    [BOLGE_ID] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [PASIF] int NULL,
    [TANK1] float NULL,
    [TANK2] float NULL,
    [TANK_UPDATE_TARIH] datetime NULL,
    [UNVAN] nvarchar(250) NULL
)
GO

CREATE TABLE DRADARIX.dbo.[MUSTERILER_SEVK_YERLERI] (
    [BAYI_KODU] int NULL,
    [BOYLAM] float NULL,
    [ENLEM] float NULL,
    [KOORDINAT] nvarchar(250) NULL
)
GO

CREATE TABLE DRADARIX.dbo.[SEFER] (
    [DONUS_TARIHI] datetime NULL,
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IPTAL_TARIHI] datetime NULL,
    [YUKLEME_TARIHI] datetime NULL
)
GO

CREATE TABLE DRADARIX.dbo.[SEFER_SIPARISLER] (
    [IPTAL_TARIHI] datetime NULL,
    [MUSTERI_ID] int NULL,
    [SEFER_ID] bigint NULL
)
GO

CREATE TABLE TRACING_DB.dbo.[ARAC_TAKIP_GELEN_MESAJLAR_90] (
    [BOYLAM] float NULL,
    [CAN_KM] int NULL,
    [ENLEM] float NULL,
    [HIZ] int NULL,
    [IMEI] nvarchar(250) NULL,
    [KONTAK_ACIKMI] int NULL,
    [MESAFE] int NULL,
    [TARIH] datetime NULL,
    [YON] int NULL
)
GO

CREATE TABLE TRACING_DB.dbo.[ARAC_TAKIP_GELEN_MESAJLAR_GUNCEL] (
    [ARACLAR_ID] int NULL,
    [BOYLAM] float NULL,
    [CAN_KM] int NULL,
    [CAN_YAKIT_DEPO_SEVIYE] float NULL,
    [ENLEM] float NULL,
    [IMEI] nvarchar(250) NULL,
    [LS_FIRMA_ID] int NULL
)
GO

CREATE TABLE TALMERIX_DB.dbo.[IL] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IL_ADI] nvarchar(250) NULL
)
GO

CREATE TABLE TALMERIX_DB.dbo.[ILCE] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ILCE_ADI] nvarchar(250) NULL
)
GO

CREATE TABLE TALMERIX_DB.dbo.[MAP_BOLGE] (
    [ADI] nvarchar(250) NULL,
    [ADRES] nvarchar(250) NULL,
    [CINSI] int NULL,
    [DATA] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IL] int NULL,
    [ILCE] int NULL,
    [IMG_ID] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SEVK_YERI_KODU] nvarchar(250) NULL,
    [TESIS_KODU] nvarchar(250) NULL,
    [TURU] nvarchar(250) NULL,
    [ULKE] int NULL
)
GO

CREATE TABLE TALMERIX_DB.dbo.[ULKE] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO

CREATE TABLE FENBERIO_SOFT_DB.dbo.[IL] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IL_ADI] nvarchar(250) NULL
)
GO

CREATE TABLE FENBERIO_SOFT_DB.dbo.[ILCE] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ILCE_ADI] nvarchar(250) NULL
)
GO

CREATE TABLE FENBERIO_SOFT_DB.dbo.[MAP_BOLGE] (
    [ADI] nvarchar(250) NULL,
    [ADRES] nvarchar(250) NULL,
    [CINSI] int NULL,
    [DATA] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IL] int NULL,
    [ILCE] int NULL,
    [IMG_ID] int NULL,
    [IPTAL_TARIHI] datetime NULL,
    [LS_FIRMA_ID] int NULL,
    [SEVK_YERI_KODU] int NULL,
    [TESIS_KODU] int NULL,
    [TURU] nvarchar(250) NULL,
    [ULKE] int NULL
)
GO

CREATE TABLE FENBERIO_SOFT_DB.dbo.[ULKE] (
    [ADI] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO

CREATE TABLE LIKID_SOFT_DB.dbo.[MAP_BOLGE] (
    [ADI] nvarchar(250) NULL,
    [CINSI] int NULL,
    [DATA] nvarchar(250) NULL,
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SEVK_YERI_KODU] nvarchar(250) NULL
)
GO

-- User functions of the code's SQL (not in the source; written here in their plainest T-SQL).

USE TRACING_DB
GO

-- The centre of region @ID's shape as WKT 'POINT (lon lat)', as SQL Server's STAsText writes it: the mean of the vertices
-- of MAP_BOLGE.DATA (WKT, a POLYGON or a POINT). DISTINCT counts a ring's closing vertex, which repeats the first, once.
CREATE FUNCTION dbo.fn_BolgeMerkezKoordinat(@ID int)
RETURNS nvarchar(100)
AS
BEGIN
    RETURN (
        SELECT 'POINT (' + LTRIM(STR(AVG(CONVERT(float, LEFT(V.XY, CHARINDEX(' ', V.XY) - 1))), 25, 7)) + ' '
            + LTRIM(STR(AVG(CONVERT(float, SUBSTRING(V.XY, CHARINDEX(' ', V.XY) + 1, 50))), 25, 7)) + ')'
        FROM (
            SELECT DISTINCT LTRIM(RTRIM(P.value)) AS XY
            FROM FENBERIO_SOFT_DB.dbo.MAP_BOLGE AS B
            CROSS APPLY STRING_SPLIT(REPLACE(REPLACE(REPLACE(REPLACE(UPPER(B.DATA), 'POLYGON', ''), 'POINT', ''), '(', ''), ')', ''), ',') AS P
            WHERE B.ID = @ID
        ) AS V
        WHERE V.XY <> ''
    )
END
GO

USE PO_DB
GO

-- A route's coordinates (BAYILER_ARASI.ROUTE_KOORDINATLAR, a JSON array of "lat,lon" strings) without the brackets and
-- white space: "lat,lon","lat,lon",... (the callers turn "," into ";" between the points).
CREATE FUNCTION dbo.fn_rotaKarekterTemizle(@ROTA nvarchar(max))
RETURNS nvarchar(max)
AS
BEGIN
    RETURN REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(@ROTA, '[', ''), ']', ''), ' ', ''), CHAR(9), ''), CHAR(13), ''), CHAR(10), '')
END
GO

-- The comma-separated values of @stringToSplit, one row (Name) each.
CREATE FUNCTION dbo.splitstring(@stringToSplit nvarchar(max))
RETURNS @returnList TABLE ([Name] nvarchar(500))
AS
BEGIN
    INSERT INTO @returnList ([Name])
    SELECT value FROM STRING_SPLIT(@stringToSplit, ',')
    RETURN
END
GO

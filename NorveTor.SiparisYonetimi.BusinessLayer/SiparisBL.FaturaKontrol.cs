using System;
using System.Data;
using System.IO;
using System.ServiceModel;
#if !SQL2000
using System.Data.SqlClient;
#endif
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.BLBase.ServerToolkit;

using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    using System.Collections.Generic;
    using System.Linq;

    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        public COMPLEX_DAT_HASILAT_SONUC SaveDatHasilatImport(COMPLEX_DAT_HASILAT_IMPORT_SEFERLER[] seferler)
        {
            try
            {
                Db.BeginTransaction();

                var sonuclar = new List<COMPLEX_DAT_HASILAT_IMPORT_SONUC>();

                if (seferler != null)
                {
                    var bolgeTerminaller = this.GetCustomEntities<CUSTOM_MAP_BOLGE_TERMINALLER>(new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("KULLANICI_ID", -1)).ToList();
                    var araclar = this.GetEntities<ARACLAR>().ToList();
                    var musteriler = this.GetEntities<MUSTERILER>().ToList();
                    var urunler = this.GetEntities<URUNLER>().ToList();
                    var bolgeler = this.GetEntities<BOLGELER>().ToList();
                    var operatorlerFirma = this.GetEntities<OPERATOR_FIRMA>().ToList();
                    var suruculer = this.GetEntities<SURUCULER>().ToList();

                    var kaydedilecekSeferler = new List<SEFER>();

                    for (int i = 0; i < seferler.Length; i++)
                    {
                        var item = seferler[i];

                        var siparisler = new List<COMPLEX_DAT_HASILAT_IMPORT_SONUC>();

                        var sefer = new SEFER();
                        sefer.ID = 0; //bilerek attık. benzersiz olması için veri tabanından otomatik alıyoruz.
                        sefer.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                        sefer.IPTAL_TARIHI = null;
                        sefer.SEFER_NO = item.SEFER_NO;
                        sefer.OPERASYON_ID = 2; //direkt sefer
                        sefer.KILITLE = 0;
                        sefer.DONUS_KM = 0;
                        sefer.YUKLEME_KM = 0;
                        sefer.TOPLAM_YUKLEME_MIKTARI = item.SIPARISLER.Sum(x => x.MIKTAR);

                        var mukerrerTespit = SeferNoMukerrerTespit(sefer.SEFER_NO);
                        if (mukerrerTespit)
                            siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = "Mükerrer Sefer", HATA_TURU = "MUKERRER" });

                        var _suruculer = suruculer.Find(x => x.TC_KIMLIK_NO == item.SURUCU);
                        if (_suruculer != null)
                        {
                            sefer.SURUCU_ID = _suruculer.ID;
                        }

                        var _terminaller = bolgeTerminaller.Find(x => x.KODU == Convert.ToInt32(item.TERMINAL));
                        if (_terminaller == null)
                        {
                            siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = item.TERMINAL + " - Terminal Bulunamadı", HATA_TURU = "TERMINAL" });
                        }
                        else
                        {
                            sefer.TERMINAL_ID = _terminaller.ID;
                            sefer.TERMINAL_ADI = item.TERMINAL;
                        }

                        var _arac = araclar.Find(x => x.PLAKA == item.PLAKA);
                        if (_arac == null)
                        {
                            siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = item.PLAKA + " - Araç Bulunamadı", HATA_TURU = "ARAC" });
                        }
                        else
                        {
                            if (_arac.TUR == "ROMORK")
                                sefer.ROMORK_ID = _arac.ID;
                            else
                                sefer.KAMYON_CEKICI_ID = _arac.ID;

                            sefer.NAKLIYECI_ID = _arac.OPERATOR_FIRMA;
                            sefer.BOLGE_ID = _arac.BOLGE_ID;

                            var _operatorFirma = operatorlerFirma.Find(x => x.ID == _arac.OPERATOR_FIRMA);
                            if (_operatorFirma == null)
                            {
                                siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = item.PLAKA + " - Nakliyeci Bulunamadı", HATA_TURU = "NAKLIYECI" });
                            }
                            else
                            {
                                sefer.NAKLIYECI_ADI = _operatorFirma.UNVAN;
                            }
                            var _bolgeler = bolgeler.Find(x => x.ID == _arac.BOLGE_ID);
                            if (_bolgeler == null)
                            {
                                siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = item.PLAKA + " - Bölge Bulunamadı", HATA_TURU = "BOLGE" });
                            }
                            else
                            {
                                sefer.BOLGE_ADI = _bolgeler.BOLGE_ADI;
                            }
                        }

                        var SipGroup = item.SIPARISLER.GroupBy(x => new { BayiKodu = x.BAYI_KODU, SevkYeriId = x.SEVK_YERI_ID }).Select(x => new
                        {
                            BayiKodu = x.Key.BayiKodu,
                            SevkYeriId = x.Key.SevkYeriId,
                            Miktarlar = x.Where(y => y.BAYI_KODU == x.Key.BayiKodu && y.SEVK_YERI_ID == x.Key.SevkYeriId).ToList()
                        }).ToList();

                        var _Siparisler = SipGroup;

                        var seferSiparisler = new List<SEFER_SIPARISLER>();

                        for (int s = 0; s < _Siparisler.Count; s++)
                        {
                            sefer.YUKLEME_TARIHI = _Siparisler[s].Miktarlar[0].YUKLEME_TARIHI;

                            var _musteriler = musteriler.Find(x => x.BAYI_KODU == _Siparisler[s].BayiKodu);
                            if (_musteriler != null)
                            {
                                var sipDetay = new SEFER_SIPARISLER();
                                sipDetay.MUSTERI_ID = _musteriler.ID;
                                sipDetay.MUSTERI_UNVAN = _musteriler.UNVAN;
                                sipDetay.MUSTERI_SEVK_YERI_KODU = _Siparisler[s].SevkYeriId;
                                sipDetay.LS_FIRMA_ID = LsSession.LS_FIRMA_ID;
                                sipDetay.ONCELIK = 0;
                                sipDetay.ONCELIK_BOLGE = 0;
                                sipDetay.ONCELIK_NAKLIYECI = 0;
                                sipDetay.YUKLEME_MIKTAR = _Siparisler[s].Miktarlar.Sum(x => x.MIKTAR);
                                sipDetay.TAHLIYE_MIKTAR = _Siparisler[s].Miktarlar.Sum(x => x.MIKTAR);

                                var customBolgeler = GetSeferSiparisSevkYerleri(_Siparisler[s].BayiKodu);
                                if (customBolgeler != null)
                                {
                                    var _customBolgeler = customBolgeler.ToList().Find(x => x.KODU == _Siparisler[s].SevkYeriId);
                                    sipDetay.MUSTERI_SEVK_YERI_BOLGE_ID = _customBolgeler == null ? 0 : _customBolgeler.ID;
                                }

                                seferSiparisler.Add(sipDetay);
                                continue;
                            }
                            else
                            {
                                siparisler.Add(new COMPLEX_DAT_HASILAT_IMPORT_SONUC { SEFER_NO = item.SEFER_NO, HATA = _Siparisler[s].BayiKodu + " - İstasyon Bulunamadı", HATA_TURU = "ISTASYON" });
                            }
                        }

                        sefer.SIPARISLER = seferSiparisler.ToArray();

                        if (siparisler.Count > 0)
                        {
                            sonuclar.AddRange(siparisler.ToArray());
                        }
                        else
                        {
                            kaydedilecekSeferler.Add(sefer);
                        }
                    }

                    for (int item = 0; item < kaydedilecekSeferler.Count; item++)
                    {
                        int seferId = 0;
                        CreaParameter cparam = new CreaParameter("@O_ID", seferId);
                        cparam.Direction = ParameterDirection.Output;

                        var seferResult = Db.ExecuteNonQuery(@"
INSERT INTO [dbo].[SEFER]
(
LS_FIRMA_ID,
IPTAL_TARIHI,
SEFER_NO,
OPERASYON_ID,
KILITLE,
DONUS_KM,
YUKLEME_KM,
TOPLAM_YUKLEME_MIKTARI,
SURUCU_ID,
TERMINAL_ID,
TERMINAL_ADI,
ROMORK_ID,
KAMYON_CEKICI_ID,
NAKLIYECI_ID,
BOLGE_ID,
NAKLIYECI_ADI,
BOLGE_ADI,
YUKLEME_TARIHI
)
VALUES
(
@LS_FIRMA_ID,
@IPTAL_TARIHI,
@SEFER_NO,
@OPERASYON_ID,
@KILITLE,
@DONUS_KM,
@YUKLEME_KM,
@TOPLAM_YUKLEME_MIKTARI,
@SURUCU_ID,
@TERMINAL_ID,
@TERMINAL_ADI,
@ROMORK_ID,
@KAMYON_CEKICI_ID,
@NAKLIYECI_ID,
@BOLGE_ID,
@NAKLIYECI_ADI,
@BOLGE_ADI,
@YUKLEME_TARIHI
) SET @O_ID = SCOPE_IDENTITY()
", new CreaParameter("LS_FIRMA_ID", kaydedilecekSeferler[item].LS_FIRMA_ID),
new CreaParameter("IPTAL_TARIHI", kaydedilecekSeferler[item].IPTAL_TARIHI),
new CreaParameter("SEFER_NO", kaydedilecekSeferler[item].SEFER_NO),
new CreaParameter("OPERASYON_ID", kaydedilecekSeferler[item].OPERASYON_ID),
new CreaParameter("KILITLE", kaydedilecekSeferler[item].KILITLE),
new CreaParameter("DONUS_KM", kaydedilecekSeferler[item].DONUS_KM),
new CreaParameter("YUKLEME_KM", kaydedilecekSeferler[item].YUKLEME_KM),
new CreaParameter("TOPLAM_YUKLEME_MIKTARI", kaydedilecekSeferler[item].TOPLAM_YUKLEME_MIKTARI),
new CreaParameter("SURUCU_ID", kaydedilecekSeferler[item].SURUCU_ID),
new CreaParameter("TERMINAL_ID", kaydedilecekSeferler[item].TERMINAL_ID),
new CreaParameter("TERMINAL_ADI", kaydedilecekSeferler[item].TERMINAL_ADI),
new CreaParameter("ROMORK_ID", kaydedilecekSeferler[item].ROMORK_ID),
new CreaParameter("KAMYON_CEKICI_ID", kaydedilecekSeferler[item].KAMYON_CEKICI_ID),
new CreaParameter("NAKLIYECI_ID", kaydedilecekSeferler[item].NAKLIYECI_ID),
new CreaParameter("BOLGE_ID", kaydedilecekSeferler[item].BOLGE_ID),
new CreaParameter("NAKLIYECI_ADI", kaydedilecekSeferler[item].NAKLIYECI_ADI),
new CreaParameter("BOLGE_ADI", kaydedilecekSeferler[item].BOLGE_ADI),
new CreaParameter("YUKLEME_TARIHI", kaydedilecekSeferler[item].YUKLEME_TARIHI),
cparam);

                        for (int s = 0; s < kaydedilecekSeferler[item].SIPARISLER.Length; s++)
                        {
                            var insertResult = Db.ExecuteNonQuery(@"
INSERT INTO SEFER_SIPARISLER
(
MUSTERI_ID,
MUSTERI_UNVAN,
MUSTERI_SEVK_YERI_KODU,
MUSTERI_SEVK_YERI_BOLGE_ID,
LS_FIRMA_ID,
ONCELIK,
ONCELIK_BOLGE,
ONCELIK_NAKLIYECI,
YUKLEME_MIKTAR,
TAHLIYE_MIKTAR,
SEFER_ID
)
VALUES
(
@MUSTERI_ID,
@MUSTERI_UNVAN,
@MUSTERI_SEVK_YERI_KODU,
@MUSTERI_SEVK_YERI_BOLGE_ID,
@LS_FIRMA_ID,
@ONCELIK,
@ONCELIK_BOLGE,
@ONCELIK_NAKLIYECI,
@YUKLEME_MIKTAR,
@TAHLIYE_MIKTAR,
@SEFER_ID
) 
",
new CreaParameter("MUSTERI_ID", kaydedilecekSeferler[item].SIPARISLER[s].MUSTERI_ID),
new CreaParameter("MUSTERI_UNVAN", kaydedilecekSeferler[item].SIPARISLER[s].MUSTERI_UNVAN),
new CreaParameter("MUSTERI_SEVK_YERI_KODU", kaydedilecekSeferler[item].SIPARISLER[s].MUSTERI_SEVK_YERI_KODU),
new CreaParameter("MUSTERI_SEVK_YERI_BOLGE_ID", kaydedilecekSeferler[item].SIPARISLER[s].MUSTERI_SEVK_YERI_BOLGE_ID),
new CreaParameter("LS_FIRMA_ID", kaydedilecekSeferler[item].SIPARISLER[s].LS_FIRMA_ID),
new CreaParameter("ONCELIK", kaydedilecekSeferler[item].SIPARISLER[s].ONCELIK),
new CreaParameter("ONCELIK_BOLGE", kaydedilecekSeferler[item].SIPARISLER[s].ONCELIK_BOLGE),
new CreaParameter("ONCELIK_NAKLIYECI", kaydedilecekSeferler[item].SIPARISLER[s].ONCELIK_NAKLIYECI),
new CreaParameter("YUKLEME_MIKTAR", kaydedilecekSeferler[item].SIPARISLER[s].YUKLEME_MIKTAR),
new CreaParameter("TAHLIYE_MIKTAR", kaydedilecekSeferler[item].SIPARISLER[s].TAHLIYE_MIKTAR),
new CreaParameter("SEFER_ID", Convert.ToInt32(cparam.Value)));
                        }
                    }

                    var result = new COMPLEX_DAT_HASILAT_SONUC();
                    result.SONUC = "Gönderilen Sefer Sayısı: " + seferler.Length + Environment.NewLine + "Kaydedilen Sefer Sayısı: " + kaydedilecekSeferler.Count + Environment.NewLine;
                    result.SEFERLER = sonuclar.ToArray();

                    Db.CommitTransaction();

                    return result;
                }
                else
                {
                    Db.RollbackTransaction();
                    return null;
                }
            }
            catch (Exception ex)
            {
                Db.RollbackTransaction();
                throw CreateException(ex, EHataTipi.UNKNOWN, "SaveDatHasilatImport", true);
            }
        }

        public COMPLEX_FATURA_KONTROL[] GetFaturaKontrol(DateTime ilkTarih, DateTime sonTarih, string tarihStatu)
        {
            try
            {
                var result = this.GetCustomEntities<COMPLEX_FATURA_KONTROL>(
                    new CreaParameter("ILK_TARIH", ilkTarih),
                     new CreaParameter("SON_TARIH", sonTarih),
                      new CreaParameter("TARIH_STATU", tarihStatu));

                if (result != null && result.Length > 0)
                {
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (result[i].FATURA_KONTROL == 1)
                            result[i]._FATURA_KONTROL = true;
                        else
                            result[i]._FATURA_KONTROL = false;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.UNKNOWN, "GetFaturaKontrol", true);
            }
        }

        public bool SetFaturaKontrol(int seferId, int faturaKontrol)
        {
            try
            {
                Db.ExecuteNonQuery(@"UPDATE SEFER SET FATURA_KONTROL = @FATURA_KONTROL, FATURA_KONTROL_TARIHI = GETDATE() WHERE ID=@ID",
                    new CreaParameter("FATURA_KONTROL", faturaKontrol),
                    new CreaParameter("ID", seferId));

                return true;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.UNKNOWN, "GetFaturaKontrol", true);
            }
        }

        public string FaturaKontrolSatisFaturaImport(string data)
        {
            try
            {
                //Convert Base64 to Byte
                byte[] bytes = Araclar.Base64ToByte(data);

                //Create temp Excel file on Server
                string TempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".xls");

                //Write byte to file
                System.IO.File.WriteAllBytes(TempFile, bytes);
                return "OK";
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.UNKNOWN, "FaturaKontrolSatisFaturaImport", true);
            }
        }
    }
}

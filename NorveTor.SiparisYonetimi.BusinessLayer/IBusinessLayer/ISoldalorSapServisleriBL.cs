/*
 * Lists the SoldalorSapServisleriBL jobs that Program can call, picked by name and argument count.
 * Entity and array parameters arrive as JSON text and are read into the declared type. String
 * parameters take the text as given, so the word null reaches them as that text rather than as
 * null.
 */
using System;
using System.Collections.Generic;
using NorveTor.SiparisYonetimi.DataClasses;

namespace NorveTor.SiparisYonetimi.IBusinessLayer
{
    public interface ISoldalorSapServisleriBL
    {
        CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET GetAnaVeriDataset();
        bool SaveMusteriler(CUSTOM_SOLDALOR_SAP_MUSTERILER musteri);
        bool SaveTerminaller(CUSTOM_SOLDALOR_SAP_TERMINALLER terminal);
        TABLO_ACIKLAMA[] GetIptalNedenleri();
        bool SaveIptalNedenleri(TABLO_ACIKLAMA data);
        CUSTOM_SOLDALOR_SAP_STOK_LIST[] GetStoklar();
        bool SaveStok(CUSTOM_SOLDALOR_SAP_STOK_LIST stok);
        CUSTOM_SOLDALOR_SAP_SIPARIS_LIST[] GetSiparisler(string istipi, string oncelikli);
        bool SaveSiparis(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST siparis);
        bool SaveSiparislog(SOLDALOR_ENTEGRASYON_LOG log);
        /// <summary>
        /// dosya is read as JSON, so it is given as a quoted base64 string, which Json.NET reads
        /// into a byte array.
        /// </summary>
        bool SaveIrsaliye(byte[] dosya, string file);
        DURDURMA_KONTROL[] GetDurdurmaKontrol();
        DURDURMALAR[] GetDurdurmalar();
        bool SaveDurdurma(DURDURMALAR data);
        MUHTELIF_IRSALIYE_DATA[] GetMuhtelifIrsaliyeler();
        /// <summary>
        /// An integer beyond the int range, such as 3000000000, fails in Convert.ChangeType with
        /// OverflowException, which Program reports as a bad argument with exit code 2.
        /// </summary>
        bool SaveMuhtelifIrsaliye(string DOCUMENT_ID, string UUID, string DESPATCH_NUMBER, int ID, int par);
        SATIS_IRSALIE_DATA[] GetSatisIrsaliyeData();
        bool SaveSatisIrsaliye(string DOCUMENT_ID, string UUID, string DESPATCH_NUMBER, int ID, int irsaliye);
        string SaveDatSiparis(SEFER_BAYI_TALEPLERI_DT[] data);
        string[] GetDatSiparisListesi();
        string[] GetLpgSiparisTeslimatGuncelle();
        string SaveLpgSiparisTeslimatGuncelle(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST sip);
        bool SaveSiparisH(string siparisler);
        bool SaveSiparisHH(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST siparis);
        string[] GetSiparislerH();
        string SaveDatSapSiparis(SAP_DAT_SIPARISLER[] data);
        string[] GetDatSapSiparislerFatura();
        string SaveDatSiparisfatura(SAP_DAT_SIPARIS_FATURA[] data);
    }
}

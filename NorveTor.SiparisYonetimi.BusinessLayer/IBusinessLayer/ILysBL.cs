/*
 * Lists the LysBL jobs that Program can call. Program maps the name LysBL to this interface and
 * picks a method by its name and its number of arguments.
 */
using System;
using System.Collections.Generic;
using NorveTor.SiparisYonetimi.DataClasses;

namespace NorveTor.SiparisYonetimi.IBusinessLayer
{
    public interface ILysBL
    {
        CUSTOM_SIPARIS_DATASET GetSiparisDataset();
        SIPARIS SaveSiparis(int id, int operatorId, int gondericiId, int musteriId, int aliciId, string operatorReferans, string gondericiReferans, string musteriReferans, string aliciReferans, string siparisReferans, int malCinsiId, string tankcontainerNo, int tankcontainerOlcuNoId);
        SIPARIS_EYLEMLER SaveSiparisEylem(int id, int siparisId, int eylemId);
        bool SaveSiparisEylemSiralama(string data, long siparisId);
        SIPARIS GetSiparis(long siparisId);
        /// <summary>
        /// From the command line both dates are parsed with the invariant culture, not the server's
        /// tr-TR one.
        /// </summary>
        SIPARIS[] GetSiparisHavuzu(DateTime ilkTarih, DateTime sonTarih, string eylemler);
    }
}

/*
 * Lists the eOrder jobs that Program can call under the class name eOrderBL.
 */
using System;
using System.Collections.Generic;
using NorveTor.SiparisYonetimi.DataClasses;

namespace NorveTor.SiparisYonetimi.IBusinessLayer
{
    public interface IeOrder
    {
        CUSTOM_OTOMASYON_SEFER GetOtomasyonSefer(string cihazId);
        /// <summary>
        /// The double coordinates are parsed with the invariant culture, so they take a dot as the
        /// decimal point even though the host runs in tr-TR.
        /// </summary>
        CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferDolum(string cihazId, int seferId, DateTime yuklemeTarihi, int kantarDolu, int kantarBos, double enlem, double boylam, int yuklemeKm);
        CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferDonus(string cihazId, int seferId, double enlem, double boylam, DateTime donusTarihi, int donusKm);
        CUSTOM_OTOMASYON_SEFER SaveOtomasyonSeferSiparis(string cihazId, int seferId, int siparisId, double enlem, double boylam, DateTime tahliyeTarihi, int tahliyemiktari, int mas, double sicaklik, double yogunluk, double basinc, int varisKm);
    }
}

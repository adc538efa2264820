/*
 * Lists the optimisation jobs that Program can call. GetOptimizasyon takes its data object as one
 * JSON argument, and the others take plain integers.
 */
using System;
using System.Collections.Generic;
using NorveTor.SiparisYonetimi.DataClasses;

namespace NorveTor.SiparisYonetimi.IBusinessLayer
{
    public interface IOptimizasyonBL
    {
        COMPLEX_OPTIMIZASYON_SONUC GetOptimizasyon(COPLEX_OPTIMIZASYON_YUK_TAH data);
        int GetBolgelerArasiKmBul(int cikisBolgeId, int varisBolgeId, int asama);
        CUSTOM_OPTIMIZASYON_SEFER[] GetOptimizasyonSefer(int seferId);
    }
}

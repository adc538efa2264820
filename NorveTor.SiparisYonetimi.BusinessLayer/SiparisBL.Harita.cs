/*
 * Reads shipment-management and map data through GetCustomEntities, passing named parameters, some
 * taken from LsSession. Each method wraps its query in try/catch and rethrows through
 * CreateException, tagged with its own method name. GetHaritaSevkiyatlar first loads shipments for
 * a region, then runs a second query per shipment to attach its orders.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CacheManager;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        #region SevkiyatYonetimi
        public CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA[] GetSevkiyatYonetimiSiparislerHarita(int seferId, int bolgeId, string yuklemeTarihi)
        {
            try
            {
                // The literal text "null" is the default and is sent as the parameter when the
                // caller passes "null"; any other input is parsed and sent as year-month-day text.
                object yukleTarih = "null";
                // Exact, case-sensitive match: "NULL" or a null reference goes down the parse
                // path.
                if (yuklemeTarihi != "null")
                {
                    yukleTarih = ServerToolkit.Araclar.GetDateTime(yuklemeTarihi).ToString("yyyy-MM-dd");
                }
                return GetCustomEntities<CUSTOM_SEVIKAY_YONETIMI_SIPARISLER_HARITA>(
                        new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID),
                        new CreaParameter("SEFER_ID", seferId),
                        new CreaParameter("BOLGE_ID", bolgeId),
                        new CreaParameter("YUKLEME_TARIH", yukleTarih)
                    );
            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.Normal, "GetSevkiyatYonetimiSiparislerHarita", true);
            }
        }
        #endregion

        #region Harita
        public CUSTOM_HARITA_SEVKIYATLAR[] GetHaritaSevkiyatlar(int bolgeID)
        {
            try
            {
                CUSTOM_HARITA_SEVKIYATLAR[] liste = GetCustomEntities<CUSTOM_HARITA_SEVKIYATLAR>(
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("BOLGE_ID", bolgeID));

                // A null or empty result is returned unchanged, with no child queries.
                if (liste != null && liste.Length > 0)
                {
                    // One extra query per row, so 3 shipments cost 4 database calls in total.
                    for (int i = 0; i < liste.Length; i++)
                    {
                        // The shipment's ID is passed as SEFER_ID to fetch that shipment's orders.
                        liste[i].SIPARISLER = GetCustomEntities<CUSTOM_HARITA_SEVKIYATLAR_SIPARISLER>(
                        new CreaParameter("SEFER_ID", liste[i].ID));
                    }
                }
                return liste;
            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.Normal, "GetHaritaSevkiyatlar", true);
            }
        }
        #endregion

        #region YolKapama
        public CUSTOM_YOL_KAPAMA_BAYILER[] GetYolKapamaBayiler(int bolgeID)
        {
            try
            {
                // Unlike the other queries, this one is filtered only by region, with no session
                // value.
                return GetCustomEntities<CUSTOM_YOL_KAPAMA_BAYILER>(
                       new CreaParameter("BOLGE_ID", bolgeID));
            }
            catch (Exception hata)
            {
                throw CreateException(hata, EHataTipi.Normal, "GetYolKapamaBayiler", true);
            }
        }
        #endregion
    }
}

/*
 * Supplies trip data for the automation screen and measures road distances between regions,
 * dealers and terminals for the optimisation flow. GetOtomasyonSeferler loads a firm's trips for
 * one vehicle, stamps the result with that vehicle's latest tracking values, fills and normalises
 * each trip's orders, and drops trips the caller already holds. GetKarsilastir returns a kilometre
 * distance between two points: it reads a stored value from IKI_BOLGE first, otherwise asks the
 * Bing Maps routes service and then Google Distance Matrix, and writes the answer back so the next
 * call for the same pair finds it in the table. OptimizasyonBayileriKarsilastir calls
 * GetKarsilastir once per dealer to pick the nearest one, and OptimizasyonSeferSiparisSil returns
 * a sorted copy of a list without one element. Each method wraps failures through CreateException.
 */
#region SYSTEM
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using MirolorFramework.BLBase;
using MirolorFramework.CacheManager;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Newtonsoft.Json;
#endregion
namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>
    /// Sipariş Business Layer
    /// </summary>
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        #region PRIVATE METHODS
        /// <summary>
        /// The Tur arguments pick which fields describe each point: 3 uses the DONUS_ fields, 2 the
        /// BAYI_ fields, 1 the TERMINAL_ fields, and any other value sends id 0 and an empty
        /// location. The result is a whole number of kilometres, or -1 when neither the table nor
        /// the services gave one.
        /// </summary>
        private int GetKarsilastir(CUSTOM_OPTIMIZASYON_SEFER baslangicData, int baslangicTur, CUSTOM_OPTIMIZASYON_SEFER bitisData, int bitisTur)
        {
            try
            {
                //combobox'ta hangi bölge/bayi/terminal seçilirse seçilsin yeniden gelirse bölgelere göre sefer göremez. bu yüzden optimizasyona gelirken gidiş bölgesini belli ediyoruz.
                int result = -1;

                // The stored distance is keyed on both types and ids in their given direction, so
                // a reversed pair is a different row; this lookup does not filter by firm. For
                // type 3 a null DONUS_BOLGE makes .Value throw, which ends up wrapped by the outer
                // catch.
                var data = Db.GetDataReader(@"
SELECT W.* FROM PO_DB.DBO.IKI_BOLGE AS W 
WHERE 
W.CIKIS_BOLGE_TURU = @CIKIS_BOLGE_TURU 
AND W.CIKIS_BOLGE_ID = @CIKIS_BOLGE_ID
AND W.VARIS_BOLGE_TURU = @VARIS_BOLGE_TURU
AND W.VARIS_BOLGE_ID = @VARIS_BOLGE_ID", new CreaParameter("CIKIS_BOLGE_TURU", baslangicTur)
 , new CreaParameter("CIKIS_BOLGE_ID", baslangicTur  == 3 ? baslangicData.DONUS_BOLGE.Value : baslangicTur == 2 ? baslangicData.BAYI_KODU.Value : baslangicTur == 1 ? baslangicData.TERMINAL_ID.Value : 0)
 , new CreaParameter("VARIS_BOLGE_TURU", bitisTur)
 , new CreaParameter("VARIS_BOLGE_ID", bitisTur  == 3 ? bitisData.DONUS_BOLGE.Value : bitisTur == 2 ? bitisData.BAYI_KODU.Value : bitisTur == 1 ? bitisData.TERMINAL_ID.Value : 0));

                if (data.Read())
                {
                    // A stored row whose ROUTE_KM is DBNull counts as missing and leaves -1, so
                    // the services are queried; only the first matching row is read.
                    result = data["ROUTE_KM"] == System.DBNull.Value ? -1 : (int)data["ROUTE_KM"];
                }

                // The reader and connection are closed here, before the web requests and the
                // insert that follow.
                data.Close();
                Db.CloseConnection();

                if (result == -1)
                {
                    try
                    {
                        // Each waypoint is the point's KONUM string; optmz=distance asks for the
                        // shortest route rather than the fastest.
                        var url = "http://dev.virtualearth.net/REST/V1/Routes/Driving?o=json&wp.0=" + (baslangicTur == 3 ? baslangicData.DONUS_KONUM : baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicTur == 1 ? baslangicData.TERMINAL_KONUM : "") + "&wp.1=" + (bitisTur == 3 ? bitisData.DONUS_KONUM : bitisTur == 2 ? bitisData.BAYI_KONUM : bitisTur == 1 ? bitisData.TERMINAL_KONUM : "") + "&optmz=distance&rpo=Points&key=YOUR_BING_MAPS_KEY";

                        string jsonString = string.Empty;
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                        // GetResponse throws a WebException on network failures and on error
                        // status codes, and any exception in this block, including a failed parse
                        // below, moves on to the Google request in the catch.
                        using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                        using (Stream stream = response.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            jsonString = reader.ReadToEnd();
                        }

                        var rootObject = JsonConvert.DeserializeObject<RootObject>(jsonString);

                        // Every resource overwrites result, so the last travelDistance wins; the
                        // cast drops any fractional part, e.g. 152.8 becomes 152.
                        foreach (var item in rootObject.resourceSets)
                        {
                            foreach (var sahane in item.resources)
                            {
                                result = (int)sahane.travelDistance;
                            }
                        }
                    }
                    catch
                    {
                        //Bing routes'tan hata alırsa 2. api olan google'daki gidip fetch ediyor.
                        var url = "https://maps.googleapis.com/maps/api/distancematrix/json?origins=" + (baslangicTur == 3 ? baslangicData.DONUS_KONUM : baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicTur == 1 ? baslangicData.TERMINAL_KONUM : "") + "&destinations=" + (bitisTur == 3 ? bitisData.DONUS_KONUM : bitisTur == 2 ? bitisData.BAYI_KONUM : bitisTur == 1 ? bitisData.TERMINAL_KONUM : "");

                        // Exceptions from this second request are not caught locally: they reach
                        // the outer catch, so nothing is stored and the call fails.
                        string jsonString = string.Empty;
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                        using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                        using (Stream stream = response.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            jsonString = reader.ReadToEnd();
                        }

                        var rootObject = JsonConvert.DeserializeObject<RootObjectGoogle>(jsonString);

                        foreach (var row in rootObject.rows)
                        {
                            foreach (var element in row.elements)
                            {
                                // Distance Matrix reports metres and the division is integral, so
                                // 12,345 becomes 12 and anything under 1,000 becomes 0. The break
                                // leaves only the inner loop, so with several rows the last row's
                                // first element wins.
                                result = element.distance.value / 1000;
                                break;
                            }
                        }
                    }

                    // Any found distance, including 0, is stored with the server's current time,
                    // an empty ROUTE_DATA and the session firm. No existence check is made, so
                    // when a stored row had a null ROUTE_KM a second row for the same pair is
                    // added.
                    if (result != -1)
                    {
                        //db'a yazalım. bir dahaki sefere gelince ihtiyaçtan routers'a gidip istek yapmayacak. direk db'dan almış olacak.
                        Db.ExecuteNonQuery(@"
INSERT INTO PO_DB.DBO.[IKI_BOLGE]
([TARIH]
,[CIKIS_BOLGE_TURU]
,[CIKIS_BOLGE_ID]
,[CIKIS_ENLEM]
,[CIKIS_BOYLAM]
,[CIKIS_BOLGE_KONUM]
,[VARIS_BOLGE_TURU]
,[VARIS_BOLGE_ID]
,[VARIS_ENLEM]
,[VARIS_BOYLAM]
,[VARIS_BOLGE_KONUM]
,[ROUTE_DATA]
,[ROUTE_KM]
,[LS_FIRMA_ID]
)
VALUES(
GETDATE()
,@CIKIS_BOLGE_TURU
,@CIKIS_BOLGE_ID
,@CIKIS_ENLEM
,@CIKIS_BOYLAM
,@CIKIS_BOLGE_KONUM
,@VARIS_BOLGE_TURU
,@VARIS_BOLGE_ID
,@VARIS_ENLEM
,@VARIS_BOYLAM
,@VARIS_BOLGE_KONUM
,@ROUTE_DATA
,@ROUTE_KM
,@LS_FIRMA_ID
)
", new CreaParameter("CIKIS_BOLGE_TURU", baslangicTur)
 , new CreaParameter("CIKIS_BOLGE_ID", baslangicTur == 3 ? baslangicData.DONUS_BOLGE : baslangicTur == 2 ? new Nullable<int>(baslangicData.BAYI_KODU.Value) : baslangicTur == 1 ? new Nullable<int>(baslangicData.TERMINAL_ID.Value) : new Nullable<int>(0))
 , new CreaParameter("CIKIS_ENLEM", baslangicTur == 3 ? baslangicData.DONUS_ENLEM : baslangicTur == 2 ? new Nullable<double>(baslangicData.BAYI_ENLEM.Value) : baslangicTur == 1 ? new Nullable<double>(baslangicData.TERMINAL_ENLEM.Value) : new Nullable<double>(0d))
 , new CreaParameter("CIKIS_BOYLAM", baslangicTur == 3 ? baslangicData.DONUS_BOYLAM : baslangicTur == 2 ? new Nullable<double>(baslangicData.BAYI_BOYLAM.Value) : baslangicTur == 1 ? new Nullable<double>(baslangicData.TERMINAL_BOYLAM.Value) : new Nullable<double>(0d))
 , new CreaParameter("CIKIS_BOLGE_KONUM", baslangicTur == 3 ? baslangicData.DONUS_KONUM : baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicTur == 1 ? baslangicData.TERMINAL_KONUM : "")
 , new CreaParameter("VARIS_BOLGE_TURU", bitisTur)
 , new CreaParameter("VARIS_BOLGE_ID", bitisTur == 3 ? bitisData.DONUS_BOLGE.Value : bitisTur == 2 ? bitisData.BAYI_KODU.Value : bitisTur == 1 ? bitisData.TERMINAL_ID.Value : 0)
 , new CreaParameter("VARIS_ENLEM", bitisTur == 3 ? bitisData.DONUS_ENLEM.Value : bitisTur == 2 ? bitisData.BAYI_ENLEM.Value : bitisTur == 1 ? bitisData.TERMINAL_ENLEM.Value : 0d)
 , new CreaParameter("VARIS_BOYLAM", bitisTur == 3 ? bitisData.DONUS_BOYLAM.Value : bitisTur == 2 ? bitisData.BAYI_BOYLAM.Value : bitisTur == 1 ? bitisData.TERMINAL_BOYLAM.Value : 0d)
 , new CreaParameter("VARIS_BOLGE_KONUM", bitisTur == 3 ? bitisData.DONUS_KONUM : bitisTur == 2 ? bitisData.BAYI_KONUM : bitisTur == 1 ? bitisData.TERMINAL_KONUM : "")
 , new CreaParameter("ROUTE_DATA", "")
 , new CreaParameter("ROUTE_KM", result)
 , new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                            );
                    }

                }

                return result;
            }
            catch (Exception ex)
            {
                // Every failure, from the lookup, the Google request or the insert, is rethrown as
                // a wrapped exception tagged with this method's name.
                throw CreateException(ex, EHataTipi.Belirsiz, "GetKarsilastir", true);
            }
        }

        /// <summary>
        /// Optimizasyondan gelen listenin, se(RI)ferden gelen bayiyi eklememesi/çıkarması için yazıldı.
        /// </summary>
        private List<CUSTOM_OPTIMIZASYON_SEFER> OptimizasyonSeferSiparisSil(List<CUSTOM_OPTIMIZASYON_SEFER> data, CUSTOM_OPTIMIZASYON_SEFER d)
        {
            try
            {
                // A null list gives null rather than an empty list.
                if (data == null)
                    return null;

                var temp = new List<CUSTOM_OPTIMIZASYON_SEFER>();
                // The copy is ordered ascending by SIPARIS_ID; the caller's list itself is not
                // reordered or shortened.
                temp.AddRange(data.OrderBy(x => x.SIPARIS_ID).ToArray());
                // List.Remove takes out only the first element equal to d; if none matches, the
                // whole sorted copy is returned.
                temp.Remove(d);

                return temp;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Belirsiz, "OptimizasyonSeferSiparisSil", true);
            }
        }

        /// <summary>
        /// Returns the element of data nearest to bolge, where baslangicId is bolge's Tur and every
        /// element is measured as a dealer point (type 2).
        /// </summary>
        private CUSTOM_OPTIMIZASYON_SEFER OptimizasyonBayileriKarsilastir(List<CUSTOM_OPTIMIZASYON_SEFER> data, CUSTOM_OPTIMIZASYON_SEFER bolge, int baslangicId)
        {
            try
            {
                var temp = new List<CUSTOM_OPTIMIZASYON_SEFER>();
                for (int i = 0; i < data.Count; i++)
                {
                    // One GetKarsilastir call per element, so each may cost a table lookup plus
                    // web requests and an insert.
                    var mesafe = GetKarsilastir(bolge, baslangicId, data[i], 2);

                    var temp1 = data[i];
                    // The distance is written into the element's MESAFE before it joins the list
                    // that gets sorted.
                    temp1.MESAFE = mesafe;
                    temp.Add(temp1);
                }

                // Ascending sort, stable for equal distances; an element whose distance came back
                // as -1 sorts ahead of every real distance.
                var orderData = temp.OrderBy(x => x.MESAFE);

                // OrderBy never returns null, so only an empty data list reaches this return; a
                // null list already threw at data.Count and was wrapped.
                if (orderData == null || !orderData.Any())
                    return null;

                // The first element after sorting is the nearest one.
                var result = orderData.ToArray()[0];

                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Belirsiz, "OptimizasyonBayileriKarsilastir", true);
            }
        }
        #endregion PRIVATE METHODS

        /// <summary>
        /// Girilen filtre ile OTOMASYON_SEFER listini döner.
        /// </summary>
        /// <returns></returns>
        public COMPLEX_OTOMASYON_SEFERLER_SONUC GetOtomasyonSeferler(COMLEX_OTOMASYON_SEFERLER_SONUC seferler)
        {
            try
            {
                var result = new COMPLEX_OTOMASYON_SEFERLER_SONUC();

                #region ACIKLAMALAR
                // Cancellation descriptions are read by table name TAHLIYE_IPTAL only, with no
                // firm or vehicle filter.
                result.ACIKLAMALAR = GetEntities<TABLO_ACIKLAMA>("TABLO=@TABLO"
                   , new CreaParameter("TABLO", "TAHLIYE_IPTAL"));
                #endregion ACIKLAMALAR

                List<COMPLEX_OTOMASYON_SEFER> sonlisteSeferler = new List<COMPLEX_OTOMASYON_SEFER>();

                #region SEFERLER
                // Trips are requested with the session firm and the vehicle id taken from the
                // filter object.
                var seferlers = GetCustomEntities<COMPLEX_OTOMASYON_SEFER>(
                                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                                    , new CreaParameter("ARAC_ID", seferler.ARAC_ID)
                                    );
                if (seferlers != null && seferlers.Length > 0)
                {
                    for (int i = 0; i < seferlers.Length; i++)
                    {
                        #region ARAC BILGILERI'ni BULMA
                        // This query depends only on the filter's vehicle and the firm, not on the
                        // trip, so each pass re-reads the same tracking row into the shared result
                        // fields.
                        var data = Db.GetDataReader(@"
                    SELECT
G.ENLEM,
G.BOYLAM,
G.CAN_KM,
G.CAN_YAKIT_DEPO_SEVIYE
FROM TRACING_DB.dbo.ARAC_TAKIP_GELEN_MESAJLAR_GUNCEL AS G
WHERE G.ARACLAR_ID = @ARAC_ID AND G.LS_FIRMA_ID = @LS_FIRMA_ID
                    ", new CreaParameter("ARAC_ID", seferler.ARAC_ID)
 , new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                        // With no tracking row, ENLEM, BOYLAM, KILOMETRE and DEPO_SEVIYE keep
                        // whatever values they already had; DBNull columns become 0.
                        if (data.Read())
                        {
                            result.ENLEM = data["ENLEM"] == System.DBNull.Value ? 0.0 : Convert.ToDouble(data["ENLEM"]);
                            result.BOYLAM = data["BOYLAM"] == System.DBNull.Value ? 0.0 : Convert.ToDouble(data["BOYLAM"]);
                            result.KILOMETRE = data["CAN_KM"] == DBNull.Value ? 0 : Convert.ToInt32(data["CAN_KM"]);
                            result.DEPO_SEVIYE = data["CAN_YAKIT_DEPO_SEVIYE"] == DBNull.Value ? 0 : Convert.ToInt32(data["CAN_YAKIT_DEPO_SEVIYE"]);
                        }
                        // The next step rebuilds TERMINAL_IRSALIYE_NO from four @-separated parts:
                        // the raw number, empty scale kg, full scale kg and the tank level, e.g.
                        // "A12@15000@32000@60", with a missing kg written as 0.
                        data.Close();
                        Db.CloseConnection();
                        #endregion

                        //Otomasyon'a çıkışta irsaliye numarası optimizasyonda sefer değerlendirmesinde sadece dolulukları çok önemsizlediğimiz için boş-dolu kg'ından sorgulanabilir olsun diye böyle yaptım.
                        seferlers[i].TERMINAL_IRSALIYE_NO = seferlers[i].TERMINAL_IRSALIYE_NO_ + @"@" + (!seferlers[i].KANTAR_BOS_KG.HasValue ? "0" : seferlers[i].KANTAR_BOS_KG.ToString()) + @"@" + (!seferlers[i].KANTAR_DOLU_KG.HasValue ? "0" : seferlers[i].KANTAR_DOLU_KG.ToString()) + @"@" + result.DEPO_SEVIYE;

                        // A null trip kilometre becomes 0 so later readers get a value.
                        seferlers[i].CIKIS_KM = !seferlers[i].CIKIS_KM.HasValue ? 0 : seferlers[i].CIKIS_KM;
                        seferlers[i].VARIS_KM = !seferlers[i].VARIS_KM.HasValue ? 0 : seferlers[i].VARIS_KM;

                        #region SIPARISLER
                        // Orders are loaded per trip by its ID and the session firm.
                        seferlers[i].SIPARISLER = GetCustomEntities<COMPLEX_OTOMASYON_SEFER_SIPARISLER>(
                                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
                                    , new CreaParameter("SEFER_ID", seferlers[i].ID)
                                    );
                        if (seferlers[i].SIPARISLER != null && seferlers[i].SIPARISLER.Length > 0)
                        {
                            for (int j = 0; j < seferlers[i].SIPARISLER.Length; j++)
                            {
                                // MUSTERI_UNVAN is passed to ingilizcelestir without the
                                // null-or-empty check the next three fields get; for those, null
                                // or empty becomes "".
                                seferlers[i].SIPARISLER[j].MUSTERI_UNVAN = ingilizcelestir(seferlers[i].SIPARISLER[j].MUSTERI_UNVAN);
                                seferlers[i].SIPARISLER[j].ADRES = string.IsNullOrEmpty(seferlers[i].SIPARISLER[j].ADRES) ? "" : ingilizcelestir(seferlers[i].SIPARISLER[j].ADRES);
                                seferlers[i].SIPARISLER[j].EPDK_LISANS_NO = string.IsNullOrEmpty(seferlers[i].SIPARISLER[j].EPDK_LISANS_NO) ? "" : ingilizcelestir(seferlers[i].SIPARISLER[j].EPDK_LISANS_NO);
                                seferlers[i].SIPARISLER[j].VERGI_DAIRESI = string.IsNullOrEmpty(seferlers[i].SIPARISLER[j].VERGI_DAIRESI) ? "" : ingilizcelestir(seferlers[i].SIPARISLER[j].VERGI_DAIRESI);

                                // Null kilometres, unloaded amounts and cancel flags on each order
                                // become 0.
                                seferlers[i].SIPARISLER[j].VARIS_KM = !seferlers[i].SIPARISLER[j].VARIS_KM.HasValue ? 0 : seferlers[i].SIPARISLER[j].VARIS_KM;
                                seferlers[i].SIPARISLER[j].CIKIS_KM = !seferlers[i].SIPARISLER[j].CIKIS_KM.HasValue ? 0 : seferlers[i].SIPARISLER[j].CIKIS_KM;
                                seferlers[i].SIPARISLER[j].TAHLIYE_MIKTAR = !seferlers[i].SIPARISLER[j].TAHLIYE_MIKTAR.HasValue ? 0 : seferlers[i].SIPARISLER[j].TAHLIYE_MIKTAR;
                                seferlers[i].SIPARISLER[j].TAHLIYE_IPTAL = !seferlers[i].SIPARISLER[j].TAHLIYE_IPTAL.HasValue ? 0 : seferlers[i].SIPARISLER[j].TAHLIYE_IPTAL;
                            }
                        }
                        #endregion SIPARISLER

                        sonlisteSeferler.Add(seferlers[i]);
                    }
                }

                // BOS is set before basket trips are removed, so it can be false while SEFERLER
                // ends up empty.
                result.BOS = sonlisteSeferler.Count == 0;
                #endregion SEFERLER

                #region SEPTE_KALAN
                // The filter's COMPLEX_OTOMASYON_SEFER array holds trips the caller already has;
                // those are taken out of the returned list.
                if (sonlisteSeferler != null && sonlisteSeferler.Count > 0 && seferler.COMPLEX_OTOMASYON_SEFER != null && seferler.COMPLEX_OTOMASYON_SEFER.Length > 0)
                {
                    for (int i = 0; i < seferler.COMPLEX_OTOMASYON_SEFER.Length; i++)
                    {
                        // A trip matches only when both ID and GID are equal; Find returns the
                        // first match, so each basket entry removes at most one trip.
                        var septeKalanSeferler = sonlisteSeferler.Find(x => x.ID == seferler.COMPLEX_OTOMASYON_SEFER[i].ID && x.GID == seferler.COMPLEX_OTOMASYON_SEFER[i].GID);
                        if (septeKalanSeferler != null)
                        {
                            sonlisteSeferler.Remove(septeKalanSeferler);
                        }
                    }
                }
                #endregion SEPTE_KALAN

                // The list left after removal becomes the trip array of the result.
                result.SEFERLER = sonlisteSeferler.ToArray();

                return result;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Belirsiz, "GetOtomasyonSeferler", true);
            }
        }

    }
}

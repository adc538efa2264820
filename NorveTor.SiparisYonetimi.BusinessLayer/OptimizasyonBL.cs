/*
 * Orders a set of regions or dealers into a route by repeatedly going to the nearest unvisited
 * stop, giving the distance in whole kilometres for each leg. Each distance is read from the
 * IKI_BOLGE cache table first; if it is missing, it is fetched from the Bing Maps driving route
 * service, then from the Google Distance Matrix service if that fails, and stored back in the
 * table. GetOptimizasyon passes its evacuation list to GetBolgeleriKarsilastir, which calls
 * GetBolgelerArasiKmBul and GetBolge for every leg. GetOptimizasyonSefer drives
 * OptimizasyonBayileriKarsilastir and OptimizasyonSeferSiparisSil, which measure with
 * GetKarsilastir. After each read, the reader and the shared Db connection are closed before the
 * next query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using System.Data;
using MirolorFramework.IDatabase;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Data.Common;


namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public class OptimizasyonBL : BusinessLayerBase, IBusinessLayer.IOptimizasyonBL
    {
        public OptimizasyonBL(LsSession session) : base(session) { }
        public OptimizasyonBL(LsSession session, IMirolorDatabase db) : base(session, db) { }

        /// <summary>
        /// Bölgelerin optimizasyonunu yapar
        /// </summary>
        /// <param name="data">Bölgeler</param>
        /// <returns></returns>
        public COMPLEX_OPTIMIZASYON_SONUC GetOptimizasyon(COPLEX_OPTIMIZASYON_YUK_TAH data)
        {
            // Any failure is rethrown through CreateException with the HATA type, including an
            // empty TAHLIYELER array, which fails when GetBolgeleriKarsilastir reads the first
            // element of its sorted list.
            try
            {
                List<COMPLEX_OPTIMIZASYON> sonucList = new List<COMPLEX_OPTIMIZASYON>();

                var _bolgeler = new List<COMPLEX_OPTIMIZASYON_BOLGE>();
                var _ilkBolgeler = new List<COMPLEX_OPTIMIZASYON_BOLGE>();
                // Copies each evacuation entry's region, priority and order id into a new region
                // object, so the solver never works on the caller's array elements.
                for (int i = 0; i < data.TAHLIYELER.Length; i++)
                {
                    COMPLEX_OPTIMIZASYON_BOLGE tahliyeKendi = new COMPLEX_OPTIMIZASYON_BOLGE();
                    tahliyeKendi.BOLGE_ID = data.TAHLIYELER[i].BOLGE_ID;
                    tahliyeKendi.ONCELIK = data.TAHLIYELER[i].ONCELIK;
                    tahliyeKendi.SIPARIS_ID = data.TAHLIYELER[i].SIPARIS_ID;
                    _ilkBolgeler.Add(tahliyeKendi);
                }

                // İlk bölge başlangıç bölgesi olur.
                int ilkBolge = data.BASLANGIC.BOLGE_ID;
                // This -1 becomes the order id of the starting point, so the first leg's
                // CIKIS_SIPARIS_ID is always -1.
                int cikisZamani = -1;
                // Stage numbers start at 20 and grow by 10 per leg, so three stops get stages 20,
                // 30 and 40.
                int baslangicAsamasi = 20;

                var optimizasyonSonuclari = GetBolgeleriKarsilastir(_ilkBolgeler.ToArray(), ilkBolge, baslangicAsamasi, cikisZamani);
                if (optimizasyonSonuclari == null)
                    return null;

                // Legs are copied in visit order, the order in which GetBolgeleriKarsilastir chose
                // them.
                for (int i = 0; i < optimizasyonSonuclari.Length; i++)
                {
                    sonucList.Add(optimizasyonSonuclari[i]);
                }

                COMPLEX_OPTIMIZASYON_SONUC result = new COMPLEX_OPTIMIZASYON_SONUC();
                result.OPTIMIZASYON = sonucList.ToArray();

                return result;


            }
            catch (Exception exc)
            {
                throw CreateException(exc, EHataTipi.HATA);
            }
        }

        /// <summary>
        /// Returns the road distance in kilometres from one dealer region to another, using the
        /// cached value when there is one. Otherwise it fetches the distance online and caches it.
        /// Any exception, including a failed Google fallback or a null MERKEZI, is swallowed and
        /// gives -1.
        /// </summary>
        public int GetBolgelerArasiKmBul(int cikisBolgeId, int varisBolgeId, int asama)
        {
            try
            {
                // -1 marks the distance as unknown; it decides whether the online lookup runs and
                // whether a new cache row is written.
                int routDistance = -1;

                // Daha önce Mesafe Hesaplandı Mı diye bakılıyor
                DbDataReader dr = Db.GetDataReader(@"SELECT W.* FROM PO_DB.DBO.IKI_BOLGE AS W WHERE W.CIKIS_BOLGE = @CIKIS_BOLGE AND W.VARIS_BOLGE = @VARIS_BOLGE",
                                                                                   new CreaParameter("CIKIS_BOLGE", cikisBolgeId),
                                                                                   new CreaParameter("VARIS_BOLGE", varisBolgeId));
                // Only the first matching cache row is used, and a NULL ROUTE_KM counts as not
                // cached, so that pair is fetched again.
                if (dr.Read())
                {
                    routDistance = dr["ROUTE_KM"] == DBNull.Value ? -1 : (int)dr["ROUTE_KM"];
                }
                dr.Close();
                // The connection is closed here because GetBolge opens its own reader right after
                // this.
                Db.CloseConnection();

                if (routDistance == -1)
                {
                    string merkezi = string.Empty;
                    string merkezi2 = string.Empty;
                    //Bing bu Bölgelerin Merkezi BULUNUYORRR
                    var bolge = GetBolge(cikisBolgeId);
                    // Commas are replaced with dots so that a decimal comma from the database's
                    // number-to-text conversion becomes a dot in the URL query.
                    merkezi = bolge.MERKEZI.Replace(',', '.');

                    var bolge2 = GetBolge(varisBolgeId);
                    merkezi2 = bolge2.MERKEZI.Replace(',', '.');

                    try
                    {
                        //Bing Harita Bölgeler Arasındaki mesafeyi Buluyor
                        string url = "http://dev.virtualearth.net/REST/V1/Routes/Driving?o=json&wp.0=" + merkezi + "&wp.1=" + merkezi2 + "&optmz=distance&rpo=Points&key=YOUR_BING_MAPS_KEY";

                        string dataAll = string.Empty;
                        // Any exception in this block sends control to the Google branch. That
                        // includes a network error, an error status thrown by GetResponse,
                        // unparsable JSON or a null resourceSets.
                        HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(url);
                        httpWReq.AutomaticDecompression = DecompressionMethods.GZip;
                        using (HttpWebResponse response = (HttpWebResponse)httpWReq.GetResponse())
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    dataAll = reader.ReadToEnd();
                                }
                            }
                        }

                        RootObject rootData = JsonConvert.DeserializeObject<RootObject>(dataAll);

                        // Each resource overwrites routDistance, so the last resource wins. The
                        // cast truncates, so a travelDistance of 12.9 becomes 12.
                        foreach (var item in rootData.resourceSets)
                        {
                            foreach (var item1 in item.resources)
                            {
                                routDistance = (int)item1.travelDistance;
                            }
                        }
                    }
                    catch
                    {
                        // Bing Harita sonuç dönmediğinde Google'ın sonuçları alınıyor.

                        string url = "https://maps.googleapis.com/maps/api/distancematrix/json?origins=" + merkezi + "&destinations=" + merkezi2 + "";

                        string dataAll = string.Empty;
                        // An exception in this fallback is not caught here; it reaches the outer
                        // catch, and the method returns -1.
                        HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(url);
                        httpWReq.AutomaticDecompression = DecompressionMethods.GZip;
                        using (HttpWebResponse response = (HttpWebResponse)httpWReq.GetResponse())
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    dataAll = reader.ReadToEnd();
                                }
                            }
                        }
                        RootObjectGoogle rootData = JsonConvert.DeserializeObject<RootObjectGoogle>(dataAll);
                        foreach (var item in rootData.rows)
                        {
                            foreach (var item1 in item.elements)
                            {
                                // The distance value is divided as an integer by 1000 to get
                                // kilometres, so 12345 becomes 12. The break keeps the first
                                // element of each row, and a later row overwrites an earlier one.
                                routDistance = item1.distance.value / 1000;
                                break;
                            }
                        }
                    }

                    //Ortadaki ara tablo!
                    if (routDistance != -1)
                    {
                        // Caches only a found distance, so failed pairs are retried on the next
                        // call. The region keys come from GetBolge's BAYI_KODU, which matches the
                        // queried id whenever a row was found.
                        Db.ExecuteNonQuery(@"INSERT INTO PO_DB.DBO.IKI_BOLGE(TARIH, CIKIS_BOLGE, CIKIS_ENLEM, CIKIS_BOYLAM, VARIS_BOLGE, VARIS_ENLEM, 
                            VARIS_BOYLAM, ROUTE_DATA, ROUTE_KM, LS_FIRMA_ID)
                            VALUES(GETDATE(), @CIKIS_BOLGE, @CIKIS_ENLEM, @CIKIS_BOYLAM, @VARIS_BOLGE, @VARIS_ENLEM, 
                            @VARIS_BOYLAM, @ROUTE_DATA, @ROUTE_KM, @LS_FIRMA_ID)",
                                                                                   new CreaParameter("CIKIS_BOLGE", bolge.BAYI_KODU),
                                                                                   new CreaParameter("CIKIS_ENLEM", bolge.ENLEM),
                                                                                   new CreaParameter("CIKIS_BOYLAM", bolge.BOYLAM),
                                                                                   new CreaParameter("VARIS_BOLGE", bolge2.BAYI_KODU),
                                                                                   new CreaParameter("VARIS_ENLEM", bolge2.ENLEM),
                                                                                   new CreaParameter("VARIS_BOYLAM", bolge2.BOYLAM),
                                                                                   new CreaParameter("ROUTE_DATA", ""),
                                                                                   new CreaParameter("ROUTE_KM", routDistance),
                                                                                   new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    }
                }
                return routDistance;
            }
            catch (Exception exc)
            {
                // Swallowing the error lets route building go on; GetBolgeleriKarsilastir sorts a
                // -1 distance after every known distance.
                return -1;
            }
        }

        /// <summary>
        /// Loads the first uncancelled shipping location for a dealer code. UNVAN takes the
        /// customer title's SUBSTRING from 0 with length 15, which in SQL Server yields at most 14
        /// characters. MERKEZI is latitude, '%20', then longitude, ready to place in a URL.
        /// </summary>
        private CUSTOM_OPTIMIZASYON_BAYI_SON GetBolge(int bolgeId)
        {
            CUSTOM_OPTIMIZASYON_BAYI_SON result = new CUSTOM_OPTIMIZASYON_BAYI_SON();

            DbDataReader dr = Db.GetDataReader(@"
SELECT
MSY.ID,
(SELECT SUBSTRING(M.UNVAN, 0, 15) FROM PO_DB.dbo.MUSTERILER AS M WHERE M.BAYI_KODU = MSY.BAYI_KODU AND M.IPTAL_TARIHI IS NULL) AS UNVAN,
MSY.BAYI_KODU,
MSY.ENLEM,
MSY.BOYLAM,
MSY.SEVK_YERI_KODU,
CONVERT(NVARCHAR(50), MSY.ENLEM) + '%20' + CONVERT(NVARCHAR(50), MSY.BOYLAM) AS MERKEZI
FROM MUSTERILER_SEVK_YERLERI AS MSY
WHERE MSY.IPTAL_TARIHI IS NULL AND MSY.BAYI_KODU = @BAYI_KODU", new CreaParameter("BAYI_KODU", bolgeId));

            // Only the first row is read. A DBNull column becomes 0 or an empty string, and a
            // missing row leaves the new object as constructed.
            if (dr.Read())
            {
                result.ID = dr["ID"] == DBNull.Value ? 0 : (int)dr["ID"];
                result.BAYI_KODU = dr["BAYI_KODU"] == DBNull.Value ? 0 : (int)dr["BAYI_KODU"];
                result.SEVK_YERI_KODU = dr["SEVK_YERI_KODU"] == DBNull.Value ? 0 : (int)dr["SEVK_YERI_KODU"];
                result.BOYLAM = dr["BOYLAM"] == DBNull.Value ? 0 : (double)dr["BOYLAM"];
                result.ENLEM = dr["ENLEM"] == DBNull.Value ? 0 : (double)dr["ENLEM"];
                result.MERKEZI = dr["MERKEZI"] == DBNull.Value ? "" : (string)dr["MERKEZI"];
                result.UNVAN = dr["UNVAN"] == DBNull.Value ? "" : (string)dr["UNVAN"];
            }
            dr.Close();
            Db.CloseConnection();

            return result;
        }
        /// <summary>
        /// Returns the first entity matching the session's firm and the given ID; at least one
        /// match is needed, or the [0] index fails.
        /// </summary>
        private CUSTOM_OPTIMIZASYON_BOLGE GetBolge2(int bolgeId)
        {
            return GetCustomEntities<CUSTOM_OPTIMIZASYON_BOLGE>(new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                                                                               new CreaParameter("ID", bolgeId))[0];
        }

        /// <summary>
        /// Builds a route by greedy nearest neighbour: from the current region, it measures every
        /// remaining region and takes the closest. It records the leg, removes that region, and
        /// makes it the new origin. For a start S, with A 5 km away and B 3 km away, the first pass
        /// gives leg S→B at stage 20 with KM 3. The second pass gives B→A at stage 30. Returns one
        /// leg per input entry and costs n(n+1)/2 distance lookups.
        /// </summary>
        private COMPLEX_OPTIMIZASYON[] GetBolgeleriKarsilastir(COMPLEX_OPTIMIZASYON_BOLGE[] _bolgeler, int ilkBolge, int asama, int siparisId)
        {
            List<COMPLEX_OPTIMIZASYON> sonucList = new List<COMPLEX_OPTIMIZASYON>();
            List<COMPLEX_OPTIMIZASYON_BOLGE> diger_bolgeler = new List<COMPLEX_OPTIMIZASYON_BOLGE>();

            // Works on a copy so that removing visited regions leaves the caller's array
            // untouched.
            for (int i = 0; i < _bolgeler.Length; i++)
            {
                diger_bolgeler.Add(_bolgeler[i]);
            }

            // The loop ends only when no regions remain. At least one region is required, since
            // each pass reads the first element of the sorted list.
            while (true)
            {
                var sonuc = new List<COMPLEX_OPTIMIZASYON_BOLGE>();

                for (int i = 0; i < diger_bolgeler.Count; i++)
                {
                    COMPLEX_OPTIMIZASYON_BOLGE res = new COMPLEX_OPTIMIZASYON_BOLGE();
                    var km = GetBolgelerArasiKmBul(ilkBolge, diger_bolgeler[i].BOLGE_ID, asama);
                    res.MESAFE = km;
                    res.BOLGE_ID = diger_bolgeler[i].BOLGE_ID;
                    res.SIPARIS_ID = diger_bolgeler[i].SIPARIS_ID;
                    sonuc.Add(res);
                }

                // Unknown distances (-1) are mapped to int.MaxValue so they sort last. OrderBy is
                // stable, so tied distances keep input order.
                var _ilkBolge = sonuc.OrderBy(x => x.MESAFE == -1 ? int.MaxValue : x.MESAFE).ToList();

                COMPLEX_OPTIMIZASYON optimizasyonSonuc = new COMPLEX_OPTIMIZASYON();

                optimizasyonSonuc.ASAMA = asama;
                // KM can still be -1 when no distance to any remaining region could be found.
                optimizasyonSonuc.KM = _ilkBolge[0].MESAFE;
                CUSTOM_OPTIMIZASYON_BAYI_SON cikisBolge = GetBolge(ilkBolge);
                CUSTOM_OPTIMIZASYON_BAYI_SON varisBolge = GetBolge(_ilkBolge[0].BOLGE_ID);

                optimizasyonSonuc.CIKIS_BOLGE_ADI = cikisBolge.UNVAN;
                optimizasyonSonuc.CIKIS_BOLGE_ID = ilkBolge;
                // .Value throws if SEVK_YERI_KODU has no value; GetBolge sets it to 0 for a DBNull
                // column.
                optimizasyonSonuc.CIKIS_BOLGE_TESIS_ID = cikisBolge.SEVK_YERI_KODU.Value;
                // On the first leg this is the caller's value (-1 from GetOptimizasyon); after
                // that it is the previous destination's order id.
                optimizasyonSonuc.CIKIS_SIPARIS_ID = siparisId;
                optimizasyonSonuc.VARIS_BOLGE_ADI = varisBolge.UNVAN;
                optimizasyonSonuc.VARIS_BOLGE_ID = _ilkBolge[0].BOLGE_ID;
                optimizasyonSonuc.VARIS_BOLGE_TESIS_ID = varisBolge.SEVK_YERI_KODU.Value;
                optimizasyonSonuc.VARIS_SIPARIS_ID = _ilkBolge[0].SIPARIS_ID;

                sonucList.Add(optimizasyonSonuc);

                // Only the first entry with this region id is removed, so duplicate region ids
                // stay and are visited in later passes.
                var item = diger_bolgeler.Where(x => x.BOLGE_ID == _ilkBolge[0].BOLGE_ID);
                if (item != null && item.Count() > 0)
                {
                    diger_bolgeler.Remove(item.ToList()[0]);
                }

                // The chosen destination and its order id become the origin for the next pass.
                ilkBolge = _ilkBolge[0].BOLGE_ID;
                siparisId = _ilkBolge[0].SIPARIS_ID;
                
                asama += 10;

                if (diger_bolgeler.Count == 0)
                    break;
            }
            return sonucList.ToArray();
        }

        /// <summary>
        /// ID si istenen seferdeki iiki bölgenin optimizasyonunu yapar
        /// </summary>
        /// <param name="seferId"></param>
        /// <returns></returns>
        public CUSTOM_OPTIMIZASYON_SEFER[] GetOptimizasyonSefer(int seferId)
        {
            // Orders a trip's rows in two steps. The first stop is the dealer nearest to the first
            // row's terminal; each next stop is the dealer nearest to the previous one. Returns
            // the chosen rows in visit order, each with MESAFE set to the kilometres from the
            // previous stop. For rows A, B, C, if B is nearest the terminal, the next pass
            // measures from B's dealer to A and C.
            try
            {
                var selectSeferResult = GetCustomEntities<CUSTOM_OPTIMIZASYON_SEFER>(new CreaParameter("ID", seferId));

                // A null result returns null, but an empty array fails at selectSeferResult[0] and
                // is rethrown through CreateException.
                if (selectSeferResult == null)
                    return null;

                List<CUSTOM_OPTIMIZASYON_SEFER> data = new List<CUSTOM_OPTIMIZASYON_SEFER>();
                List<CUSTOM_OPTIMIZASYON_SEFER> result = new List<CUSTOM_OPTIMIZASYON_SEFER>();

                for (int i = 0; i < selectSeferResult.Length; i++)
                {
                    data.Add(selectSeferResult[i]);
                }

                // Type 1 matches neither 3 nor 2 in GetKarsilastir, so the origin is row 0's
                // terminal location.
                var secilenBayi = OptimizasyonBayileriKarsilastir(data, selectSeferResult[0], 1);

                if (secilenBayi == null)
                    return result.ToArray();

                result.Add(secilenBayi);

                // The remaining rows come back sorted by SIPARIS_ID without the chosen one, and
                // they replace data for the next pass.
                var cikar = OptimizasyonSeferSiparisSil(data, secilenBayi);

                if (cikar == null)
                    return result.ToArray();

                data.Clear();

                data.AddRange(cikar.ToArray());

                // There are n-1 passes, one for each row left after the first pick, so data is
                // empty exactly when the loop ends.
                var count = cikar.Count();
                for (int i = 0; i < count; i++)
                {
                    // Type 2 measures from the previously chosen row's dealer location.
                    secilenBayi = OptimizasyonBayileriKarsilastir(data, secilenBayi, 2);

                    if (secilenBayi == null)
                        return result.ToArray();

                    result.Add(secilenBayi);

                    var katsilastirmalar = OptimizasyonSeferSiparisSil(data, secilenBayi);

                    if (katsilastirmalar == null)
                        return result.ToArray();

                    data.Clear();

                    data.AddRange(katsilastirmalar.ToArray());

                }

                return result.ToArray();
            }
            catch (Exception exc)
            {
                throw CreateException(exc, EHataTipi.HATA);
            }

        }

         
        /// <summary>
        /// İki bölge arasındaki kilometreyi bulur
        /// </summary>
        /// <param name="baslangicData"></param>
        /// <param name="baslangicTur"></param>
        /// <param name="bitisData"></param>
        /// <param name="bitisTur"></param>
        /// <returns></returns>
        private int GetKarsilastir(CUSTOM_OPTIMIZASYON_SEFER baslangicData, int baslangicTur, CUSTOM_OPTIMIZASYON_SEFER bitisData, int bitisTur)
        {
            // Finds the kilometres between two trip rows, each read as one of three location
            // kinds. Type 3 uses the DONUS fields, type 2 the BAYI fields, and any other value the
            // TERMINAL fields. The same mapping builds the cache key, the URLs and the inserted
            // row. The chosen id fields are cast from nullable values and must be set.
            try
            {
                int routDistance = -1;

                // Daha önce Mesafe Hesaplandı Mı diye bakılıyor
                DbDataReader dr = Db.GetDataReader(@"
SELECT W.* FROM PO_DB.DBO.IKI_BOLGE AS W 
WHERE 
W.CIKIS_BOLGE_TURU = @CIKIS_BOLGE_TURU 
AND W.CIKIS_BOLGE_ID = @CIKIS_BOLGE_ID
AND W.VARIS_BOLGE_TURU = @VARIS_BOLGE_TURU
AND W.VARIS_BOLGE_ID = @VARIS_BOLGE_ID",
                                                                                   new CreaParameter("CIKIS_BOLGE_TURU", baslangicTur),
                                                                                   new CreaParameter("CIKIS_BOLGE_ID", baslangicTur == 3 ? (int)baslangicData.DONUS_BOLGE :
                                                                                                            (baslangicTur == 2 ? (int)baslangicData.BAYI_KODU : (int)baslangicData.TERMINAL_ID)),
                                                                                   new CreaParameter("VARIS_BOLGE_TURU", bitisTur),
                                                                                   new CreaParameter("VARIS_BOLGE_ID", bitisTur == 3 ? (int)bitisData.DONUS_BOLGE :
                                                                                                            (bitisTur == 2 ? (int)bitisData.BAYI_KODU : (int)bitisData.TERMINAL_ID)));
                // Only the first cached row is read; a NULL ROUTE_KM counts as not cached.
                if (dr.Read())
                {
                    routDistance = dr["ROUTE_KM"] == DBNull.Value ? -1 : (int)dr["ROUTE_KM"];
                }
                dr.Close();
                Db.CloseConnection();

                if (routDistance == -1)
                {
                    // Hiç Daha önce hesaplanmamış ise Bing haritalardan gelen bilgiyi kullanağız
                    try
                    {
                        // The KONUM strings go into the URL unchanged, so they must already be in
                        // the waypoint format the service accepts.
                        string url = "http://dev.virtualearth.net/REST/V1/Routes/Driving?o=json&wp.0=" +
                            (baslangicTur == 3 ? baslangicData.DONUS_KONUM : (baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicData.TERMINAL_KONUM))
                            + "&wp.1=" + (bitisTur == 3 ? bitisData.DONUS_KONUM : (bitisTur == 2 ? bitisData.BAYI_KONUM : bitisData.TERMINAL_KONUM))
                            + "&optmz=distance&rpo=Points&key=YOUR_BING_MAPS_KEY";

                        string dataAll = string.Empty;
                        HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(url);
                        httpWReq.AutomaticDecompression = DecompressionMethods.GZip;
                        using (HttpWebResponse response = (HttpWebResponse)httpWReq.GetResponse())
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    dataAll = reader.ReadToEnd();
                                }
                            }
                        }

                        RootObject rootData = JsonConvert.DeserializeObject<RootObject>(dataAll);

                        foreach (var item in rootData.resourceSets)
                        {
                            foreach (var item1 in item.resources)
                            {
                                // The last resource's distance wins, truncated to whole
                                // kilometres.
                                routDistance = (int)item1.travelDistance;
                            }
                        }
                    }
                    catch
                    {

                        // Unlike GetBolgelerArasiKmBul, a failure here is not turned into -1; it
                        // propagates through the outer catch as a CreateException.
                        string url = "https://maps.googleapis.com/maps/api/distancematrix/json?origins=" +
                            (baslangicTur == 3 ? baslangicData.DONUS_KONUM : (baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicData.TERMINAL_KONUM))
                            + "&destinations=" + (bitisTur == 3 ? bitisData.DONUS_KONUM : (bitisTur == 2 ? bitisData.BAYI_KONUM : bitisData.TERMINAL_KONUM))
                            + "";

                        string dataAll = string.Empty;
                        HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(url);
                        httpWReq.AutomaticDecompression = DecompressionMethods.GZip;
                        using (HttpWebResponse response = (HttpWebResponse)httpWReq.GetResponse())
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    dataAll = reader.ReadToEnd();
                                }
                            }
                        }

                        RootObjectGoogle rootData = JsonConvert.DeserializeObject<RootObjectGoogle>(dataAll);
                        foreach (var item in rootData.rows)
                        {
                            foreach (var item1 in item.elements)
                            {
                                // Metres are integer-divided by 1000, and the first element of
                                // each row is taken.
                                routDistance = item1.distance.value / 1000;
                                break;
                            }
                        }
                    }

                    //Ortadaki ara tablo!
                    if (routDistance != -1)
                    {
                        // Veritabanına yeni gelen bilgi kaydediliyor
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
",
                                                                                       new CreaParameter("CIKIS_BOLGE_TURU", baslangicTur),
                                                                                       new CreaParameter("CIKIS_BOLGE_ID", baslangicTur == 3 ? baslangicData.DONUS_BOLGE :
                                                                                       (baslangicTur == 2 ? (int?)(baslangicData.BAYI_KODU.Value) : (int?)(baslangicData.TERMINAL_ID.Value))),
                                                                                       new CreaParameter("CIKIS_ENLEM", baslangicTur == 3 ? baslangicData.DONUS_ENLEM :
                                                                                       (baslangicTur == 2 ? (double?)(baslangicData.BAYI_ENLEM.Value) : (double?)(baslangicData.TERMINAL_ENLEM.Value))),
                                                                                       new CreaParameter("CIKIS_BOYLAM", baslangicTur == 3 ? baslangicData.DONUS_BOYLAM :
                                                                                       (baslangicTur == 2 ? (double?)(baslangicData.BAYI_BOYLAM.Value) : (double?)(baslangicData.TERMINAL_BOYLAM.Value))),
                                                                                       new CreaParameter("CIKIS_BOLGE_KONUM", baslangicTur == 3 ? baslangicData.DONUS_KONUM :
                                                                                       (baslangicTur == 2 ? baslangicData.BAYI_KONUM : baslangicData.TERMINAL_KONUM)),
                                                                                       new CreaParameter("VARIS_BOLGE_TURU", bitisTur),
                                                                                       new CreaParameter("VARIS_BOLGE_ID", bitisTur == 3 ? bitisData.DONUS_BOLGE.Value :
                                        (bitisTur == 2 ? (int)bitisData.BAYI_KODU.Value : (int)bitisData.TERMINAL_ID.Value)),
                                                                                       new CreaParameter("VARIS_ENLEM", bitisTur == 3 ? bitisData.DONUS_ENLEM.Value :
                                        (bitisTur == 2 ? bitisData.BAYI_ENLEM.Value : bitisData.TERMINAL_ENLEM.Value)),
                                                                                       new CreaParameter("VARIS_BOYLAM", bitisTur == 3 ? bitisData.DONUS_BOYLAM.Value :
                                        (bitisTur == 2 ? bitisData.BAYI_BOYLAM.Value : bitisData.TERMINAL_BOYLAM.Value)),
                                                                                       new CreaParameter("VARIS_BOLGE_KONUM", bitisTur == 3 ? bitisData.DONUS_KONUM :
                                                                                       (bitisTur == 2 ? bitisData.BAYI_KONUM : bitisData.TERMINAL_KONUM)),
                                                                                       new CreaParameter("ROUTE_DATA", ""),
                                                                                       new CreaParameter("ROUTE_KM", routDistance),
                                                                                       new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID));
                    }
                }
                // This is -1 when Bing replied without resources; in that case nothing is cached.
                return routDistance;
            }
            catch (Exception exc)
            {
                throw CreateException(exc, EHataTipi.HATA);
            }
        }

        /// <summary>
        /// Optimize işlemi tamamlandıktan sonra hesaplananı sefer listesinden çıkarıyor.
        /// </summary>
        /// <param name="data">Optimize edilecek liste</param>
        /// <param name="d">Her optimizeden bir bayi, liste bir bayi eksilerek geliyor</param>
        /// <returns></returns>
        private List<CUSTOM_OPTIMIZASYON_SEFER> OptimizasyonSeferSiparisSil(List<CUSTOM_OPTIMIZASYON_SEFER> data, CUSTOM_OPTIMIZASYON_SEFER d)
        {
            // Returns a new list with data sorted by SIPARIS_ID, minus the first element that
            // equals d. The input list is not changed, a null input gives null, and an absent d
            // leaves the full sorted list.
            try
            {
                if (data == null)
                    return null;
                List<CUSTOM_OPTIMIZASYON_SEFER> result = new List<CUSTOM_OPTIMIZASYON_SEFER>();

                result.AddRange(data.OrderBy(x => x.SIPARIS_ID).ToArray());

                result.Remove(d);

                return result;
            }
            catch (Exception exc)
            {
                throw CreateException(exc, EHataTipi.HATA);
            }
        }

        /// <summary>
        /// Her optimize adımında bir önceki adımda eksilmiş olarak gelen data listesindeki bayiler ile yapılan optimize işlemi
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bolge"></param>
        /// <param name="baslangicId"></param>
        /// <returns></returns>
        private CUSTOM_OPTIMIZASYON_SEFER OptimizasyonBayileriKarsilastir(List<CUSTOM_OPTIMIZASYON_SEFER> data, CUSTOM_OPTIMIZASYON_SEFER bolge, int baslangicId)
        {
            // Measures from bolge, read as location type baslangicId, to every row's dealer
            // location (type 2). It writes each distance into that entry's MESAFE and returns the
            // entry with the smallest value; ties keep list order. An empty data list fails at the
            // [0] index and is rethrown through CreateException.
            try
            {
                List<CUSTOM_OPTIMIZASYON_SEFER> list = new List<CUSTOM_OPTIMIZASYON_SEFER>();

                for (int i = 0; i < data.Count; i++)
                {
                    var mesafe = GetKarsilastir(bolge, baslangicId, data[i], 2);

                    var _data = data[i];

                    _data.MESAFE = mesafe;
                    list.Add(_data);
                }

                var orderResult = list.OrderBy(x => x.MESAFE);

                if (orderResult == null)
                    return null;

                // The first element of the ascending order is the nearest candidate.
                var result = orderResult.ToArray()[0];


                return result;
            }
            catch (Exception exc)
            {
                throw CreateException(exc, EHataTipi.HATA);
            }
        }
    }
}

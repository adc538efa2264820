/*
 * Builds the tracking summary for one trip (sefer). It collects the departure facilities of the
 * trip's shipments with their coordinates, then reads the trip's raw GPS tracking rows. It walks
 * those rows in time order and produces two kinds of COMPLEX_DURAKLAMA record: "D-" stops
 * (DURAKLAMA=1) and "C-" gaps between readings (DURAKLAMA=0). All results go into a single
 * COMPLEX_SEFER_ATS_DETAY. Any exception is wrapped by CreateException and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Xml.Schema;

using MirolorFramework.BLBase;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.CommonClasses;
using MirolorFramework.CacheManager;

using System.Data.Common;

using System.Web;

using MessagingToolkit.QRCode;
using MessagingToolkit.QRCode.Codec;
using MessagingToolkit.QRCode.Codec.Data;

using System.ServiceModel;
using System.ServiceModel.Activation;

using Newtonsoft.Json;
using System.Net.Http;


namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        public COMPLEX_SEFER_ATS_DETAY GetSeferAtsDetay(int seferId)
        {
            try
            {
                COMPLEX_SEFER_ATS_DETAY data = new COMPLEX_SEFER_ATS_DETAY();
                List<COMPLEX_DURAKLAMA> durakData = new List<COMPLEX_DURAKLAMA>();
                // If no shipments are returned, TESISLER ends up as an empty array rather than
                // null.
                SEFER_SEVKIYATLAR[] sevkiyatList = GetEntities<SEFER_SEVKIYATLAR>("SEFER_ID=@SEFER_ID", new CreaParameter[] { new CreaParameter("SEFER_ID", seferId) });
                List<COMPLEX_DURAKLAMA> tesisList = new List<COMPLEX_DURAKLAMA>();
                if(sevkiyatList != null)
                {
                    for(int i=0; i<sevkiyatList.Length; i++)
                    {
                        COMPLEX_DURAKLAMA tesis = new COMPLEX_DURAKLAMA();
                        // Each shipment's CIKIS_TESIS_ID is looked up separately, limited to the
                        // session's LS_FIRMA_ID. Shipments sharing a facility add that facility
                        // more than once, and unmatched IDs are skipped.
                        CUSTOM_OPTIMIZASYON_BOLGE tesisBilgisi = GetCustomEntities<CUSTOM_OPTIMIZASYON_BOLGE>(new CreaParameter[] { new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("ID", sevkiyatList[i].CIKIS_TESIS_ID) })?.FirstOrDefault();
                        if (tesisBilgisi != null)
                        {
                            tesis.ADI = tesisBilgisi.ADI;
                            tesis.ENLEM = Convert.ToDouble(tesisBilgisi.ENLEM.Replace(".", ","));
                            tesis.BOYLAM = Convert.ToDouble(tesisBilgisi.BOYLAM.Replace(".", ","));
                            tesisList.Add(tesis);
                        }
                    }
                }
                data.TESISLER = tesisList.ToArray();

                List<TAKIP_VERI> dataList = new List<TAKIP_VERI>();
                // Each DBNull column is mapped to an empty string, zero or null, so later code
                // never sees DBNull.
                DbDataReader dr = Db.GetDataReader("SELECT * FROM PO_DB.DBO.TAKIP_VERI WHERE SEFER_ID = @SEFER_ID", new CreaParameter("SEFER_ID", seferId));
                while (dr.Read())
                {
                    TAKIP_VERI veri = new TAKIP_VERI();
                    veri.ADRES = dr["ADRES"] == DBNull.Value ? "" : (string)dr["ADRES"];
                    veri.BOYLAM = dr["BOYLAM"] == DBNull.Value ? 0.0 : (double)dr["BOYLAM"];
                    veri.ENLEM = dr["ENLEM"] == DBNull.Value ? 0.0 : (double)dr["ENLEM"];
                    veri.HIZ = dr["HIZ"] == DBNull.Value ? 0 : (int)dr["HIZ"];
                    veri.ID = dr["ID"] == DBNull.Value ? 0 : (long)dr["ID"];
                    veri.KM = dr["KM"] == DBNull.Value ? 0 : (int)dr["KM"];
                    veri.PLAKA = dr["PLAKA"] == DBNull.Value ? "" : (string)dr["PLAKA"];
                    veri.SEFER_ID = dr["SEFER_ID"] == DBNull.Value ? 0 : (long)dr["SEFER_ID"];
                    veri.SURUCU = dr["SURUCU"] == DBNull.Value ? "" : (string)dr["SURUCU"];
                    veri.TARIH = dr["TARIH"] == DBNull.Value ? null : (DateTime?)dr["TARIH"];
                    dataList.Add(veri);
                }
                dr.Close();
                // The reader and connection are closed only on this success path. An exception in
                // the read loop goes straight to the catch block.
                Db.CloseConnection();
                // With no tracking rows, TAKIP_VERI and COMPLEX_DURAKLAMA stay as the constructor
                // left them.
                if (dataList != null && dataList.Count > 0)
                {
                    // Stop detection depends on this chronological order, because each step
                    // compares a row with the one before it.
                    dataList = dataList.OrderBy(x => x.TARIH).ToList();
                    data.TAKIP_VERI = dataList.ToArray();
                    // The thresholds are minutes (min) and speed (maxKm). Speed exactly 5 opens no
                    // stop and does not close one.
                    int min = 10;
                    int maxKm = 5;
                    bool startData = true;
                    int? oncekiHiz = 0;

                    DateTime? durakBaslangic = null;
                    double? durakEnlem = 0;
                    double? durakBoylam = 0;

                    DateTime? yavasBaslangic = null;

                    for (int i = 0; i < dataList.Count; i++)
                    {
                        // The first row only seeds the previous speed. Detection starts from the
                        // second row.
                        if (startData == true)
                        {
                            oncekiHiz = dataList[i].HIZ;
                            startData = false;
                        }
                        else
                        {
                            // Minutes since the open stop began, or 0 if no stop is open, so the
                            // close branch cannot fire without an open stop.
                            double fark = ((DateTime)dataList[i].TARIH - ((DateTime)(durakBaslangic == null ? dataList[i].TARIH : durakBaslangic))).TotalMinutes;
                            // yavasBaslangic always holds the previous row's time (set at the
                            // bottom of the loop), so fark1 is the gap between consecutive
                            // readings.
                            double fark1 = ((DateTime)dataList[i].TARIH - ((DateTime)(yavasBaslangic == null ? dataList[i].TARIH : yavasBaslangic))).TotalMinutes;

                            // The test uses the previous row's speed, so a stop opens at the row
                            // after the first slow reading.
                            if (oncekiHiz < maxKm && durakBaslangic == null)
                            {
                                durakBaslangic = dataList[i].TARIH;
                                durakEnlem = (double)dataList[i].ENLEM;
                                durakBoylam = (double)dataList[i].BOYLAM;
                            }
                            else if (oncekiHiz > maxKm && fark > min)
                            {
                                // Example: speeds 0 at 10:00, 0 at 10:01, 40 at 10:15, 50 at
                                // 10:16. A stop opens at 10:01. At 10:16 the previous speed is 40
                                // and fark is 15, so a stop from 10:01 to 10:16 is emitted.
                                COMPLEX_DURAKLAMA durak = new COMPLEX_DURAKLAMA();
                                durak.BASLANGIC_TARIHI = durakBaslangic;
                                durak.BITIS_TARIHI = dataList[i].TARIH;
                                durak.BOYLAM = (double)durakBoylam;
                                durak.ENLEM = (double)durakEnlem;
                                durak.ADRES = dataList[i].ADRES;
                                durak.DURAKLAMA = 1;
                                // The "hh" format keeps only the hours within a day, so a 25-hour
                                // span prints as "01:00:00".
                                durak.IHLAL_SURESI = "D-" + ((DateTime)dataList[i].TARIH - (DateTime)durakBaslangic).ToString("hh\\:mm\\:ss");
                                durakData.Add(durak);
                                // YENİ DURAKLAMA HESABINA BAŞLAMAK İÇİN
                                durakBaslangic = null;
                                durakEnlem = 0;
                                durakBoylam = 0;
                            }
                            else if (oncekiHiz > maxKm)
                            {
                                // Once moving above the threshold, a stop shorter than min is
                                // discarded without a record.
                                durakBaslangic = null;
                                durakEnlem = 0;
                                durakBoylam = 0;
                            }

                            // A gap over 10 minutes is reported even while a stop is open. In the
                            // example, 10:01 to 10:15 yields "C-00:14:00".
                            if (fark1 > 10)
                            {
                                // These shared fields also hold an open stop's position, so a
                                // later "D-" record takes this row's coordinates. In the example,
                                // the 10:01 stop reports the 10:15 row's position.
                                durakEnlem = (double)dataList[i].ENLEM;
                                durakBoylam = (double)dataList[i].BOYLAM;

                                COMPLEX_DURAKLAMA durak = new COMPLEX_DURAKLAMA();
                                durak.BASLANGIC_TARIHI = yavasBaslangic;
                                durak.BITIS_TARIHI = dataList[i].TARIH;
                                durak.BOYLAM = (double)durakBoylam;
                                durak.ENLEM = (double)durakEnlem;
                                durak.ADRES = dataList[i].ADRES;
                                durak.DURAKLAMA = 0;
                                durak.IHLAL_SURESI = "C-" + ((DateTime)dataList[i].TARIH - (DateTime)yavasBaslangic).ToString("hh\\:mm\\:ss");
                                durakData.Add(durak);
                                yavasBaslangic = null;
                            }

                            oncekiHiz = dataList[i].HIZ;
                            // This reassignment overrides the null set above, so the next gap is
                            // always measured from this row.
                            yavasBaslangic = dataList[i].TARIH;
                        }
                    }

                    data.COMPLEX_DURAKLAMA = durakData.ToArray();
                }
                return data;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, EHataTipi.Normal, "GetSeferAtsDetay", true);
            }
        }
    }
}

/*
 * Builds data for the order screens in two ways. The first is a route analysis for one order
 * within a trip: it picks the leg the order belongs to, reads the vehicle's GPS messages for that
 * leg's time window, and looks up the stored dealer-to-dealer route for comparison. The second is
 * customer-level order request lists, each carrying its dealer requests, the vehicle plates
 * assigned to it, its order numbers, and any open stop records. Each direct query closes its
 * reader and then the connection before the code continues. Every public method passes caught
 * exceptions through CreateException and throws the result.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using MessagingToolkit.QRCode.Helper;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>
    /// Bu sınıf ISiparisIL.cs tarafından yoğurtulan SiparisBL sınıfının Business layer'a ait(bu katmanla ilgili) bütün metotlarını içinde barındırır. 
    /// Bu sınıfta programımızın iş akışıyla ilgili kodlar veya kurallar bulunur.
    /// </summary>
    public partial class SiparisBL : MirolorFramework.BLBase.BusinessLayerBase,NorveTor.SiparisYonetimi.IBusinessLayer.ISiparisBL{
		#region "CONSTANTS"

		#endregion

		#region "var Declaration"

		#endregion

		#region "Constructors"

		#endregion
		/// <summary>
		/// Returns an empty result object when the trip has no rows or no row has ID equal to
		/// siparisId. Otherwise the order's ROW_NO decides which leg is analysed, so rows are
		/// expected to be numbered 1..rowCount in visiting order.
		/// </summary>
		public CUSTOM_SEFER_ROTA_ANALIZ_DATA GetSeferRotaAliziRota(int seferId, int siparisId)
        {
            try {
                CUSTOM_SEFER_ROTA_ANALIZ_DATA result = new CUSTOM_SEFER_ROTA_ANALIZ_DATA();
                var arac_rota = new List<CUSTOM_SEFER_ROTA_ANALIZ_DATA_ARAC_ROTA> ();
                var siparisler = GetCustomEntities<CUSTOM_SEFER_ROTA_ANALIZI_ROTA_HAZIRLIK>(
                                                       new CreaParameter ("SEFER_ID", seferId));
                if (siparisler != null && siparisler.Length > 0)
                {
                    DateTime? baslangicTarih = null;
                    DateTime? bitisTarih = null;
                    int? baslangicBayiKod = null;
                    int? bitisBayiKod = null;
                    // rowCount is the row count, used only to recognise the last stop by its
                    // ROW_NO.
                    var rowCount = siparisler.Length;
                    var siparis = siparisler.ToList().Find(x => x.ID == siparisId);
                    if (siparis != null)
                    {
                        // A first-row order covers the outbound leg from the region to its dealer,
                        // from loading time to unloading time. For example, YUKLEME_KM 1000 and
                        // VARIS_KM 1120 give ARAC_KM 120. When the trip has a single row, this
                        // branch wins, so the return leg is not analysed.
                        if (siparis.ROW_NO == 1) {
                            baslangicTarih = siparis.YUKLEME_TARIHI;
                            bitisTarih = siparis.TAHLIYE_TARIHI;
                            // The region's BOLGE_ID is used as the start code for the
                            // dealer-to-dealer route lookup further down.
                            baslangicBayiKod = siparis.BOLGE_ID;
                            bitisBayiKod = siparis.BAYI_KODU;
                            result.BASLANGIC_ENLEM = (double) siparis.BOLGE_ENLEM;
                            result.BASLANGIC_BOYLAM = (double)siparis.BOLGE_BOYLAM;
                            result.BITIS_ENLEM = (double)siparis.BAYI_ENLEM;
                            result.BITIS_BOYLAM = (double)siparis.BAYI_BOYLAM;
                            result.ARAC_KM = (int)siparis.VARIS_KM - (int)siparis.YUKLEME_KM;
                        } else if (siparis.ROW_NO == rowCount) {
                            baslangicTarih = siparis.TAHLIYE_TARIHI;
                            bitisTarih =  siparis.DONUS_TARIHI;
                            baslangicBayiKod = siparis.BAYI_KODU;
                            bitisBayiKod = siparis.BOLGE_ID;
                            result.BASLANGIC_ENLEM = (double)siparis.BAYI_ENLEM;
                            result.BASLANGIC_BOYLAM = (double)siparis.BAYI_BOYLAM;
                            result.BITIS_ENLEM = (double)siparis.BOLGE_ENLEM;
                            result.BITIS_BOYLAM = (double)siparis.BOLGE_BOYLAM;
                            result.ARAC_KM = (int)siparis.DONUS_KM - (int)siparis.VARIS_KM;                            
                        }
                        else {
                            // A middle stop's leg starts at the previous stop (ROW_NO - 1). For
                            // example, row 3 with VARIS_KM 1300 after row 2 with VARIS_KM 1210
                            // gives ARAC_KM 90.
                            var onceki = siparisler.ToList().Find(x => x.ROW_NO == siparis.ROW_NO - 1);
                            baslangicTarih = onceki.TAHLIYE_TARIHI;
                            bitisTarih = siparis.TAHLIYE_TARIHI;
                            baslangicBayiKod = onceki.BAYI_KODU;
                            bitisBayiKod = siparis.BAYI_KODU;
                            result.BASLANGIC_ENLEM = (double)onceki.BAYI_ENLEM;
                            result.BASLANGIC_BOYLAM = (double)onceki.BAYI_BOYLAM;
                            result.BITIS_ENLEM = (double)siparis.BAYI_ENLEM;
                            result.BITIS_BOYLAM = (double)siparis.BAYI_BOYLAM;
                            result.ARAC_KM = (int)siparis.VARIS_KM - (int)onceki.VARIS_KM;
                        }

                        // Counts consecutive zero-speed GPS points, so that a parked vehicle
                        // contributes only its first stationary point.
                        int gpsRota = 0;
                        // Reads the vehicle's GPS messages by IMEI within the leg's time window,
                        // in time order, so the kept points form a path.
                        var CIKIS_IRT = Db.GetDataReader(@"
                            select
                            g.TARIH,
                            g.HIZ,
                            g.YON,
                            g.ENLEM,
                            g.BOYLAM,
                            g.MESAFE
                            from TRACING_DB.dbo.ARAC_TAKIP_GELEN_MESAJLAR_90 g
                            where g.TARIH >= @ILK_TARIH and g.TARIH <= @SON_TARIH and g.IMEI = @IMEI
                            order by g.TARIH",
                            new CreaParameter("ILK_TARIH", baslangicTarih),
                            new CreaParameter("SON_TARIH", bitisTarih),
                            new CreaParameter("IMEI", siparis.IMEI));
                        while (CIKIS_IRT.Read())
                        {
                            var dataRow = new CUSTOM_SEFER_ROTA_ANALIZ_DATA_ARAC_ROTA ();
                            dataRow.BOYLAM = CIKIS_IRT["BOYLAM"] == DBNull.Value ? 0 : (double)CIKIS_IRT["BOYLAM"];
                            dataRow.ENLEM = CIKIS_IRT["ENLEM"] == DBNull.Value ? 0 : (double)CIKIS_IRT["ENLEM"];
                            dataRow.HIZ = CIKIS_IRT["HIZ"] == DBNull.Value ? 0 : (int)CIKIS_IRT["HIZ"];
                            dataRow.YON = CIKIS_IRT["YON"] == DBNull.Value ? 0 : (int)CIKIS_IRT["YON"];
                            dataRow.MESAFE = CIKIS_IRT["MESAFE"] == DBNull.Value ? 0 : (int)CIKIS_IRT["MESAFE"];
                            // For speeds 40, 0, 0, 0, 30 the counter goes 0, 1, 2, 2… more exactly
                            // 0, 1, 2, 3, 0. As a result, the 40, the first 0 and the 30 are kept.
                            if (dataRow.HIZ == 0) {
                                gpsRota++;
                            }
                            else {
                                gpsRota = 0;
                            }
                            // Points with no positive MESAFE are dropped, which also keeps them
                            // out of the min/max used for GPS_KM.
                            if (gpsRota <= 1 && dataRow.MESAFE > 0) {
                                arac_rota.Add(dataRow);
                            }
                        }
                        CIKIS_IRT.Close();
                        Db.CloseConnection ();

                        result.ARAC_ROTA = arac_rota.ToArray();
                        if(arac_rota.Count > 0)
                        {
                            // MESAFE is treated as a running counter, so the distance travelled is
                            // its spread over the kept points. For example, 5200 to 5320 gives
                            // 120. An empty list gives 0 rather than letting Max/Min throw on an
                            // empty sequence.
                            result.GPS_KM = arac_rota.Max(x => x.MESAFE) - arac_rota.Min(x => x.MESAFE);
                        }
                        else
                        {
                            result.GPS_KM = 0;
                        }
                        // Looks up the stored route and distance between the leg's start and end
                        // codes; only the first matching row is used.
                        var baglantiYok = Db.GetDataReader(@"
                            select
                            b.ROUTE_KOORDINATLAR,
                            b.MESAFE,
                            b.SURE
                            from PO_DB.dbo.BAYILER_ARASI b
                            where 
                            b.CIKIS_BAYI_KODU = @CIKIS_BAYI_KODU
                            and b.VARIS_BAYI_KODU = @VARIS_BAYI_KODU",
                            new CreaParameter("CIKIS_BAYI_KODU", baslangicBayiKod),
                            new CreaParameter("VARIS_BAYI_KODU", bitisBayiKod));
                        if (baglantiYok.Read ()) {
                            result.MATRIS_ROTA = baglantiYok["ROUTE_KOORDINATLAR"] == DBNull.Value ? "" : (string)baglantiYok["ROUTE_KOORDINATLAR"];
                            // MESAFE is divided by 1000 and rounded by Convert.ToInt32, which
                            // rounds halves to even: 12500 gives 12 and 13500 gives 14.
                            result.MATRIS_KM = baglantiYok["MESAFE"] == DBNull.Value ? 0 : Convert.ToInt32((double)baglantiYok["MESAFE"] / 1000d);
                        }
                        baglantiYok.Close ();
                        Db.CloseConnection ();

                        // Turns a stored array text such as ["a","b","c"] into a;b;c by stripping
                        // the outer bracket-quotes and replacing each quote-comma-quote separator
                        // with a semicolon.
                        result.MATRIS_ROTA = result.MATRIS_ROTA.Replace ("[\"", "").Replace ("\"]", "").Replace ("\",\"",";");
                    }
                }
                return result;
            }
            catch (Exception ex) {
                // Every failure inside the method surfaces as whatever exception CreateException
                // builds from the caught one.
                throw CreateException(ex);
            }
        }

        /// <summary>
        /// For each customer row, this sets ROW_ID to its array index and loads its dealer requests
        /// by E_ORDER_SIPARIS_NO. It then builds two " - " joined strings, PLAKA and ORDER_NUMBER.
        /// The query itself is always run with fixed filter values (customer 0, terminal "null",
        /// order 0).
        /// </summary>
        public DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI[] GetDatSiparisTalapleriMusteri(DateTime tarih, string dolumTerminali)
        {
            try
            {
                DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI[] musteriler = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI>(
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("MUSTERI_NO", 0),
                    new CreaParameter("DOLUM_TERMINALI", "null"),
                    new CreaParameter("E_ORDER_SIPARIS_NO", 0));
                if (musteriler != null && musteriler.Length > 0)
                {
                    for (int i = 0; i < musteriler.Length; i++)
                    {
                        musteriler[i].ROW_ID = i;
                        musteriler[i].BAYI_TALEPLERI = GetDatSiparisTalapleri(tarih, 0, musteriler[i].E_ORDER_SIPARIS_NO);
                        for (int ii = 0; ii < musteriler[i].BAYI_TALEPLERI.Length; ii++)
                        {
                            // Each child dealer request gets its parent customer's ROW_ID, so the
                            // two lists can be matched by that value.
                            musteriler[i].BAYI_TALEPLERI[ii].ROW_ID = musteriler[i].ROW_ID;
                        }
                        // Selects the plate of the vehicle on each non-cancelled planned-trip
                        // order for this request; the outer GROUP BY leaves each plate once.
                        var PLAKA = Db.GetDataReader(@"
                        select
                        w.PLAKA
                        from
                        (
                        select
                        (select top 1 a.PLAKA from PO_DB.dbo.ARACLAR as a where exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN as p where p.ID = sip.SEFER_PLANLANAN_ID and p.ARAC_ID = a.ID)) as PLAKA
                        from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER as sip
                        where sip.IPTAL_TARIHI is null and sip.E_ORDER_TALEP_ID = @E_ORDER_TALEP_ID
                        ) as w group by w.PLAKA

                        ",
                            new CreaParameter("E_ORDER_TALEP_ID", musteriler[i].E_ORDER_SIPARIS_NO));
                        while (PLAKA.Read())
                        {
                            // The ternary wraps the concatenation, so a null plate adds nothing
                            // and every other plate adds itself plus " - ".
                            musteriler[i].PLAKA += PLAKA["PLAKA"] == DBNull.Value ? "" : (string)PLAKA["PLAKA"] + " - ";
                        }
                        PLAKA.Close();
                        Db.CloseConnection();
                        // Removes the trailing three-character " - ": "34AB123 - 06CD456 - "
                        // becomes "34AB123 - 06CD456".
                        if (!string.IsNullOrEmpty(musteriler[i].PLAKA))
                            musteriler[i].PLAKA = musteriler[i].PLAKA.Substring(0, musteriler[i].PLAKA.Length - 3);
                        // The dealer requests' order numbers, grouped and sorted, are joined once
                        // each. An empty key adds no separator, and the last " - " is trimmed as
                        // for PLAKA.
                        var groups = musteriler[i].BAYI_TALEPLERI.GroupBy(order => order.ORDER_NUMBER).OrderBy(newGroup => newGroup.Key);
                        if (groups != null) {
                            foreach (var grupitem in groups) {
                                musteriler[i].ORDER_NUMBER += grupitem.Key.ToString() + (string.IsNullOrEmpty(grupitem.Key.ToString())?"":" - ");
                            }
                            if (!string.IsNullOrEmpty(musteriler[i].ORDER_NUMBER))
                            musteriler[i].ORDER_NUMBER = musteriler[i].ORDER_NUMBER.Substring (0, musteriler[i].ORDER_NUMBER.Length - 3);
                        }
                    }
                }
                return musteriler;
            }
            catch (Exception ex)
            {
                throw CreateException(ex);
            }
        }

        /// <summary>
        /// Runs the same customer query as GetDatSiparisTalapleriMusteri, but without loading
        /// dealer requests, plates or order numbers. On error it passes that method's name and
        /// extra arguments to CreateException.
        /// </summary>
        public DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI[] GetDatSiparisTalapleriMusteri2(DateTime tarih, string dolumTerminali)
        {
            try
            {
                var musteriler = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI>(
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("MUSTERI_NO", 0),
                    new CreaParameter("DOLUM_TERMINALI", "null"),
                    new CreaParameter("E_ORDER_SIPARIS_NO", 0));
                return musteriler;
            }
            catch (Exception ex)
            {
                throw CreateException(ex, default(EHataTipi), "GetDatSiparisTalapleriMusteri", true);
            }
        }

        /// <summary>
        /// Loads dealer requests for the given date, customer number and e-order number, with ID
        /// fixed to 0. It then attaches the still-open stop records to each request.
        /// </summary>
        public DAT_SIPARIS_BAYI_TALEPLERI[] GetDatSiparisTalapleri(DateTime tarih, int musteriNo, string eOrderNo)
        {
            try
            {
                var siparisler = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI>(
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("ID", 0),
                    new CreaParameter("MUSTERI_NO", musteriNo),
                    new CreaParameter("E_ORDER_SIPARIS_NO", eOrderNo));
                for (int i = 0; i < siparisler.Length; i++)
                {
                    // Only stops with no KALDIRILDIGI_TARIH, meaning ones not yet lifted, are
                    // fetched for the request's ORDER_NUMBER.
                    var durdurmalar = GetEntities<SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR>("ORDER_NUMBER = @ORDER_NUMBER and KALDIRILDIGI_TARIH is null",
                                        new CreaParameter("ORDER_NUMBER", siparisler[i].ORDER_NUMBER));
                    if(durdurmalar != null && durdurmalar.Length > 0)
                    {
                        for (int ii = 0; ii < durdurmalar.Length; ii++)
                        {
                            // The placement time is copied into a display string. For example, 5
                            // March at 14:07 becomes "05.03.yyyy 14:07" with the year filled in.
                            durdurmalar[ii]._KONULDUGU_TARIH = durdurmalar[ii].KONULDUGU_TARIH.Value.ToString("dd.MM.yyyy HH:mm");
                        }
                        // DURDURMALAR is assigned only when at least one open stop exists;
                        // otherwise the request keeps whatever value it already had.
                        siparisler[i].DURDURMALAR = durdurmalar;
                    }
                }
                return siparisler;
            }
            catch (Exception ex)
            {
                throw CreateException(ex);
            }
        }
    }
}

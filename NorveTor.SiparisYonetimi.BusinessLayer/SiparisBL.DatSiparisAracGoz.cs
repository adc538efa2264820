/*
 * Reads and writes the loading of dealer orders into vehicle compartments for the session's
 * company, as part of the SiparisBL business layer. GetDatSiparisAracGoz only reads compartment
 * rows for a plan, date and vehicle. SeveDatSiparisAracGoz runs in order: it rejects an order
 * already tied to another plan, creates the plan when none is given, inserts the plan-order row
 * for one compartment, flags the dealer request and resets the plan's approval. It then rereads
 * the request, the vehicle load summaries and the customer with its requests, and returns them
 * together. Both methods take the company filter from LsSession.LS_FIRMA_ID and wrap any failure
 * with CreateException.
 */
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : MirolorFramework.BLBase.BusinessLayerBase, ISiparisBL
    {
        /// <summary>
        /// Returns compartment rows from a parameterised custom query keyed by date, session
        /// company, vehicle and plan; there is no filtering in this code.
        /// </summary>
        public DAT_SIPARIS_ARACLAR_GOZ[] GetDatSiparisAracGoz(int planId, DateTime tarih, int aracId)
        {
            try
            {
                return GetCustomEntities<DAT_SIPARIS_ARACLAR_GOZ>(new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("ARAC_ID", aracId),
                    new CreaParameter("PLAN_ID", planId));
            }
            catch (Exception ex)
            {
                // The original exception is wrapped with the method name and rethrown, so callers
                // never receive a raw data-layer exception from here.
                throw CreateException(ex, EHataTipi.OzelTitanimli, "GetDatSiparisAracGoz", true);
            }
        }

        public COMPLEX_DAT_SIPARIS_ARAC_GOZ SeveDatSiparisAracGoz(int planId, int talepId, int aracId, int gozNo, double miktar)
        {
            // Collects step markers such as "1,2,3," as work proceeds, so a caught exception shows
            // how far the method got.
            var innerFunctionLog = "";

            try
            {
                // Looks for the same request on any plan other than planId, so re-saving within
                // the same plan passes this check.
                var getPlanTalep = GetEntities<SEFER_PLANLANAN_SIPARISLER>("TALEP_ID=@TALEP_ID AND SEFER_PLANLANAN_ID<>@SEFER_PLANLANAN_ID",
                    new CreaParameter("TALEP_ID", talepId),
                    new CreaParameter("SEFER_PLANLANAN_ID", planId));

                // Only a null result lets the save continue; otherwise a DTO carrying just
                // VALIDATION_MESSAGE is returned and nothing is written.
                if(getPlanTalep != null)
                    return new COMPLEX_DAT_SIPARIS_ARAC_GOZ { VALIDATION_MESSAGE = "Seçtiğiniz sipariş daha önce bir araça yüklenmiş !!!" };

                var getBayiTalep = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID", new CreaParameter("ID", talepId));
                var getAracBilgi = GetEntities<ARACLAR>("ID=@ID", new CreaParameter("ID", aracId));
                innerFunctionLog += $"1,";

                // A missing request makes the method return null after only reads; nothing has
                // been saved yet at that point.
                if (getBayiTalep != null && getBayiTalep.Length > 0)
                {
                    // Reads the first vehicle row, so aracId must match an existing vehicle. The
                    // new plate is written to the database by the SaveEntity call on the request
                    // further down.
                    getBayiTalep[0].PLAKA = getAracBilgi[0].PLAKA;

                    //Sefer Insert
                    if (planId == 0)
                        planId = SaveEntity(new SEFER_PLANLANAN
                        {
                            ARAC_ID = aracId,
                            BOLGE_ADI = "",
                            BOLGE_ID = 0,
                            ID = 0,
                            IPTAL_TARIHI = null,
                            KULLANICI_ADI_SOYADI = "",
                            KULLANICI_ID = LsSession.KULLANICI_ID,
                            LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                            OPERASYON_ID = 2,
                            TARIH = getBayiTalep[0].SEVKIYAT_TARIHI
                        }).ID;

                    //Sefer Siparisler Insert
                    SaveEntity(new SEFER_PLANLANAN_SIPARISLER
                    {
                        ACIKLAMA = getBayiTalep[0].ACIKLAMA,
                        ARAC_GOZ_NO = gozNo,
                        ARAC_ID = aracId,
                        BOLGE_ID = 0,
                        DOLUM_TESIS = getBayiTalep[0].DOLUM_TERMINALI,
                        DURUMU = 0,
                        E_ORDER_TALEP_ID = Convert.ToInt32(getBayiTalep[0].E_ORDER_SIPARIS_NO),
                        ID = 0,
                        IPTAL = 0,
                        EKLEME = 0,
                        ISTASYONUN_ADI = getBayiTalep[0].ISTASYON_ADI,
                        ISTASYON_NO = getBayiTalep[0].MUSTERI_NO,
                        ISTASYON_SEHIR = "",
                        LS_FIRMA_ID = LsSession.LS_FIRMA_ID,
                        MIKTAR = miktar,
                        ODEME_KOSULU = getBayiTalep[0].ODEME_KOSULU,
                        TALEP_ID = getBayiTalep[0].ID,
                        SEFER_SIPARIS_ID = 0,
                        URUN_CINSI = getBayiTalep[0].URUN_KODU,
                        YUKLEME_TARIHI = getBayiTalep[0].SEVKIYAT_TARIHI,
                        OPERASYON_ID = 2,
                        SEFER_PLANLANAN_ID = planId,
                        URUN_KESAFET = getBayiTalep[0].URUN_KESAFET,
                        SEVK_YERI_KODU = getBayiTalep[0].SEVK_YERI_KODU
                    });

                    // From here on the plan-order row exists, so a failure after this marker comes
                    // after data has been written.
                    innerFunctionLog += $"2,";

                    //Siparis Yuklendi Onayi
                    getBayiTalep[0].ORACLE = -1;
                    // ORACLE = -1 is saved together with the plate copied above, in a single
                    // SaveEntity call.
                    SaveEntity(getBayiTalep[0]);

                    // planId now always points to a saved plan, either the one passed in or the
                    // one just created, so this lookup is expected to return a row.
                    var getPlan = GetEntities<SEFER_PLANLANAN>("ID=@ID", new CreaParameter("ID", planId));
                    // Adding an order clears the plan's approval flag, so a plan that was approved
                    // needs approval again after each change.
                    getPlan[0].ONAY = 0;
                    SaveEntity(getPlan[0]);

                    innerFunctionLog += $"3,";

                    var dto = new COMPLEX_DAT_SIPARIS_ARAC_GOZ();

                    // MUSTERI_NO and E_ORDER_SIPARIS_NO are passed as 0 and the request is
                    // selected by ID on its shipment date.
                    var getTalep = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI>(new CreaParameter("TARIH", getBayiTalep[0].SEVKIYAT_TARIHI),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                        new CreaParameter("ID", talepId),
                        new CreaParameter("MUSTERI_NO", 0),
                        new CreaParameter("E_ORDER_SIPARIS_NO", 0));
                    innerFunctionLog += $"4,";

                    var getArac = GetCustomEntities<DAT_SIPARIS_ARACLAR>(new CreaParameter("TARIH", getBayiTalep[0].SEVKIYAT_TARIHI),
                        new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                        new CreaParameter("ID", aracId),
                        new CreaParameter("PLAN_ID", planId));
                    innerFunctionLog += $"5,";

                    // The load figures below are derived in memory on each returned row; nothing
                    // in this method saves them.
                    if (getArac != null && getArac.Length > 0)
                    {
                        var list = new System.Collections.Generic.List<DAT_SIPARIS_ARACLAR>(getArac);

                        for (int i = 0; i < list.Count; i++)
                        {
                            // Weight is litres times density, summed over the ten compartments and
                            // rounded to whole units. Example: 5000 × 0.83 + 3000 × 0.75 = 4150 +
                            // 2250 = 6400.
                            list[i].TOPLAM_YUKLEME_KG = Math.Round((double)((list[i].BIRINCI_GOZ_YUKLENEN_MIKTAR * list[i].BIRINCI_GOZ_URUN_KESAFET) 
                                + (list[i].IKINCI_GOZ_YUKLENEN_MIKTAR * list[i].IKINCI_GOZ_URUN_KESAFET) 
                                + (list[i].UCUNCU_GOZ_YUKLENEN_MIKTAR * list[i].UCUNCU_GOZ_URUN_KESAFET) 
                                + (list[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR * list[i].DORDUNCU_GOZ_URUN_KESAFET) 
                                + (list[i].BESINCI_GOZ_YUKLENEN_MIKTAR * list[i].BESINCI_GOZ_URUN_KESAFET) 
                                + (list[i].ALTINCI_GOZ_YUKLENEN_MIKTAR * list[i].ALTINCI_GOZ_URUN_KESAFET) 
                                + (list[i].YEDINCI_GOZ_YUKLENEN_MIKTAR * list[i].YEDINCI_GOZ_URUN_KESAFET) 
                                + (list[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR * list[i].SEKIZINCI_GOZ_URUN_KESAFET) 
                                + (list[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR * list[i].DOKUZUNCU_GOZ_URUN_KESAFET) 
                                + (list[i].ONUNCU_GOZ_YUKLENEN_MIKTAR * list[i].ONUNCU_GOZ_URUN_KESAFET)), 0);

                            // ISTIHAP_HADDI must have a value, because .Value throws on null; the
                            // throw is then reported through the catch block.
                            list[i].KALAN_YUKLEME_KG = list[i].ISTIHAP_HADDI.Value - list[i].TOPLAM_YUKLEME_KG;

                            list[i].TOPLAM_YUKLEME_LT = Math.Round((double)(list[i].BIRINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].IKINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].UCUNCU_GOZ_YUKLENEN_MIKTAR 
                                + list[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR 
                                + list[i].BESINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].ALTINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].YEDINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR 
                                + list[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR 
                                + list[i].ONUNCU_GOZ_YUKLENEN_MIKTAR), 0);

                            // A capacity of -1 counts as 0 in the total. Example: capacities
                            // 10000, 8000 and -1 give 18000.
                            list[i].ISTIHAP_HADDI_LT = Math.Round((double)((list[i].BIRINCI_GOZ_KAPASITE == -1 ? 0 : list[i].BIRINCI_GOZ_KAPASITE) 
                                + (list[i].IKINCI_GOZ_KAPASITE == -1 ? 0 : list[i].IKINCI_GOZ_KAPASITE) 
                                + (list[i].UCUNCU_GOZ_KAPASITE == -1 ? 0 : list[i].UCUNCU_GOZ_KAPASITE) 
                                + (list[i].DORDUNCU_GOZ_KAPASITE == -1 ? 0 : list[i].DORDUNCU_GOZ_KAPASITE) 
                                + (list[i].BESINCI_GOZ_KAPASITE == -1 ? 0 : list[i].BESINCI_GOZ_KAPASITE) 
                                + (list[i].ALTINCI_GOZ_KAPASITE == -1 ? 0 : list[i].ALTINCI_GOZ_KAPASITE) 
                                + (list[i].YEDINCI_GOZ_KAPASITE == -1 ? 0 : list[i].YEDINCI_GOZ_KAPASITE) 
                                + (list[i].SEKIZINCI_GOZ_KAPASITE == -1 ? 0 : list[i].SEKIZINCI_GOZ_KAPASITE) 
                                + (list[i].DOKUZUNCU_GOZ_KAPASITE == -1 ? 0 : list[i].DOKUZUNCU_GOZ_KAPASITE) 
                                + (list[i].ONUNCU_GOZ_KAPASITE == -1 ? 0 : list[i].ONUNCU_GOZ_KAPASITE)), 0);

                            // Remaining litres are capacity minus loaded litres. Example: 18000 -
                            // 8000 = 10000.
                            list[i].KALAN_YUKLEME_LT = list[i].ISTIHAP_HADDI_LT - list[i].TOPLAM_YUKLEME_LT;

                            // The counter restarts for each row, but it only takes effect for rows
                            // whose plate group has not been numbered yet.
                            int rowNumber = 1;

                            // Rows that share a plate are numbered once, when the first of them is
                            // reached. The flag makes later rows of the same group skip this step.
                            if (list[i].SIRA_NO_ISLEM == false)
                            {
                                list[i].SIRA_NO_ISLEM = true;

                                // The matches include the current row, because FindAll runs before
                                // any plate is renamed.
                                var getList = list.FindAll(x => x.PLAKA == list[i].PLAKA);

                                if (getList != null && getList.Count > 0)
                                {
                                    for (int z = 0; z < getList.Count; z++)
                                    {
                                        // Example: three rows with plate "34 ABC 12" become "34
                                        // ABC 12 - 1", "- 2" and "- 3". A plate that appears only
                                        // once still gets " - 1".
                                        getList[z].PLAKA = $"{getList[z].PLAKA} - {rowNumber}";
                                        getList[z].SIRA_NO_ISLEM = true;
                                        rowNumber += 1;
                                    }
                                }
                            }
                        }
                    }

                    innerFunctionLog += $"6,";

                    // The customer lookup uses the request's customer number and e-order number,
                    // and DOLUM_TERMINALI is passed as the literal string "null".
                    var getMusteriler = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI>(new CreaParameter("TARIH", getBayiTalep[0].SEVKIYAT_TARIHI),
                                                                                              new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                                                                                              new CreaParameter("MUSTERI_NO", getBayiTalep[0].MUSTERI_NO),
                                                                                              new CreaParameter("DOLUM_TERMINALI", "null"),
                                                                                              new CreaParameter("E_ORDER_SIPARIS_NO", getBayiTalep[0].E_ORDER_SIPARIS_NO));
                    innerFunctionLog += $"7,";

                    for (int i = 0; i < getMusteriler.Length; i++)
                    {
                        var item = getMusteriler[i];
                        // MUSTERI_NO and the shipment date are read with .Value, so both must be
                        // non-null for each customer row.
                        item.BAYI_TALEPLERI = GetDatSiparisTalapleri(getBayiTalep[0].SEVKIYAT_TARIHI.Value,
                                                                     getMusteriler[i].MUSTERI_NO.Value,
                                                                     getMusteriler[i].E_ORDER_SIPARIS_NO);
                        // The inner loop gives every customer row its zero-based index as ROW_ID.
                        // It runs again on each outer pass and assigns the same values each time.
                        if (getMusteriler != null && getMusteriler.Length > 0)
                        {
                            for (int z = 0; z < getMusteriler.Length; z++)
                            {
                                getMusteriler[z].ROW_ID = z;
                            }
                        }
                    }

                    innerFunctionLog += $"8,";

                    // The DTO takes only the first row of each query. If any of the three results
                    // is empty, the index throws and the error is reported with the markers
                    // collected so far.
                    dto.TALEP = getTalep[0];
                    dto.ARAC = getArac[0];
                    dto.TALEP_MUSTERI = getMusteriler[0];

                    return dto;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // The connection is closed before rethrowing, so the shared Db is not left open
                // after a failure.
                Db.CloseConnection();
                // Example: the text "SeveDatSiparisAracGoz 1,2,3," means the failure happened
                // after marker 3 and before marker 4, which is in the request reread.
                throw CreateException(ex, EHataTipi.OzelTitanimli, $"SeveDatSiparisAracGoz {innerFunctionLog}", true);
            }
        }
    }
}

/*
 * Cancels the orders loaded into one compartment of a vehicle within a trip plan, then rebuilds
 * that vehicle's load summary. It withdraws the plan's approval, stamps each matching
 * SEFER_PLANLANAN_SIPARISLER row with a cancel time and resets the dealer request it links to. It
 * then reloads the DAT_SIPARIS_ARACLAR rows for the same date, firm, vehicle and plan. For each of
 * those rows it recomputes kilogram and litre totals over ten compartments, the litre capacity and
 * the remaining room, and numbers the rows that share a plate. The result pairs the first vehicle
 * row with the first customer-request row found for the first cancelled order, and any failure is
 * rethrown through CreateException.
 */
using System;
using System.Linq;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using Newtonsoft.Json;


namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
        //GÖZ SİLER
        public COMPLEX_DAT_SIPARIS_ARAC_GOZ DeleteDatAracGozTalepler(int planId, DateTime tarih, int aracId, int gozNo)
        {
            try
            {
                COMPLEX_DAT_SIPARIS_ARAC_GOZ result = new COMPLEX_DAT_SIPARIS_ARAC_GOZ();
                // The gozNo filter is used only in this query, and all later steps work on the
                // whole vehicle. An empty result is not rejected here, but list[0] further down
                // then throws.
                SEFER_PLANLANAN_SIPARISLER[] list = GetEntities<SEFER_PLANLANAN_SIPARISLER>("YUKLEME_TARIHI=@YUKLEME_TARIHI AND ARAC_GOZ_NO=@ARAC_GOZ_NO AND ARAC_ID=@ARAC_ID AND SEFER_PLANLANAN_ID = @SEFER_PLANLANAN_ID", new[] { new CreaParameter("YUKLEME_TARIHI", tarih), new CreaParameter("ARAC_GOZ_NO", gozNo), new CreaParameter("ARAC_ID", aracId), new CreaParameter("SEFER_PLANLANAN_ID", planId) });
                SEFER_PLANLANAN[] planlananSeferler = GetEntities<SEFER_PLANLANAN>("ID=@ID", new[] { new CreaParameter("ID", planId) });
                // Approval is cleared before any order row is touched. If no plan has this ID,
                // indexing [0] throws before anything is saved.
                planlananSeferler[0].ONAY = 0;
                SaveEntity(planlananSeferler[0]);

                for (int i = 0; i < list.Length; i++)
                {
                    // Orders are cancelled by setting IPTAL_TARIHI and saving the row, not by
                    // deleting it.
                    list[i].IPTAL_TARIHI = DateTime.Now;
                    SaveEntity(list[i]);
                    // The linked request is found by the order's TALEP_ID and reset with ORACLE =
                    // -1 and an empty PLAKA. If no request has that ID, indexing [0] throws, and
                    // earlier loop iterations have already saved.
                    SEFER_BAYI_TALEPLERI[] taleps = GetEntities<SEFER_BAYI_TALEPLERI>("ID=@ID", new[] { new CreaParameter("ID", list[i].TALEP_ID) });
                    taleps[0].ORACLE = -1;
                    taleps[0].PLAKA = "";
                    SaveEntity(taleps[0]);
                }

                // This read follows the saves above. A null or empty result skips the
                // recalculation below, but datAracList[0] at the end still throws in that case.
                DAT_SIPARIS_ARACLAR[] datAracList = GetCustomEntities<DAT_SIPARIS_ARACLAR>(new[]
                {
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("ID", aracId),
                    new CreaParameter("PLAN_ID", planId)
                });

                if (datAracList != null && datAracList.Length != 0)
                {

                    var q = datAracList.ToList();
                    for (int i = 0; i < q.Count; i++)
                    {
                        DAT_SIPARIS_ARACLAR araclarDAT = q[i];

                        #region TOPLAM getir 

                        // Each compartment contributes YUKLENEN_MIKTAR times URUN_KESAFET. For
                        // example, 1000 × 0.84 = 840 in the first and 2000 × 0.75 = 1500 in the
                        // second, with the rest 0, sums to 2340.
                        double? _topBirinciGozYuklenenMiktar = (q)[i].BIRINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].BIRINCI_GOZ_URUN_KESAFET;
                        double? _topIkinciGozYuklenenMiktar = (q)[i].IKINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].IKINCI_GOZ_URUN_KESAFET;
                        double? topBirinciVeIkinciYuklenenMiktar = _topBirinciGozYuklenenMiktar + _topIkinciGozYuklenenMiktar;

                        double? _topUcuncuGozYuklenenMiktar = (q)[i].UCUNCU_GOZ_YUKLENEN_MIKTAR * (q)[i].UCUNCU_GOZ_URUN_KESAFET;
                        double? topBirinciVeIkinciVeUcuncuYuklenenMiktar = topBirinciVeIkinciYuklenenMiktar + _topUcuncuGozYuklenenMiktar;

                        double? _topDorduncuGozYuklenenMiktar = (q)[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR * (q)[i].DORDUNCU_GOZ_URUN_KESAFET;
                        double? topBirinciVeIkinciVeUcuncuVeDorduncuYuklenenMiktar = topBirinciVeIkinciVeUcuncuYuklenenMiktar + _topDorduncuGozYuklenenMiktar;

                        double? _topBesinciGozYuklenenMiktar = (q)[i].BESINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].BESINCI_GOZ_URUN_KESAFET;
                        double? topBesinciBaraber = topBirinciVeIkinciVeUcuncuVeDorduncuYuklenenMiktar + _topBesinciGozYuklenenMiktar;

                        double? _topAltinciGozYuklenenMiktar = (q)[i].ALTINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].ALTINCI_GOZ_URUN_KESAFET;
                        double? topAltinciBaraberBesinci = topBesinciBaraber + _topAltinciGozYuklenenMiktar;

                        double? _topYedinciGozYuklenenMiktar = (q)[i].YEDINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].YEDINCI_GOZ_URUN_KESAFET;
                        double? topYedinciBaraber = topAltinciBaraberBesinci + _topYedinciGozYuklenenMiktar;

                        double? _topSekizinciGozYuklenenMiktar = (q)[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR * (q)[i].SEKIZINCI_GOZ_URUN_KESAFET;
                        double? topSekizinciBaraber = topYedinciBaraber + _topSekizinciGozYuklenenMiktar;

                        double? _topDokuzuncuGozYuklenenMiktar = (q)[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR * (q)[i].DOKUZUNCU_GOZ_URUN_KESAFET;
                        double? topDokuzuncuBaraber = topSekizinciBaraber + _topDokuzuncuGozYuklenenMiktar;

                        double? _topOnuncuGozYuklenenMiktar = (q)[i].ONUNCU_GOZ_YUKLENEN_MIKTAR * (q)[i].ONUNCU_GOZ_URUN_KESAFET;
                        double? topOnuncuBaraber = topDokuzuncuBaraber + _topOnuncuGozYuklenenMiktar;

                        #endregion

                        // Lifted nullable addition gives null if any term is null, and .Value then
                        // throws into the catch below. Otherwise the sum is rounded to a whole
                        // number, so the example stays 2340.
                        araclarDAT.TOPLAM_YUKLEME_KG = Math.Round(topOnuncuBaraber.Value, 0);
                        // The remaining kilograms are ISTIHAP_HADDI minus the kilogram total. With
                        // ISTIHAP_HADDI 20000 and the example above, that is 17660.
                        araclarDAT.KALAN_YUKLEME_KG = (double)q[i].ISTIHAP_HADDI - q[i].TOPLAM_YUKLEME_KG;

                        #region TOPLAM LT getir

                        // The litre total is the plain sum of YUKLENEN_MIKTAR over the ten
                        // compartments, with no density factor. For the example above it is 1000 +
                        // 2000 = 3000.
                        double? _topBirinciGozYuklenenMiktarLT = (q)[i].BIRINCI_GOZ_YUKLENEN_MIKTAR + (q)[i].IKINCI_GOZ_YUKLENEN_MIKTAR;
                        double? topBirinciVeIkinciYuklenenMiktarLT = _topBirinciGozYuklenenMiktarLT + (q)[i].UCUNCU_GOZ_YUKLENEN_MIKTAR;
                        double? topBirinciVeIkinciVeUcuncuVeDorduncuYuklenenMiktarLT = topBirinciVeIkinciYuklenenMiktarLT + (q)[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR;
                        double? topBesinciBaraberLT = topBirinciVeIkinciVeUcuncuVeDorduncuYuklenenMiktarLT + (q)[i].BESINCI_GOZ_YUKLENEN_MIKTAR;
                        double? topAltinciBaraberBesinciLT = topBesinciBaraberLT + (q)[i].ALTINCI_GOZ_YUKLENEN_MIKTAR;
                        double? topYedinciBaraberLT = topAltinciBaraberBesinciLT + (q)[i].YEDINCI_GOZ_YUKLENEN_MIKTAR;
                        double? topSekizinciBaraberLT = topYedinciBaraberLT + (q)[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR;
                        double? topDokuzuncuBaraberLT = topSekizinciBaraberLT + (q)[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR;
                        double? topOnuncuBaraberLT = topDokuzuncuBaraberLT + (q)[i].ONUNCU_GOZ_YUKLENEN_MIKTAR;

                        #endregion

                        araclarDAT.TOPLAM_YUKLEME_LT = Math.Round(topOnuncuBaraberLT.Value, 0);

                        // A capacity of -1 counts as 0, so that compartment adds nothing to
                        // ISTIHAP_HADDI_LT. For example, capacities 10000, 10000 and -1, with the
                        // rest 0, give 20000.
                        double? _topKapasitesiBirinciGoz = (q[i].BIRINCI_GOZ_KAPASITE == -1 ? 0 : q[i].BIRINCI_GOZ_KAPASITE);
                        double? _topKapasitesiIkinciGoz = (q[i].IKINCI_GOZ_KAPASITE == -1 ? 0 : q[i].IKINCI_GOZ_KAPASITE);
                        double? topKapasitesiBirinciVeIkinciGoz = _topKapasitesiBirinciGoz + _topKapasitesiIkinciGoz;

                        double? _topKapasitesiUcuncuGoz = (q[i].UCUNCU_GOZ_KAPASITE == -1 ? 0 : q[i].UCUNCU_GOZ_KAPASITE);
                        double? topKapasitesiBirinciVeIkinciVeUcuncuGoz = topKapasitesiBirinciVeIkinciGoz + _topKapasitesiUcuncuGoz;

                        double? _topKapasitesiDorduncuGoz = (q[i].DORDUNCU_GOZ_KAPASITE == -1 ? 0 : q[i].DORDUNCU_GOZ_KAPASITE);
                        double? topKapasitesiBirinciVeIkinciVeUcuncuVeDorduncuGoz = topKapasitesiBirinciVeIkinciVeUcuncuGoz + _topKapasitesiDorduncuGoz;

                        double? _topKapasitesiBesinciGoz = (q[i].BESINCI_GOZ_KAPASITE == -1 ? 0 : q[i].BESINCI_GOZ_KAPASITE);
                        double? topKapasitesiBesinciBaraber = topKapasitesiBirinciVeIkinciVeUcuncuVeDorduncuGoz + _topKapasitesiBesinciGoz;

                        double? _topKapasitesiAltinciGoz = (q[i].ALTINCI_GOZ_KAPASITE == -1 ? 0 : q[i].ALTINCI_GOZ_KAPASITE);
                        double? topKapasitesiAltinciBaraberBesinci = topKapasitesiBesinciBaraber + _topKapasitesiAltinciGoz;

                        double? _topKapasitesiYedinciGoz = (q[i].YEDINCI_GOZ_KAPASITE == -1 ? 0 : q[i].YEDINCI_GOZ_KAPASITE);
                        double? topKapasitesiYedinciBaraber = topKapasitesiAltinciBaraberBesinci + _topKapasitesiYedinciGoz;

                        double? _topKapasitesiSekizinciGoz = (q[i].SEKIZINCI_GOZ_KAPASITE == -1 ? 0 : q[i].SEKIZINCI_GOZ_KAPASITE);
                        double? topKapasitesiSekizinciBaraber = topKapasitesiYedinciBaraber + _topKapasitesiSekizinciGoz;

                        double? _topKapasitesiDokuzuncuGoz = (q[i].DOKUZUNCU_GOZ_KAPASITE == -1 ? 0 : q[i].DOKUZUNCU_GOZ_KAPASITE);
                        double? topKapasitesiDokuzuncuBaraber = topKapasitesiSekizinciBaraber + _topKapasitesiDokuzuncuGoz;

                        double? _topKapasitesiOnuncuGoz = (q[i].ONUNCU_GOZ_KAPASITE == -1 ? 0 : q[i].ONUNCU_GOZ_KAPASITE);
                        double? topKapasitesiOnuncuGoz = topKapasitesiDokuzuncuBaraber + _topKapasitesiOnuncuGoz;

                        araclarDAT.ISTIHAP_HADDI_LT = Math.Round(topKapasitesiOnuncuGoz.Value, 0);

                        #region UPDATE

                        // The remaining litres are the capacity minus the loaded litres. In the
                        // example, 20000 − 3000 gives 17000.
                        araclarDAT.KALAN_YUKLEME_LT = (q[i].ISTIHAP_HADDI_LT - q[i].TOPLAM_YUKLEME_LT);
                        var _siraNouAtamaSayisi = 1;
                        // Plate numbering runs once per plate group. The first row of a group
                        // flags itself and every row with the same plate, so later rows of that
                        // group skip this block. For example, three rows with plate P become "P -
                        // 1", "P - 2" and "P - 3" in list order, while a plate that occurs once
                        // still becomes "P - 1".
                        if (!q[i].SIRA_NO_ISLEM)
                        {
                            q[i].SIRA_NO_ISLEM = true;
                            // FindAll compares against the plate before any suffix is added, and
                            // it includes q[i] itself. That is why the current row always gets
                            // suffix 1.
                            var atamalar = q.FindAll(x => x.PLAKA == q[i].PLAKA);
                            if (atamalar != null && atamalar.Count > 0)
                            {
                                for (int k = 0; k < atamalar.Count; k++)
                                {
                                    atamalar[k].PLAKA = atamalar[k].PLAKA + " - " + _siraNouAtamaSayisi;
                                    atamalar[k].SIRA_NO_ISLEM = true;
                                    _siraNouAtamaSayisi++;
                                }
                            }
                        }
                        #endregion
                    }

                }
                // The customer lookup uses only the first cancelled order's ISTASYON_NO and
                // E_ORDER_TALEP_ID. When several orders were cancelled, the other orders' customer
                // requests are not returned.
                DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI[] talepMusteri = GetCustomEntities<DAT_SIPARIS_BAYI_TALEPLERI_MUSTERI>(new[]
                {
                    new CreaParameter("TARIH", tarih),
                    new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID),
                    new CreaParameter("MUSTERI_NO", list[0].ISTASYON_NO),
                    new CreaParameter("DOLUM_TERMINALI", "null"),
                    new CreaParameter("E_ORDER_SIPARIS_NO", list[0].E_ORDER_TALEP_ID)
                });
                // Only the first vehicle row and the first customer row go into the result, and an
                // empty array at either point throws here.
                result.ARAC = datAracList[0];
                result.TALEP_MUSTERI = talepMusteri[0];
                return result;
            }
            catch (Exception exc)
            {
                // Every exception is wrapped by CreateException as KULLANICI_HATASI, tagged with
                // this method's name, and rethrown. This includes the index failures and .Value
                // failures above.
                throw CreateException(exc, EHataTipi.KULLANICI_HATASI, "DeleteDatAracGozTalepler", true);
            }
        }
    }
}

/*
 * Reads DAT_SIPARIS_ARACLAR rows for one date and plan from the database, derives per-row totals
 * from them and returns them as an array. GetDatSiparisAracListesi puts a DECLARE block in front
 * of the SORGU query text and runs it through Db.GetDataReader. It maps each column into a new
 * object, replacing DBNull with 0, 0.0 or an empty string. After the reader and connection are
 * closed, a second pass over the finished list computes the KG and LT totals and remainders from
 * the ten GOZ slots. The same pass appends a running number to every PLAKA, grouping equal plates.
 * Any exception is rethrown through base.CreateException.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using NorveTor.SiparisYonetimi.IBusinessLayer;


using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>
    /// SiparisYonetimi BL için kullanılacak Metodlar
    /// </summary>
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {

        /// <summary>
        /// Returns one DAT_SIPARIS_ARACLAR per result row, in the order the reader yields them, or
        /// an empty array when the query returns nothing. Only the date part of tarih reaches the
        /// query, and planId is inserted as its decimal text. Every returned object has its
        /// TOPLAM_, KALAN_ and ISTIHAP_HADDI_LT values set and a suffix added to its PLAKA. Callers
        /// therefore see PLAKA values that differ from the stored column.
        /// </summary>
        public DAT_SIPARIS_ARACLAR[] GetDatSiparisAracListesi(DateTime tarih, int planId)
        {

            DbDataReader reader;
            DAT_SIPARIS_ARACLAR _DATSIPARISARAC;


            try
            {
                // Collects all mapped rows first, because the numbering pass below groups rows
                // across the whole result set and so needs the complete list.
                List<DAT_SIPARIS_ARACLAR> _list = new List<DAT_SIPARIS_ARACLAR>();

                // Builds one batch. A DECLARE header sets @TARIH to a quoted yyyy-MM-dd date,
                // fixes @LS_FIRMA_ID and @ID at the values shown, and sets @PLAN_ID from planId.
                // The SORGU text follows and runs after these declarations in the same batch, so
                // it can refer to them. Any time of day in tarih is dropped by the format.
                var query = string.Format( @"
declare 
@TARIH datetime = '{0}',
@LS_FIRMA_ID int = 96,
@ID int = 0,
@PLAN_ID int = {1}
", tarih.ToString("yyyy-MM-dd"),planId) + DAT_SIPARIS_ARACLAR.SORGU;


                // The reader is read forward only, once; each Read call advances to the next row
                // until it returns false.
                reader = Db.GetDataReader(query);
                while (reader.Read())
                {
                    // A fresh object for each row. Its SIRA_NO_ISLEM starts false, which the
                    // numbering pass relies on to treat every row as not yet numbered.
                    _DATSIPARISARAC = new DAT_SIPARIS_ARACLAR();

                    // Every column follows the same rule: DBNull becomes 0, 0.0 or an empty
                    // string, and anything else goes through Convert. As a result none of the
                    // mapped nullable properties is left null, which lets the sums below call
                    // .Value. Each named column must exist in the result set, because the
                    // DbDataReader indexer throws for an unknown name and the catch below wraps
                    // that exception.
                    _DATSIPARISARAC.ID = (reader["ID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ID"]));
                    _DATSIPARISARAC.PLAN_ID = (reader["PLAN_ID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["PLAN_ID"]));
                    _DATSIPARISARAC.ONAY = (reader["ONAY"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ONAY"]));
                    _DATSIPARISARAC.PLAKA = (reader["PLAKA"] == DBNull.Value ? "" : Convert.ToString(reader["PLAKA"]));
                    _DATSIPARISARAC.PLAKA2 = (reader["PLAKA2"] == DBNull.Value ? "" : Convert.ToString(reader["PLAKA2"]));
                    _DATSIPARISARAC.TERMINAL = (reader["TERMINAL"] == DBNull.Value ? "" : Convert.ToString(reader["TERMINAL"]));
                    // ISTIHAP_HADDI is later the base from which TOPLAM_YUKLEME_KG is subtracted.
                    _DATSIPARISARAC.ISTIHAP_HADDI = (reader["ISTIHAP_HADDI"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["ISTIHAP_HADDI"])));
                    // The ten KAPASITE columns feed ISTIHAP_HADDI_LT, where a value of -1 counts
                    // as 0.
                    _DATSIPARISARAC.BIRINCI_GOZ_KAPASITE = (reader["BIRINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["BIRINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.IKINCI_GOZ_KAPASITE = (reader["IKINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["IKINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.UCUNCU_GOZ_KAPASITE = (reader["UCUNCU_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["UCUNCU_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.DORDUNCU_GOZ_KAPASITE = (reader["DORDUNCU_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["DORDUNCU_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.BESINCI_GOZ_KAPASITE = (reader["BESINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["BESINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.ALTINCI_GOZ_KAPASITE = (reader["ALTINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["ALTINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.YEDINCI_GOZ_KAPASITE = (reader["YEDINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["YEDINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_KAPASITE = (reader["SEKIZINCI_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["SEKIZINCI_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_KAPASITE = (reader["DOKUZUNCU_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["DOKUZUNCU_GOZ_KAPASITE"])));
                    _DATSIPARISARAC.ONUNCU_GOZ_KAPASITE = (reader["ONUNCU_GOZ_KAPASITE"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["ONUNCU_GOZ_KAPASITE"])));

                    _DATSIPARISARAC.TUR = (reader["TUR"] == DBNull.Value ? "" : Convert.ToString(reader["TUR"]));

                    // The ten YUKLENEN_MIKTAR values are summed as they stand for
                    // TOPLAM_YUKLEME_LT. Each is also multiplied by the matching URUN_KESAFET for
                    // TOPLAM_YUKLEME_KG.
                    _DATSIPARISARAC.BIRINCI_GOZ_YUKLENEN_MIKTAR = (reader["BIRINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["BIRINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.IKINCI_GOZ_YUKLENEN_MIKTAR = (reader["IKINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["IKINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.UCUNCU_GOZ_YUKLENEN_MIKTAR = (reader["UCUNCU_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["UCUNCU_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.DORDUNCU_GOZ_YUKLENEN_MIKTAR = (reader["DORDUNCU_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["DORDUNCU_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.BESINCI_GOZ_YUKLENEN_MIKTAR = (reader["BESINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["BESINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.ALTINCI_GOZ_YUKLENEN_MIKTAR = (reader["ALTINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["ALTINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.YEDINCI_GOZ_YUKLENEN_MIKTAR = (reader["YEDINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["YEDINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_YUKLENEN_MIKTAR = (reader["SEKIZINCI_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["SEKIZINCI_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_YUKLENEN_MIKTAR = (reader["DOKUZUNCU_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["DOKUZUNCU_GOZ_YUKLENEN_MIKTAR"])));
                    _DATSIPARISARAC.ONUNCU_GOZ_YUKLENEN_MIKTAR = (reader["ONUNCU_GOZ_YUKLENEN_MIKTAR"] == DBNull.Value ? 0.0 : Convert.ToDouble((reader["ONUNCU_GOZ_YUKLENEN_MIKTAR"])));

                    // URUN, BAYI_KODU, MUSTERI_NO and SEVK_YERI_KODU for each slot are only
                    // copied; none of them takes part in the totals.
                    _DATSIPARISARAC.BIRINCI_GOZ_URUN = (reader["BIRINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["BIRINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.IKINCI_GOZ_URUN = (reader["IKINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["IKINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.UCUNCU_GOZ_URUN = (reader["UCUNCU_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["UCUNCU_GOZ_URUN"]));
                    _DATSIPARISARAC.DORDUNCU_GOZ_URUN = (reader["DORDUNCU_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["DORDUNCU_GOZ_URUN"]));
                    _DATSIPARISARAC.BESINCI_GOZ_URUN = (reader["BESINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["BESINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.ALTINCI_GOZ_URUN = (reader["ALTINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["ALTINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.YEDINCI_GOZ_URUN = (reader["YEDINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["YEDINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_URUN = (reader["SEKIZINCI_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["SEKIZINCI_GOZ_URUN"]));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_URUN = (reader["DOKUZUNCU_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["DOKUZUNCU_GOZ_URUN"]));
                    _DATSIPARISARAC.ONUNCU_GOZ_URUN = (reader["ONUNCU_GOZ_URUN"] == DBNull.Value ? "" : Convert.ToString(reader["ONUNCU_GOZ_URUN"]));

                    _DATSIPARISARAC.BIRINCI_GOZ_BAYI_KODU = (reader["BIRINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["BIRINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.IKINCI_GOZ_BAYI_KODU = (reader["IKINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["IKINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.UCUNCU_GOZ_BAYI_KODU = (reader["UCUNCU_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["UCUNCU_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.DORDUNCU_GOZ_BAYI_KODU = (reader["DORDUNCU_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["DORDUNCU_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.BESINCI_GOZ_BAYI_KODU = (reader["BESINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["BESINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.ALTINCI_GOZ_BAYI_KODU = (reader["ALTINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["ALTINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.YEDINCI_GOZ_BAYI_KODU = (reader["YEDINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["YEDINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_BAYI_KODU = (reader["SEKIZINCI_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["SEKIZINCI_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_BAYI_KODU = (reader["DOKUZUNCU_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["DOKUZUNCU_GOZ_BAYI_KODU"]));
                    _DATSIPARISARAC.ONUNCU_GOZ_BAYI_KODU = (reader["ONUNCU_GOZ_BAYI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["ONUNCU_GOZ_BAYI_KODU"]));

                    _DATSIPARISARAC.BIRINCI_GOZ_MUSTERI_NO = (reader["BIRINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["BIRINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.IKINCI_GOZ_MUSTERI_NO = (reader["IKINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["IKINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.UCUNCU_GOZ_MUSTERI_NO = (reader["UCUNCU_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UCUNCU_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.DORDUNCU_GOZ_MUSTERI_NO = (reader["DORDUNCU_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DORDUNCU_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.BESINCI_GOZ_MUSTERI_NO = (reader["BESINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["BESINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.ALTINCI_GOZ_MUSTERI_NO = (reader["ALTINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ALTINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.YEDINCI_GOZ_MUSTERI_NO = (reader["YEDINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["YEDINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_MUSTERI_NO = (reader["SEKIZINCI_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["SEKIZINCI_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_MUSTERI_NO = (reader["DOKUZUNCU_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DOKUZUNCU_GOZ_MUSTERI_NO"]));
                    _DATSIPARISARAC.ONUNCU_GOZ_MUSTERI_NO = (reader["ONUNCU_GOZ_MUSTERI_NO"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ONUNCU_GOZ_MUSTERI_NO"]));

                    // A missing KESAFET becomes 0, so that slot adds nothing to TOPLAM_YUKLEME_KG
                    // even when its YUKLENEN_MIKTAR is set.
                    _DATSIPARISARAC.BIRINCI_GOZ_URUN_KESAFET = (reader["BIRINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["BIRINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.IKINCI_GOZ_URUN_KESAFET = (reader["IKINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["IKINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.UCUNCU_GOZ_URUN_KESAFET = (reader["UCUNCU_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["UCUNCU_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.DORDUNCU_GOZ_URUN_KESAFET = (reader["DORDUNCU_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["DORDUNCU_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.BESINCI_GOZ_URUN_KESAFET = (reader["BESINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["BESINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.ALTINCI_GOZ_URUN_KESAFET = (reader["ALTINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["ALTINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.YEDINCI_GOZ_URUN_KESAFET = (reader["YEDINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["YEDINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_URUN_KESAFET = (reader["SEKIZINCI_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["SEKIZINCI_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_URUN_KESAFET = (reader["DOKUZUNCU_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["DOKUZUNCU_GOZ_URUN_KESAFET"]));
                    _DATSIPARISARAC.ONUNCU_GOZ_URUN_KESAFET = (reader["ONUNCU_GOZ_URUN_KESAFET"] == DBNull.Value ? 0 : Convert.ToDouble(reader["ONUNCU_GOZ_URUN_KESAFET"]));

                    _DATSIPARISARAC.BIRINCI_GOZ_SEVK_YERI_KODU = (reader["BIRINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["BIRINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.IKINCI_GOZ_SEVK_YERI_KODU = (reader["IKINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["IKINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.UCUNCU_GOZ_SEVK_YERI_KODU = (reader["UCUNCU_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["UCUNCU_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.DORDUNCU_GOZ_SEVK_YERI_KODU = (reader["DORDUNCU_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["DORDUNCU_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.BESINCI_GOZ_SEVK_YERI_KODU = (reader["BESINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["BESINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.ALTINCI_GOZ_SEVK_YERI_KODU = (reader["ALTINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["ALTINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.YEDINCI_GOZ_SEVK_YERI_KODU = (reader["YEDINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["YEDINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.SEKIZINCI_GOZ_SEVK_YERI_KODU = (reader["SEKIZINCI_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["SEKIZINCI_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.DOKUZUNCU_GOZ_SEVK_YERI_KODU = (reader["DOKUZUNCU_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["DOKUZUNCU_GOZ_SEVK_YERI_KODU"]));
                    _DATSIPARISARAC.ONUNCU_GOZ_SEVK_YERI_KODU = (reader["ONUNCU_GOZ_SEVK_YERI_KODU"] == DBNull.Value ? "" : Convert.ToString(reader["ONUNCU_GOZ_SEVK_YERI_KODU"]));

                    _list.Add(_DATSIPARISARAC);
                }
                // Reader and connection are closed before post-processing; everything after this
                // point works on the in-memory list only.
                reader.Close();
                Db.CloseConnection();

                // With no rows this block is skipped and an empty array is returned.
                if (_list != null && _list.Count > 0)
                {
                    // Each iteration first derives item i's totals, then numbers its PLAKA group
                    // unless an earlier iteration already did.
                    for (int i = 0; i < _list.Count; i++)
                    {
                        // Weighted sum over the ten slots: YUKLENEN_MIKTAR times URUN_KESAFET,
                        // rounded to a whole number. Math.Round with 0 digits rounds a midpoint to
                        // the even neighbour. Example: slot one holds 1000 at KESAFET 0.8 and slot
                        // two holds 500 at 0.9, with all others 0; the result is 800 + 450 = 1250.
                        _list[i].TOPLAM_YUKLEME_KG = Math.Round(((_list[i].BIRINCI_GOZ_YUKLENEN_MIKTAR * _list[i].BIRINCI_GOZ_URUN_KESAFET) + (_list[i].IKINCI_GOZ_YUKLENEN_MIKTAR * _list[i].IKINCI_GOZ_URUN_KESAFET) + (_list[i].UCUNCU_GOZ_YUKLENEN_MIKTAR * _list[i].UCUNCU_GOZ_URUN_KESAFET) + (_list[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR * _list[i].DORDUNCU_GOZ_URUN_KESAFET)
                            + (_list[i].BESINCI_GOZ_YUKLENEN_MIKTAR * _list[i].BESINCI_GOZ_URUN_KESAFET) + (_list[i].ALTINCI_GOZ_YUKLENEN_MIKTAR * _list[i].ALTINCI_GOZ_URUN_KESAFET) + (_list[i].YEDINCI_GOZ_YUKLENEN_MIKTAR * _list[i].YEDINCI_GOZ_URUN_KESAFET) + (_list[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR * _list[i].SEKIZINCI_GOZ_URUN_KESAFET)
                            + (_list[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR * _list[i].DOKUZUNCU_GOZ_URUN_KESAFET) + (_list[i].ONUNCU_GOZ_YUKLENEN_MIKTAR * _list[i].ONUNCU_GOZ_URUN_KESAFET)).Value
                            , 0);


                        // Neither rounded nor clamped. With ISTIHAP_HADDI 2000 and the 1250 above
                        // this is 750, and it goes negative when the weighted load exceeds
                        // ISTIHAP_HADDI.
                        _list[i].KALAN_YUKLEME_KG = _list[i].ISTIHAP_HADDI.Value - _list[i].TOPLAM_YUKLEME_KG;
                        // Plain sum of the ten YUKLENEN_MIKTAR values, rounded; the example above
                        // gives 1000 + 500 = 1500.
                        _list[i].TOPLAM_YUKLEME_LT = Math.Round((_list[i].BIRINCI_GOZ_YUKLENEN_MIKTAR + _list[i].IKINCI_GOZ_YUKLENEN_MIKTAR + _list[i].UCUNCU_GOZ_YUKLENEN_MIKTAR + _list[i].DORDUNCU_GOZ_YUKLENEN_MIKTAR + _list[i].BESINCI_GOZ_YUKLENEN_MIKTAR + _list[i].ALTINCI_GOZ_YUKLENEN_MIKTAR + _list[i].YEDINCI_GOZ_YUKLENEN_MIKTAR
                            + _list[i].SEKIZINCI_GOZ_YUKLENEN_MIKTAR + _list[i].DOKUZUNCU_GOZ_YUKLENEN_MIKTAR + _list[i].ONUNCU_GOZ_YUKLENEN_MIKTAR).Value, 0);

                        // Sum of the ten KAPASITE values with -1 counted as 0, then rounded.
                        // Example: 3000 and 2000 with the other eight slots at -1 give 5000. A
                        // DBNull capacity has already arrived as 0.0, so it adds nothing either.
                        _list[i].ISTIHAP_HADDI_LT = Math.Round(((_list[i].BIRINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].BIRINCI_GOZ_KAPASITE) + (_list[i].IKINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].IKINCI_GOZ_KAPASITE) + (_list[i].UCUNCU_GOZ_KAPASITE == -1 ? 0 : _list[i].UCUNCU_GOZ_KAPASITE) + (_list[i].DORDUNCU_GOZ_KAPASITE == -1 ? 0 : _list[i].DORDUNCU_GOZ_KAPASITE) + (_list[i].BESINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].BESINCI_GOZ_KAPASITE) + (_list[i].ALTINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].ALTINCI_GOZ_KAPASITE)
                            + (_list[i].YEDINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].YEDINCI_GOZ_KAPASITE) + (_list[i].SEKIZINCI_GOZ_KAPASITE == -1 ? 0 : _list[i].SEKIZINCI_GOZ_KAPASITE) + (_list[i].DOKUZUNCU_GOZ_KAPASITE == -1 ? 0 : _list[i].DOKUZUNCU_GOZ_KAPASITE) + (_list[i].ONUNCU_GOZ_KAPASITE == -1 ? 0 : _list[i].ONUNCU_GOZ_KAPASITE)).Value, 0);

                        // Difference of two rounded values, so it is a whole number: 5000 - 1500 =
                        // 3500 in the example. It is negative when the load exceeds the summed
                        // capacities.
                        _list[i].KALAN_YUKLEME_LT = _list[i].ISTIHAP_HADDI_LT - _list[i].TOPLAM_YUKLEME_LT;

                        // Running suffix number, restarted at 1 for each new PLAKA group.
                        var sayi = 1;
                        // Rows already numbered as part of an earlier group are skipped, so each
                        // group is numbered once.
                        if (_list[i].SIRA_NO_ISLEM == false)
                        {
                            _list[i].SIRA_NO_ISLEM = true;

                            // The match uses the PLAKA values as they stand at this moment and
                            // includes item i itself. The group therefore has at least one member,
                            // and item i gets the first number. Rows numbered earlier already
                            // carry a suffix and no longer match the bare plate.
                            var arasi = _list.FindAll(x => x.PLAKA == _list[i].PLAKA);

                            if (arasi != null && arasi.Count > 0)
                            {
                                // Numbers the group in list order. Example: PLAKA values X, Y, X
                                // become 'X - 1', 'Y - 1', 'X - 2'. A PLAKA that occurs once still
                                // gets ' - 1', and empty plates become ' - 1', ' - 2' and so on.
                                for (int sı = 0; sı < arasi.Count; sı++)
                                {
                                    arasi[sı].PLAKA = arasi[sı].PLAKA + " - " + sayi.ToString();
                                    // Marks the later members so the outer loop does not renumber
                                    // them when it reaches their index.
                                    arasi[sı].SIRA_NO_ISLEM = true;
                                    sayi++;
                                }

                            }
                        }
                        sayi = 0;
                    }
                }



                // ToArray copies the list into a new array; the objects inside it are the ones
                // filled above.
                return _list.ToArray();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing column or a conversion error, is passed to
                // base.CreateException with EHataTipi.None and the method name. The exception it
                // returns is thrown in place of the original.
                throw base.CreateException(ex, EHataTipi.None, "GetDatSiparisAracListesi", true);
            }
        }

    }


}

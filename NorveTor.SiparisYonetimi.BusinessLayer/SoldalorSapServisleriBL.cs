/*
 * Reads and updates the order-management tables behind an integration with another system: master
 * data (customers, terminals, cancellation reasons), stock movements, sales orders, shipment stops
 * and electronic delivery notes. Most methods run a parameterised SQL batch through the inherited
 * Db object, while the DAT methods open their own SqlConnection from the sqlPO_DB setting. Get
 * methods select the rows still waiting for work and map them column by column into data objects.
 * The matching Save methods write results back and change the flags those Get filters test
 * (TAMAMLANDI, ERP_STATU, UUID, E_IRSALIYE_HATA_SAYISI), so saving a row can move it out of one
 * method's work list or into another's. Many queries filter on the literal LS_FIRMA_ID 96 rather
 * than the session, and failures are reported in three ways: a rethrown exception, a false result,
 * or an error string.
 */
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using MirolorFramework.IDatabase;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>
    /// Holds no state of its own beyond the inherited Db and the two connection strings, which are
    /// read once per instance, so the methods can be called in any order.
    /// </summary>
    public class SoldalorSapServisleriBL : BusinessLayerBase, ISoldalorSapServisleriBL
    {
        /// <summary>
        /// The two constructors differ only in whether a database object is passed on to
        /// BusinessLayerBase; neither adds any setup.
        /// </summary>
        public SoldalorSapServisleriBL(LsSession session)
            : base(session)
        { }
        public SoldalorSapServisleriBL(LsSession session, IMirolorDatabase db)
            : base(session, db)
        { }

        /// <summary>
        /// Read from application settings when the instance is created. SaveDatSiparis,
        /// SaveDatSapSiparis and SaveDatSiparisfatura open SqlConnection objects with it directly
        /// instead of going through Db. A missing key leaves the field null.
        /// </summary>
        string sqlPO_DB = ConfigurationManager.AppSettings["CONN_STRING_SIPARIS_YONETIMI"];
        string sqlKlonPO_DB = ConfigurationManager.AppSettings["CONN_STRING_SIPARIS_YONETIMI_KLON"];

        /// <summary>
        /// Builds the master-data bundle from two separate queries, customers first, then
        /// terminals. Each helper closes its reader and the Db connection before returning, so the
        /// second query starts with no reader open.
        /// </summary>
        public CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET GetAnaVeriDataset()
        {
            try
            {
                var data = new CUSTOM_SOLDALOR_SAP_ANA_VERI_DATASET();
                data.MUSTERILER = GetMusteriler();
                data.TERMINALLER = GetTerminaller();
                return data;
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace; exceptions from the helpers
                // arrive here already wrapped by CreateException.
                throw;
            }
        }
        /// <summary>
        /// Chooses one of three writes from the incoming object. ID 0 inserts a new customer. A
        /// non-zero ID with no IPTAL_TARIHI overwrites every editable column. A non-zero ID with
        /// IPTAL_TARIHI set only stamps that date and ignores the other fields. Returns true after
        /// any of the three and rethrows failures as warnings.
        /// </summary>
        public bool SaveMusteriler(CUSTOM_SOLDALOR_SAP_MUSTERILER musteri)
        {
            try
            {
                // ID 0 marks an object that was never saved. The insert leaves ID to the database
                // and writes LS_FIRMA_ID as the literal 96, which matches the GetMusteriler
                // filter, so the new customer appears in the next master-data read.
                if (musteri.ID == 0)
                {
                    Db.ExecuteNonQuery(@"
                        insert into PO_DB.dbo.MUSTERILER
                        (
                        BAYI_KODU,
                        UNVAN,
                        ADRES,
                        SEHIR,
                        VERGI_KODU,
                        VERGI_DAIRESI,
                        EPDK_LISANS_NO,
                        LPG_LISANS_NO,
                        EMAIL,
                        DBS,
                        DTS,
                        BK,
                        SEVK_YERI_KODU,
                        SATIS_MUDURLUGU,
                        SAP_UPDATE_TIME,
                        OPERASYON_ID,
                        LS_FIRMA_ID,
                        ISTASYON_NO,
                        ILCE
                        )
                        values
                        (
                        @BAYI_KODU,
                        @UNVAN,
                        @ADRES,
                        @SEHIR,
                        @VERGI_KODU,
                        @VERGI_DAIRESI,
                        @EPDK_LISANS_NO,
                        @LPG_LISANS_NO,
                        @EMAIL,
                        @DBS,
                        @DTS,
                        @BK,
                        @SEVK_YERI_KODU,
                        @SATIS_MUDURLUGU,
                        @SAP_UPDATE_TIME,
                        @OPERASYON_ID,
                        96,
                        @ISTASYON_NO,
                        @ILCE
                        )
                        ",
                        new CreaParameter("BAYI_KODU", musteri.BAYI_KODU),
                        new CreaParameter("UNVAN", musteri.UNVAN),
                        new CreaParameter("ADRES", musteri.ADRES),
                        new CreaParameter("SEHIR", musteri.SEHIR),
                        new CreaParameter("VERGI_KODU", musteri.VERGI_KODU),
                        new CreaParameter("VERGI_DAIRESI", musteri.VERGI_DAIRESI),
                        new CreaParameter("EPDK_LISANS_NO", musteri.EPDK_LISANS_NO),
                        new CreaParameter("LPG_LISANS_NO", musteri.LPG_LISANS_NO),
                        new CreaParameter("EMAIL", musteri.EMAIL),
                        new CreaParameter("DBS", musteri.DBS),
                        new CreaParameter("DTS", musteri.DTS),
                        new CreaParameter("BK", musteri.BK),
                        new CreaParameter("SEVK_YERI_KODU", musteri.SEVK_YERI_KODU),
                        new CreaParameter("SATIS_MUDURLUGU", musteri.SATIS_MUDURLUGU),
                        new CreaParameter("SAP_UPDATE_TIME", musteri.SAP_UPDATE_TIME),
                        new CreaParameter("OPERASYON_ID", musteri.OPERASYON_ID),
                        new CreaParameter("ISTASYON_NO", musteri.ISTASYON_NO),
                        new CreaParameter("ILCE", musteri.ILCE)
                        );
                    return true;
                }
                else
                {
                    // A cancellation date switches the method to a soft delete. GetMusteriler
                    // keeps only rows whose IPTAL_TARIHI is null, so after this update the
                    // customer drops out of the master data.
                    if (musteri.IPTAL_TARIHI == null)
                    {
                        // LS_FIRMA_ID is not in the SET list, so an update never moves a customer
                        // to another firm.
                        Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.MUSTERILER set
                    BAYI_KODU = @BAYI_KODU,
                    UNVAN = @UNVAN,
                    ADRES = @ADRES,
                    SEHIR = @SEHIR,
                    VERGI_KODU = @VERGI_KODU,
                    VERGI_DAIRESI = @VERGI_DAIRESI,
                    EPDK_LISANS_NO = @EPDK_LISANS_NO,
                    LPG_LISANS_NO = @LPG_LISANS_NO,
                    EMAIL = @EMAIL,
                    DBS = @DBS,
                    DTS = @DTS,
                    BK = @BK,
                    SEVK_YERI_KODU = @SEVK_YERI_KODU,
                    SATIS_MUDURLUGU = @SATIS_MUDURLUGU,
                    SAP_UPDATE_TIME = @SAP_UPDATE_TIME,
                    OPERASYON_ID = @OPERASYON_ID,
                    ISTASYON_NO = @ISTASYON_NO,
                    ILCE = @ILCE
                    where ID = @ID
                    ",
                            new CreaParameter("BAYI_KODU", musteri.BAYI_KODU),
                            new CreaParameter("UNVAN", musteri.UNVAN),
                            new CreaParameter("ADRES", musteri.ADRES),
                            new CreaParameter("SEHIR", musteri.SEHIR),
                            new CreaParameter("VERGI_KODU", musteri.VERGI_KODU),
                            new CreaParameter("VERGI_DAIRESI", musteri.VERGI_DAIRESI),
                            new CreaParameter("EPDK_LISANS_NO", musteri.EPDK_LISANS_NO),
                            new CreaParameter("LPG_LISANS_NO", musteri.LPG_LISANS_NO),
                            new CreaParameter("EMAIL", musteri.EMAIL),
                            new CreaParameter("DBS", musteri.DBS),
                            new CreaParameter("DTS", musteri.DTS),
                            new CreaParameter("BK", musteri.BK),
                            new CreaParameter("SEVK_YERI_KODU", musteri.SEVK_YERI_KODU),
                            new CreaParameter("SATIS_MUDURLUGU", musteri.SATIS_MUDURLUGU),
                            new CreaParameter("SAP_UPDATE_TIME", musteri.SAP_UPDATE_TIME),
                            new CreaParameter("OPERASYON_ID", musteri.OPERASYON_ID),
                            new CreaParameter("ISTASYON_NO", musteri.ISTASYON_NO),
                            new CreaParameter("ID", musteri.ID),
                            new CreaParameter("ILCE", musteri.ILCE)
                            );
                        return true;
                    }
                    else
                    {
                        Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.MUSTERILER set
                    IPTAL_TARIHI = @IPTAL_TARIHI
                    where ID = @ID
                    ",
                           new CreaParameter("IPTAL_TARIHI", musteri.IPTAL_TARIHI),
                           new CreaParameter("ID", musteri.ID)
                           );
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "SaveMusteriler");
            }
        }
        /// <summary>
        /// Uses the same three-way choice as SaveMusteriler: ID 0 inserts, a set IPTAL_TARIHI
        /// soft-deletes, and anything else updates. The full update touches only KODU, KODU2, ADI
        /// and SAP_UPDATE_TIME, so OPERASYON_ID and TUR keep the values written by the insert.
        /// </summary>
        public bool SaveTerminaller(CUSTOM_SOLDALOR_SAP_TERMINALLER terminal)
        {
            try
            {
                if (terminal.ID == 0)
                {
                    // LS_FIRMA_ID is the literal 96, matching the GetTerminaller filter, so a new
                    // terminal shows up in the next master-data read.
                    Db.ExecuteNonQuery(@"
                        insert into PO_DB.dbo.TERMINALLER
                        (
                        KODU,
                        KODU2,
                        ADI,
                        OPERASYON_ID,
                        TUR,
                        SAP_UPDATE_TIME,
                        LS_FIRMA_ID
                        )
                        values
                        (
                        @KODU,
                        @KODU2,
                        @ADI,
                        @OPERASYON_ID,
                        @TUR,
                        @SAP_UPDATE_TIME,
                        96
                        )
                        ",
                        new CreaParameter("KODU", terminal.KODU),
                        new CreaParameter("KODU2", terminal.KODU2),
                        new CreaParameter("ADI", terminal.ADI),
                        new CreaParameter("OPERASYON_ID", terminal.OPERASYON_ID),
                        new CreaParameter("TUR", terminal.TUR),
                        new CreaParameter("SAP_UPDATE_TIME", terminal.SAP_UPDATE_TIME)
                        );
                    return true;
                }
                else
                {
                    if (terminal.IPTAL_TARIHI == null)
                    {
                        Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.TERMINALLER set
                        KODU = @KODU,
                        KODU2 = @KODU2,
                        ADI = @ADI,
                        SAP_UPDATE_TIME = @SAP_UPDATE_TIME
                        where ID = @ID
                        ",
                           new CreaParameter("KODU", terminal.KODU),
                           new CreaParameter("KODU2", terminal.KODU2),
                           new CreaParameter("ADI", terminal.ADI),
                           new CreaParameter("SAP_UPDATE_TIME", terminal.SAP_UPDATE_TIME),
                           new CreaParameter("ID", terminal.ID)
                           );
                        return true;
                    }
                    else
                    {
                        Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.TERMINALLER set
                    IPTAL_TARIHI = @IPTAL_TARIHI
                    where ID = @ID
                    ",
                           new CreaParameter("IPTAL_TARIHI", terminal.IPTAL_TARIHI),
                           new CreaParameter("ID", terminal.ID)
                           );
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "SaveTerminaller");
            }
        }

        #region Get Info Functions
        /// <summary>
        /// Loads the active customers of firm 96 (IPTAL_TARIHI null) in whatever order the database
        /// returns them. Each column is null-checked and then cast directly, so the casts fix the
        /// expected SQL types: int columns must be int and text columns a string type. A bigint or
        /// decimal column would throw InvalidCastException, which comes back wrapped as a warning.
        /// </summary>
        CUSTOM_SOLDALOR_SAP_MUSTERILER[] GetMusteriler()
        {
            try
            {
                var lst = new List<CUSTOM_SOLDALOR_SAP_MUSTERILER>();
                string sql = @"
                select
                m.ID,
                m.BAYI_KODU,
                m.UNVAN,
                m.ADRES,
                m.SEHIR,
                m.VERGI_KODU,
                m.VERGI_DAIRESI,
                m.EPDK_LISANS_NO,
                m.LPG_LISANS_NO,
                m.EMAIL,
                m.DBS,
                m.DTS,
                m.BK,
                m.SEVK_YERI_KODU,
                m.SATIS_MUDURLUGU,
                m.SAP_UPDATE_TIME,
                m.OPERASYON_ID,
                m.ISTASYON_NO
                from PO_DB.dbo.MUSTERILER m
                where 
                m.IPTAL_TARIHI is null
                and m.LS_FIRMA_ID = 96
                ";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    CUSTOM_SOLDALOR_SAP_MUSTERILER data = new CUSTOM_SOLDALOR_SAP_MUSTERILER();
                    // NULLs become 0 or an empty string, so callers cannot tell a stored 0 or ''
                    // from a missing value. Only SAP_UPDATE_TIME keeps null, through DateTime?.
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)reader["BAYI_KODU"];
                    data.UNVAN = reader["UNVAN"] == DBNull.Value ? "" : (string)reader["UNVAN"];
                    data.ADRES = reader["ADRES"] == DBNull.Value ? "" : (string)reader["ADRES"];
                    data.SEHIR = reader["SEHIR"] == DBNull.Value ? "" : (string)reader["SEHIR"];
                    data.VERGI_KODU = reader["VERGI_KODU"] == DBNull.Value ? "" : (string)reader["VERGI_KODU"];
                    data.VERGI_DAIRESI = reader["VERGI_DAIRESI"] == DBNull.Value ? "" : (string)reader["VERGI_DAIRESI"];
                    data.EPDK_LISANS_NO = reader["EPDK_LISANS_NO"] == DBNull.Value ? "" : (string)reader["EPDK_LISANS_NO"];
                    data.LPG_LISANS_NO = reader["LPG_LISANS_NO"] == DBNull.Value ? "" : (string)reader["LPG_LISANS_NO"];
                    data.DBS = reader["DBS"] == DBNull.Value ? 0 : (int)reader["DBS"];
                    data.DTS = reader["DTS"] == DBNull.Value ? 0 : (int)reader["DTS"];
                    data.BK = reader["BK"] == DBNull.Value ? 0 : (int)reader["BK"];
                    data.SEVK_YERI_KODU = reader["SEVK_YERI_KODU"] == DBNull.Value ? 0 : (int)reader["SEVK_YERI_KODU"];
                    data.SATIS_MUDURLUGU = reader["SATIS_MUDURLUGU"] == DBNull.Value ? "" : (string)reader["SATIS_MUDURLUGU"];
					data.SAP_UPDATE_TIME = reader["SAP_UPDATE_TIME"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["SAP_UPDATE_TIME"];
                    data.OPERASYON_ID = reader["OPERASYON_ID"] == DBNull.Value ? 0 : (int)reader["OPERASYON_ID"];
                    data.ISTASYON_NO = reader["ISTASYON_NO"] == DBNull.Value ? 0 : (int)reader["ISTASYON_NO"];

                    lst.Add(data);
                }
                // The reader is closed before the connection is released. The rows are already in
                // the list at this point, so nothing reads from the database after it.
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetMusteriler");
            }
        }
        /// <summary>
        /// Follows the same pattern as GetMusteriler for the terminal table: active rows of firm
        /// 96, NULLs mapped to 0 or an empty string, and SAP_UPDATE_TIME kept nullable.
        /// </summary>
        CUSTOM_SOLDALOR_SAP_TERMINALLER[] GetTerminaller()
        {
            try
            {
                var lst = new List<CUSTOM_SOLDALOR_SAP_TERMINALLER>();
                string sql = @"
                select
                t.ID,
                t.KODU,
                t.KODU2,
                t.ADI,
                t.OPERASYON_ID,
                t.TUR,
                t.SAP_UPDATE_TIME
                from PO_DB.dbo.TERMINALLER t
                where t.IPTAL_TARIHI is null
                and t.LS_FIRMA_ID = 96
                ";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    CUSTOM_SOLDALOR_SAP_TERMINALLER data = new CUSTOM_SOLDALOR_SAP_TERMINALLER();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.KODU = reader["KODU"] == DBNull.Value ? "" : (string)reader["KODU"];
                    data.KODU2 = reader["KODU2"] == DBNull.Value ? "" : (string)reader["KODU2"];
                    data.ADI = reader["ADI"] == DBNull.Value ? "" : (string)reader["ADI"];
                    data.OPERASYON_ID = reader["OPERASYON_ID"] == DBNull.Value ? 0 : (int)reader["OPERASYON_ID"];
                    data.TUR = reader["TUR"] == DBNull.Value ? 0 : (int)reader["TUR"];
					data.SAP_UPDATE_TIME = reader["SAP_UPDATE_TIME"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["SAP_UPDATE_TIME"];

                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetTerminaller");
            }
        }
        /// <summary>
        /// Delegates to the base GetEntities with a raw WHERE fragment that takes reasons from both
        /// the DAT and LPG cancellation-reason groups of firm 96. The parentheses keep the OR
        /// inside the firm filter; without them, any DAT reason of any firm would match.
        /// </summary>
        public TABLO_ACIKLAMA[] GetIptalNedenleri()
        {
            try
            {
                return GetEntities<TABLO_ACIKLAMA>("(TABLO='DAT_SIPARIS_IPTAL_NEDENLERI' or TABLO='LPG_SIPARIS_IPTAL_NEDENLERI') and LS_FIRMA_ID = 96");
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetIptalNedenleri");
            }
        }
        /// <summary>
        /// The update path changes only ACIKLAMA and OLUSTURMA_TARIHI, so TABLO and KODU stay as
        /// inserted. When IPTAL_TARIHI is set, the stored cancellation time is the database's
        /// GETDATE(), not the value on the object; that value only acts as a switch.
        /// </summary>
        public bool SaveIptalNedenleri(TABLO_ACIKLAMA data)
        {
            try
            {
                if (data.ID == 0)
                {
                    // LS_FIRMA_ID is the literal 96, the same value GetIptalNedenleri filters on,
                    // so a new reason is returned there.
                    Db.ExecuteNonQuery(@"
                        insert into PO_DB.dbo.TABLO_ACIKLAMA
                        ([TABLO],[ACIKLAMA],[LS_FIRMA_ID],[KODU],[OLUSTURMA_TARIHI])
                        values
                        (@TABLO,@ACIKLAMA,96,@KODU,@OLUSTURMA_TARIHI)
                        ",
                        new CreaParameter("TABLO", data.TABLO),
                        new CreaParameter("ACIKLAMA", data.ACIKLAMA),
                        new CreaParameter("KODU", data.KODU),
                        new CreaParameter("OLUSTURMA_TARIHI", data.OLUSTURMA_TARIHI)
                        );
                    return true;
                }
                else
                {
                    if (data.IPTAL_TARIHI == null)
                    {
                        Db.ExecuteNonQuery(@"
                        update PO_DB.dbo.TABLO_ACIKLAMA set
                        ACIKLAMA = @ACIKLAMA,
                        OLUSTURMA_TARIHI = @OLUSTURMA_TARIHI
                        where ID = @ID
                        ",
                           new CreaParameter("ACIKLAMA", data.ACIKLAMA),
                           new CreaParameter("OLUSTURMA_TARIHI", data.OLUSTURMA_TARIHI),
                           new CreaParameter("ID", data.ID)
                           );
                        return true;
                    }
                    else
                    {
                        Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.TABLO_ACIKLAMA set
                    IPTAL_TARIHI = GETDATE()
                    where ID = @ID
                    ",
                           new CreaParameter("ID", data.ID)
                           );
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "SaveIptalNedenleri");
            }
        }
        /// <summary>
        /// Returns stock movements that are still open and ready to send: TAMAMLANDI 0, not
        /// cancelled, firm 96, and loaded on or after a fixed start date. PAR_E_IRSALIYE 4 or 5
        /// always qualify. PAR_E_IRSALIYE 1 qualifies only once UUID is filled, which
        /// SaveMuhtelifIrsaliye does when called with par 1.
        /// </summary>
        public CUSTOM_SOLDALOR_SAP_STOK_LIST[] GetStoklar()
        {
            try
            {
                var lst = new List<CUSTOM_SOLDALOR_SAP_STOK_LIST>();
                // TERMINAL_TURU for type 1 matches the terminal by RID against SEFER.TERMINAL_ID,
                // and for type 4 by KODU against the transfer trip's YUKLEME_KOD1. Type 5 gives
                // the constant 3, and anything else falls to ''. Because 3 is an int and int
                // outranks varchar when SQL Server types a CASE, that '' arrives as 0. Each
                // correlated subquery must return at most one row, or the whole query fails.
                // CEKICI_PLAKA is filled only when the trip has a trailer (ROMORK_ID > 0).
                string sql = @"
select
s.ID,
s.TERMINAL_KODU,
s.TERMINAL_KODU2,
case when s.PAR_E_IRSALIYE = 1 then
(select ter.TUR from PO_DB.dbo.TERMINALLER ter where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and ter.RID = ser.TERMINAL_ID)) 
when s.PAR_E_IRSALIYE = 4 then 
(select ter.TUR from PO_DB.dbo.TERMINALLER ter where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and ter.KODU = ser.YUKLEME_KOD1)) 
when s.PAR_E_IRSALIYE = 5 then 3 else '' end TERMINAL_TURU,
s.ARAC_DARA,
s.DOLU_KANTAR_KG,
s.BOS_KANTAR_KG,
s.PLAKA,
s.YUKLEME_TARIHI,
s.GONDERIM_SAYISI,
s.GONDERIM_TARIHI,
s.GONDERILDI,
s.SEFER_ID,
s.SURUCU,
s.PAR_E_IRSALIYE,
s.DESPATCH_NUMBER,
case when s.PAR_E_IRSALIYE = 1 then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and sur.ID = ser.SURUCU_ID)) 
when s.PAR_E_IRSALIYE = 4 then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and sur.ID = ser.SURUCU_ID))  else '' end TCKN,
case when s.PAR_E_IRSALIYE = 1 then
(select arc.PLAKA from PO_DB.dbo.ARACLAR arc where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and arc.ID = ser.KAMYON_CEKICI_ID and ser.ROMORK_ID > 0)) 
when s.PAR_E_IRSALIYE = 4 then 
(select arc.PLAKA from PO_DB.dbo.ARACLAR arc where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and arc.ID = ser.KAMYON_CEKICI_ID and ser.ROMORK_ID > 0)) 
else '' end CEKICI_PLAKA
from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s
where 
s.IPTAL_TARIHI is null
and 1  = case when (s.PAR_E_IRSALIYE = 4 or s.PAR_E_IRSALIYE = 5) or (s.PAR_E_IRSALIYE = 1 and s.UUID is not null) then 1 else 0 end
and s.LS_FIRMA_ID = 96
and s.TAMAMLANDI = 0
AND S.YUKLEME_TARIHI >= '2022-01-01 00:00'
                ";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    CUSTOM_SOLDALOR_SAP_STOK_LIST data = new CUSTOM_SOLDALOR_SAP_STOK_LIST();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.TERMINAL_KODU = reader["TERMINAL_KODU"] == DBNull.Value ? "" : (string)reader["TERMINAL_KODU"];
                    data.TERMINAL_KODU2 = reader["TERMINAL_KODU2"] == DBNull.Value ? "" : (string)reader["TERMINAL_KODU2"];
                    // ARAC_DARA and the two weighbridge columns are unboxed as double, so they
                    // must be float columns; a decimal column would throw here.
                    data.ARAC_DARA = reader["ARAC_DARA"] == DBNull.Value ? 0 : (double)reader["ARAC_DARA"];
                    data.DOLU_KANTAR_KG = reader["DOLU_KANTAR_KG"] == DBNull.Value ? 0 : (double)reader["DOLU_KANTAR_KG"];
                    data.BOS_KANTAR_KG = reader["BOS_KANTAR_KG"] == DBNull.Value ? 0 : (double)reader["BOS_KANTAR_KG"];
                    data.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : (string)reader["PLAKA"];
					data.YUKLEME_TARIHI = reader["YUKLEME_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["YUKLEME_TARIHI"];
					data.GONDERIM_TARIHI = reader["GONDERIM_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["GONDERIM_TARIHI"];
                    data.GONDERIM_SAYISI = reader["GONDERIM_SAYISI"] == DBNull.Value ? 0 : (int)reader["GONDERIM_SAYISI"];
                    data.GONDERILDI = reader["GONDERILDI"] == DBNull.Value ? 0 : (int)reader["GONDERILDI"];
                    // A result of 0 means either no matching terminal for types 1 and 4 (NULL) or
                    // a type other than 1, 4 and 5 ('' converted to 0).
                    data.TERMINAL_TURU = reader["TERMINAL_TURU"] == DBNull.Value ? 0 : (int)reader["TERMINAL_TURU"];
                    data.SEFER_ID = reader["SEFER_ID"] == DBNull.Value ? 0 : (int)reader["SEFER_ID"];
                    // Splits SURUCU on '|' and keeps the second piece, so 'A|B|C' gives 'B'. A
                    // non-null SURUCU that contains no '|' makes the index throw, and the whole
                    // call fails with a wrapped warning.
                    data.TCKN = reader["SURUCU"] == DBNull.Value ? "" : reader["SURUCU"].ToString().Split('|')[1];
                    data.PAR_E_IRSALIYE = reader["PAR_E_IRSALIYE"] == DBNull.Value ? 0 : (int)reader["PAR_E_IRSALIYE"];
                    data.CEKICI_PLAKA = reader["CEKICI_PLAKA"] == DBNull.Value ? "" : (string)reader["CEKICI_PLAKA"];

                    // DESPATCH_NUMBER, written by SaveMuhtelifIrsaliye for types 1 and 4, is
                    // exposed as IRSALIYE_NO.
                    data.IRSALIYE_NO = reader["DESPATCH_NUMBER"] == DBNull.Value ? "" : (string)reader["DESPATCH_NUMBER"];

                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetStoklar");
            }
        }
        /// <summary>
        /// Writes the send result for one stock movement and copies the returned document numbers
        /// onto its trip. This happens in one batch of three UPDATEs keyed by the stock row's ID.
        /// </summary>
        public bool SaveStok(CUSTOM_SOLDALOR_SAP_STOK_LIST stok)
        {
            try
            {
                // The second and third statements find the trip through the stock row's SEFER_ID,
                // and each of SEFER and SEFER_DEPOLAR_ARASI is updated where its own ID equals
                // that value. In the transfer table, the material document number goes to the
                // loading column for type 4 and the unloading column for type 5; for other types
                // both columns are set to themselves. A non-zero TAMAMLANDI removes the row from
                // GetStoklar. The stored MALZEME_BELGESI_NO is what lets a type 4 row into
                // GetMuhtelifIrsaliyeler.
                Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK set
                    TAMAMLANDI = @TAMAMLANDI,
                    GONDERIM_SAYISI = @GONDERIM_SAYISI,
                    GONDERIM_TARIHI = @GONDERIM_TARIHI,
                    GONDERILDI = @GONDERILDI,
                    SATIN_ALMA_SIPARIS_NO = @SATIN_ALMA_SIPARIS_NO,
                    TESLIMAT_BELGESI_NO = @TESLIMAT_BELGESI_NO,
                    MALZEME_BELGESI_NO = @MALZEME_BELGESI_NO,
                    MALZEME_BELGESI_YILI = @MALZEME_BELGESI_YILI
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK.ID = @ID

					update PO_DB.dbo.SEFER set
					SATIN_ALMA_SIPARIS_NO = @SATIN_ALMA_SIPARIS_NO,
                    TESLIMAT_BELGESI_NO = @TESLIMAT_BELGESI_NO,
                    MALZEME_BELGESI_NO = @MALZEME_BELGESI_NO,
                    MALZEME_BELGESI_YILI = @MALZEME_BELGESI_YILI
					where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID and PO_DB.dbo.SEFER.ID = s.SEFER_ID)

					update PO_DB.dbo.SEFER_DEPOLAR_ARASI set
					YUKLEME_MALZEME_BELGESI_NO = case when (select s.PAR_E_IRSALIYE from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID) = 4 
					then @MALZEME_BELGESI_NO else YUKLEME_MALZEME_BELGESI_NO end,
					TAHLIYE_MALZEME_BELGESI_NO = case when (select s.PAR_E_IRSALIYE from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID) = 5 
					then @MALZEME_BELGESI_NO else TAHLIYE_MALZEME_BELGESI_NO end
					where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID and PO_DB.dbo.SEFER_DEPOLAR_ARASI.ID = s.SEFER_ID)
                    ",
                        new CreaParameter("TAMAMLANDI", stok.TAMAMLANDI),
                        new CreaParameter("GONDERIM_SAYISI", stok.GONDERIM_SAYISI),
                        new CreaParameter("GONDERIM_TARIHI", stok.GONDERIM_TARIHI),
                        new CreaParameter("GONDERILDI", stok.GONDERILDI),
                        new CreaParameter("ID", stok.ID),
                        new CreaParameter("SATIN_ALMA_SIPARIS_NO", stok.SATIN_ALMA_SIPARIS_NO),
                        new CreaParameter("TESLIMAT_BELGESI_NO", stok.TESLIMAT_BELGESI_NO),
                        new CreaParameter("MALZEME_BELGESI_NO", stok.MALZEME_BELGESI_NO),
                        new CreaParameter("MALZEME_BELGESI_YILI", stok.MALZEME_BELGESI_YILI)
                        );
                return true;
            }
            catch (Exception e)
            {
                // The wrapped exception is built but not thrown, so callers see only the false
                // result.
                CreateException(e, EHataTipi.Uyari, "SaveStok");
                return false;
            }
        }
        /// <summary>
        /// Returns the open integration orders of one job type and priority, each with its product
        /// lines attached. One query loads the headers; then, after that reader is closed, a
        /// further query runs per header for its lines. A call that finds n headers therefore makes
        /// n + 1 round trips.
        /// </summary>
        public CUSTOM_SOLDALOR_SAP_SIPARIS_LIST[] GetSiparisler(string istipi, string oncelikli)
        {
            try
            {
                var lst = new List<CUSTOM_SOLDALOR_SAP_SIPARIS_LIST>();
                // A NULL IS_TIPI compares as 'E', so istipi 'E' also picks up untyped rows. With
                // oncelikli 'H' only rows with ERP_STATU 0 come back, 'E' returns any status, and
                // any other value returns nothing because the CASE yields 0. For DAT, the last
                // clause requires KAYIT_TARIHI to be at least ten seconds old, so an order saved
                // at 12:00:00 first appears at 12:00:10. For other types it compares KAYIT_TARIHI
                // with itself, which passes unless it is NULL.
                string sql = @"
select
s.ID,
s.ERP_STATU,
s.CREA_STATU,
s.BAYI_KODU,
s.PLAKA,
s.TAHLIYE_TARIHI,
s.GONDERILDI,
s.GONDERIM_TARIHI,
s.GONDERIM_SAYISI,
s.MIKTAR,
s.SIPARIS_ID,
s.SEFER_ID,
s.TESLIMAT,
s.ORDER_NUMBER,
s.TESLIM_FIS_NO,
s.SURUCU_TCKN,
(case 
when s.IS_TIPI = 'LPG' then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where exists(select 1 from PO_DB.dbo.SEFER ss where ss.ID = s.SEFER_ID and ss.SURUCU2_ID = sur.ID)) 
when s.IS_TIPI = 'DAT' then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN ss where ss.ID = s.SEFER_ID and ss.SURUCU_ID2 = sur.ID)) else '' end)
SURUCU_TCKN2,
s.BAYI_IRSALIYE_NO,
s.P_SIPARIS_ID,
s.ODEME_KOSULU,
s.MUHTELIF_IRSALIYE_NO,
s.IS_TIPI,
s.C_PLAKA,
(select arc.PLAKA from PO_DB.dbo.ARACLAR arc where exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and ser.ROMORK_ID > 0 and ser.KAMYON_CEKICI_ID = arc.ID)) CEKICI_PLAKA,
s.IPTAL_KODU,
s.ONCELIKLI
from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s
where 
(s.TAMAMLANDI = 0 or s.TAMAMLANDI is null)
and s.LS_FIRMA_ID = 96
and (case when s.IS_TIPI is null then 'E' else s.IS_TIPI end) = @IS_TIPI
and s.ONCELIKLI = @ONCELIKLI
and (case when (@ONCELIKLI = 'H' and s.ERP_STATU = 0) or @ONCELIKLI = 'E' then 1 else 0 end) = 1
and s.ID > 3158941
and case when s.IS_TIPI = 'DAT' then 
DATEADD(SECOND,-10, getdate()) else s.KAYIT_TARIHI end >= s.KAYIT_TARIHI
                ";
                var reader = Db.GetDataReader(sql,
                    new CreaParameter("IS_TIPI", istipi),
                    new CreaParameter("ONCELIKLI", oncelikli)
                    );
                while (reader.Read())
                {
                    CUSTOM_SOLDALOR_SAP_SIPARIS_LIST data = new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)reader["BAYI_KODU"];
                    data.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : (string)reader["PLAKA"];
					data.TAHLIYE_TARIHI = reader["TAHLIYE_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["TAHLIYE_TARIHI"];
					data.GONDERIM_TARIHI = reader["GONDERIM_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["GONDERIM_TARIHI"];
                    data.GONDERIM_SAYISI = reader["GONDERIM_SAYISI"] == DBNull.Value ? 0 : (int)reader["GONDERIM_SAYISI"];
                    data.GONDERILDI = reader["GONDERILDI"] == DBNull.Value ? 0 : (int)reader["GONDERILDI"];
                    data.MIKTAR = reader["MIKTAR"] == DBNull.Value ? 0 : (double)reader["MIKTAR"];
                    // SIPARIS_ID on the result is filled from P_SIPARIS_ID, the planned-order
                    // link, not from the table's SIPARIS_ID column.
                    data.SIPARIS_ID = reader["P_SIPARIS_ID"] == DBNull.Value ? 0 : (int)reader["P_SIPARIS_ID"];
                    data.TESLIMAT = reader["TESLIMAT"] == DBNull.Value ? 0 : (int)reader["TESLIMAT"];
                    // ORDER_NUMBER must be an int column. It is turned into text, and NULL becomes
                    // an empty string rather than null; this matters to SaveSiparis, where only a
                    // null value keeps the stored number.
                    data.SAP_ORDER_NR = reader["ORDER_NUMBER"] == DBNull.Value ? "" : ((int)reader["ORDER_NUMBER"]).ToString();
                    data.TESLIM_FIS_NO = reader["TESLIM_FIS_NO"] == DBNull.Value ? "" : (string)reader["TESLIM_FIS_NO"];
                    data.SURUCU_TCKN = reader["SURUCU_TCKN"] == DBNull.Value ? "" : (string)reader["SURUCU_TCKN"];
                    // The second driver is found through SEFER.SURUCU2_ID for LPG and through
                    // SEFER_PLANLANAN.SURUCU_ID2 for DAT, and other types get ''. Convert.ToString
                    // accepts whatever type the CASE produces.
                    data.SURUCU_TCKN2 = reader["SURUCU_TCKN2"] == DBNull.Value ? "" : Convert.ToString(reader["SURUCU_TCKN2"]);
                    data.BAYI_IRSALIYE_NO = reader["BAYI_IRSALIYE_NO"] == DBNull.Value ? "" : (string)reader["BAYI_IRSALIYE_NO"];
                    // Maps the payment term to a one-letter code using exact, case-sensitive
                    // comparisons: 'BAYI_KARTI' gives B, 'DBS' gives D and 'Peşin' gives P.
                    // 'Havale', NULL and any other text give H; for example, 'dbs' in lower case
                    // gives H.
                    data.ODEME_TIPI = reader["ODEME_KOSULU"] == DBNull.Value ? "H" : (string)reader["ODEME_KOSULU"] == "BAYI_KARTI" ? "B" : (string)reader["ODEME_KOSULU"] == "DBS" ? "D" : (string)reader["ODEME_KOSULU"] == "Havale" ? "H" : (string)reader["ODEME_KOSULU"] == "Peşin" ? "P" : "H";
                    data.MUHTELIF_IRSALIYE_NO = reader["MUHTELIF_IRSALIYE_NO"] == DBNull.Value ? "" : (string)reader["MUHTELIF_IRSALIYE_NO"];
                    data.IS_TIPI = reader["IS_TIPI"] == DBNull.Value ? "" : (string)reader["IS_TIPI"];
                    data.SEFER_ID = reader["SEFER_ID"] == DBNull.Value ? 0 : (int)reader["SEFER_ID"];
                    data.ERP_STATU = reader["ERP_STATU"] == DBNull.Value ? 0 : (int)reader["ERP_STATU"];
                    data.CREA_STATU = reader["CREA_STATU"] == DBNull.Value ? 0 : (int)reader["CREA_STATU"];
                    // For LPG, the tractor plate comes from the trip's vehicle, and only when the
                    // trip has a trailer (ROMORK_ID > 0), so an LPG trip without a trailer gets an
                    // empty C_PLAKA. Other job types use the C_PLAKA stored on the order.
                    if (data.IS_TIPI == "LPG")
                    {
                        data.C_PLAKA = reader["CEKICI_PLAKA"] == DBNull.Value ? "" : (string)reader["CEKICI_PLAKA"];
                    }
                    else
                    {
                        data.C_PLAKA = reader["C_PLAKA"] == DBNull.Value ? "" : (string)reader["C_PLAKA"];
                    }
                    data.IPTAL_KODU = reader["IPTAL_KODU"] == DBNull.Value ? "" : (string)reader["IPTAL_KODU"];
                    data.ONCELIKLI = reader["ONCELIKLI"] == DBNull.Value ? "E" : (string)reader["ONCELIKLI"];
                    lst.Add(data);
                }
                // The header reader and its connection are released before the line queries start,
                // so only one reader is open on Db at a time.
                reader.Close();
                Db.CloseConnection();
                // Lines are fetched per header by ENTEGRASYON_SIPARIS_ID, skipping cancelled
                // lines. SIRA_NO and GOZ_NO must be int columns and MIKTAR a float column for the
                // casts below.
                string sqlEntSipArt = @"
                select
                e.SIRA_NO,
                e.MIKTAR,
                e.URUN_KODU,
                e.GOZ_NO,
                e.ODEME_KOSULU
                from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER e
                where e.IPTAL_TARIHI is null and e.ENTEGRASYON_SIPARIS_ID = @ENTEGRASYON_SIPARIS_ID
                ";
                // Each iteration reuses the same SQL text with a new parameter value and closes
                // its reader and connection before the next one.
                for (int i = 0; i < lst.Count; i++)
                {
                    var lstAlt1 = new List<CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT>();
                    var reader1 = Db.GetDataReader(sqlEntSipArt,
                                       new CreaParameter("ENTEGRASYON_SIPARIS_ID", lst[i].ID)
                                       );
                    while (reader1.Read())
                    {
                        CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT data1 = new CUSTOM_SOLDALOR_SAP_SIPARIS_LIST_ALT();
                        data1.SIRA_NO = reader1["SIRA_NO"] == DBNull.Value ? 0 : (int)reader1["SIRA_NO"];
                        data1.MIKTAR = reader1["MIKTAR"] == DBNull.Value ? 0 : (double)reader1["MIKTAR"];
                        data1.URUN_KODU = reader1["URUN_KODU"] == DBNull.Value ? "" : (string)reader1["URUN_KODU"];
                        data1.GOZ_NO = reader1["GOZ_NO"] == DBNull.Value ? 0 : (int)reader1["GOZ_NO"];
                        data1.ODEME_KOSULU = reader1["ODEME_KOSULU"] == DBNull.Value ? "" : (string)reader1["ODEME_KOSULU"];
                        lstAlt1.Add(data1);
                    }
                    reader1.Close();
                    Db.CloseConnection();
                    // Every header gets an array, empty when it has no active lines, so this
                    // method never leaves SIPARISLER null.
                    lst[i].SIPARISLER = lstAlt1.ToArray();
                }

                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetSiparisler");
            }
        }
        /// <summary>
        /// Pushes one order's reply into five tables in a single batch keyed by the integration row
        /// ID: the planned order line, the planned trip's approval, the dealer requests behind its
        /// product lines, the integration row itself and the trip order's document numbers. Only a
        /// null SAP_ORDER_NR leaves the stored ORDER_NUMBER values as they are. An empty string is
        /// not null and is written like any other value. Returns false on failure without throwing.
        /// </summary>
        public bool SaveSiparis(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST siparis)
        {
            try
            {
                // ONAY follows ERP_STATU: 8 gives -1 and 2 gives 2. Status 1 looks for an active
                // stop (KALDIRILDIGI_TARIH NULL) on the same order number and gives -1 for a stop
                // with SEVKIYAT 0 or 2 for SEVKIYAT 1. Anything else gives 0. The WHENs are tried
                // in order, so status 1 with both kinds of stop gives -1, and status 1 with no
                // stop, or with a null order number, gives 0.
                Db.ExecuteNonQuery(@"
update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set ORDER_NUMBER = (case when @SAP_ORDER_NR is null then ORDER_NUMBER else @SAP_ORDER_NR end)
where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS p where p.P_SIPARIS_ID = PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER.ID and p.ID = @ID)

update PO_DB.dbo.SEFER_PLANLANAN set 
ONAY = 
(
case when @ERP_STATU = 8 then -1 
when @ERP_STATU = 2 then 2
when @ERP_STATU = 1 and EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = @SAP_ORDER_NR AND D.SEVKIYAT = 0 AND D.KALDIRILDIGI_TARIH IS NULL) then -1
when @ERP_STATU = 1 and EXISTS(SELECT 1 FROM PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR AS D WHERE D.ORDER_NUMBER = @SAP_ORDER_NR AND D.SEVKIYAT = 1 AND D.KALDIRILDIGI_TARIH IS NULL) then 2
else 0 end
)
where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS p where p.SEFER_ID = PO_DB.dbo.SEFER_PLANLANAN.ID and p.ID = @ID)

UPDATE [PO_DB].[dbo].[SEFER_BAYI_TALEPLERI] SET 
ORDER_NUMBER = (case when @SAP_ORDER_NR is null then ORDER_NUMBER else @SAP_ORDER_NR end),
ORACLE = @ERP_STATU
WHERE exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER p where p.BAYI_TALEPLERI_ID = PO_DB.dbo.SEFER_BAYI_TALEPLERI.ID and p.ENTEGRASYON_SIPARIS_ID = @ID)

update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS set
TAMAMLANDI = @TAMAMLANDI,
GONDERIM_SAYISI = @GONDERIM_SAYISI,
GONDERIM_TARIHI = @GONDERIM_TARIHI,
GONDERILDI = @GONDERILDI,
ORDER_NUMBER = (case when @SAP_ORDER_NR is null then ORDER_NUMBER else @SAP_ORDER_NR end),
ERP_STATU = @ERP_STATU
where PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.ID = @ID

update PO_DB.dbo.SEFER_SIPARISLER set
TESLIMAT_BELGESI_NO = @TESLIMAT_BELGESI_NO,
MALZEME_BELGESI_NO = @MALZEME_BELGESI_NO,
FATURA_NO = @FATURA_NO,
MANUEL_E_IRSALIYE = 0

where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS p where p.SIPARIS_ID = PO_DB.dbo.SEFER_SIPARISLER.ID and p.ID = @ID)

                    ",
                        new CreaParameter("TAMAMLANDI", siparis.TAMAMLANDI),
                        new CreaParameter("GONDERIM_SAYISI", siparis.GONDERIM_SAYISI),
                        new CreaParameter("GONDERIM_TARIHI", siparis.GONDERIM_TARIHI),
                        new CreaParameter("GONDERILDI", siparis.GONDERILDI),
                        new CreaParameter("ID", siparis.ID),
                        new CreaParameter("SAP_ORDER_NR", siparis.SAP_ORDER_NR),
                        new CreaParameter("TESLIMAT_BELGESI_NO", siparis.TESLIMAT_BELGESI_NO),
                        new CreaParameter("MALZEME_BELGESI_NO", siparis.MALZEME_BELGESI_NO),
                        new CreaParameter("FATURA_NO", siparis.FATURA_NO),
                        new CreaParameter("ERP_STATU", siparis.ERP_STATU)
                        );
                // Effects on other queries: MANUEL_E_IRSALIYE reset to 0 keeps TESLIMAT 2 orders
                // out of GetSatisIrsaliyeData until it is set to 1 again. Dealer requests take
                // ORACLE = ERP_STATU, so a status of 10 removes them from GetDatSiparisListesi.
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveSiparis");
                return false;
            }
        }
        /// <summary>
        /// Appends one row to the integration log. Every value, LS_FIRMA_ID included, is taken from
        /// the log object rather than from a literal or the session.
        /// </summary>
        public bool SaveSiparislog(SOLDALOR_ENTEGRASYON_LOG log)
        {
            try
            {
                Db.ExecuteNonQuery(@"
                    INSERT INTO 
                    PO_DB.[dbo].[SOLDALOR_ENTEGRASYON_LOG]
                    ([SIPARIS_ID]
                    ,[TARIH]
                    ,[MESAJ]
                    ,[LS_FIRMA_ID]
                    ,[TABLO]
                    ,[SAP_SERVIS_SURESI]
                    ,[SAP_SERVIS_ADI]
                    ,[DATA])
                    VALUES
                    (
                    @SIPARIS_ID,
                    @TARIH,
                    @MESAJ,
                    @LS_FIRMA_ID,
                    @TABLO,
                    @SAP_SERVIS_SURESI,
                    @SAP_SERVIS_ADI,
                    @DATA
                    )
                    ",
                        new CreaParameter("SIPARIS_ID", log.SIPARIS_ID),
                        new CreaParameter("TARIH", log.TARIH),
                        new CreaParameter("MESAJ", log.MESAJ),
                        new CreaParameter("LS_FIRMA_ID", log.LS_FIRMA_ID),
                        new CreaParameter("TABLO", log.TABLO),
                        new CreaParameter("SAP_SERVIS_SURESI", log.SAP_SERVIS_SURESI),
                        new CreaParameter("SAP_SERVIS_ADI", log.SAP_SERVIS_ADI),
                        new CreaParameter("DATA", log.DATA)
                        );
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveSiparislog");
                return true;
            }
        }
        /// <summary>
        /// Writes the given bytes to a fixed file path on the server, replacing that file if it
        /// already exists. A missing folder or a null array makes WriteAllBytes throw, and the
        /// method then returns false.
        /// </summary>
        public bool SaveIrsaliye(byte[] dosya, string file)
        {
            try
            {
                System.IO.File.WriteAllBytes(@"C:\inetpub\wwwroot\ixdetec\Uploads\dd.txt", dosya);
                
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveIrsaliye");
                return false;
            }
        }
        /// <summary>
        /// Lists recent orders whose order number should be checked for stops. These are active LPG
        /// planned orders (IPTAL_TARIHI NULL, IPTAL 0, firm 96) loaded in the last 10 days, plus
        /// DAT dealer requests ordered in the last 5 days, both on or after a fixed start date.
        /// Rows whose order number is NULL or 0 are left out.
        /// </summary>
        public DURDURMA_KONTROL[] GetDurdurmaKontrol()
        {
            try
            {
                var lst = new List<DURDURMA_KONTROL>();
                // DATEDIFF(DAY, ...) counts midnight crossings, not 24-hour spans. A load at 23:59
                // yesterday counts as 1 today, and a load nine calendar days back still passes <
                // 10. Future dates give negative values and always pass. UNION removes duplicate
                // rows, but an LPG and a DAT row are never merged because their IS_TIPI values
                // differ.
                string sql = @"
SELECT
W.ID,
W.ORDER_NUMBER,
W.IS_TIPI
FROM
(
SELECT
SP.ID,
SP.ORDER_NUMBER,
0 AS PORSUK,
'LPG' IS_TIPI
FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP
WHERE 
SP.IPTAL_TARIHI IS NULL
AND SP.LS_FIRMA_ID = 96
--AND SP.DURUMU = -2
AND SP.IPTAL = 0
AND DATEDIFF(DAY, SP.YUKLEME_TARIHI, GETDATE()) < 10
AND SP.YUKLEME_TARIHI >= '2022-01-01 00:00'
UNION
SELECT 
SBT.ID,
SBT.ORDER_NUMBER,
0 AS PORSUK,
'DAT' IS_TIPI
FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS SBT WHERE SBT.IPTAL_TARIHI IS NULL
AND DATEDIFF(DAY, SBT.SIPARIS_TARIHI, GETDATE()) < 5
AND SBT.SIPARIS_TARIHI >= '2022-01-01 00:00'
) AS W 
WHERE 
W.ORDER_NUMBER IS NOT NULL AND W.ORDER_NUMBER <> 0  --and W.ORDER_NUMBER = 1270207";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    DURDURMA_KONTROL data = new DURDURMA_KONTROL();
                    // SIPARIS_ID holds the ID of whichever table the row came from, so IS_TIPI is
                    // needed to tell a planned-order ID from a dealer-request ID.
                    data.SIPARIS_ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.ORDER_NUMBER = reader["ORDER_NUMBER"] == DBNull.Value ? 0 : (int)reader["ORDER_NUMBER"];
                    data.IS_TIPI = reader["IS_TIPI"] == DBNull.Value ? "" : (string)reader["IS_TIPI"];
                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetDurdurmaKontrol");
            }
        }
        /// <summary>
        /// Returns active stops (not cancelled, not lifted, firm 96) whose order number is among
        /// the recent orders. It uses the same union as GetDurdurmaKontrol, except that the DAT
        /// window here is 10 days instead of 5. BAYI_KODU is taken from one integration order with
        /// that number; TOP 1 without ORDER BY leaves the choice unspecified when several orders
        /// share it.
        /// </summary>
        public DURDURMALAR[] GetDurdurmalar()
        {
            try
            {
                var lst = new List<DURDURMALAR>();
                string sql = @"
                select
                d.ID,
                d.DURDURMA_KODU,
                d.ORDER_NUMBER,
                d.SEVKIYAT,
                d.IS_TIPI,
                (select top 1 e.BAYI_KODU from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS e where e.ORDER_NUMBER = d.ORDER_NUMBER) BAYI_KODU
                from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR d
                where 
                d.IPTAL_TARIHI is null
                and d.LS_FIRMA_ID = 96
                and d.KALDIRILDIGI_TARIH is null
                and exists
                (
                SELECT
                1
                FROM
                (
                SELECT
                SP.ORDER_NUMBER,
                0 AS PORSUK,
                'LPG' IS_TIPI
                FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP
                WHERE 
                SP.IPTAL_TARIHI IS NULL
                AND SP.LS_FIRMA_ID = 96
                --AND SP.DURUMU = -2
                AND SP.IPTAL = 0
                AND DATEDIFF(DAY, SP.YUKLEME_TARIHI, GETDATE()) < 10
                AND SP.YUKLEME_TARIHI >= '2022-01-01 00:00'
                UNION
                SELECT 
                SBT.ORDER_NUMBER,
                0 AS PORSUK,
                'DAT' IS_TIPI
                FROM PO_DB.DBO.SEFER_BAYI_TALEPLERI AS SBT WHERE SBT.IPTAL_TARIHI IS NULL
                AND DATEDIFF(DAY, SBT.SIPARIS_TARIHI, GETDATE()) < 10
                AND SBT.SIPARIS_TARIHI >= '2022-01-01 00:00'
                ) AS W 
                WHERE 
                W.ORDER_NUMBER IS NOT NULL AND W.ORDER_NUMBER <> 0  and W.ORDER_NUMBER = d.ORDER_NUMBER
                )
                ";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    DURDURMALAR data = new DURDURMALAR();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.ORDER_NUMBER = reader["ORDER_NUMBER"] == DBNull.Value ? 0 : (int)reader["ORDER_NUMBER"];
                    data.DURDURMA_KODU = reader["DURDURMA_KODU"] == DBNull.Value ? "" : (string)reader["DURDURMA_KODU"];
                    data.SEVKIYAT = reader["SEVKIYAT"] == DBNull.Value ? 0 : (int)reader["SEVKIYAT"];
                    // PSIP_ID is always 0 here because the query looks up no planned order.
                    data.PSIP_ID = 0;
                    data.IS_TIPI = reader["IS_TIPI"] == DBNull.Value ? "" : (string)reader["IS_TIPI"];
                    data.BAYI_KODU = reader["BAYI_KODU"] == DBNull.Value ? 0 : (int)reader["BAYI_KODU"];
                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetDurdurmalar");
            }
        }
        /// <summary>
        /// An ID above 0 lifts existing stops, and any other ID inserts a new one. In both
        /// branches, LISANS 1 also cancels the planned orders that carry the order number and marks
        /// their trip orders' unloading as cancelled, with the stop code as the reason. Exceptions
        /// are rethrown, unlike in SaveStok.
        /// </summary>
        public bool SaveDurdurma(DURDURMALAR data)
        {
            try
            {
                if (data.ID > 0)
                {
                    // The lift matches by order number and code, not by ID, so every stop row with
                    // that pair is stamped. Passing the text 'null' as DURDURMA_KODU turns the
                    // code test into DURDURMA_KODU = DURDURMA_KODU, which lifts every stop of the
                    // order except those with a NULL code. Lifted stops leave GetDurdurmalar and
                    // no longer change ONAY in SaveSiparis.
                    Db.ExecuteNonQuery("update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR set KALDIRILDIGI_TARIH = GETDATE() " +
                    "where ORDER_NUMBER = @ORDER_NUMBER and DURDURMA_KODU = (case when @DURDURMA_KODU = 'null' then DURDURMA_KODU else @DURDURMA_KODU end)",
                    new CreaParameter("ORDER_NUMBER", data.ORDER_NUMBER), new CreaParameter("DURDURMA_KODU", data.DURDURMA_KODU));
                    // LISANS must be exactly 1. This method only ever sets IPTAL and TAHLIYE_IPTAL
                    // and never clears them, so lifting the stop later does not undo the
                    // cancellation.
                    if (data.LISANS == 1) 
                    {
                        Db.ExecuteNonQuery(@"
update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set IPTAL = 1 where ORDER_NUMBER = @ORDER_NUMBER
update PO_DB.dbo.SEFER_SIPARISLER set TAHLIYE_IPTAL = 1, TAHLIYE_IPTAL_STATU = 'SAP', TAHLIYE_IPTAL_ACIKLAMA = @DURDURMA_KODU
where exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sip 
where sip.ORDER_NUMBER = @ORDER_NUMBER and sip.SEFER_SIPARIS_ID = PO_DB.dbo.SEFER_SIPARISLER.ID)",
                    new CreaParameter("ORDER_NUMBER", data.ORDER_NUMBER), new CreaParameter("DURDURMA_KODU", data.DURDURMA_KODU));
                    }
                    return true;
                }
                else
                {
                    // New stops get KONULDUGU_TARIH from the database clock and LS_FIRMA_ID from
                    // the session. GetDurdurmalar filters on firm 96, so a stop saved under
                    // another session firm does not appear there.
                    Db.ExecuteNonQuery(@"
                    insert into PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR(ORDER_NUMBER,DURDURMA_KODU,KONULDUGU_TARIH,KALDIRILDIGI_TARIH,LS_FIRMA_ID,IPTAL_TARIHI,SEVKIYAT,IS_TIPI,LISANS)
                    values(@ORDER_NUMBER,@DURDURMA_KODU,GETDATE(),null,@LS_FIRMA_ID,null,@SEVKIYAT,@IS_TIPI,@LISANS)
                    ",
                  new CreaParameter("ORDER_NUMBER", data.ORDER_NUMBER), new CreaParameter("DURDURMA_KODU", data.DURDURMA_KODU),
                  new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID), new CreaParameter("SEVKIYAT", data.SEVKIYAT), new CreaParameter("IS_TIPI", data.IS_TIPI), new CreaParameter("LISANS", data.LISANS)
                  );
                    if (data.LISANS == 1) 
                    {
                        Db.ExecuteNonQuery(@"
update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set IPTAL = 1 where ORDER_NUMBER = @ORDER_NUMBER
update PO_DB.dbo.SEFER_SIPARISLER set TAHLIYE_IPTAL = 1, TAHLIYE_IPTAL_STATU = 'SAP', TAHLIYE_IPTAL_ACIKLAMA = @DURDURMA_KODU
where exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sip 
where sip.ORDER_NUMBER = @ORDER_NUMBER and sip.SEFER_SIPARIS_ID = PO_DB.dbo.SEFER_SIPARISLER.ID)",
                    new CreaParameter("ORDER_NUMBER", data.ORDER_NUMBER), new CreaParameter("DURDURMA_KODU", data.DURDURMA_KODU));
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "SaveDurdurma");
            }
        }
        /// <summary>
        /// Selects stock movements of type 1 or 4 from the last 10 days that still need a delivery
        /// note: no UUID yet, not cancelled, and TAMAMLANDI not -1 (a NULL also fails that test).
        /// Type 4 rows qualify only once a material document number exists, which SaveStok writes.
        /// Quantity, plates, driver and terminal data are computed per row for the note.
        /// </summary>
        public MUHTELIF_IRSALIYE_DATA[] GetMuhtelifIrsaliyeler()
        {
            try
            {
                var lst = new List<MUHTELIF_IRSALIYE_DATA>();
                // MIKTAR is the net weighbridge weight. For type 1 it also adds how far the empty
                // weighing exceeds the vehicle tare, when that is positive. With full 30000, empty
                // 12000 and tare 11500, type 1 gives 18000 + 500 = 18500 and type 4 gives 18000;
                // with tare 12500 the excess is negative, so type 1 also gives 18000. convert(int)
                // drops any fraction. MALZEME_BELGE joins number and year with +, so a NULL in
                // either part gives NULL, which maps to an empty string.
                string sql = @"
select
s.ID,
case when s.PAR_E_IRSALIYE = 4 then 
convert(int, (s.DOLU_KANTAR_KG - s.BOS_KANTAR_KG))
else
convert(int, (s.DOLU_KANTAR_KG - s.BOS_KANTAR_KG) + case when (s.BOS_KANTAR_KG - s.ARAC_DARA) > 0 then 
(s.BOS_KANTAR_KG - s.ARAC_DARA) else 0 end) end MIKTAR,
s.TERMINAL_KODU,
s.TERMINAL_KODU2,
case when s.PAR_E_IRSALIYE = 1 then
(select ter.TUR from PO_DB.dbo.TERMINALLER ter where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and ter.RID = ser.TERMINAL_ID)) 
when s.PAR_E_IRSALIYE = 4 then 
(select ter.TUR from PO_DB.dbo.TERMINALLER ter where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and ter.KODU = ser.YUKLEME_KOD1)) else '' end TERMINAL_TURU,
case when s.PAR_E_IRSALIYE = 1 then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and sur.ID = ser.SURUCU_ID)) 
when s.PAR_E_IRSALIYE = 4 then (select sur.TCKN from PO_DB.dbo.SURUCULER sur where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and sur.ID = ser.SURUCU_ID))  else '' end TCKN,
s.PLAKA,
s.SEFER_ID,
s.PAR_E_IRSALIYE,
s.YUKLEME_TARIHI,
s.MALZEME_BELGESI_NO + s.MALZEME_BELGESI_YILI MALZEME_BELGE,
s.TESLIMAT_BELGESI_NO,
s.SATIN_ALMA_SIPARIS_NO,
case when s.PAR_E_IRSALIYE = 4 then (select top 1 ser.TAHLIYE_KOD1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID) else '' end TAHLIYE_KOD,

case when s.PAR_E_IRSALIYE = 1 then (select sur.PLAKA from PO_DB.dbo.ARACLAR sur where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and sur.ID = ser.KAMYON_CEKICI_ID)) 
when s.PAR_E_IRSALIYE = 4 then (select sur.PLAKA from PO_DB.dbo.ARACLAR sur where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and sur.ID = ser.KAMYON_CEKICI_ID))  else '' end CEKICI_KAMYON_PLAKA,

case when s.PAR_E_IRSALIYE = 1 then (select sur.PLAKA from PO_DB.dbo.ARACLAR sur where 
exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and sur.ID = ser.ROMORK_ID)) 
when s.PAR_E_IRSALIYE = 4 then (select sur.PLAKA from PO_DB.dbo.ARACLAR sur where 
exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI ser where ser.ID = s.SEFER_ID and sur.ID = ser.ROMORK_ID))  else '' end ROMORK_PLAKA

from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s
where 
s.IPTAL_TARIHI is null
and s.LS_FIRMA_ID = 96--@LS_FIRMA_ID
and 1  = case when s.PAR_E_IRSALIYE = 1 then 1 when s.PAR_E_IRSALIYE = 4 and s.MALZEME_BELGESI_NO is not null then 1 else 0 end
and s.UUID is null
and s.TAMAMLANDI != -1
and s.YUKLEME_TARIHI >= DATEADD(DAY, -10, GETDATE())
and (s.PAR_E_IRSALIYE = 4 or s.PAR_E_IRSALIYE = 1)
and s.YUKLEME_TARIHI >= '2022-01-01 00:00'";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    MUHTELIF_IRSALIYE_DATA data = new MUHTELIF_IRSALIYE_DATA();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    // MIKTAR is already an int because of convert(int), so it is unboxed as int.
                    data.MIKTAR = reader["MIKTAR"] == DBNull.Value ? 0 : (int)reader["MIKTAR"];
                    data.TERMINAL_KODU = reader["TERMINAL_KODU"] == DBNull.Value ? "" : (string)reader["TERMINAL_KODU"];
                    data.TERMINAL_KODU2 = reader["TERMINAL_KODU2"] == DBNull.Value ? "" : (string)reader["TERMINAL_KODU2"];
                    data.TERMINAL_TURU = reader["TERMINAL_TURU"] == DBNull.Value ? 0 : (int)reader["TERMINAL_TURU"];
                    data.TCKN = reader["TCKN"] == DBNull.Value ? "" : reader["TCKN"].ToString();
                    data.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : reader["PLAKA"].ToString();
                    // Joins the plates as 'tractor/trailer'. With no trailer the result is just
                    // the tractor plate, and with only a trailer it starts with '/'. Unlike in
                    // GetStoklar, the tractor plate here does not depend on the trip having a
                    // trailer.
                    data.PLAKA2 = (reader["CEKICI_KAMYON_PLAKA"] == DBNull.Value ? "" : (string)reader["CEKICI_KAMYON_PLAKA"]) + (reader["ROMORK_PLAKA"] == DBNull.Value ? "" : "/" + (string)reader["ROMORK_PLAKA"]);
                    data.SEFER_ID = reader["SEFER_ID"] == DBNull.Value ? 0 : (int)reader["SEFER_ID"];
                    data.PAR_E_IRSALIYE = reader["PAR_E_IRSALIYE"] == DBNull.Value ? 0 : (int)reader["PAR_E_IRSALIYE"];
					data.YUKLEME_TARIHI = reader["YUKLEME_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["YUKLEME_TARIHI"];
                    data.MALZEME_BELGE = reader["MALZEME_BELGE"] == DBNull.Value ? "" : (string)reader["MALZEME_BELGE"];
                    data.TESLIMAT_BELGESI_NO = reader["TESLIMAT_BELGESI_NO"] == DBNull.Value ? "" : (string)reader["TESLIMAT_BELGESI_NO"];
                    data.SATIN_ALMA_SIPARIS_NO = reader["SATIN_ALMA_SIPARIS_NO"] == DBNull.Value ? "" : (string)reader["SATIN_ALMA_SIPARIS_NO"];
                    data.TAHLIYE_KOD = reader["TAHLIYE_KOD"] == DBNull.Value ? "" : (string)reader["TAHLIYE_KOD"];
                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetMuhtelifIrsaliyeler");
            }
        }
        /// <summary>
        /// Records the outcome of creating a delivery note for stock row ID, with par choosing the
        /// branch. -1 resets the row (TAMAMLANDI 0, PAR_E_IRSALIYE 0, UUID '-1'), which removes it
        /// from GetMuhtelifIrsaliyeler because UUID is no longer NULL, and from GetStoklar because
        /// its type is now 0. Par 1 and par 4 store the note data on the row and copy it to SEFER
        /// or SEFER_DEPOLAR_ARASI respectively. Any other par runs no statement and still returns
        /// true.
        /// </summary>
        public bool SaveMuhtelifIrsaliye(string DOCUMENT_ID, string UUID, string DESPATCH_NUMBER, int ID, int par)
        {
            try
            {
                // IRSALIYE_DOSYA_ADI is DOCUMENT_ID plus '.pdf', so a null DOCUMENT_ID makes the
                // file name NULL too. Both filled branches set the sent flag to 'Y' and TAMAMLANDI
                // to 0. After par 1, the stored UUID is what lets a type 1 row appear in
                // GetStoklar.
                Db.ExecuteNonQuery(@"
                    if @PAR = -1
                    begin

                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK set
                    TAMAMLANDI = 0,
                    PAR_E_IRSALIYE = 0,
                    UUID = '-1'
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK.ID = @ID

                    end

                    if @PAR = 1
                    begin

                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK set
                    DOCUMENT_ID = @DOCUMENT_ID,
                    UUID = @UUID,
                    DESPATCH_NUMBER = @DESPATCH_NUMBER,
                    GIBE_GONDERILDI = 'Y',
                    TAMAMLANDI = 0
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK.ID = @ID

                    update PO_DB.dbo.SEFER set
                    UUID = @UUID,
                    DOCUMENT_ID = @DOCUMENT_ID,
                    TERMINAL_IRSALIYE_NO = @DESPATCH_NUMBER,
                    IRSALIYE_DOSYA_ADI = (@DOCUMENT_ID + '.pdf')
                    where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID and s.SEFER_ID = PO_DB.dbo.SEFER.ID)
                    end

                    if @PAR = 4
                    begin

                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK set
                    DOCUMENT_ID = @DOCUMENT_ID,
                    UUID = @UUID,
                    DESPATCH_NUMBER = @DESPATCH_NUMBER,
                    GIBE_GONDERILDI = 'Y',
                    TAMAMLANDI = 0
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK.ID = @ID

                    update PO_DB.dbo.SEFER_DEPOLAR_ARASI set
                    UUID = @UUID,
                    DOCUMENT_ID = @DOCUMENT_ID,
                    TERMINAL_IRSALIYE_NO = @DESPATCH_NUMBER,
                    IRSALIYE_DOSYA_ADI = (@DOCUMENT_ID + '.pdf')
                    where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK s where s.ID = @ID and s.SEFER_ID = PO_DB.dbo.SEFER_DEPOLAR_ARASI.ID)
                    end

                    ",
                   new CreaParameter("DOCUMENT_ID", DOCUMENT_ID),
                   new CreaParameter("UUID", UUID),
                   new CreaParameter("DESPATCH_NUMBER", DESPATCH_NUMBER),
                   new CreaParameter("ID", ID),
                   new CreaParameter("PAR", par)
                   );
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveMuhtelifIrsaliye");
                return false;
            }
        }
        /// <summary>
        /// Lists completed LPG sales orders (TAMAMLANDI 1) that still have no electronic delivery
        /// note UUID. They must also have been unloaded in the last 20 days, have a positive order
        /// number, fewer than 99 recorded errors (or none) and an ID at or above a fixed floor.
        /// </summary>
        public SATIS_IRSALIE_DATA[] GetSatisIrsaliyeData()
        {
            try
            {
                var lst = new List<SATIS_IRSALIE_DATA>();
                // The trip order must already have a non-empty TESLIMAT_BELGESI_NO; NULL fails !=
                // ''. PAR_E_IRSALIYE 2 is accepted only with TESLIMAT 1, and TESLIMAT 2 also needs
                // MANUEL_E_IRSALIYE = 1. Traced: TESLIMAT 2 with PAR 2 fails; TESLIMAT 2 with PAR
                // 1 passes only with the manual flag; TESLIMAT 1 with PAR 1 or 2 passes once the
                // document number exists. The ACIKLAMA subquery must return at most one row.
                string sql = @"
                select
                s.ID,
                s.ORDER_NUMBER,
                (select sur.TCKN from PO_DB.dbo.SURUCULER sur where 
                exists(select 1 from PO_DB.dbo.SEFER ser where ser.ID = s.SEFER_ID and sur.ID = ser.SURUCU_ID)) TCKN,
                s.PLAKA,
                s.P_SIPARIS_ID,
                s.BAYI_IRSALIYE_NO,
                s.PAR_E_IRSALIYE,
                (select sip.ORACLE_FATURA_ACIKLAMA from PO_DB.dbo.SEFER_SIPARISLER sip where sip.ID = s.SIPARIS_ID) ACIKLAMA,
				s.TAHLIYE_TARIHI,
				s.E_IRSALIYE_HATA_SAYISI,
				s.TESLIMAT
                from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s
                where 
                s.IPTAL_TARIHI is null
                and (s.E_IRSALIYE_UUID is null or s.E_IRSALIYE_UUID = '')
                and (s.TESLIMAT = 1 or s.TESLIMAT = 2 )
                and s.TAHLIYE_TARIHI >= DATEADD(DAY, -20, GETDATE())
                and s.ORDER_NUMBER > 0
                and s.IS_TIPI = 'LPG'
                and ((s.PAR_E_IRSALIYE = 1 and exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER sip where sip.ID = s.SIPARIS_ID and sip.TESLIMAT_BELGESI_NO != '')) or (s.PAR_E_IRSALIYE = 2 and s.TESLIMAT = 1 and exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER sip where sip.ID = s.SIPARIS_ID and sip.TESLIMAT_BELGESI_NO != '')))
				and s.TAMAMLANDI = 1
                and (s.E_IRSALIYE_HATA_SAYISI < 99 or s.E_IRSALIYE_HATA_SAYISI is null)
				and s.ID >= 3185613
				and ((s.TESLIMAT = 2 and exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER sip where sip.ID = s.SIPARIS_ID and sip.MANUEL_E_IRSALIYE = 1)) or s.TESLIMAT = 1)";
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    SATIS_IRSALIE_DATA data = new SATIS_IRSALIE_DATA();
                    data.ID = reader["ID"] == DBNull.Value ? 0 : (int)reader["ID"];
                    data.ORDER_NUMBER = reader["ORDER_NUMBER"] == DBNull.Value ? 0 : (int)reader["ORDER_NUMBER"];
                    data.TCKN = reader["TCKN"] == DBNull.Value ? "" : reader["TCKN"].ToString();
                    data.PLAKA = reader["PLAKA"] == DBNull.Value ? "" : (string)reader["PLAKA"];
                    data.PSIP_ID = reader["P_SIPARIS_ID"] == DBNull.Value ? 0 : (int)reader["P_SIPARIS_ID"];
                    // MATBU carries PAR_E_IRSALIYE, which the filter limits to 1 or 2 here.
                    data.MATBU = reader["PAR_E_IRSALIYE"] == DBNull.Value ? 0 : (int)reader["PAR_E_IRSALIYE"];
                    data.BAYI_IRSALIYE_NO = reader["BAYI_IRSALIYE_NO"] == DBNull.Value ? "" : (string)reader["BAYI_IRSALIYE_NO"];
                    data.ACIKLAMA = reader["ACIKLAMA"] == DBNull.Value ? "" : (string)reader["ACIKLAMA"];
					data.TAHLIYE_TARIHI = reader["TAHLIYE_TARIHI"] == DBNull.Value ? (DateTime?)null : (DateTime?)reader["TAHLIYE_TARIHI"];
                    lst.Add(data);
                }
                reader.Close();
                Db.CloseConnection();
                return lst.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetSatisIrsaliyeData");
            }
        }
        /// <summary>
        /// Stores a created electronic delivery note on the integration order and on its trip
        /// order, and overwrites PAR_E_IRSALIYE with the irsaliye argument. E_IRSALIYE_HATA_SAYISI
        /// is set to 999, above the &lt; 99 limit in GetSatisIrsaliyeData, so the order leaves that
        /// list even if the UUID is empty. On the trip order, the creation time is set to now only
        /// when UUID is not null; otherwise the earlier time stays. Returns false on failure.
        /// </summary>
        public bool SaveSatisIrsaliye(string DOCUMENT_ID, string UUID, string DESPATCH_NUMBER, int ID, int irsaliye)
        {
            try
            {
                Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS set
                    E_IRSALIYE_DOCUMENT_ID = @DOCUMENT_ID,
                    E_IRSALIYE_UUID = @UUID,
                    E_IRSALIYE_DESPATCH_NUMBER = @DESPATCH_NUMBER,
                    E_IRSALIYE_GIBE_GONDERILDI = 'Y',
                    PAR_E_IRSALIYE = @PAR_E_IRSALIYE,
                    E_IRSALIYE_HATA_SAYISI = 999
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.ID = @ID

                    update PO_DB.dbo.SEFER_SIPARISLER set
                    OPERATOR_IRSALIYE_NO = @DESPATCH_NUMBER,
                    IRSALIYE_DOSYA_ADI = (@DOCUMENT_ID + '.pdf'),
					DOCUMENT_ID = @DOCUMENT_ID,
					UUID = @UUID,
                    E_IRSALIYE_OLUSTURMA_TARIHI = (case when @UUID is null then E_IRSALIYE_OLUSTURMA_TARIHI else GETDATE() end),
                    E_IRSALIYE_NO = @DESPATCH_NUMBER
                    where exists(select 1 from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s where s.ID = @ID and s.SIPARIS_ID = PO_DB.dbo.SEFER_SIPARISLER.ID)
                    ",
                   new CreaParameter("DOCUMENT_ID", DOCUMENT_ID),
                   new CreaParameter("UUID", UUID),
                   new CreaParameter("DESPATCH_NUMBER", DESPATCH_NUMBER),
                   new CreaParameter("PAR_E_IRSALIYE", irsaliye),
                   new CreaParameter("ID", ID)
                   );
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveMuhtelifIrsaliye");
                return false;
            }
        }
        #endregion

        #region DAT SAP İŞLEMLERİ
        /// <summary>
        /// Sends the whole array in one call to the stored procedure PROC_SEFER_BAYI_TALEPLERI as a
        /// table-valued parameter built by AsDataTable. It uses a new SqlConnection from sqlPO_DB
        /// rather than Db. Returns "ok" on success and the exception message otherwise, so callers
        /// must compare the string; the exception goes to CreateException but is not thrown.
        /// </summary>
        public string SaveDatSiparis(SEFER_BAYI_TALEPLERI_DT[] data)
        {
            try
            {
                // The using blocks dispose the command and connection even when ExecuteNonQuery
                // throws; the explicit Close runs only on success.
                using (var conn = new SqlConnection(sqlPO_DB))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("PROC_SEFER_BAYI_TALEPLERI", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@datatable", data.AsDataTable()));
                        cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                }
                return "ok";
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveDatSiparis");
                return (e.Message);
            }
        }
        /// <summary>
        /// Returns distinct 'order#product' keys for active dealer requests shipped in the last 15
        /// days, on or after a fixed start date, whose ORACLE is not 10. Both ORDER_NUMBER and
        /// E_ORDER_SIPARIS_NO feed the list, each paired with the request's product code.
        /// </summary>
        public string[] GetDatSiparisListesi()
        {
            try
            {
                // The UNION stacks both number columns under the name ORDER_NUMBER, and the outer
                // filter keeps only positive numbers, which also drops NULL. ORACLE != 10 likewise
                // drops rows whose ORACLE is NULL. GROUP BY removes repeats, so a request whose
                // two numbers are equal yields one key. For example, number 12345 with product
                // code P1 becomes '12345#P1', and a NULL product code makes the whole key NULL.
                string sql = @"
                    select
                    convert(nvarchar(50), w.ORDER_NUMBER) + '#' + w.URUN_KODU veri,
                    w.ORDER_NUMBER
                    from
                    (
                    select
                    sbt.ORDER_NUMBER,
                    sbt.URUN_KODU
                    from PO_DB.dbo.SEFER_BAYI_TALEPLERI sbt
                    where 
                    sbt.IPTAL_TARIHI is null
                    and sbt.SEVKIYAT_TARIHI > DATEADD(day,-15,getdate())
					and sbt.SEVKIYAT_TARIHI >= '2022-01-01 00:00'
                    and sbt.ORACLE != 10

                    union

                    select
                    sbt.E_ORDER_SIPARIS_NO,
					sbt.URUN_KODU
                    from PO_DB.dbo.SEFER_BAYI_TALEPLERI sbt
                    where 
                    sbt.IPTAL_TARIHI is null
                    and sbt.SEVKIYAT_TARIHI > DATEADD(day,-15,getdate())
					and sbt.SEVKIYAT_TARIHI >= '2022-01-01 00:00'
                    and sbt.ORACLE != 10
                    ) w 
                    where 
                    w.ORDER_NUMBER > 0
                    group by w.ORDER_NUMBER, w.URUN_KODU
                    ";
                List<string> resultList = new List<string>();
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    // DBNull.ToString() returns an empty string, so a NULL key is added as ''
                    // rather than skipped.
                    resultList.Add(reader["veri"].ToString());
                }
                reader.Close();
                Db.CloseConnection();
                return resultList.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetDatSiparisListesi");
            }
        }
        #endregion

        #region Gün içerisinde para geldi kontrol et gerisi teslimat bilgisi (LPG)
        /// <summary>
        /// Returns, as strings, the IDs of active firm 96 planned orders whose trip order lacks at
        /// least one of the delivery, material or invoice document numbers. That trip order must
        /// also have been unloaded within the last 15 days, on or after a fixed start date, and
        /// belong to a trip that is not cancelled. These IDs are what
        /// SaveLpgSiparisTeslimatGuncelle expects in sip.ID.
        /// </summary>
        public string[] GetLpgSiparisTeslimatGuncelle()
        {
            try
            {
                string sql = @"
                    select
                    sps.ID
                    from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sps
                    where sps.IPTAL_TARIHI is null
                    and exists(select 1 from PO_DB.dbo.SEFER_SIPARISLER sip 
                    where 
                    sip.ID = sps.SEFER_SIPARIS_ID 
                    and (sip.TESLIMAT_BELGESI_NO is null or sip.MALZEME_BELGESI_NO is null or sip.FATURA_NO is null)
                    and sip.TAHLIYE_TARIHI >= DATEADD(day,-15,GETDATE())
                    and exists(select 1 from PO_DB.dbo.SEFER s where s.IPTAL_TARIHI is null and s.ID = sip.SEFER_ID)
                    and sip.TAHLIYE_TARIHI >= '2022-01-01 00:00'
                    )
                    and sps.LS_FIRMA_ID = 96
                    ";
                List<string> resultList = new List<string>();
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    resultList.Add(reader["ID"].ToString());
                }
                reader.Close();
                Db.CloseConnection();
                return resultList.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetLpgSiparisTeslimatGuncelle");
            }
        }
        /// <summary>
        /// Writes the three document numbers onto the trip order linked to planned order sip.ID.
        /// Each CASE turns '' into NULL, and a SQL NULL also ends as NULL because NULL != '' is not
        /// true. A number the caller could not supply therefore stays NULL, and the order keeps
        /// appearing in GetLpgSiparisTeslimatGuncelle. Returns "ok" on success and rethrows
        /// otherwise.
        /// </summary>
        public string SaveLpgSiparisTeslimatGuncelle(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST sip)
        {
            try
            {
                string sql = @"
                        update PO_DB.dbo.SEFER_SIPARISLER set
                        TESLIMAT_BELGESI_NO = case when @TESLIMAT_BELGESI_NO != '' then @TESLIMAT_BELGESI_NO else null end,
                        MALZEME_BELGESI_NO = case when @MALZEME_BELGESI_NO != '' then @MALZEME_BELGESI_NO else null end,
                        FATURA_NO = case when @FATURA_NO != '' then @FATURA_NO else null end
                        where exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sps where sps.SEFER_SIPARIS_ID = PO_DB.dbo.SEFER_SIPARISLER.ID and sps.ID = @ID)
                    ";
                Db.ExecuteNonQuery(sql,
                    new CreaParameter("TESLIMAT_BELGESI_NO", sip.TESLIMAT_BELGESI_NO),
                    new CreaParameter("MALZEME_BELGESI_NO", sip.MALZEME_BELGESI_NO),
                    new CreaParameter("FATURA_NO", sip.FATURA_NO),
                    new CreaParameter("ID", sip.ID)
                    );
                return "ok";
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetLpgSiparisTeslimatGuncelle");
            }
        }
        #endregion

        #region ACİL SİPARİŞ KONTROL (LPG)
        /// <summary>
        /// Marks a batch of integration orders with ERP_STATU 7 in one statement. The string goes
        /// to PO_DB.dbo.splitstring, and each resulting Name is converted to int and matched
        /// against the order ID; a piece that does not convert fails the statement, and false is
        /// returned. Status 7 takes the orders out of GetSiparisler with priority 'H', which needs
        /// ERP_STATU 0, and makes open LPG 'H' orders visible to GetSiparislerH.
        /// </summary>
        public bool SaveSiparisH(string siparisler)
        {
            try
            {
                Db.ExecuteNonQuery(@"

                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS set
                    ERP_STATU = 7
                    where 
                    exists(select 1 FROM PO_DB.dbo.splitstring(@ID) d where convert(int,d.Name) = PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.ID)

                    ",
                     new CreaParameter("ID", siparisler)
                        );
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveSiparisH");
                return false;
            }
        }
        /// <summary>
        /// Stores the reply for an order marked with status 7. It is keyed by the planned order ID
        /// in siparis.ID, the value GetSiparislerH returns, not by the integration row ID. The
        /// planned order always gets DURUMU -2, and the order number unless SAP_ORDER_NR is null.
        /// Integration rows change only while still open with ERP_STATU 7, so a second call after
        /// the status has moved leaves them alone. Returns false on failure.
        /// </summary>
        public bool SaveSiparisHH(CUSTOM_SOLDALOR_SAP_SIPARIS_LIST siparis)
        {
            try
            {
                Db.ExecuteNonQuery(@"

					update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set ORDER_NUMBER = (case when @SAP_ORDER_NR is null then ORDER_NUMBER else @SAP_ORDER_NR end), DURUMU = -2
					where PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER.ID = @ID

                    update PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS set
                    TAMAMLANDI = @TAMAMLANDI,
                    GONDERIM_SAYISI = @GONDERIM_SAYISI,
                    GONDERIM_TARIHI = @GONDERIM_TARIHI,
                    GONDERILDI = @GONDERILDI,
                    ORDER_NUMBER = (case when @SAP_ORDER_NR is null then ORDER_NUMBER else @SAP_ORDER_NR end),
                    ERP_STATU = @ERP_STATU
                    where PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.P_SIPARIS_ID = @ID and PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.ERP_STATU = 7 and 
                    (PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.TAMAMLANDI = 0 or PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS.TAMAMLANDI is null)

                    ",
                        new CreaParameter("TAMAMLANDI", siparis.TAMAMLANDI),
                        new CreaParameter("GONDERIM_SAYISI", siparis.GONDERIM_SAYISI),
                        new CreaParameter("GONDERIM_TARIHI", siparis.GONDERIM_TARIHI),
                        new CreaParameter("GONDERILDI", siparis.GONDERILDI),
                        new CreaParameter("ID", siparis.ID),
                        new CreaParameter("SAP_ORDER_NR", siparis.SAP_ORDER_NR),
                        new CreaParameter("TESLIMAT_BELGESI_NO", siparis.TESLIMAT_BELGESI_NO),
                        new CreaParameter("MALZEME_BELGESI_NO", siparis.MALZEME_BELGESI_NO),
                        new CreaParameter("FATURA_NO", siparis.FATURA_NO),
                        new CreaParameter("ERP_STATU", siparis.ERP_STATU)
                        );
                return true;
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveSiparis");
                return false;
            }
        }
        /// <summary>
        /// Returns, as strings, the P_SIPARIS_ID values of open firm 96 LPG orders with priority
        /// 'H', ERP_STATU 7, IPTAL 0 and an ID above a fixed floor. Several integration rows can
        /// share one planned order, and there is no DISTINCT, so the same ID can appear more than
        /// once.
        /// </summary>
        public string[] GetSiparislerH()
        {
            try
            {
                string sql = @"
                select
                s.P_SIPARIS_ID
                from PO_DB.dbo.SOLDALOR_ENTEGRASYON_SIPARIS s
                where 
                (s.TAMAMLANDI = 0 or s.TAMAMLANDI is null)
                and s.LS_FIRMA_ID = 96
                and s.IS_TIPI = 'LPG'
                and s.ONCELIKLI = 'H'
                and s.ERP_STATU = 7
                and s.ID > 3158941
                and s.IPTAL = 0
                    ";
                List<string> resultList = new List<string>();
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    resultList.Add(reader["P_SIPARIS_ID"].ToString());
                }
                reader.Close();
                Db.CloseConnection();
                return resultList.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetLpgSiparisTeslimatGuncelle");
            }
        }
        #endregion

        #region DAT SAP
        /// <summary>
        /// Inserts each element as a row unless one with the same SIPARIS_NO already exists, so
        /// resending the same data adds nothing. Each element uses its own connection and command.
        /// When one element fails, the earlier ones stay stored and the rest are not tried, and the
        /// exception message is returned instead of "ok" without going through CreateException.
        /// </summary>
        public string SaveDatSapSiparis(SAP_DAT_SIPARISLER[] data)
        {
            try
            {
                for (int i = 0; i < data.Length; i++)
                {
                    using (var conn = new SqlConnection(sqlPO_DB))
                    {
                        // The inserted row gets SEVK_ID 0, LS_FIRMA_ID 96 and a NULL IPTAL_TARIHI
                        // regardless of the input.
                        using (SqlCommand cmd = new SqlCommand(@"
                            if not exists(select 1 from PO_DB.dbo.[SAP_DAT_SIPARISLER] s where s.SIPARIS_NO = @SIPARIS_NO)
                            begin
                            INSERT INTO [dbo].[SAP_DAT_SIPARISLER]
                                       ([CEKICI_PLAKA]
                                       ,[ROMORK_PLAKA]
                                       ,[FATURA_NO]
                                       ,[FATURA_TARIHI]
                                       ,[BAYI_KODU]
                                       ,[BAYI_UNVAN]
                                       ,[SIPARIS_NO]
                                       ,[SEVK_ID]
                                       ,[LS_FIRMA_ID]
                                       ,[IPTAL_TARIHI])
                                 VALUES
                                       (@CEKICI_PLAKA
                                       ,@ROMORK_PLAKA
                                       ,@FATURA_NO
                                       ,@FATURA_TARIHI
                                       ,@BAYI_KODU
                                       ,@BAYI_UNVAN
                                       ,@SIPARIS_NO
                                       ,0
                                       ,96
                                       ,null)
                            end
                    ", conn))
                        {
                            conn.Open();
                            // Null or empty strings are sent as '', so no parameter carries a
                            // null. An empty SIPARIS_NO is a value too: the first element without
                            // an order number is inserted, and later ones match it and are
                            // skipped.
                            cmd.Parameters.Add(new SqlParameter("@CEKICI_PLAKA", string.IsNullOrEmpty(data[i].CEKICI_PLAKA) ? "" : data[i].CEKICI_PLAKA));
                            cmd.Parameters.Add(new SqlParameter("@ROMORK_PLAKA", string.IsNullOrEmpty(data[i].ROMORK_PLAKA) ? "" : data[i].ROMORK_PLAKA));
                            cmd.Parameters.Add(new SqlParameter("@FATURA_NO", string.IsNullOrEmpty(data[i].FATURA_NO) ? "" : data[i].FATURA_NO));
                            cmd.Parameters.Add(new SqlParameter("@FATURA_TARIHI", string.IsNullOrEmpty(data[i].FATURA_TARIHI) ? "" : data[i].FATURA_TARIHI));
                            cmd.Parameters.Add(new SqlParameter("@BAYI_KODU", string.IsNullOrEmpty(data[i].BAYI_KODU) ? "" : data[i].BAYI_KODU));
                            cmd.Parameters.Add(new SqlParameter("@BAYI_UNVAN", string.IsNullOrEmpty(data[i].BAYI_UNVAN) ? "" : data[i].BAYI_UNVAN));
                            cmd.Parameters.Add(new SqlParameter("@SIPARIS_NO", string.IsNullOrEmpty(data[i].SIPARIS_NO) ? "" : data[i].SIPARIS_NO));
                            cmd.ExecuteNonQuery();
                        }
                        conn.Close();
                    }
                }
                return "ok";
            }
            catch (Exception e)
            {
                return (e.Message);
            }
        }
        /// <summary>
        /// Returns, as strings, the dealer-request order numbers of active planned orders with
        /// OPERASYON_ID 2, no invoice number, and a load time later than this moment 15 days ago;
        /// GETDATE()-15 subtracts whole days. The number comes from one request matched on
        /// TALEP_ID. With no match it is NULL and is added as an empty string, and duplicate
        /// numbers are not removed.
        /// </summary>
        public string[] GetDatSapSiparislerFatura() 
        {
            try
            {
                string sql = @"
select
(select top 1 sbt.ORDER_NUMBER from PO_DB.dbo.SEFER_BAYI_TALEPLERI sbt where sbt.ID = psip.TALEP_ID) ORDER_NUMBER
from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip
where psip.IPTAL_TARIHI is null and psip.OPERASYON_ID = 2 and psip.FATURA_NO is null and psip.YUKLEME_TARIHI > GETDATE()-15
                    ";
                List<string> resultList = new List<string>();
                var reader = Db.GetDataReader(sql);
                while (reader.Read())
                {
                    resultList.Add(reader["ORDER_NUMBER"].ToString());
                }
                reader.Close();
                Db.CloseConnection();
                return resultList.ToArray();
            }
            catch (Exception e)
            {
                throw CreateException(e, EHataTipi.Uyari, "GetDatSapSiparisler");
            }
        }
        /// <summary>
        /// Follows the SaveDatSiparis pattern, sending the array to the stored procedure
        /// PROC_DAT_SIPARIS_FATURA: "ok" on success, the exception message on failure.
        /// </summary>
        public string SaveDatSiparisfatura(SAP_DAT_SIPARIS_FATURA[] data)
        {
            try
            {
                using (var conn = new SqlConnection(sqlPO_DB))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("PROC_DAT_SIPARIS_FATURA", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@datatable", data.AsDataTable()));
                        cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                }
                return "ok";
            }
            catch (Exception e)
            {
                CreateException(e, EHataTipi.Uyari, "SaveDatSiparis");
                return (e.Message);
            }
        }
        #endregion
    }
}

/*
 * Writes trip and order events into integration tables. New-order, waybill-update and cancel rows
 * go into SOLDALOR_ENTEGRASYON_SIPARIS, and a trip-level load row goes into
 * TELDETIX_MD_DISPATCH_TRANSFER_020. Each method passes only ids and a few values; the SQL itself
 * gathers the rest from SEFER, SEFER_SIPARISLER, SEFER_PLANLANAN_SIPARISLER and related tables.
 * Three methods first check a marker with a DbDataReader and skip the insert when it is set.
 * PoOracleYeniSiparis and YurtYukleme create that marker themselves, so repeat calls for the same
 * order or trip insert nothing. Every method swallows errors and returns false.
 */
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using NorveTor.SiparisYonetimi.DataClasses;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessagingToolkit.QRCode.Codec;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public partial class SiparisBL : BusinessLayerBase, ISiparisBL
    {
		/// <summary>
		/// Queues a new-order row for this order on this trip, unless its planned order already has
		/// E_IRSALIYE_STATU above 0. It returns true both when it inserts and when it skips, and
		/// false only on an error.
		/// </summary>
		private bool PoOracleYeniSiparis(CUSTOM_OTOMASYON_SIPARIS siparis, CUSTOM_OTOMASYON_SEFER sefer)
		{
			try
			{
				bool gonderilmemis = true;
				// The marker is read and the reader and connection closed before any write is
				// issued.
				var dr = Db.GetDataReader(@" 
                    select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sip where sip.SEFER_SIPARIS_ID = @SIPARIS_ID and E_IRSALIYE_STATU > 0
                ", new CreaParameter("SIPARIS_ID",siparis.ID));
				if(dr.Read())
				{
					gonderilmemis = false;
				}
				dr.Close();
				Db.CloseConnection();

				if(gonderilmemis)
				{
					// SET XACT_ABORT ON makes any runtime error roll back both statements, so the
					// status is set to 1 only together with the insert. That status is what stops
					// a second insert on the next call. Most columns come from subqueries keyed by
					// @SIPARIS_ID or @SEFER_ID. PLAKA is the trailer's plate when ROMORK_ID > 0,
					// else the tractor's, and PAR_E_IRSALIYE comes from the firm's E_IRSALIYE
					// parameter. The ISTASYON_NO subquery has no TOP 1, so more than one planned
					// row for the order fails the batch and the method returns false.
					string sqlText = @"
                    SET XACT_ABORT ON
                    BEGIN TRAN

                    update PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER set E_IRSALIYE_STATU = 1 where SEFER_SIPARIS_ID = @SIPARIS_ID

                    INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
                    (
                     [CREA_STATU]
                    ,[ERP_STATU]
                    ,[ORDER_NUMBER]
                    ,[GONDERILDI]
                    ,[ONCELIKLI]
                    ,[BAYI_KODU]
                    ,[SEVK_YERI_KODU]
                    ,[PLAN_YUKLEME_TARIHI]
                    ,[ODEME_KOSULU]
                    ,[TAHLIYE_TARIHI]
                    ,[PLAKA]
                    ,[MIKTAR]
                    ,[LS_FIRMA_ID]
                    ,[IPTAL_TARIHI]
                    ,[P_SIPARIS_ID]
                    ,[SEVKIYAT_YONTEMI]
                    ,[MUHTELIF_IRSALIYE_NO]
                    ,[BAYI_IRSALIYE_NO]
                    ,[TERMINAL_KODU]
                    ,[TERMINAL_ID]
                    ,[IPTAL]
                    ,[SEFER_ID]
                    ,[SIPARIS_ID]
                    ,[SURUCU]
                    ,[SISTEM]
                    ,[PAR_E_IRSALIYE]
                    ,[SURUCU_TCKN]
                    ,[TESLIMAT]
                    )
                    VALUES
                    (
                     @CREA_STATU
                    ,0
                    ,(select top 1 psip.ORDER_NUMBER from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,0
                    ,'E'
                    ,(select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(select top 1 s.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER s where s.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID and psip.ISTASYON_NO  =s.BAYI_KODU))
                    ,(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 SIP.TAHLIYE_TARIHI FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,(SELECT TOP 1 SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,null
                    ,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 (SELECT TOP 1 OP.SEVKIYAT_YONTEMI FROM PO_DB.dbo.OPERATOR_FIRMA AS OP WHERE OP.ID = S.NAKLIYECI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,@IRSALIYE_NO
                    ,(SELECT TOP 1 (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,0
                    ,@SEFER_ID
                    ,@SIPARIS_ID
                    ,(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,'YENI-OTOMASYON-KAYIT'
                    ,(select convert(int,par.DEGER) from PO_DB.dbo.PARAMETRELER par where par.IPTAL_TARIHI is null and par.LS_FIRMA_ID = (SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID) and par.KODU = 'E_IRSALIYE')
                    ,(SELECT format(SUR.TCKN,'') FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,1)

                    COMMIT TRAN
                ";
					// When the trip passed in has E_IRSALIYE = 1, the literal "XXX" goes to
					// BAYI_IRSALIYE_NO in place of the operator's waybill number. CREA_STATU is 2
					// for this kind of row.
					Db.ExecuteNonQuery(sqlText,
						new CreaParameter("SIPARIS_ID", siparis.ID),
						new CreaParameter("SEFER_ID", sefer.ID),
						new CreaParameter("IRSALIYE_NO", sefer.E_IRSALIYE == 1 ? "XXX" : siparis.OPERATOR_IRSALIYE_NO),
						new CreaParameter("CREA_STATU",2)
						);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Inserts a waybill-update row for the order with CREA_STATU 4 and TESLIMAT 2. It adds the
		/// order's UUID, DOCUMENT_ID and operator waybill number from SEFER_SIPARISLER, plus the
		/// delivery slip number. There is no marker check, so each call adds another row.
		/// </summary>
		private bool PoOracleMutbuIrsaliyeGuncelle(CUSTOM_OTOMASYON_SIPARIS siparis, CUSTOM_OTOMASYON_SEFER sefer)
		{
			try
			{
					// This is a single INSERT with no explicit transaction. ORDER_NUMBER and
					// ISTASYON_NO are read without TOP 1, so duplicate planned rows for the order
					// make the insert fail and the method return false.
					string sqlText = @"

                    INSERT INTO [dbo].[SOLDALOR_ENTEGRASYON_SIPARIS]
                    (
                     [CREA_STATU]
                    ,[ERP_STATU]
                    ,[ORDER_NUMBER]
                    ,[GONDERILDI]
                    ,[ONCELIKLI]
                    ,[BAYI_KODU]
                    ,[SEVK_YERI_KODU]
                    ,[PLAN_YUKLEME_TARIHI]
                    ,[ODEME_KOSULU]
                    ,[TAHLIYE_TARIHI]
                    ,[PLAKA]
                    ,[MIKTAR]
                    ,[LS_FIRMA_ID]
                    ,[IPTAL_TARIHI]
                    ,[P_SIPARIS_ID]
                    ,[SEVKIYAT_YONTEMI]
                    ,[MUHTELIF_IRSALIYE_NO]
                    ,[BAYI_IRSALIYE_NO]
                    ,[TERMINAL_KODU]
                    ,[TERMINAL_ID]
                    ,[IPTAL]
                    ,[SEFER_ID]
                    ,[SIPARIS_ID]
                    ,[SURUCU]
                    ,[SISTEM]
                    ,[PAR_E_IRSALIYE]
                    ,[SURUCU_TCKN]
                    ,[E_IRSALIYE_UUID]
                    ,[E_IRSALIYE_DOCUMENT_ID]
                    ,[E_IRSALIYE_DESPATCH_NUMBER]
                    ,[TESLIMAT]
                    ,[TESLIM_FIS_NO]
                    )
                    VALUES
                    (
                     @CREA_STATU
                    ,0
                    ,(select psip.ORDER_NUMBER from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,0
                    ,'E'
                    ,(select psip.ISTASYON_NO from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(select top 1 s.SEVK_YERI_KODU from PO_DB.dbo.MUSTERILER s where s.IPTAL_TARIHI is null and exists(select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER psip where psip.SEFER_SIPARIS_ID = @SIPARIS_ID and psip.ISTASYON_NO  =s.BAYI_KODU))
                    ,(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,(SELECT TOP 1 PSIP.ODEME_KOSULU FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 SIP.TAHLIYE_TARIHI FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,(SELECT TOP 1 SIP.TAHLIYE_MIKTAR FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,null
                    ,(SELECT TOP 1 PSIP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS PSIP WHERE PSIP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 (SELECT TOP 1 OP.SEVKIYAT_YONTEMI FROM PO_DB.dbo.OPERATOR_FIRMA AS OP WHERE OP.ID = S.NAKLIYECI_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,@IRSALIYE_NO
                    ,(SELECT TOP 1 (select top 1 t.KODU from PO_DB.dbo.TERMINALLER as t where t.RID = S.TERMINAL_ID) FROM PO_DB.dbo.SEFER AS S WHERE S.ID  = @SEFER_ID)
                    ,(SELECT TOP 1 S.TERMINAL_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID)
                    ,0
                    ,@SEFER_ID
                    ,@SIPARIS_ID
                    ,(SELECT SUR.ADI + ' ' + SUR.SOYADI FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,'YENI-OTOMASYON-KAYIT'
                    ,(select convert(int,par.DEGER) from PO_DB.dbo.PARAMETRELER par where par.IPTAL_TARIHI is null and par.LS_FIRMA_ID = (SELECT TOP 1 S.LS_FIRMA_ID FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID) and par.KODU = 'E_IRSALIYE')
                    ,(SELECT format(SUR.TCKN,'') FROM PO_DB.dbo.SURUCULER AS SUR WHERE exists(SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.dbo.SEFER AS S WHERE S.ID = @SEFER_ID and SUR.ID = S.SURUCU_ID))
                    ,(SELECT TOP 1 SIP.UUID FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 SIP.DOCUMENT_ID FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,(SELECT TOP 1 SIP.OPERATOR_IRSALIYE_NO FROM PO_DB.dbo.SEFER_SIPARISLER AS SIP WHERE SIP.ID = @SIPARIS_ID)
                    ,2
                    ,@TESLIM_FIS_NO)
                ";
					Db.ExecuteNonQuery(sqlText,
						new CreaParameter("SIPARIS_ID", siparis.ID),
						new CreaParameter("SEFER_ID", sefer.ID),
						new CreaParameter("IRSALIYE_NO", siparis.OPERATOR_IRSALIYE_NO),
						new CreaParameter("TESLIM_FIS_NO", siparis.TESLIM_FIS_NO),
						new CreaParameter("CREA_STATU", 4)
						);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Queues a cancellation row for the order under the same E_IRSALIYE_STATU check as
		/// PoOracleYeniSiparis, so an order whose status is already above 0 gets no cancel row
		/// here. This method does not set that status, so calling it twice for an unsent order
		/// inserts two rows.
		/// </summary>
		private bool PoOracleIptalSiparis(CUSTOM_OTOMASYON_SIPARIS siparis)
		{
			try
			{
				bool gonderilmemis = true;
				var dr = Db.GetDataReader(@" 
                    select 1 from PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER sip where sip.SEFER_SIPARIS_ID = @SIPARIS_ID and E_IRSALIYE_STATU > 0
                ", new CreaParameter("SIPARIS_ID", siparis.ID));
				if (dr.Read())
				{
					gonderilmemis = false;
				}
				dr.Close();
				Db.CloseConnection();

				if (gonderilmemis)
				{
					// Only identifiers and cancel data are filled. The firm, order number and
					// planned-order id come from SEFER_PLANLANAN_SIPARISLER, and the trip id comes
					// from SEFER_SIPARISLER. IPTAL_KODU is the KODU whose ACIKLAMA equals the
					// order's cancellation text. A text with no match, or a null text that no
					// comparison can match, falls back to 'LA'.
					string sqlText = @"
                        INSERT INTO PO_DB.dbo.[SOLDALOR_ENTEGRASYON_SIPARIS]
                        (
                         [CREA_STATU]
                        ,[ERP_STATU]
                        ,[ORDER_NUMBER]
                        ,[GONDERILDI]
                        ,[ONCELIKLI]
                        ,[LS_FIRMA_ID]
                        ,[P_SIPARIS_ID]
                        ,[IPTAL]
                        ,[IPTAL_ACIKLAMA]
                        ,[SEFER_ID]
                        ,[SIPARIS_ID]
                        ,[SISTEM]
                        ,[TESLIMAT]
                        ,[IPTAL_KODU]
                        )
                        VALUES
                        (
                         3
                        ,0
                        ,(SELECT TOP 1 SP.ORDER_NUMBER FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP WHERE SP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                        ,0
                        ,'E'
                        ,(SELECT TOP 1 SP.LS_FIRMA_ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP WHERE SP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                        ,(SELECT TOP 1 SP.ID FROM PO_DB.dbo.SEFER_PLANLANAN_SIPARISLER AS SP WHERE SP.SEFER_SIPARIS_ID = @SIPARIS_ID)
                        ,1
                        ,'IXDETEC_IPTALETTI'
                        ,(select TOP 1 sip.SEFER_ID from PO_DB.dbo.SEFER_SIPARISLER sip where sip.ID = @SIPARIS_ID)
                        ,@SIPARIS_ID
                        ,'YENI-OTOMASYON-IPTAL'
                        ,3
                        ,isnull((select top 1 ta.KODU from PO_DB.dbo.TABLO_ACIKLAMA ta where ta.ACIKLAMA = @ACIKLAMA),'LA')
                        )
                    ";
					Db.ExecuteNonQuery(sqlText, new CreaParameter("SIPARIS_ID", siparis.ID)
					, new CreaParameter("ACIKLAMA", siparis.TAHLIYE_IPTAL_ACIKLAMA)
					);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Queues one load transfer row per trip and then sets the trip's SEFER.E_IRSALIYE to 1.
		/// The marker is any existing transfer row whose CRSEFERID equals the trip id. Once such a
		/// row exists, the call does nothing and still returns true.
		/// </summary>
		private bool YurtYukleme(CUSTOM_OTOMASYON_SEFER sefer)
		{
			try
			{
				bool gonderilmemis = true;
				
				var dr = Db.GetDataReader(@" 
                    select 1 from PO_DB.dbo.TELDETIX_MD_DISPATCH_TRANSFER_020 where CRSEFERID = @CRSEFERID
                ", new CreaParameter("CRSEFERID", sefer.ID));
				if (dr.Read())
				{
					gonderilmemis = false;
				}
				dr.Close();
				Db.CloseConnection();

				if(gonderilmemis)
				{
					// AMOUNT is the trip's full minus empty scale weight, e.g. 38000 - 15000 =
					// 23000, the same difference SaveOtomasyonSeferler stores as
					// TOPLAM_YUKLEME_MIKTARI. The destination is the accounting code of the
					// tractor when ROMORK_ID is 0 or NULL, otherwise of the trailer. Its name
					// comes from the customer whose MUHASEBE_HESAP_KODU equals that code converted
					// to int and back to text. Leading zeros therefore drop ('00123' matches
					// '123'), and a non-numeric code fails the insert.
					string sqlText = @"

                    INSERT INTO PO_DB.dbo.TELDETIX_MD_DISPATCH_TRANSFER_020
                    (
                    CRGUID, --Alışlar ile Satışların ilişkisini sağlayacak kolon
                    CRSEVKTARIHI, --Ixdetec Sevk Tarihi 
                    CRIRSALIYETARIHI, --Ixdetec Mutelif İrsaliye Tarihi 
                    CRTESLIMTARIHI, --Ixdetec Teslim Tarihi 
                    CRORDERID, --Ixdetec Sipariş ID 
                    CRSEFERID, --Ixdetec Sefer ID 
                    IRSALIYENO,
                    CUSTOMERCODE, --Müşteri yada tedarikçi olabilir bu listeye 
                    STOCKCODE, --Stok Kodu 
                    AMOUNT, --Miktar
                    PRICE, --Birim Fiyat 
                    VAT, --Kdv Oranı 
                    CRSTATUS, --Ixdetec aktarım durumu 
                    SOURCEINDEX, --Kaynak Ambar No 
                    SOURCEINDEXNAME, --Kaynak Ambar Adı 
                    DESTINDEX, --Hedef Ambar No 
                    DESTINDEXNAME, --Hedef Ambar Adı 
                    TRCODE, --Fiş Türü 
                    LINETYPE, --Satır Tipi 
                    MODULNR, --Modül Numarası 
                    CREATEDATE, --Oluşturma Tarihi 
                    ERPSTATUS,
                    ERPSTATUS2,
                    E_IRSALIYE
                    )
                    VALUES
                    (
                    0, --Alışlar ile Satışların ilişkisini sağlayacak kolon
                    (SELECT TOP 1 S.SEFERE_CIKIS_TARIHI FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Ixdetec Sevk Tarihi 
                    (SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Ixdetec Mutelif İrsaliye Tarihi 
                    (SELECT TOP 1 S.YUKLEME_TARIHI FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Ixdetec Teslim Tarihi 
                    null, --Ixdetec Sipariş ID 
                    @ID, --Ixdetec Sefer ID 
                    (SELECT TOP 1 S.TERMINAL_IRSALIYE_NO FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --İrsaliye no 
                    '120.100.01', --Müşteri yada tedarikçi olabilir bu listeye 
                    '001', --Stok Kodu 
                    (SELECT TOP 1 S.KANTAR_DOLU_KG - S.KANTAR_BOS_KG FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Miktar
                    null, --Birim Fiyat 
                    null, --Kdv Oranı 
                    0, --Ixdetec aktarım durumu 
                    null, --Kaynak Ambar No 
                    null, --Kaynak Ambar Adı 
                    (SELECT TOP 1 (SELECT TOP 1 A.MUHASEBE_KODU FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = (CASE WHEN (S.ROMORK_ID = 0 OR S.ROMORK_ID IS NULL) THEN S.KAMYON_CEKICI_ID ELSE S.ROMORK_ID END)) FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Hedef Ambar No 
                    (SELECT TOP 1 (SELECT TOP 1 M.UNVAN FROM PO_DB.DBO.MUSTERILER AS M WHERE M.MUHASEBE_HESAP_KODU = CONVERT(NVARCHAR(50), CONVERT(int,(SELECT TOP 1 A.MUHASEBE_KODU FROM PO_DB.DBO.ARACLAR AS A WHERE A.ID = (CASE WHEN (S.ROMORK_ID = 0 OR S.ROMORK_ID IS NULL) THEN S.KAMYON_CEKICI_ID ELSE S.ROMORK_ID END))))) FROM PO_DB.DBO.SEFER AS S WHERE S.ID = @ID), --Hedef Ambar Adı 
                    25, --Fiş Türü 
                    0, --Satır Tipi 
                    4, --Modül Numarası 
                    GETDATE(), --Oluşturma Tarihi 
                    0,
                    0,
                    2
                    )

                    UPDATE PO_DB.DBO.SEFER SET E_IRSALIYE = 1 WHERE ID = @ID

                    ";
					// The same @ID feeds every subquery and the final UPDATE. The flag this sets
					// is the SEFER column that PoOracleYeniSiparis tests through the E_IRSALIYE
					// value of the trip it receives.
					Db.ExecuteNonQuery(sqlText, new CreaParameter("ID", sefer.ID));
				}

				return true;
			}
			catch
			{
				return false;
			}
		}
    }
}

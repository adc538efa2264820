/*
 * Records weighbridge weights and waybill print times for a trip, and reads back the figures for
 * its transport document, using SEFER when sevkTuru is "BAYI" and SEFER_DEPOLAR_ARASI when it is
 * "DEPO". SaveTerminalPortalData sets a per-trip flag in the shared _terminalIslemListesi through
 * GetStokIslemKontrol, then works inside a transaction. For BAYI it checks the code and weights,
 * updates the trip and inserts a row into the integration stock table, then commits; the flag is
 * cleared in finally. SaveTerminalPortalDataIrsaliye only checks the code and stamps a print date,
 * and GetTerminalTasimaEvraki maps one result row. The save methods report their outcome as a
 * user-facing string instead of throwing.
 */
#region USING

using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using System;
using System.Data.Common;
using NorveTor.SiparisYonetimi.IBusinessLayer;
using NorveTor.SiparisYonetimi.DataClasses;
#endregion
namespace NorveTor.SiparisYonetimi.BusinessLayer
{
	public partial class SiparisBL : BusinessLayerBase, ISiparisBL
	{
		#region AFTER_SELECT

		/// <summary>
		/// Every early exit rolls back before returning its message, and "Kaydedildi" means
		/// success. A sevkTuru other than "BAYI" or "DEPO" skips all writes, but it still commits
		/// and returns "Kaydedildi".
		/// </summary>
		public string SaveTerminalPortalData(int id, double bosKantarKg, double doluKantarKg, string kod, string sevkTuru)
		{
			// Set only after this call has raised the flag, so finally clears only a flag it owns.
			// A call rejected because another save holds the flag returns before this point and
			// leaves that flag alone.
			bool kontrolAlindi = false;
			try
			{
				Db.BeginTransaction();

				COMPLEX_YENI_TABLET_GUNCELLE_KONTROL orj;
				COMPLEX_YENI_TABLET_GUNCELLE_KONTROL kontrol = GetStokIslemKontrol(id);
				if (kontrol != null)
				{
					// KONTROL 1 means another save for the same trip has taken the flag and not
					// yet reached its finally block, so this call is refused.
					if (kontrol.KONTROL == 1)
					{
						Db.RollbackTransaction();
						return "Aynı anda birden fazla kayıt işlemi yapamazsınız !!!";
					}

					orj = kontrol;
					orj.KONTROL = 1;
				}
				else
				{
					// The first save for a trip adds an entry. Entries are only reset to 0 later,
					// never removed, so later saves reuse the entry through the branch above.
					orj = new COMPLEX_YENI_TABLET_GUNCELLE_KONTROL();
					orj.SEFER_ID = id;
					orj.ZAMAN = DateTime.Now;
					orj.KONTROL = 1;
					_terminalIslemListesi.Add(orj);
				}
				kontrolAlindi = true;

				string kullaniciAdi = string.Empty;
				DbDataReader dr = Db.GetDataReader("select k.KULLANICI_ADI from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI_ID", new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));
				if (dr.Read())
					kullaniciAdi = dr["KULLANICI_ADI"] == DBNull.Value ? "" : (string)dr["KULLANICI_ADI"];
				dr.Close();
				Db.CloseConnection();

				if (sevkTuru == "BAYI")
				{
					bool tabletDogrulama = true;
					double bosKantar = 0;
					double doluKantar = 0;
					string tabletTerminalKod = "";
					string cekiciPlaka = "";
					string dorsePlaka = "";
					int tabletInoperatif = 0;

					// A cancelled trip (IPTAL_TARIHI not null) returns no row, so the defaults
					// stay: verification on, weights 0 and an empty code. Any non-empty kod then
					// fails the code check below, because tabletInoperatif is 0.
					dr = Db.GetDataReader(@"
                        select 
                        s.KANTAR_DOLU_KG, 
                        s.KANTAR_BOS_KG,
                        (select top 1 t.TABLET_DOGRULAMA from PO_DB.dbo.TERMINALLER t where t.RID = s.TERMINAL_ID) TABLET_DOGRULAMA,
						(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) C_PLAKA,
						(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) D_PLAKA,
						(select a.TABLET_ARIZA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) TABLET_ARIZA,
                        s.TERMINAL_KONTROL_KOD
                        from PO_DB.dbo.SEFER s 
                        where s.IPTAL_TARIHI is null and s.ID = @ID
                        ", new CreaParameter("ID", id));
					if (dr.Read())
					{
						doluKantar = dr["KANTAR_DOLU_KG"] == DBNull.Value ? 0 : (double)dr["KANTAR_DOLU_KG"];
						bosKantar = dr["KANTAR_BOS_KG"] == DBNull.Value ? 0 : (double)dr["KANTAR_BOS_KG"];
						// A terminal with a null TABLET_DOGRULAMA is treated as requiring tablet
						// verification.
						tabletDogrulama = dr["TABLET_DOGRULAMA"] == DBNull.Value ? true : (int)dr["TABLET_DOGRULAMA"] == 1 ? true : false;
						// The int control code becomes a string so it can be compared with kod;
						// for example 4821 becomes "4821".
						tabletTerminalKod = dr["TERMINAL_KONTROL_KOD"] == DBNull.Value ? "" : ((int)dr["TERMINAL_KONTROL_KOD"]).ToString();
						cekiciPlaka = dr["C_PLAKA"] == DBNull.Value ? "" : (string)dr["C_PLAKA"];
						dorsePlaka = dr["D_PLAKA"] == DBNull.Value ? "" : (string)dr["D_PLAKA"];
						tabletInoperatif = dr["TABLET_ARIZA"] == DBNull.Value ? 0 : (int)dr["TABLET_ARIZA"];
					}
					dr.Close();
					Db.CloseConnection();

					// kod is accepted if it equals the control code. Otherwise it is accepted only
					// when the tractor's tablet is marked faulty (TABLET_ARIZA 1) and kod equals
					// the tractor or trailer plate. Example: control code "4821", kod "34ABC12",
					// tabletInoperatif 1 and cekiciPlaka "34ABC12" passes; the same kod with
					// tabletInoperatif 0 is rejected.
					if (kod != tabletTerminalKod)
					{
						if (tabletInoperatif == 1)
						{
							if (cekiciPlaka != kod)
							{
								if (dorsePlaka != kod)
								{
									Db.RollbackTransaction();
									return "Doğrulama Kodu Hatalı !";
								}
							}
						}
						else
						{
							Db.RollbackTransaction();
							return "Doğrulama Kodu Hatalı !";
						}
					}

					// The weight check runs only when the terminal requires verification and the
					// tablet works. Both stored weights must be non-zero and must exactly equal
					// the entered ones as doubles: stored 14000/40000 with entered 14000/40000
					// passes, while 14000.5 fails.
					if (tabletDogrulama == true && tabletInoperatif != 1)
					{
						if (doluKantar == 0 || bosKantar == 0)
						{
							Db.RollbackTransaction();
							return "Araç Operatörü Kantar Bilgilerini, Ixdetec Tablet Sistemine Kaydetmemiş !";
						}

						if (bosKantarKg != bosKantar || doluKantarKg != doluKantar)
						{
							Db.RollbackTransaction();
							return "Kantar Bilgileri Hatalı !";
						}
					}
				}

				// When the tablet is faulty or verification is off, the entered weights reach this
				// update without any comparison and overwrite the stored ones.
				if (sevkTuru == "BAYI")
				{
					Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.SEFER set 
                    GUNCELLENME_TARIHI = GETDATE(), 
                    TERMINAL_KANTAR_GIRIS_TARIHI = GETDATE(), 
                    YUKLEME_TARIHI = GETDATE(), 
                    KANTAR_DOLU_KG = @KANTAR_DOLU_KG,
                    KANTAR_BOS_KG = @KANTAR_BOS_KG
                    where 
                    ID = @ID",
					new CreaParameter("ID", id),
					new CreaParameter("KANTAR_DOLU_KG", doluKantarKg),
					new CreaParameter("KANTAR_BOS_KG", bosKantarKg)
					);

					// The weights, loading date, tare, firm and waybill number are read from SEFER
					// by subqueries rather than passed in. PLAKA takes the trailer plate when
					// ROMORK_ID > 0 and the tractor plate otherwise. SURUCU is name, space,
					// surname, "|" and TCKN. TERMINAL_KODU gets the terminal's KODU2 and
					// TERMINAL_KODU2 gets its KODU.
					Db.ExecuteNonQuery(@"

                    INSERT INTO PO_DB.dbo.[SOLDALOR_ENTEGRASYON_STOK]
                    ([ERP_STATU]
                    ,[CREA_STATU]
                    ,[SEFER_ID]
                    ,[YUKLEME_TARIHI]
                    ,[TERMINAL_KODU]
                    ,[ARAC_DARA]
                    ,[DOLU_KANTAR_KG]
                    ,[BOS_KANTAR_KG]
                    ,[PLAKA]
                    ,[GONDERILDI]
                    ,[GONDERIM_TARIHI]
                    ,[DOCUMENT_ID]
                    ,[UUID]
                    ,[LS_FIRMA_ID]
                    ,[IPTAL_TARIHI] 
                    ,[PAR_E_IRSALIYE]
			        ,[SURUCU]
                    ,[TERMINAL_IRSALIYE_NO]
                    ,[TERMINAL_KODU2]
                    ,[TAMAMLANDI])
                    VALUES
                    (0
                    ,1
                    ,@SEFER_ID
                    ,(select top 1 s.YUKLEME_TARIHI from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,(select top 1 t.KODU2 from PO_DB.dbo.TERMINALLER t where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and s.TERMINAL_ID = t.RID))
                    ,(select top 1 s.ARAC_DARA from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,(select top 1 s.KANTAR_DOLU_KG from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,(select top 1 s.KANTAR_BOS_KG from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,0
                    ,null
                    ,null
                    ,null
                    ,(select top 1 s.LS_FIRMA_ID from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,null
                    ,1
			        ,(select top 1 sur.ADI + ' ' + sur.SOYADI + '|' + format(sur.TCKN,'') from PO_DB.dbo.SURUCULER sur where  exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and sur.ID = s.SURUCU_ID))
                    ,(select top 1 s.TERMINAL_IRSALIYE_NO from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID)
                    ,(select top 1 t.KODU from PO_DB.dbo.TERMINALLER t where exists(select 1 from PO_DB.dbo.SEFER s where s.ID = @SEFER_ID and s.TERMINAL_ID = t.RID))
                    ,0)

                    ",
					new CreaParameter("SEFER_ID", id)
					);
				}
				else if (sevkTuru == "DEPO")
				{

					// Each column compares the session user's KULLANICI_ADI with YUKLEME_KOD1
					// (loading side) or TAHLIYE_KOD1 (unloading side). On a match, the weights and
					// dates for that side are set; otherwise the column keeps its own value. A
					// user matching both codes updates both sides, and a user matching neither
					// changes nothing. DEPO has no code or weight check.
					Db.ExecuteNonQuery(@"
                    update PO_DB.dbo.SEFER_DEPOLAR_ARASI set 
                    YUKLEME_DOLU_KANTAR_KG = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = YUKLEME_KOD1)
                    then @KANTAR_DOLU_KG else YUKLEME_DOLU_KANTAR_KG end,
                    YUKLEME_BOS_KANTAR_KG = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = YUKLEME_KOD1)
                    then @KANTAR_BOS_KG else YUKLEME_BOS_KANTAR_KG end, 
                    TAHLIYE_DOLU_KANTAR_KG = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = TAHLIYE_KOD1)
                    then @KANTAR_DOLU_KG else TAHLIYE_DOLU_KANTAR_KG end, 
                    TAHLIYE_BOS_KANTAR_KG = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = TAHLIYE_KOD1)
                    then @KANTAR_BOS_KG else TAHLIYE_BOS_KANTAR_KG end,
					TAHLIYE_TARIHI = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = TAHLIYE_KOD1)
                    then GETDATE() else TAHLIYE_TARIHI end,
					YUKLEME_TARIHI = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = YUKLEME_KOD1)
                    then GETDATE() else YUKLEME_TARIHI end,
					TAHLIYE_TERMINAL_KANTAR_GIRIS_TARIHI = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = TAHLIYE_KOD1)
                    then GETDATE() else TAHLIYE_TERMINAL_KANTAR_GIRIS_TARIHI end,
					YUKLEME_TERMINAL_KANTAR_GIRIS_TARIHI = case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and k.KULLANICI_ADI = YUKLEME_KOD1)
                    then GETDATE() else YUKLEME_TERMINAL_KANTAR_GIRIS_TARIHI end
                    where ID = @ID",
					new CreaParameter("ID", id),
					new CreaParameter("KANTAR_DOLU_KG", doluKantarKg),
					new CreaParameter("KANTAR_BOS_KG", bosKantarKg),
					new CreaParameter("KULLANICI", LsSession.KULLANICI_ID)
					);

					// The weights come from the parameters, TERMINAL_KODU is the session user's
					// name, and the tare is the vehicle DARA of the trailer, or of the tractor
					// when there is no trailer. The loading side is tested first: UUID null and
					// PAR_E_IRSALIYE 4. The unloading side gives -1 and 5. A user matching neither
					// still gets a row, with null and 0.
					Db.ExecuteNonQuery(@"
                    INSERT INTO PO_DB.dbo.[SOLDALOR_ENTEGRASYON_STOK]
                    ([ERP_STATU]
                    ,[CREA_STATU]
                    ,[SEFER_ID]
                    ,[YUKLEME_TARIHI]
                    ,[TERMINAL_KODU]
                    ,[ARAC_DARA]
                    ,[DOLU_KANTAR_KG]
                    ,[BOS_KANTAR_KG]
                    ,[PLAKA]
                    ,[GONDERILDI]
                    ,[GONDERIM_TARIHI]
                    ,[DOCUMENT_ID]
                    ,[UUID]
                    ,[LS_FIRMA_ID]
                    ,[IPTAL_TARIHI] 
                    ,[PAR_E_IRSALIYE]
                    ,[SURUCU]
                    ,[TERMINAL_IRSALIYE_NO]
                    ,[TERMINAL_KODU2]
                    ,[TAMAMLANDI])
                    VALUES
                    (0
                    ,1
                    ,@SEFER_ID
                    ,(select top 1 s.YUKLEME_TARIHI from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID)
                    ,(select k.KULLANICI_ADI from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI)
                    ,(select top 1 a.DARA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,@KANTAR_DOLU_KG
                    ,@KANTAR_BOS_KG
                    ,(select top 1 a.PLAKA from PO_DB.dbo.ARACLAR a where exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and a.ID = (case when s.ROMORK_ID > 0 then s.ROMORK_ID else s.KAMYON_CEKICI_ID end)))
                    ,0
                    ,null
                    ,null
                    ,case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and s.YUKLEME_KOD1 = k.KULLANICI_ADI)) then null 
                        when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and s.TAHLIYE_KOD1 = k.KULLANICI_ADI)) then -1 
                        else null end
                    ,(select top 1 s.LS_FIRMA_ID from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID)
                    ,null
                    ,case when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and s.YUKLEME_KOD1 = k.KULLANICI_ADI)) then 4 
                    when exists(select 1 from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and s.TAHLIYE_KOD1 = k.KULLANICI_ADI)) then 5 
                    else 0 end
                    ,(select top 1 sur.ADI + ' ' + sur.SOYADI + '|' + format(sur.TCKN,'') from PO_DB.dbo.SURUCULER sur where  exists(select 1 from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID and sur.ID = s.SURUCU_ID))
                    ,(select top 1 s.TERMINAL_IRSALIYE_NO from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @SEFER_ID)
                    ,(select top 1 t.KODU2 from PO_DB.dbo.TERMINALLER t where exists(select k.KULLANICI_ADI from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI and t.KODU = k.KULLANICI_ADI))
                    ,0)
                    ",
					new CreaParameter("SEFER_ID", id),
					new CreaParameter("KANTAR_DOLU_KG", doluKantarKg),
					new CreaParameter("KANTAR_BOS_KG", bosKantarKg),
					new CreaParameter("KULLANICI", LsSession.KULLANICI_ID)
					);
				}

				// Reached only after every write for the chosen branch has succeeded.
				Db.CommitTransaction();

				return "Kaydedildi";
			}
			catch (Exception ex)
			{
				// Any failure rolls back, is logged through CreateException, and is turned into a
				// generic retry message; nothing is rethrown.
				Db.RollbackTransaction();
				CreateException(ex, EHataTipi.Standart, "SaveTerminalPortalData", true);
				return "Beklenmedik bir hata oluştu, Lütfen tekrar deneyin";
			}
			finally
			{
				// Runs on every exit, including the early rejections after the flag was taken. It
				// looks the entry up again and resets KONTROL to 0 so the next save for this trip
				// can proceed.
				if (kontrolAlindi)
				{
					COMPLEX_YENI_TABLET_GUNCELLE_KONTROL orj = GetStokIslemKontrol(id);
					if (orj != null)
					{
						orj.KONTROL = 0;
					}
				}
			}
		}

		/// <summary>
		/// Stamps the waybill print date with no transaction and no per-trip flag. For BAYI, kod is
		/// accepted if it matches the control code or either plate, whatever the tablet's fault
		/// state; DEPO has no code check.
		/// </summary>
		public string SaveTerminalPortalDataIrsaliye(int id, string kod, string sevkTuru)
		{
			try
			{
				string terminalKodu = string.Empty;
				DbDataReader dr = Db.GetDataReader("select k.KULLANICI_ADI from IXDETEC.dbo.LS_KULLANICI k where k.KULLANICI_ID = @KULLANICI_ID", new CreaParameter("KULLANICI_ID", LsSession.KULLANICI_ID));
				if (dr.Read())
					terminalKodu = dr["KULLANICI_ADI"] == DBNull.Value ? "" : (string)dr["KULLANICI_ADI"];
				dr.Close();
				Db.CloseConnection();

				string tabletTerminalKod = "";
				string cekiciPlaka = "";
				string dorsePlaka = "";

				if (sevkTuru == "BAYI")
				{
					dr = Db.GetDataReader(@"
                        select 
                        s.KANTAR_DOLU_KG, 
                        s.KANTAR_BOS_KG,
                        (select top 1 t.TABLET_DOGRULAMA from PO_DB.dbo.TERMINALLER t where t.RID = s.TERMINAL_ID) TABLET_DOGRULAMA,
						(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) C_PLAKA,
						(select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) D_PLAKA,
                        s.TERMINAL_KONTROL_KOD
                        from PO_DB.dbo.SEFER s 
                        where s.IPTAL_TARIHI is null and s.ID = @ID
                        ", new CreaParameter("ID", id));
					if (dr.Read())
					{
						tabletTerminalKod = dr["TERMINAL_KONTROL_KOD"] == DBNull.Value ? "" : ((int)dr["TERMINAL_KONTROL_KOD"]).ToString();
						cekiciPlaka = dr["C_PLAKA"] == DBNull.Value ? "" : (string)dr["C_PLAKA"];
						dorsePlaka = dr["D_PLAKA"] == DBNull.Value ? "" : (string)dr["D_PLAKA"];
					}
					dr.Close();
					Db.CloseConnection();

					// Example: control code "4821", kod "34ABC12" and dorsePlaka "34ABC12" passes
					// even though the tractor plate differs.
					if (kod != tabletTerminalKod)
					{
						if (cekiciPlaka != kod)
						{
							if (dorsePlaka != kod)
							{
								Db.RollbackTransaction();
								return "Doğrulama Kodu Hatalı !";
							}
						}
					}
				}

				if (sevkTuru == "BAYI")
				{
					// For BAYI, both the update time and the print time are set to the server's
					// current time.
					Db.ExecuteNonQuery(@"
                update PO_DB.dbo.SEFER set GUNCELLENME_TARIHI = GETDATE(), TERMINAL_IRSALIYE_YAZDIRMA_TARIHI = GETDATE()
                where 
                ID = @ID",
					new CreaParameter("ID", id),
					new CreaParameter("TERMINAL_KODU", terminalKodu),
					new CreaParameter("LS_FIRMA_ID", LsSession.LS_FIRMA_ID)
					);
				}
				else if (sevkTuru == "DEPO")
				{
					// For DEPO, only the print time is stamped.
					Db.ExecuteNonQuery(@"
                update PO_DB.dbo.SEFER_DEPOLAR_ARASI set TERMINAL_IRSALIYE_YAZDIRMA_TARIHI = GETDATE()
                where 
                ID = @ID", new CreaParameter("ID", id));
				}

				return "Kaydedildi";
			}
			catch (Exception ex)
			{
				// Failures are logged and reported as the same generic retry message used by
				// SaveTerminalPortalData.
				CreateException(ex, EHataTipi.Standart, "SaveTerminalPortalDataIrsaliye", true);
				return "Beklenmedik bir hata oluştu, Lütfen tekrar deneyin";
			}
		}

		/// <summary>
		/// Does a linear search of the shared list by SEFER_ID and returns the first match, or null
		/// when there is none. Any exception during the search also yields null, so callers treat
		/// it as no entry.
		/// </summary>
		private COMPLEX_YENI_TABLET_GUNCELLE_KONTROL GetStokIslemKontrol(int seferId)
		{
			try
			{
				COMPLEX_YENI_TABLET_GUNCELLE_KONTROL kontrol = _terminalIslemListesi.Find(x => x.SEFER_ID == seferId);
				return kontrol ?? null;
			}
			catch
			{
				return null;
			}
		}

		public TERMINAL_TASIMA_EVRAKI_DATA GetTerminalTasimaEvraki(int id, string sevkTuru)
		{
			try
			{
				string query = @"
					if @SEVK_TURU = 'BAYI'
                    begin
                    select 
                    (select stk.SATIN_ALMA_SIPARIS_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.SEFER_ID = @ID and stk.TESLIMAT_BELGESI_NO is not null) ERP_NO,
                    convert(int,(s.KANTAR_DOLU_KG - s.KANTAR_BOS_KG) + (case when s.KANTAR_BOS_KG > s.ARAC_DARA then (s.KANTAR_BOS_KG-s.ARAC_DARA) else 0 end)) MIKTAR_KG,
                    s.YUKLEME_TARIHI,
                    (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) + 
                    (case when s.ROMORK_ID > 0 then + ' - ' + (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) else '' end) PLAKA,
                    (select src.ADI + ' ' + src.SOYADI from PO_DB.dbo.SURUCULER src where src.ID = s.SURUCU_ID) SURUCU,
					(select t.ADRES from PO_DB.dbo.TERMINALLER t where t.RID = s.TERMINAL_ID) ADRES
                    from PO_DB.dbo.SEFER s where s.ID = @ID
                    end

                    if @SEVK_TURU = 'DEPO'
                    begin
                    select 
                    (select stk.SATIN_ALMA_SIPARIS_NO from PO_DB.dbo.SOLDALOR_ENTEGRASYON_STOK stk where stk.SEFER_ID = @ID and stk.TESLIMAT_BELGESI_NO is not null) ERP_NO,
                    convert(int,(s.YUKLEME_DOLU_KANTAR_KG - s.YUKLEME_BOS_KANTAR_KG) + (case when s.YUKLEME_BOS_KANTAR_KG > s.ARAC_DARA then (s.YUKLEME_BOS_KANTAR_KG-s.ARAC_DARA) else 0 end)) MIKTAR_KG,
                    s.YUKLEME_TARIHI,
                    (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.KAMYON_CEKICI_ID) + 
                    (case when s.ROMORK_ID > 0 then + ' - ' + (select a.PLAKA from PO_DB.dbo.ARACLAR a where a.ID = s.ROMORK_ID) else '' end) PLAKA,
                    (select src.ADI + ' ' + src.SOYADI from PO_DB.dbo.SURUCULER src where src.ID = s.SURUCU_ID) SURUCU,
					(select t.ADRES from PO_DB.dbo.TERMINALLER t where t.KODU = s.YUKLEME_KOD1) ADRES
                    from PO_DB.dbo.SEFER_DEPOLAR_ARASI s where s.ID = @ID
                    end
                    ";


				// Returned with its default values when no row is read.
				TERMINAL_TASIMA_EVRAKI_DATA ret = new TERMINAL_TASIMA_EVRAKI_DATA();
				DbDataReader dr = Db.GetDataReader(query,
					new CreaParameter("ID", id),
					new CreaParameter("SEVK_TURU", sevkTuru)
					);

				if (dr.Read())
				{
					ret.ERP_NO = dr["ERP_NO"] == DBNull.Value ? "" : (string)dr["ERP_NO"];
					// A null net weight maps to 0.
					ret.MIKTAR_KG = dr["MIKTAR_KG"] == DBNull.Value ? 0 : (int?)dr["MIKTAR_KG"];
					ret.PLAKA = dr["PLAKA"] == DBNull.Value ? "" : (string)dr["PLAKA"];
					ret.SURUCU = dr["SURUCU"] == DBNull.Value ? "" : (string)dr["SURUCU"];
					// The date is formatted day-month-year with two-digit day and month; for
					// example, day 5 of month 3 gives "05-03-" followed by the year.
					ret.TARIH = dr["YUKLEME_TARIHI"] == DBNull.Value ? "" : ((DateTime)dr["YUKLEME_TARIHI"]).ToString("dd-MM-yyyy");
					ret.ADRES = dr["ADRES"] == DBNull.Value ? "" : (string)dr["ADRES"];
				}
				dr.Close();
				Db.CloseConnection();
				return ret;
			}
			catch (Exception ex)
			{
				// Unlike the save methods, this one rethrows the exception that CreateException
				// builds, so callers must handle failures.
				throw CreateException(ex, EHataTipi.Standart, "GetTerminalTasimaEvraki", true);
			}
		}

		#endregion
	}
}

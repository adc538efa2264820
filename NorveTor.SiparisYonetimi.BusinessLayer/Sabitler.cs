/*
 * Loads the active BAYILER_ARASI rows for one firm id and caches them under a key made from that
 * id. A cached array is returned without touching the database. Otherwise the rows are read with a
 * parameterized query, null columns become zero, and the array is cached and returned. Any
 * exception returns null.
 */
using MirolorFramework.CacheManager;
using NorveTor.SiparisYonetimi.DataClasses;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    public static class Sabitler
    {
        public static CUSTOM_BAYILER_ARASI[] bayilerArasi(int lsFirmaId)
        {
            try
            {
                string connectionString = System.Configuration.ConfigurationManager.AppSettings["CONN_STRING_SIPARIS_YONETIMI"];
                // For firm id 5 the key is "bayilerArasi-5", the same key used when clearing and
                // adding below.
                CUSTOM_BAYILER_ARASI[] result = MirolorFramework.CacheManager.CacheLayer.Get<CUSTOM_BAYILER_ARASI[]>("bayilerArasi-" + lsFirmaId);
                // A cached empty array is not null, so it is returned without a new query.
                if (result != null) return result;
                List<CUSTOM_BAYILER_ARASI> customBayilerArasis = new List<CUSTOM_BAYILER_ARASI>();
                using (SqlConnection cn = new SqlConnection(connectionString))
                {
                    // Only rows whose IPTAL_TARIHI is null are read.
                    using (SqlCommand cmSQL = new SqlCommand("select ID, CIKIS_BAYI_KODU, VARIS_BAYI_KODU, MESAFE, SURE, TUR from BAYILER_ARASI where LS_FIRMA_ID = @LS_FIRMA_ID and IPTAL_TARIHI is null", cn))
                    {
                        cn.Open();
                        cmSQL.Parameters.Add(new SqlParameter("@LS_FIRMA_ID", lsFirmaId));
                        SqlDataReader dr = cmSQL.ExecuteReader();
                        while (dr.Read())
                        {
                            CUSTOM_BAYILER_ARASI customBayilerArasi = new CUSTOM_BAYILER_ARASI();
                            // The direct casts need the columns to be int, double and long; any
                            // other type throws, and the catch returns null.
                            customBayilerArasi.CIKIS_BAYI_KODU = dr["CIKIS_BAYI_KODU"] == DBNull.Value ? 0 : (int)dr["CIKIS_BAYI_KODU"];
                            customBayilerArasi.MESAFE = dr["MESAFE"] == DBNull.Value ? 0 : (double)dr["MESAFE"];
                            customBayilerArasi.SURE = dr["SURE"] == DBNull.Value ? 0 : (double)dr["SURE"];
                            customBayilerArasi.TUR = dr["TUR"] == DBNull.Value ? 0 : (int)dr["TUR"];
                            customBayilerArasi.VARIS_BAYI_KODU = dr["VARIS_BAYI_KODU"] == DBNull.Value ? 0 : (int)dr["VARIS_BAYI_KODU"];
                            customBayilerArasi.ID = dr["ID"] == DBNull.Value ? 0 : (long)dr["ID"];
                            customBayilerArasis.Add(customBayilerArasi);
                        }
                        dr.Close(); dr.Dispose();
                    }
                    cn.Close();
                }
                // Any entry under the key is removed before the new array is added.
                MirolorFramework.CacheManager.CacheLayer.Clear("bayilerArasi-" + lsFirmaId);
                MirolorFramework.CacheManager.CacheLayer.Add(customBayilerArasis.ToArray(), "bayilerArasi-" + lsFirmaId, 60);
                // ToArray builds a new array, so this caller gets a different instance from the
                // cached one.
                return customBayilerArasis.ToArray();
            }
            catch
            {
                // Null marks failure, while a firm with no rows gets an empty array.
                return null;
            }
        }
    }
}

/*
 * Provides a factory for an empty DataTable with a fixed column layout for tablet update data, and
 * a static list of CUSTOM_TABLET_GUNCELLEME objects shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    public static class UsingDataTables
    {
        /// <summary>
        /// Each call builds a new table with nine columns, four string, three double and two
        /// DateTime, and adds no rows.
        /// </summary>
        public static DataTable GetTabletGuncelleTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CIHAZ_ID", typeof(string));
            dt.Columns.Add("VERSIYON_CIHAZ", typeof(string));
            dt.Columns.Add("VERSIYON_TABLET", typeof(string));
            dt.Columns.Add("CIHAZ_SERI_NO", typeof(string));
            dt.Columns.Add("TABLET_ISI", typeof(double));
            dt.Columns.Add("CIHAZ_ISI", typeof(double));
            dt.Columns.Add("TABLET_PIL_SEVIYESI", typeof(double));
            dt.Columns.Add("TABLET_PIL_SEVIYESI_TARIHI", typeof(DateTime));
            dt.Columns.Add("GUNCELLEME_TARIHI", typeof(DateTime));
            return dt;
        }

        /// <summary>
        /// Static, so every caller sees the same list; it stays null until assigned.
        /// </summary>
        public static List<CUSTOM_TABLET_GUNCELLEME> GetCustomTabletGuncelleme { get; set; }


    }
}

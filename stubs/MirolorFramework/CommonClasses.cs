// Stand-in for MirolorFramework.CommonClasses (the maker's framework can't be had): query parameters,
// error kinds, the user's session, and the DataTable conversion that the stored-procedure calls use.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MirolorFramework.CommonClasses
{
    public class CreaParameter
    {
        public string Name { get; }
        /// <summary>The value sent; an Output parameter gets the value the statement gave back.</summary>
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public CreaParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public enum EHataTipi
    {
        Admin_Hatalari, BL, Belirsiz, Bilinmiyor, BusinessLayer, ERROR_MESSAGE, Error, GetHata, HATA, Hata, INFORMER,
        ISLEM_HATASI, IsKurali, KULLANICI_HATASI, None, Normal, Onemsiz, OzelTitanimli, SERVIS, SISTEMSEL, SISTEM_HATASI,
        SessizHata, SistemHatasi, Standart, Teknik, TeknikHata, TeknikselHata, UNKNOWN, UNMANAGED, Uyari, WCFUygulamasi
    }

    public static class Messages
    {
        public static class Hatatipi
        {
            public const EHataTipi Hata = EHataTipi.Hata;
        }
    }

    public enum EOperatorType { Update }

    /// <summary>The signed-in user's session, handed to every business-layer class.</summary>
    public class LsSession
    {
        public int LS_FIRMA_ID { get; set; }
        public int KULLANICI_ID { get; set; }
    }

    public static class DataTableExtensions
    {
        /// <summary>One column per public property of T, one row per item.</summary>
        public static DataTable AsDataTable<T>(this IEnumerable<T> items)
        {
            DataTable table = new DataTable(typeof(T).Name);
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            foreach (T item in items)
                table.Rows.Add(properties.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            return table;
        }
    }
}

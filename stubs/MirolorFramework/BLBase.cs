// Stand-in for MirolorFramework.BLBase (the maker's framework can't be had): the base of every business-layer
// class, with its session, its database, the entity reads and writes, errors and the audit log.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MirolorFramework.CommonClasses;
using MirolorFramework.EntityBase;
using MirolorFramework.IDatabase;

namespace MirolorFramework.BLBase
{
    /// <summary>An error from the business layer: the original message, its kind and where it happened.</summary>
    public class CreaException : Exception
    {
        public EHataTipi HataTipi { get; }

        public CreaException(Exception inner, EHataTipi hataTipi, string source)
            : base(inner?.Message, inner)
        {
            HataTipi = hataTipi;
            Source = source;
        }
    }

    public class IDLog { }

    public abstract class BusinessLayerBase
    {
        /// <summary>appSettings key of the connection string of the database that a class opens for itself.</summary>
        public const string DatabaseSetting = "MIROLOR_DATABASE";

        public LsSession LsSession { get; }
        public IMirolorDatabase Db { get; }

        protected BusinessLayerBase(LsSession session)
        {
            LsSession = session;
            // "MIROLOR_DATABASE.<class>": the database of a class whose unprefixed table names are not PO_DB's
            string database = ConfigurationManager.AppSettings[DatabaseSetting + "." + GetType().Name];
            Db = new MirolorDatabase(ConfigurationManager.AppSettings[DatabaseSetting] + (string.IsNullOrEmpty(database) ? ""
                : ";Search Path=" + database.ToLowerInvariant() + ",po_db,tsql,pg_catalog,public"));
        }

        protected BusinessLayerBase(LsSession session, IMirolorDatabase db)
        {
            LsSession = session;
            Db = db;
        }

        public Exception CreateException(Exception ex, EHataTipi tip = default(EHataTipi), string source = null, bool log = true)
        {
            if (log) Trace.TraceError("{0} [{1}] {2}", source, tip, ex?.Message);
            return new CreaException(ex, tip, source);
        }

        public T[] GetEntities<T>(string where = null, params CreaParameter[] parameters)
        {
            string sql = "SELECT * FROM " + TableOf<T>() + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where);
            return Read<T>(sql, parameters);
        }

        public T[] GetCustomEntities<T>(params CreaParameter[] parameters)
        {
            return Read<T>(typeof(T).GetCustomAttribute<CreaEntity>().Script, parameters);
        }

        /// <summary>Inserts an entity whose ID is 0 and returns a copy with its new ID (the argument keeps ID 0, as the
        /// callers expect: SaveSeferSiparis tests seferSiparis.ID == 0 after the save); else updates its row by ID.</summary>
        public T SaveEntity<T>(T entity)
        {
            PropertyInfo id = typeof(T).GetProperty("ID");
            List<PropertyInfo> columns = Columns<T>().Where(p => p.Name != "ID" && p.GetCustomAttribute<CreaColumn>()?.RefTable == null).ToList();
            List<CreaParameter> parameters = columns.Select(p => new CreaParameter(ColumnOf(p), p.GetValue(entity))).ToList();
            object idValue = id.GetValue(entity);
            if (idValue == null || Convert.ToInt64(idValue) == 0)
            {
                CreaParameter newId = new CreaParameter("@O_ID", null) { Direction = System.Data.ParameterDirection.Output };
                parameters.Add(newId);
                Db.ExecuteNonQuery("INSERT INTO " + TableOf<T>() + " (" + string.Join(", ", columns.Select(ColumnOf)) +
                    ") VALUES (" + string.Join(", ", columns.Select(p => "@" + ColumnOf(p))) + ") SET @O_ID = SCOPE_IDENTITY()", parameters.ToArray());
                entity = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(entity, null);
                id.SetValue(entity, ConvertTo(newId.Value, id.PropertyType));
            }
            else
            {
                parameters.Add(new CreaParameter("ID", idValue));
                Db.ExecuteNonQuery("UPDATE " + TableOf<T>() + " SET " + string.Join(", ", columns.Select(p => ColumnOf(p) + " = @" + ColumnOf(p))) +
                    " WHERE ID = @ID", parameters.ToArray());
            }
            return entity;
        }

        /// <summary>The audit entry of a change: which row of which table, and the values written.</summary>
        public void Log(long id, string table, string database, List<CreaParameter> columns, EOperatorType operation = EOperatorType.Update)
        {
            Trace.TraceInformation("{0} {1}.{2} ID={3} by user {4}: {5}", operation, database, table, id, LsSession?.KULLANICI_ID,
                string.Join(", ", (columns ?? new List<CreaParameter>()).Select(c => c.Name + "=" + c.Value)));
        }

        private static string TableOf<T>()
        {
            CreaEntity entity = typeof(T).GetCustomAttribute<CreaEntity>();
            string database = entity == null || string.IsNullOrWhiteSpace(entity.Script) ? "PO_DB" : entity.Script;
            return database + ".dbo." + (entity?.TableName ?? typeof(T).Name);
        }

        /// <summary>The properties that are table columns: those marked [CreaColumn], or every settable one.</summary>
        private static IEnumerable<PropertyInfo> Columns<T>()
        {
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite).ToArray();
            PropertyInfo[] marked = properties.Where(p => p.GetCustomAttribute<CreaColumn>() != null).ToArray();
            return marked.Length > 0 ? marked : properties;
        }

        private static string ColumnOf(PropertyInfo property)
        {
            return property.GetCustomAttribute<CreaColumn>()?.ColumnName ?? property.Name;
        }

        /// <summary>The rows as T[], or null when there are none (callers test != null for "found").</summary>
        private T[] Read<T>(string sql, CreaParameter[] parameters)
        {
            List<T> result = new List<T>();
            Dictionary<string, PropertyInfo> properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite).GroupBy(ColumnOf, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            DbDataReader reader = Db.GetDataReader(sql, parameters ?? new CreaParameter[0]);
            while (reader.Read())
            {
                T item = Activator.CreateInstance<T>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (properties.TryGetValue(reader.GetName(i), out PropertyInfo property))
                        property.SetValue(item, ConvertTo(reader.GetValue(i), property.PropertyType));
                }
                result.Add(item);
            }
            reader.Close();
            return result.Count > 0 ? result.ToArray() : null;
        }

        private static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(string) && value is DateTime date) return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (target == typeof(DateTime) && value is string text) return ServerToolkit.Araclar.GetDateTime(text);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}

namespace MirolorFramework.BLBase.ServerToolkit
{
    public static class Araclar
    {
        private static readonly string[] formats =
            { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd" };

        public static DateTime GetDateTime(this string value)
        {
            if (DateTime.TryParseExact(value?.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result)) return result;
            return DateTime.Parse(value, CultureInfo.GetCultureInfo("tr-TR"));
        }

        public static DateTime GetDateTime(string value, string format)
        {
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
        }

        public static byte[] Base64ToByte(string value)
        {
            return Convert.FromBase64String(value);
        }
    }
}

// Stand-in for MirolorFramework.EntityBase (the maker's framework can't be had): the attributes that map
// entity classes onto tables ([CreaEntity]) and columns ([CreaColumn]), in every shape the entities use.
using System;

namespace MirolorFramework.EntityBase
{
    public enum ValiationTypes { NONE }
    public enum DataClassesType { ENTITY, CUSTOM_ENTITY }
    public enum CreaEntityTypes { ENTITY, CUSTOM_ENTITY }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreaEntity : Attribute
    {
        public enum EntityType { ENTITY, CUSTOM_ENTITY }
        public enum TableTypes { Entity, CustomEntity }
        public enum DataSourceSelection { OnlineDb }

        public string TableName { get; }
        /// <summary>Custom entity: its SQL script. Entity: the database that holds the table (PO_DB if empty).</summary>
        public string Script { get; }

        public CreaEntity(string tableName, string type, string script)
        {
            TableName = tableName;
            Script = script;
        }
        public CreaEntity(string tableName, string type, string script, int cacheMinutes) : this(tableName, type, script) { }
        public CreaEntity(string tableName, EntityType type, string script) : this(tableName, type.ToString(), script) { }
        public CreaEntity(string tableName, TableTypes type, string script) : this(tableName, type == TableTypes.CustomEntity ? "CUSTOM_ENTITY" : "ENTITY", script) { }
        public CreaEntity(string tableName, TableTypes type, string script, DataSourceSelection source) : this(tableName, type, script) { }
        public CreaEntity(string tableName, CreaEntityTypes type, string script) : this(tableName, type.ToString(), script) { }
        public CreaEntity(string tableName, DataClassesType type, string script) : this(tableName, type.ToString(), script) { }
        public CreaEntity(string tableName, DataClassesType type, string script, int cacheMinutes) : this(tableName, type.ToString(), script) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CreaColumn : Attribute
    {
        public string ColumnName { get; }
        /// <summary>A column read from another table (refTable.refColumn by foreignKeyColumn): not one of this table's own.</summary>
        public string RefTable { get; }

        public CreaColumn(string columnName, string type, bool readOnly, int rowNumber) { ColumnName = columnName; }
        public CreaColumn(string FieldName, string FieldType, bool CanNull, int MaxLength = 0, int Order = 0) { ColumnName = FieldName; }
        public CreaColumn(string FieldName, string FieldType, bool CanNull, ValiationTypes validation, int Order) { ColumnName = FieldName; }
        public CreaColumn(string FieldName, bool CanNull, int MaxLength, int Order, string FieldType, bool readOnly) { ColumnName = FieldName; }
        public CreaColumn(string FieldName, string FieldType, bool CanNull, int MaxLength, int Order, bool readOnly,
            string refTable, string refColumn, string foreignKeyColumn, string refKey) { ColumnName = FieldName; RefTable = refTable; }
    }
}

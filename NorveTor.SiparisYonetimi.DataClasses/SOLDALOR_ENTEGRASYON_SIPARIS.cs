/*
 * Maps the SOLDALOR_ENTEGRASYON_SIPARIS table as a plain entity (DataClassesType.ENTITY) bound to
 * "PO_DB", not a custom query. Each property with a CreaColumn attribute maps to the column named
 * by FieldName. CanNull sets whether the column may be null, and MaxLength gives the longest
 * string the column takes. Only ID is declared non-nullable. All other columns are nullable value
 * types or strings, so callers must handle null for any of them.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_ENTEGRASYON_SIPARIS", DataClassesType.ENTITY , "PO_DB", 0)]
    public class SOLDALOR_ENTEGRASYON_SIPARIS
    {   
        public SOLDALOR_ENTEGRASYON_SIPARIS(){}

        /// <summary>
        /// The only column with CanNull false. It is a plain int, so a new instance starts at 0.
        /// </summary>
        [CreaColumn(FieldName : "ID", FieldType : "int" , CanNull : false, Order : 1)]
        public int ID {get;set;}
 
        /// <summary>
        /// CREA_STATU and ERP_STATU are separate nullable ints. Nothing in this class ties their
        /// values together.
        /// </summary>
        [CreaColumn(FieldName : "CREA_STATU", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? CREA_STATU {get;set;}
 
        [CreaColumn(FieldName : "ERP_STATU", FieldType : "int?" , CanNull : true, Order : 3)]
        public int? ERP_STATU {get;set;}
 
        /// <summary>
        /// Nullable int. The same column name and type also appear in
        /// SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR.
        /// </summary>
        [CreaColumn(FieldName : "ORDER_NUMBER", FieldType : "int?" , CanNull : true, Order : 4)]
        public int? ORDER_NUMBER {get;set;}
 
        /// <summary>
        /// Stored as a nullable int rather than bool, so null and 0 are distinct values for
        /// readers.
        /// </summary>
        [CreaColumn(FieldName : "GONDERILDI", FieldType : "int?" , CanNull : true, Order : 5)]
        public int? GONDERILDI {get;set;}
 
        [CreaColumn(FieldName : "GONDERIM_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 6)]
        public DateTime? GONDERIM_TARIHI {get;set;}
 
        /// <summary>
        /// MaxLength 1 limits this column to a single character.
        /// </summary>
        [CreaColumn(FieldName : "ONCELIKLI", FieldType : "string" , CanNull : true, Order : 7, MaxLength : 1)]
        public string ONCELIKLI {get;set;}
 
        [CreaColumn(FieldName : "BAYI_KODU", FieldType : "int?" , CanNull : true, Order : 8)]
        public int? BAYI_KODU {get;set;}
 
        /// <summary>
        /// Like most string columns here, it is limited to 50 characters.
        /// </summary>
        [CreaColumn(FieldName : "SEVK_YERI_KODU", FieldType : "string" , CanNull : true, Order : 9, MaxLength : 50)]
        public string SEVK_YERI_KODU {get;set;}
 
        [CreaColumn(FieldName : "PLAN_YUKLEME_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 10)]
        public DateTime? PLAN_YUKLEME_TARIHI {get;set;}
 
        [CreaColumn(FieldName : "ODEME_KOSULU", FieldType : "string" , CanNull : true, Order : 11, MaxLength : 50)]
        public string ODEME_KOSULU {get;set;}
 
        [CreaColumn(FieldName : "TAHLIYE_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 12)]
        public DateTime? TAHLIYE_TARIHI {get;set;}
 
        [CreaColumn(FieldName : "PLAKA", FieldType : "string" , CanNull : true, Order : 13, MaxLength : 50)]
        public string PLAKA {get;set;}
 
        /// <summary>
        /// Floating-point quantity. Comparing it for exact equality can fail after arithmetic.
        /// </summary>
        [CreaColumn(FieldName : "MIKTAR", FieldType : "double?" , CanNull : true, Order : 14)]
        public double? MIKTAR {get;set;}
 
        [CreaColumn(FieldName : "SEVKIYAT_YONTEMI", FieldType : "string" , CanNull : true, Order : 15, MaxLength : 50)]
        public string SEVKIYAT_YONTEMI {get;set;}
 
        [CreaColumn(FieldName : "LS_FIRMA_ID", FieldType : "int?" , CanNull : true, Order : 16)]
        public int? LS_FIRMA_ID {get;set;}
 
        [CreaColumn(FieldName : "IPTAL_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 17)]
        public DateTime? IPTAL_TARIHI {get;set;}
 
        [CreaColumn(FieldName : "P_SIPARIS_ID", FieldType : "int?" , CanNull : true, Order : 18)]
        public int? P_SIPARIS_ID {get;set;}
 
        /// <summary>
        /// IPTAL, IPTAL_TARIHI and IPTAL_ACIKLAMA are independent columns. Setting one does not set
        /// the others.
        /// </summary>
        [CreaColumn(FieldName : "IPTAL", FieldType : "int?" , CanNull : true, Order : 19)]
        public int? IPTAL {get;set;}
 
        [CreaColumn(FieldName : "MUHTELIF_IRSALIYE_NO", FieldType : "string" , CanNull : true, Order : 20, MaxLength : 50)]
        public string MUHTELIF_IRSALIYE_NO {get;set;}
 
        [CreaColumn(FieldName : "BAYI_IRSALIYE_NO", FieldType : "string" , CanNull : true, Order : 21, MaxLength : 50)]
        public string BAYI_IRSALIYE_NO {get;set;}
 
        [CreaColumn(FieldName : "TERMINAL_KODU", FieldType : "string" , CanNull : true, Order : 22, MaxLength : 50)]
        public string TERMINAL_KODU {get;set;}
 
        [CreaColumn(FieldName : "TERMINAL_ID", FieldType : "int?" , CanNull : true, Order : 23)]
        public int? TERMINAL_ID {get;set;}
 
        /// <summary>
        /// At 500 characters, this is the longest string column in the table.
        /// </summary>
        [CreaColumn(FieldName : "IPTAL_ACIKLAMA", FieldType : "string" , CanNull : true, Order : 24, MaxLength : 500)]
        public string IPTAL_ACIKLAMA {get;set;}
 
        [CreaColumn(FieldName : "SEFER_ID", FieldType : "int?" , CanNull : true, Order : 25)]
        public int? SEFER_ID {get;set;}
 
        [CreaColumn(FieldName : "SIPARIS_ID", FieldType : "int?" , CanNull : true, Order : 26)]
        public int? SIPARIS_ID {get;set;}
 
        [CreaColumn(FieldName : "SURUCU", FieldType : "string" , CanNull : true, Order : 27, MaxLength : 50)]
        public string SURUCU {get;set;}
 
        [CreaColumn(FieldName : "SISTEM", FieldType : "string" , CanNull : true, Order : 28, MaxLength : 50)]
        public string SISTEM {get;set;}
 
        [CreaColumn(FieldName : "PORSUK", FieldType : "int?" , CanNull : true, Order : 29)]
        public int? PORSUK {get;set;}
 
        [CreaColumn(FieldName : "IS_TIPI", FieldType : "string" , CanNull : true, Order : 30, MaxLength : 50)]
        public string IS_TIPI {get;set;}
 
        /// <summary>
        /// A separate nullable id column next to SIPARIS_ID, P_SIPARIS_ID, PLAN_ID and ORDER_ID.
        /// This class declares no link between them.
        /// </summary>
        [CreaColumn(FieldName : "E_ORDER_SIPARIS_ID", FieldType : "int?" , CanNull : true, Order : 31)]
        public int? E_ORDER_SIPARIS_ID {get;set;}
 
        [CreaColumn(FieldName : "PLAN_ID", FieldType : "int?" , CanNull : true, Order : 32)]
        public int? PLAN_ID {get;set;}
 
        /// <summary>
        /// Nullable double, like MIKTAR.
        /// </summary>
        [CreaColumn(FieldName : "KESAFET", FieldType : "double?" , CanNull : true, Order : 14)]
        public double? KESAFET {get;set;}
 
        [CreaColumn(FieldName : "EORDER_KONTROL", FieldType : "int?" , CanNull : true, Order : 32)]
        public int? EORDER_KONTROL {get;set;}
 
        [CreaColumn(FieldName : "ORDER_ID", FieldType : "int?" , CanNull : true, Order : 32)]
        public int? ORDER_ID {get;set;}
 
        /// <summary>
        /// Has no CreaColumn attribute, so it is not mapped to a table column.
        /// </summary>
        public string VALIDATION_MESSAGE{get;set;}
    }
}

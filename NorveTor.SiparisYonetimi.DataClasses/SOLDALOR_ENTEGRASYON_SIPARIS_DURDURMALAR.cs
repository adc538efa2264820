/*
 * Maps the SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR table on "PO_DB" as a plain entity. Each row
 * holds an ORDER_NUMBER, a DURDURMA_KODU, the two dates KONULDUGU_TARIH and KALDIRILDIGI_TARIH,
 * and a company id and cancel date. Only ID is non-nullable. Both date columns are nullable, so a
 * row can exist with either date missing.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR", DataClassesType.ENTITY , "PO_DB", 0)]
    public class SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR
    {   
        public SOLDALOR_ENTEGRASYON_SIPARIS_DURDURMALAR(){}

        [CreaColumn(FieldName : "ID", FieldType : "int" , CanNull : false, Order : 1)]
        public int ID {get;set;}
 
        [CreaColumn(FieldName : "ORDER_NUMBER", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? ORDER_NUMBER {get;set;}
 
        /// <summary>
        /// A string of at most 50 characters.
        /// </summary>
        [CreaColumn(FieldName : "DURDURMA_KODU", FieldType : "string" , CanNull : true, Order : 3, MaxLength : 50)]
        public string DURDURMA_KODU {get;set;}
 
        [CreaColumn(FieldName : "KONULDUGU_TARIH", FieldType : "DateTime?" , CanNull : true, Order : 4)]
        public DateTime? KONULDUGU_TARIH {get;set;}
 
        [CreaColumn(FieldName : "KALDIRILDIGI_TARIH", FieldType : "DateTime?" , CanNull : true, Order : 5)]
        public DateTime? KALDIRILDIGI_TARIH {get;set;}
 
        [CreaColumn(FieldName : "LS_FIRMA_ID", FieldType : "int?" , CanNull : true, Order : 6)]
        public int? LS_FIRMA_ID {get;set;}
 
        [CreaColumn(FieldName : "IPTAL_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 7)]
        public DateTime? IPTAL_TARIHI {get;set;}
 
        /// <summary>
        /// A string with no CreaColumn attribute, so it is not a table column. It sits beside the
        /// DateTime? KONULDUGU_TARIH, and nothing in this class keeps the two in step.
        /// </summary>
        public string _KONULDUGU_TARIH{get;set;}
 
        public string VALIDATION_MESSAGE{get;set;}
    }
}

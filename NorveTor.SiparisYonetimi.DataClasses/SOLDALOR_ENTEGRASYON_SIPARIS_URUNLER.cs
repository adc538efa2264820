/*
 * Maps the SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER table on "PO_DB" as a plain entity, one row per
 * SIRA_NO entry. ID and ENTEGRASYON_SIPARIS_ID are 64-bit longs, unlike the int ID of
 * SOLDALOR_ENTEGRASYON_SIPARIS. Only ID is non-nullable.
 */
using System;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER", DataClassesType.ENTITY , "PO_DB", 0)]
    public class SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER
    {   
        public SOLDALOR_ENTEGRASYON_SIPARIS_URUNLER(){}

        /// <summary>
        /// The only non-nullable column. A new instance starts at 0.
        /// </summary>
        [CreaColumn(FieldName : "ID", FieldType : "long" , CanNull : false, Order : 1)]
        public long ID {get;set;}
 
        [CreaColumn(FieldName : "SIRA_NO", FieldType : "int?" , CanNull : true, Order : 2)]
        public int? SIRA_NO {get;set;}
 
        /// <summary>
        /// Nullable long. An int id assigned to it widens implicitly, but a long read from it needs
        /// an explicit cast to fit into an int.
        /// </summary>
        [CreaColumn(FieldName : "ENTEGRASYON_SIPARIS_ID", FieldType : "long?" , CanNull : true, Order : 3)]
        public long? ENTEGRASYON_SIPARIS_ID {get;set;}
 
        /// <summary>
        /// Floating-point quantity, nullable. The unit is in OLCU_BIRIMI, a separate string column
        /// with nothing linking the two here.
        /// </summary>
        [CreaColumn(FieldName : "MIKTAR", FieldType : "double?" , CanNull : true, Order : 4)]
        public double? MIKTAR {get;set;}
 
        [CreaColumn(FieldName : "URUN_KODU", FieldType : "string" , CanNull : true, Order : 5, MaxLength : 50)]
        public string URUN_KODU {get;set;}
 
        [CreaColumn(FieldName : "OLCU_BIRIMI", FieldType : "string" , CanNull : true, Order : 6, MaxLength : 50)]
        public string OLCU_BIRIMI {get;set;}
 
        [CreaColumn(FieldName : "IPTAL_TARIHI", FieldType : "DateTime?" , CanNull : true, Order : 7)]
        public DateTime? IPTAL_TARIHI {get;set;}
 
        [CreaColumn(FieldName : "GOZ_NO", FieldType : "int?" , CanNull : true, Order : 8)]
        public int? GOZ_NO {get;set;}
 
        /// <summary>
        /// Has the same name and length limit as the ODEME_KOSULU column in
        /// SOLDALOR_ENTEGRASYON_SIPARIS. The two are stored separately.
        /// </summary>
        [CreaColumn(FieldName : "ODEME_KOSULU", FieldType : "string" , CanNull : true, Order : 9, MaxLength : 50)]
        public string ODEME_KOSULU {get;set;}
 
        [CreaColumn(FieldName : "BAYI_TALEPLERI_ID", FieldType : "int?" , CanNull : true, Order : 8)]
        public int? BAYI_TALEPLERI_ID {get;set;}
 
        /// <summary>
        /// Not mapped, because it has no CreaColumn attribute.
        /// </summary>
        public string VALIDATION_MESSAGE{get;set;}
    }
}

/*
 * Maps the uncancelled product lines of order @SIPARIS_ID: compartment number, product name,
 * litres and the order id.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The product name comes from a subquery on URUNLER by URUN_CINSI. A line with no matching
    /// product still appears, with URUN null.
    /// </summary>
    [CreaEntity("COSTUM_SIPARIS_URUNLER", "CUSTOM_ENTITY", @"
SELECT
SIPU.GOZ_NO ,
(SELECT U.ADI FROM PO_DB.dbo.URUNLER AS U WHERE U.ID = SIPU.URUN_CINSI) AS 'URUN',
SIPU.MIKTAR_LT,
SIPU.SIPARIS_ID 
FROM PO_DB.dbo.SEFER_SIPARISLER_URUNLER AS SIPU
WHERE SIPU.IPTAL_TARIHI IS NULL AND SIPU.SIPARIS_ID = @SIPARIS_ID
")]
public class COSTUM_SIPARIS_URUNLER
    {
        public COSTUM_SIPARIS_URUNLER()
        {

        }
        [CreaColumn("GOZ_NO", "int?", true, 0, 1)]
        public Nullable<int> GOZ_NO
        {
            get;
            set;
        }
        [CreaColumn("URUN", "string", true, 0, 2)]
        public string URUN
        {
            get;
            set;
        }
        [CreaColumn("MIKTAR_LT", "double?", true, 0, 3)]
        public Nullable<double> MIKTAR_LT
        {
            get;
            set;
        }
        [CreaColumn("SIPARIS_ID", "int?", true, 0, 4)]
        public Nullable<int> SIPARIS_ID
        {
            get;
            set;
        }

        public string VALIDATION_MESSAGE
        {
            get;
            set;
        }
    }

}

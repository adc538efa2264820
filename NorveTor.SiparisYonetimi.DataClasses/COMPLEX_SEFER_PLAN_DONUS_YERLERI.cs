/*
 * Maps the return places of a user. These are uncancelled map regions of type YUKLEME or GARAJ for
 * firm @LS_FIRMA_ID that are linked to @KULLANICI_ID in KULLANICI_DONUS_YERI.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Unlike the terminal query, a user with no KULLANICI_DONUS_YERI rows gets no places at all.
    /// </summary>
    [CreaEntity("COMPLEX_SEFER_PLAN_DONUS_YERLERI", "CUSTOM_ENTITY", @"

SELECT
B.ID, 
B.ADI, 
B.DATA
FROM 
FENBERIO_SOFT_DB.DBO.MAP_BOLGE AS B 
WHERE B.IPTAL_TARIHI IS NULL AND B.LS_FIRMA_ID = @LS_FIRMA_ID AND (B.TURU = 'YUKLEME' OR  B.TURU = 'GARAJ')
AND EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_DONUS_YERI AS D WHERE D.DONUS_YERI = B.ID AND D.KULLANICI_ID = @KULLANICI_ID)

")]
    public class COMPLEX_SEFER_PLAN_DONUS_YERLERI
    {
        public COMPLEX_SEFER_PLAN_DONUS_YERLERI()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID
        {
            get;
            set;
        }
        [CreaColumn("ADI", "string", true, 0, 2)]
        public string ADI
        {
            get;
            set;
        }
        [CreaColumn("DATA", "string", true, 0, 3)]
        public string DATA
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

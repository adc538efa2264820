/*
 * Maps the terminal list: the ID, name and DATA text of each uncancelled YUKLEME map region of
 * firm @LS_FIRMA_ID.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// The outer CASE makes the user's terminal links act as a filter only when they exist. A user
    /// with at least one active KULLANICI_TERMINAL row sees only the terminals linked to them. A
    /// user with none sees every loading terminal of the firm.
    /// </summary>
    [CreaEntity("COMPLEX_SEFER_PLAN_TERMINALLER", "CUSTOM_ENTITY", @"

SELECT
B.ID, 
B.ADI, 
B.DATA
FROM 
FENBERIO_SOFT_DB.DBO.MAP_BOLGE AS B 
WHERE B.IPTAL_TARIHI IS NULL AND B.LS_FIRMA_ID = @LS_FIRMA_ID AND B.TURU = 'YUKLEME'
AND 1 = CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_TERMINAL AS KB WHERE KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN
CASE WHEN EXISTS(SELECT 1 FROM KULLANICI_TERMINAL AS KB WHERE KB.TERMINAL_ID = B.ID AND KB.KULLANICI_ID = @KULLANICI_ID AND KB.IPTAL_TARIHI IS NULL) THEN 1 ELSE 0 END
ELSE 1 END

")]
    public class COMPLEX_SEFER_PLAN_TERMINALLER
    {
        public COMPLEX_SEFER_PLAN_TERMINALLER()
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

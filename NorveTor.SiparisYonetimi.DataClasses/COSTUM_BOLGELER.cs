/*
 * Maps the regions of a user: the ID and name of each BOLGELER row linked to @KULLANICI_ID through
 * an uncancelled KULLANICI_BOLGE row.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    /// <summary>
    /// Using EXISTS rather than a join returns each region once, even when the user has several
    /// link rows for it.
    /// </summary>
    [CreaEntity("COSTUM_BOLGELER", "CUSTOM_ENTITY", @"

SELECT BB.ID, BB.BOLGE_ADI 
FROM PO_DB.dbo.BOLGELER AS BB 
WHERE EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_BOLGE AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.BOLGE_ID = BB.ID AND B.IPTAL_TARIHI IS NULL)")]
    public class COSTUM_BOLGELER
    {
        public COSTUM_BOLGELER()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID
        {
            get;
            set;
        }
        [CreaColumn("BOLGE_ADI", "string", true, 0, 2)]
        public string BOLGE_ADI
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

/*
 * Two entity classes map carrier lists for a user from OPERATOR_FIRMA. COSTUM_NAKLIYECILER keeps
 * only carriers that are active in a given region. COSTUM_NAKLIYECILER_TUMU keeps every carrier
 * linked to the user and applies fewer filters.
 */
using System;
using System.Data.Common;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    [CreaEntity("COSTUM_NAKLIYECILER", "CUSTOM_ENTITY", @"
SELECT 
BB.ID, 
BB.UNVAN,
BB.UNVAN ADI
FROM PO_DB.dbo.OPERATOR_FIRMA AS BB 
WHERE 
EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_NAKLIYECI AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.NAKLIYECI_ID = BB.ID AND B.IPTAL_TARIHI IS NULL)
AND EXISTS(SELECT 1 FROM PO_DB.dbo.NAKLIYECI_BOLGELER AS NB WHERE NB.NAKLIYECI_ID = BB.ID AND NB.BOLGE_ID = @BOLGE_ID AND NB.IPTAL_TARIHI IS NULL)
AND BB.IPTAL_TARIHI IS NULL")]
    public class COSTUM_NAKLIYECILER
    {
        public COSTUM_NAKLIYECILER()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID
        {
            get;
            set;
        }
        [CreaColumn("UNVAN", "string", true, 0, 2)]
        public string UNVAN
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
        public string VALIDATION_MESSAGE
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This query requires only a KULLANICI_NAKLIYECI row for the user. It has no region or
    /// cancellation filters, so cancelled carriers and cancelled links are returned too.
    /// </summary>
    [CreaEntity("COSTUM_NAKLIYECILER", "CUSTOM_ENTITY", @"
SELECT 
BB.ID, 
BB.UNVAN 
FROM PO_DB.dbo.OPERATOR_FIRMA AS BB 
WHERE 
EXISTS(SELECT 1 FROM PO_DB.dbo.KULLANICI_NAKLIYECI AS B WHERE B.KULLANICI_ID = @KULLANICI_ID AND B.NAKLIYECI_ID = BB.ID)")]
    public class COSTUM_NAKLIYECILER_TUMU
    {
        public COSTUM_NAKLIYECILER_TUMU()
        {

        }
        [CreaColumn("ID", "int?", true, 0, 1)]
        public Nullable<int> ID
        {
            get;
            set;
        }
        [CreaColumn("UNVAN", "string", true, 0, 2)]
        public string UNVAN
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

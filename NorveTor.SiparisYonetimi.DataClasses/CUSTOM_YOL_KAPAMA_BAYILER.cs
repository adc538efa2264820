/*
 * Defines a CUSTOM_ENTITY whose query returns, for one @BOLGE_ID, the BOLGELER row itself unioned
 * with the MUSTERILER rows of that BOLGE_ID. Each MUSTERILER row is joined to its
 * MUSTERILER_SEVK_YERLERI rows where IPTAL_TARIHI is null. Both halves keep only LS_FIRMA_ID 96
 * and return ID, ADI, ENLEM and BOYLAM.
 */
using System;
using System.Linq;
using MirolorFramework.EntityBase;

namespace NorveTor.SiparisYonetimi.DataClasses
{
    #region CUSTOM_YOL_KAPAMA_BAYILER

    /// <summary>
    /// ADI joins BAYI_KODU and UNVAN with one space, so BAYI_KODU 1234 and UNVAN X give "1234 X".
    /// UNION drops duplicate rows, and a MUSTERILER row with several joined sevk rows at different
    /// coordinates appears once per row.
    /// </summary>
    [CreaEntity("CUSTOM_YOL_KAPAMA_BAYILER",CreaEntityTypes.CUSTOM_ENTITY, @"

select
b.ID,
b.BOLGE_ADI ADI,
b.ENLEM,
b.BOYLAM
from PO_DB.dbo.BOLGELER b
where b.ID = @BOLGE_ID and b.LS_FIRMA_ID = 96
union
select
m.ID,
convert(nvarchar(50), m.BAYI_KODU) + ' '  + m.UNVAN ADI,
ms.ENLEM,
ms.BOYLAM
from PO_DB.dbo.MUSTERILER m inner join PO_DB.dbo.MUSTERILER_SEVK_YERLERI ms on ms.BAYI_KODU = m.BAYI_KODU and ms.IPTAL_TARIHI is null
where 
m.IPTAL_TARIHI is null
and m.BOLGE_ID = @BOLGE_ID
and m.LS_FIRMA_ID = 96

")]
    public class CUSTOM_YOL_KAPAMA_BAYILER
    {
        [CreaColumn("ID", true, 0, 1, "int?", false)]
        public Nullable<int> ID { get; set; }

        [CreaColumn("ADI", true, 0, 1, "string", false)]
        public string ADI { get; set; }

        [CreaColumn("ENLEM", true, 0, 2, "double?", false)]
        public Nullable<Double> ENLEM { get; set; }

        [CreaColumn("BOYLAM", true, 0, 3, "double?", false)]
        public Nullable<Double> BOYLAM { get; set; }

        public string VALIDATION_MESSAGE { get; set; }
    }
        #endregion


}

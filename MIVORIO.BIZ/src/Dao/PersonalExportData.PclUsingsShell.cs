using DevExpress.Data.Linq.Helpers;
using DevExpress.Data.Mask;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Common;
using MIVORIO.Pcl;
using MIVORIO.MIVORIO.BIZ.Common;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public partial class PersonalExportData
    {

    }
}

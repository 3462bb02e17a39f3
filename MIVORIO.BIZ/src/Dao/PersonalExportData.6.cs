using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using StructureMap;
using StructureMap.Configuration.DSL;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public partial class PersonalExportData
    {
    }
}

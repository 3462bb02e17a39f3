using Payroll.DataAccess.Dao;
using StructureMap;

namespace MIVORIO.BIZ
{
    [AlwaysUnique]
    public partial class Mitarbeiter :  MitarbeiterDaoBase
    {
    }
}

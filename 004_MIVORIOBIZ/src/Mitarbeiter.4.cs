using Payroll.DataAccess.Dao;
using StructureMap;

namespace MIVORIO.BIZ
{
    public partial class Mitarbeiter :  MitarbeiterDaoBase
    {
    }
}

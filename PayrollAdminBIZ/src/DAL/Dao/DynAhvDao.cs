/*
 * AdmDynAhv row access through the inherited BaseDao; the container serves it as IDao<AdmDynAhv>.
 */
using ADM.DAL.Mdo;
using Commons.DAL;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class DynAhvDao : BaseDao<AdmDynAhv>
    {
    }
}

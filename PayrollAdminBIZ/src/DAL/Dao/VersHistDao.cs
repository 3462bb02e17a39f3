/*
 * AdmVersichHist row access through the inherited BaseDao; the container serves it as
 * IDao<AdmVersichHist>.
 */
using ADM.DAL.Mdo;
using Commons.DAL;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class VersHistDao : BaseDao<AdmVersichHist>
    {
    }
}

/*
 * Finds a user record by login name.
 */
using System.Linq;
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class UserDao : BaseDao<AdmUser>, IUserDao
{
    public AdmUser Find(Session session, string login)
    {
        // FormatConstantValue turns the login into a criteria literal, so quotes in it stay part
        // of the value. Returns the first match or null.
        string logName = CriteriaOperator.FormatConstantValue(login);
        var collection = new XPCollection<AdmUser>(session)
        {
            Criteria = CriteriaOperator.Parse($"Loginname = {logName}"),
        };
        return collection.FirstOrDefault();
    }
}
}

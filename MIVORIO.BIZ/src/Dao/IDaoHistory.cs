/*
 * A DAO that keeps a per-payroll-run copy of its live table.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Dao
{
    public interface IDaoHistory
    {
        void AddHistory(Session session, int lohnlauf);
        void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf);
        void ReplaceByHistory(Session session, int lohnlauf);
        void DeleteHistory(Session session, List<int> lohnlaeufe);
    }
}

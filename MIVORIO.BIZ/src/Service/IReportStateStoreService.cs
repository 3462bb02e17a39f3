/*
 * Declares storage of report states: saving one, recording whether it was published through a link
 * service for an employee, and fetching one by employee and period.
 */
using Commons;
using Payroll.Model.API;
using Payroll.Model.Impl;

namespace MIVORIO.BIZ.Service
{
    public interface IReportStateStoreService
    {
        void Save(IReportState reportstate);
        void SavePublishingStatus(IReportState reportState, LinkServiceType linkServiceType, int employeeId, bool published, string errors, string incamailId = null);
        IReportState Get(int employeeId, IReportPeriod period);
    }
}

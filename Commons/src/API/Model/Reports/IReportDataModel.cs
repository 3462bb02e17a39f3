/*
 * Read-only report entry; covariant T lets IReportDataModel<Derived> serve as
 * IReportDataModel<Base>.
 */
using System;

namespace Commons.API.Model.Reports
{
    public interface IReportDataModel<out T>
    {
        string Id { get; }
        DateTime CreatedOn { get; }
        T Data { get; }
    }
}

/*
 * Builder contract: Build returns a T, constrained to IReportDataModel<TW> and covariant.
 */
using Commons.API.Model.Reports;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    public interface IReportModelBuilder<out T, TW> where T : IReportDataModel<TW>
    {
        T Build();
    }
}

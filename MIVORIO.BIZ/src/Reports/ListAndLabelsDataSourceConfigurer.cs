/*
 * Sets the data member and auto-master mode on a ListLabel instance according to the model's
 * report type. Salary receipts, letters and per-employee overviews all bind to "Employee",
 * tax-at-source confirmations bind to their aggregated model, and any other type clears both
 * settings.
 */
using combit.Reporting;
using Commons;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Reports
{
    public class ListAndLabelsDataSourceConfigurer {

        public void ConfigureDataSource(ListLabel ll, ReportModel model)
        {
            switch (model.ReportDataSource)
            {
                case ReportDataType.SalaryReceipt:
                    ll.DataMember = "Employee";
                    // The SalaryReceipt, Letter and OverviewPerEmployee cases are identical, so a
                    // change to one of them usually has to be made in all three.
                    ll.AutoMasterMode = LlAutoMasterMode.AsFields;
                    break;

                case ReportDataType.Letter:
                    ll.DataMember = "Employee";
                    ll.AutoMasterMode = LlAutoMasterMode.AsFields;
                    break;

                case ReportDataType.OverviewPerEmployee:
                    ll.DataMember = "Employee";
                    ll.AutoMasterMode = LlAutoMasterMode.AsFields;
                    break;

                case ReportDataType.QstBestaetigung:
                    ll.DataMember = "QstBestätigungAggregatedModel";
                    ll.AutoMasterMode = LlAutoMasterMode.AsFields;
                    break;

                // Both properties are set explicitly, so an instance reused from an earlier report
                // keeps no old data member or master mode.
                default:
                    ll.DataMember = null;
                    ll.AutoMasterMode = LlAutoMasterMode.None;
                    break;
            }
        }
    }
}

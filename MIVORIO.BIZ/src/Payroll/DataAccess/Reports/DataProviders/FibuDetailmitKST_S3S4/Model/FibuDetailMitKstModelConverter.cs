using System.Collections.Generic;
using MIVORIO.BIZ;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model;

namespace Payroll.DataAccess.Reports.DataProviders.FibuDetailmitKST_S3S4.Model
{
    /// <summary>The journal by cost centre: per accounts and cost centres, over employees and wage types.</summary>
    public class FibuDetailMitKstModelConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.CostCentres);
    }

    /// <summary>The journal by cost centre and cost unit: per accounts, cost centres and the values of views 3 and 4.</summary>
    public class FibuDetailMitKstKstrModelConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.CostCentres | FibuJournalModel.Parts.Views);
    }
}

using System.Collections.Generic;
using MIVORIO.BIZ;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model;

namespace Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST.Model
{
    /// <summary>The journal without cost centres: per run, employee, wage type and accounts.</summary>
    public class FibuDetailOhneKstConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.Employee | FibuJournalModel.Parts.SalCode);
    }
}

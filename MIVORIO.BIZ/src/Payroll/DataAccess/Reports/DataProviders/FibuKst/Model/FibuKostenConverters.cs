using System.Collections.Generic;
using MIVORIO.BIZ;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model;

namespace Payroll.DataAccess.Reports.DataProviders.FibuKst.Model
{
    /// <summary>The costs per cost centre: per accounts and cost centres.</summary>
    public class FibuKostenProKstKstConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.CostCentres);
    }

    /// <summary>The costs per cost centre and wage type: per accounts, cost centres and wage type.</summary>
    public class FibuKostenProKstLoaConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.CostCentres | FibuJournalModel.Parts.SalCode);
    }

    /// <summary>The costs per person: per accounts, run and employee.</summary>
    public class FibuKostenProPersonConverter
    {
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.Employee);
    }
}

using System;
using System.Collections.Generic;

namespace Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal.Model
{
    /// <summary>One line of the payroll-run journal: an employee's wage type in the run, summed over the positions.</summary>
    public class LohnlaufJournalModel
    {
        public int ParRunKey { get; set; }
        public DateTime ParRunDate { get; set; }
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public int SalCodeKey { get; set; }
        public string SalCodeNo { get; set; }
        public string SalCodeCaption { get; set; }
        public double Unit { get; set; }
        public double Rate { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>The journal lines of one employee, as the report prints them together.</summary>
    public class LohnlaufJournalPackage
    {
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public List<LohnlaufJournalModel> Lines { get; set; } = new List<LohnlaufJournalModel>();
    }
}

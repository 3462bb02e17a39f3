using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.LohnblattPerson.Model
{
    /// <summary>One payslip: an employee's payslip rows of a run and the payouts of that run to them.</summary>
    public class LohnblattModel
    {
        public int EmplKey { get; set; }
        public int ParRunKey { get; set; }
        public List<ReportDaten.RecordvrPAR00800> Lines { get; set; } = new List<ReportDaten.RecordvrPAR00800>();
        public List<ReportDaten.RecordvrPAO00100> Payments { get; set; } = new List<ReportDaten.RecordvrPAO00100>();
    }

    /// <summary>Gathers the payslip rows per employee and run, with the payouts given by UsePayments.</summary>
    public class LohnblattModelConverter
    {
        private List<ReportDaten.RecordvrPAO00100> _payments = new List<ReportDaten.RecordvrPAO00100>();

        public LohnblattModelConverter UsePayments(List<ReportDaten.RecordvrPAO00100> payments)
        {
            _payments = payments;
            return this;
        }

        public List<LohnblattModel> Get(List<ReportDaten.RecordvrPAR00800> rows)
        {
            return rows.GroupBy(r => new { r.EmplKey, r.ParRunKey }).Select(g => new LohnblattModel
            {
                EmplKey = g.Key.EmplKey,
                ParRunKey = g.Key.ParRunKey,
                Lines = g.ToList(),
                Payments = _payments.Where(p => p.PayoffEmplKey == g.Key.EmplKey && p.ParRunKey == g.Key.ParRunKey).ToList()
            }).ToList();
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal.Model
{
    /// <summary>Packs the journal lines per employee, in the order the lines come (by name, then wage type).</summary>
    public class LohnlaufJournalModelConverter
    {
        public List<LohnlaufJournalPackage> Get(List<LohnlaufJournalModel> lines)
        {
            return lines.GroupBy(l => l.EmplKey).Select(g => new LohnlaufJournalPackage
            {
                EmplKey = g.Key,
                EmplNo = g.First().EmplNo,
                EmplName = g.First().EmplName,
                EmplFirstName = g.First().EmplFirstName,
                Lines = g.ToList()
            }).ToList();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.FibuSaldo
{
    /// <summary>The balance of an account and cost centre for one employee.</summary>
    public class FibuSaldoModel
    {
        public string FibuNo { get; set; }
        public string FibuL1 { get; set; }
        public string FibuL2 { get; set; }
        public string FibuL3 { get; set; }
        public string FibuL4 { get; set; }
        public string KstNo { get; set; }
        public string KstL1 { get; set; }
        public string KstL2 { get; set; }
        public string KstL3 { get; set; }
        public string KstL4 { get; set; }
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        /// <summary>The employee as the report names them: name and first name.</summary>
        public string Mitarbeiter { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>Sums the balance rows per account, cost centre and employee, by account and cost centre.</summary>
    public class FibuSaldoModelConverter
    {
        public List<FibuSaldoModel> Get(List<ReportDaten.RecordvrACC01500> rows)
        {
            return rows.GroupBy(r => new { r.FibuNo, r.KstNo, r.EmplKey })
                .Select(g =>
                {
                    var r = g.First();
                    return new FibuSaldoModel
                    {
                        FibuNo = r.FibuNo, FibuL1 = r.FibuL1, FibuL2 = r.FibuL2, FibuL3 = r.FibuL3, FibuL4 = r.FibuL4,
                        KstNo = r.KstNo, KstL1 = r.KstL1, KstL2 = r.KstL2, KstL3 = r.KstL3, KstL4 = r.KstL4,
                        EmplKey = r.EmplKey, EmplNo = r.EmplNo, Mitarbeiter = (r.EmplName + " " + r.EmplFirstName).Trim(),
                        Amount = g.Sum(x => x.Amount)
                    };
                })
                .OrderBy(m => m.FibuNo).ThenBy(m => m.KstNo).ToList();
        }
    }
}

/*
 * Merges run rows that share a wage type, debit and credit account and debit and credit cost
 * centre into one line. The line takes its captions from the first row and the sum of the posted
 * amounts. The lines are ordered by wage type key, then debit account, then debit cost centre.
 */
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.FibuLoaFibuKst.Model
{
    /// <summary>A wage type of the run with the accounts and cost centres it is posted to, and its posted amount.</summary>
    public class FibuLoaFibuKstModel
    {
        /// <summary>
        /// Key of the wage type and part of the grouping key.
        /// </summary>
        public int SalCodeKey { get; set; }
        public string SalCodeL1 { get; set; }
        public string SalCodeL2 { get; set; }
        public string SalCodeL3 { get; set; }
        public string SalCodeL4 { get; set; }
        public string FibuSollNo { get; set; }
        public string FibuSollL1 { get; set; }
        public string FibuSollL2 { get; set; }
        public string FibuSollL3 { get; set; }
        public string FibuSollL4 { get; set; }
        public string FibuHabenNo { get; set; }
        public string FibuHabenL1 { get; set; }
        public string FibuHabenL2 { get; set; }
        public string FibuHabenL3 { get; set; }
        public string FibuHabenL4 { get; set; }
        public string KstSollNo { get; set; }
        public string KstHabenNo { get; set; }
        /// <summary>
        /// The sum of AmountAcc over all rows of the line's group.
        /// </summary>
        public double AmountAcc { get; set; }
    }

    /// <summary>One line per wage type, accounts and cost centres, with the posted amounts summed, by wage type.</summary>
    public class FibuLoaFibuKstModelConverter
    {
        /// <summary>
        /// Expects a non-null list; an empty list gives an empty result.
        /// </summary>
        public List<FibuLoaFibuKstModel> Get(List<ReportDaten.RecordvrACC00300> rows)
        {
            // The anonymous type compares its members by value, so a null account and an empty one
            // form separate groups.
            return rows.GroupBy(r => new { r.SalCodeKey, r.FibuSollNo, r.FibuHabenNo, r.KstSollNo, r.KstHabenNo })
                .Select(g =>
                {
                    // Captions come from the first row, since only the numbers are part of the
                    // key. Example: wage type 5000 with rows of 120 and 80 on the same accounts
                    // and cost centres gives one line with AmountAcc 200.
                    var r = g.First();
                    return new FibuLoaFibuKstModel
                    {
                        SalCodeKey = r.SalCodeKey, SalCodeL1 = r.SalCodeL1, SalCodeL2 = r.SalCodeL2, SalCodeL3 = r.SalCodeL3, SalCodeL4 = r.SalCodeL4,
                        FibuSollNo = r.FibuSollNo, FibuSollL1 = r.FibuSollL1, FibuSollL2 = r.FibuSollL2, FibuSollL3 = r.FibuSollL3, FibuSollL4 = r.FibuSollL4,
                        FibuHabenNo = r.FibuHabenNo, FibuHabenL1 = r.FibuHabenL1, FibuHabenL2 = r.FibuHabenL2, FibuHabenL3 = r.FibuHabenL3, FibuHabenL4 = r.FibuHabenL4,
                        KstSollNo = r.KstSollNo, KstHabenNo = r.KstHabenNo,
                        AmountAcc = g.Sum(x => x.AmountAcc)
                    };
                })
                .OrderBy(m => m.SalCodeKey).ThenBy(m => m.FibuSollNo).ThenBy(m => m.KstSollNo).ToList();
        }
    }
}

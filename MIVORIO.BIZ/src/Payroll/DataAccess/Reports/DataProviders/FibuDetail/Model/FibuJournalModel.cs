/*
 * Builds ledger journal lines by summing ledger detail rows over a key made from the chosen Parts
 * flags. Sum copies into each line only the fields of the parts in the key; all other fields keep
 * their defaults. The result is sorted by accounts, cost centres, wage type and employee number.
 * Several small converter classes call Sum, each with a fixed combination of parts, so the
 * journals differ only in how finely they group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model
{
    /// <summary>
    /// One line of a ledger journal: the amount of a group of ledger detail rows, with the run, employee, wage type,
    /// accounts, cost centres and views 3 and 4 that the group shares (the others stay empty). The names are those of
    /// the ledger view's columns.
    /// </summary>
    public class FibuJournalModel
    {
        /// <summary>
        /// Stays 0 unless the Employee part is grouped on; the employee fields below likewise stay
        /// null.
        /// </summary>
        public int ParRunKey { get; set; }
        public DateTime? ParRunDate { get; set; }
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public int SalCodeKey { get; set; }
        public string SalCodeNo { get; set; }
        public string SalCodeCaptionL1 { get; set; }
        public string SalCodeCaptionL2 { get; set; }
        public string SalCodeCaptionL3 { get; set; }
        public string SalCodeCaptionL4 { get; set; }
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
        public string KstSollL1 { get; set; }
        public string KstSollL2 { get; set; }
        public string KstSollL3 { get; set; }
        public string KstSollL4 { get; set; }
        public string KstHabenNo { get; set; }
        public string KstHabenL1 { get; set; }
        public string KstHabenL2 { get; set; }
        public string KstHabenL3 { get; set; }
        public string KstHabenL4 { get; set; }
        public string View3SollNo { get; set; }
        public string View3HabenNo { get; set; }
        public string View4SollNo { get; set; }
        public string View4HabenNo { get; set; }
        /// <summary>
        /// The sum of Amount over every row of the group.
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// The values are distinct powers of two, so parts combine with | and are tested bit by
        /// bit.
        /// </summary>
        [Flags]
        public enum Parts
        {
            Accounts = 1,
            Employee = 2,
            SalCode = 4,
            CostCentres = 8,
            Views = 16
        }

        /// <summary>
        /// The journal lines of the rows grouped by the parts given (the accounts always among them), in the order of the
        /// accounts, cost centres, wage type and employee number.
        /// </summary>
        public static List<FibuJournalModel> Sum(IEnumerable<ReportDaten.RecordvrACC00200> rows, Parts parts)
        {
            // Tests that every bit of part is set; a combined argument would need all of its bits.
            bool Has(Parts part) => (parts & part) == part;
            // Each part that is not chosen adds an empty segment, so the layout of the key stays
            // fixed for a given combination. Because values are concatenated, null and empty
            // strings give the same key. Example: for Accounts | CostCentres, debit 1000, credit
            // 2000, cost centres 10 and null give "1000|2000|||10||".
            return rows.GroupBy(r => string.Join("|",
                    Has(Parts.Accounts) ? r.FibuSollNo + "|" + r.FibuHabenNo : "",
                    Has(Parts.Employee) ? r.ParRunKey + "|" + r.EmplKey : "",
                    Has(Parts.SalCode) ? r.SalCodeKey.ToString() : "",
                    Has(Parts.CostCentres) ? r.KstSollNo + "|" + r.KstHabenNo : "",
                    Has(Parts.Views) ? r.View3SollNo + "|" + r.View3HabenNo + "|" + r.View4SollNo + "|" + r.View4HabenNo : ""))
                .Select(g =>
                {
                    // Captions and other non-key fields such as ParRunDate come from this row; the
                    // key only guarantees that the numbers match.
                    var r = g.First();
                    var line = new FibuJournalModel { Amount = g.Sum(x => x.Amount) };
                    // Only fields of grouped parts are filled, because other fields may differ
                    // inside the group and no single value would be right.
                    if (Has(Parts.Accounts))
                    {
                        line.FibuSollNo = r.FibuSollNo; line.FibuSollL1 = r.FibuSollL1; line.FibuSollL2 = r.FibuSollL2; line.FibuSollL3 = r.FibuSollL3; line.FibuSollL4 = r.FibuSollL4;
                        line.FibuHabenNo = r.FibuHabenNo; line.FibuHabenL1 = r.FibuHabenL1; line.FibuHabenL2 = r.FibuHabenL2; line.FibuHabenL3 = r.FibuHabenL3; line.FibuHabenL4 = r.FibuHabenL4;
                    }
                    if (Has(Parts.Employee))
                    {
                        // ParRunDate is not part of the key; it is taken from the first row of the
                        // run.
                        line.ParRunKey = r.ParRunKey; line.ParRunDate = r.ParRunDate;
                        line.EmplKey = r.EmplKey; line.EmplNo = r.EmplNo; line.EmplName = r.EmplName; line.EmplFirstName = r.EmplFirstName;
                    }
                    if (Has(Parts.SalCode))
                    {
                        line.SalCodeKey = r.SalCodeKey; line.SalCodeNo = r.SalCodeNo;
                        line.SalCodeCaptionL1 = r.SalCodeCaptionL1; line.SalCodeCaptionL2 = r.SalCodeCaptionL2; line.SalCodeCaptionL3 = r.SalCodeCaptionL3; line.SalCodeCaptionL4 = r.SalCodeCaptionL4;
                    }
                    if (Has(Parts.CostCentres))
                    {
                        line.KstSollNo = r.KstSollNo; line.KstSollL1 = r.KstSollL1; line.KstSollL2 = r.KstSollL2; line.KstSollL3 = r.KstSollL3; line.KstSollL4 = r.KstSollL4;
                        line.KstHabenNo = r.KstHabenNo; line.KstHabenL1 = r.KstHabenL1; line.KstHabenL2 = r.KstHabenL2; line.KstHabenL3 = r.KstHabenL3; line.KstHabenL4 = r.KstHabenL4;
                    }
                    if (Has(Parts.Views))
                    {
                        line.View3SollNo = r.View3SollNo; line.View3HabenNo = r.View3HabenNo; line.View4SollNo = r.View4SollNo; line.View4HabenNo = r.View4HabenNo;
                    }
                    // Fields of parts that are not grouped stay null or 0 on every line, so
                    // sorting on them does not reorder anything.
                    return line;
                })
                .OrderBy(l => l.FibuSollNo).ThenBy(l => l.FibuHabenNo).ThenBy(l => l.KstSollNo).ThenBy(l => l.KstHabenNo).ThenBy(l => l.SalCodeKey).ThenBy(l => l.EmplNo)
                .ToList();
        }
    }

    /// <summary>The detailed journal: per run, employee, wage type, accounts and cost centres.</summary>
    public class FibuDetailConverter
    {
        /// <summary>
        /// Everything but the views is grouped on, so lines merge only when run, employee, wage
        /// type, accounts and cost centres all match.
        /// </summary>
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.Employee | FibuJournalModel.Parts.SalCode | FibuJournalModel.Parts.CostCentres);
    }

    /// <summary>The journal by wage type: per wage type, accounts and cost centres, over the employees.</summary>
    public class FibuDetailNachLoaConverter
    {
        /// <summary>
        /// Runs and employees are left out of the key. Example: two employees posting 300 and 200
        /// on the same wage type, accounts and cost centres give one line of 500, with EmplKey 0
        /// and EmplNo null.
        /// </summary>
        public List<FibuJournalModel> Get(List<ReportDaten.RecordvrACC00200> rows) =>
            FibuJournalModel.Sum(rows, FibuJournalModel.Parts.Accounts | FibuJournalModel.Parts.SalCode | FibuJournalModel.Parts.CostCentres);
    }
}

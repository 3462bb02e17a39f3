/*
 * Reads up to two recent insurance code history entries for an employee from the database and
 * judges whether a code changed by comparing the final digits of two codes. The constructor fixes
 * the employee key, reference date and lohncode value. GetQuery builds SQL from these, and
 * GetResults runs it in a new XPO session and maps each row to a date and code pair, newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using Commons;

namespace MIVORIO.BIZ
{
    internal class InsuranceCodeChangeDetector
    {
        /// <summary>
        /// Holds one result row: the history start date (Von) and the trimmed insurance code.
        /// </summary>
        class LohncodeChange
        {
            internal LohncodeChange(DateTime date, string code)
            {
                Date = date;
                Code = code;
            }

            public DateTime Date { get; }

            public string Code { get; }
        }

        /// <summary>
        /// These values are set once at construction and are written straight into the query text.
        /// </summary>
        private readonly int _personKey;

        private readonly DateTime _date;

        private readonly LohncodePerson _lohncode;

        public InsuranceCodeChangeDetector(int personKey, DateTime date, LohncodePerson lohncode)
        {
            _personKey = personKey;
            _date = date;
            _lohncode = lohncode;
        }

        private bool HasUvgCodeChange(string uvgCode1, string uvgCode2)
        {
            // A null or empty code on either side counts as no change, so parsing never runs on
            // it.
            if (uvgCode1.IsNullOrEmpty() || uvgCode2.IsNullOrEmpty())
            {
                return false;
            }

            // Treats the code as changed only when both last characters parse as digits that differ
            // and the pair is not 1 and 2 in either order; e.g. "A1" to "A1" or "A2" counts as
            // unchanged, "A1" to "A3" as changed.
            return int.TryParse(uvgCode1.Right(1), out var code1) &&
                   int.TryParse(uvgCode2.Right(1), out var code2) && code1 != code2 &&
                   !(code1 == 1 && code2 == 2 || code1 == 2 && code2 == 1);
        }

        private string GetQuery()
        {
            // The subquery takes the employee's two newest history keys whose start year is not
            // after _date's year. The outer query keeps rows for the numeric value of _lohncode,
            // groups away duplicate code, insurer and date rows, and returns at most two, newest
            // first.
            return
                $"select Top(2) Rtrim(verscode) AS Code,Von from sal_LohncodeMAHistMapping "+
                $"   inner join sal_lohncodeHist on sal_lohncodeHist.key_lohncodeHist = sal_LohncodeMAHistMapping.fk_lchist " +
                $"WHERE VersCtrl = {Convert.ToInt32(_lohncode)} " +
                $"and key_lohncodeHist IN ( " +
                $"    select TOP(2) key_lohncodeHist from sal_lohncodeHist " +
                $"   where fk_mitarbeiter = {_personKey} " +
                $"   and year(von) <= {_date.Year}  " +
                $"   order by von desc )  group by RTRIM(VersCode),sal_LohncodeMAHistMapping.fk_versich,Von  order by Von desc ";
        }

        private List<LohncodeChange> GetResults()
        {
            using (var session = new DevExpress.Xpo.Session())
            {
                var result = session.ExecuteQueryWithMetadata(GetQuery());;
                // In XPO's metadata result, the first set describes the columns, which gives the
                // positions of Von and Code by name. The second set holds the data rows.
                var columns = result.ResultSet[0].ColumnNames();

                var selectedData = result.ResultSet[1].Rows;
                // When there are no rows, the method returns an empty list rather than null.
                if (selectedData.IsNullOrEmpty())
                {
                    return new List<LohncodeChange>();
                }

                // The casts expect Von to be a DateTime and Code to be a string.
                return selectedData.Select(item => new LohncodeChange((DateTime)item.Values[columns["Von"]],(string)item.Values[columns["Code"]])).ToList();
                
            }
        }
    }
}

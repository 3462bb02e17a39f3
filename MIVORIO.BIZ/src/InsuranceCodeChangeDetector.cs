/*
 * Looks up a person's two most recent wage-code history entries up to the reference year and
 * decides whether the insurance code selected by the LohncodePerson value changed between them.
 * GetResults runs a raw SQL query through an XPO session and maps the rows to LohncodeChange
 * items, newest first. WhenHasCodeChanged then picks a rule: a lone entry counts only if it starts
 * in the reference year no later than the reference month. For two entries, the rule depends on
 * the code kind: a last-digit comparison for UVG_BU/UVG_NBU, or plain string inequality for the
 * others. On a change it returns the newer entry's Von date, otherwise null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ
{
    internal class InsuranceCodeChangeDetector
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly int _personKey;
        /// <summary>
        /// Reference date: its year caps the history search, and its year and month bound the
        /// single-entry check.
        /// </summary>
        private readonly DateTime _date;
        /// <summary>
        /// Selects the VersCtrl filter value in the query and which comparison rule applies.
        /// </summary>
        private readonly LohncodePerson _lohncode;

        public InsuranceCodeChangeDetector(int personKey, DateTime date, LohncodePerson lohncode)
        {
            _personKey = personKey;
            _date = date;
            _lohncode = lohncode;
        }

        /// <summary>
        /// checks if there had been change in code for the codes 5002 (BU) and 5005 (NBU), and 5014 (KTG)
        /// detection rules are different for the codes -> bu/nbu change occurs when the last digit changed, except a switch 1 -> 2 or 2 -> 1 (1/2 are gueltig/zuschlag)
        /// -> ktg change occurs when the digit changed
        /// </summary>
        /// <returns>importanceDate</returns>
        public DateTime? WhenHasCodeChanged()
        {
            Logger.Debug($"Checking if code has changed for lcp {_lohncode}");
            var lohncodeChanges = GetResults();
            if (lohncodeChanges.Count == 0)
            {
                Logger.Debug("Nothing found, exiting");
                return null;
            }
            // Rows come ordered by Von descending, so index 0 is always the newest entry.
            var item = lohncodeChanges[0];
            if (lohncodeChanges.Count == 1)
            {
                Logger.Debug($"One entry found: lcp:{item.Code}, Von:{item.Date:dd.MM.yyyy},");
                // With no older entry to compare against, the one entry counts as a change only
                // when it falls inside the reference period.
                if (HasNewTimeline(item.Date, _date))
                {
                    Logger.Debug($"new Timeline found:{item.Date:dd.MM.yyyy},");
                    return item.Date;
                }
                Logger.Debug("Nothing found, exiting");
                return null;
            }

            Logger.Debug($"Detecting code changes in lcp {_lohncode}");
            switch (_lohncode)
            {
                case LohncodePerson.UVG_BU:
                case LohncodePerson.UVG_NBU:
                    return WhenHasUVGCodeChanged(lohncodeChanges);
                case LohncodePerson.UVGZ_BU:
                case LohncodePerson.UVGZ_NBU:
                case LohncodePerson.KTG:
                case LohncodePerson.BVG_KTG:
                    return WhenHasUVGZKTGCodeChanged(lohncodeChanges);
                default:
                    // Any LohncodePerson value not listed here throws, but only when two entries
                    // were found.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private DateTime? WhenHasUVGZKTGCodeChanged(List<LohncodeChange> lohncodeChanges)
        {
            // Index 1 is the older entry; the date returned is the newer entry's start.
            var lohncodeChange1 = lohncodeChanges[0];
            var lohncodeChange2 = lohncodeChanges[1];
            if (HasUvgzKtgCodeChange(lohncodeChange1.Code, lohncodeChange2.Code))
            {
                Logger.Debug($"Code change detected: {lohncodeChange1.Code} -> {lohncodeChange2.Code} in lcp {_lohncode}");
                return lohncodeChange1.Date;
            }
            Logger.Debug($"No changes detected in lcp {_lohncode}");
            return null;
        }

        /// <summary>
        /// Month 3 against reference month 6 of the same year gives true, and month 7 gives false.
        /// Any other year, earlier or later, gives false regardless of month.
        /// </summary>
        private bool HasNewTimeline(DateTime date, DateTime referenceDate) => date.Year == referenceDate.Year 
                                                                              && !(date.Month > referenceDate.Month);

        private DateTime? WhenHasUVGCodeChanged(List<LohncodeChange> lohncodeChanges)
        {
            var lohncodeChange1 = lohncodeChanges[0];
            var lohncodeChange2 = lohncodeChanges[1];
            if (HasUvgCodeChange(lohncodeChange1.Code, lohncodeChange2.Code))
            {
                Logger.Debug($"Code change detected: {lohncodeChange1.Code} -> {lohncodeChange2.Code} in lcp {_lohncode}");
                return lohncodeChange1.Date;
            }
            Logger.Debug($"No changes detected in lcp {_lohncode}");
            return null;
        }

        public (bool,DateTime) HasCodeChanged()
        {
            switch (_lohncode)
            {
                case LohncodePerson.UvgPlicht:
                case LohncodePerson.BuvPlicht:
                    return HasUVGCodeChanged();
                case LohncodePerson.ZKTGPlicht:
                case LohncodePerson.KtgPlicht:
                case LohncodePerson.EoPlicht:
                case LohncodePerson.NbuvPlicht:
                    return HasUVGZKTGCodeChanged();
                default:
                    // Insurance types without a rule here are rejected rather than reported as
                    // unchanged.
                    throw new ArgumentOutOfRangeException();
            }

        }

        private (bool, DateTime) HasUVGZKTGCodeChanged()
        {
            var codeChanges = GetResults();
            if (codeChanges.Count == 0)
            {
                return (false, _date);
            }

            var firstCodeChange = codeChanges[0];

            if (codeChanges.Count == 1)
            {
                // A single history entry is no change, but its start date is still returned as the
                // date the code applies from.
                return (false, firstCodeChange.Date);
            }

            // Counts as a change only when the newer entry starts in the processed year; the codes
            // themselves are not compared here.
            if (firstCodeChange.Date.Year == _date.Year)
            {
                return (true, firstCodeChange.Date);
            }
            return (false, _date);
        }

        private (bool,DateTime) HasUVGCodeChanged()
        {
            var codeChanges = GetResults();
            if (codeChanges.Count == 0)
            {
                return (false, _date);
            }
            
            var firstCodeChange = codeChanges[0];

            if (codeChanges.Count == 1)
            {
                return (false, firstCodeChange.Date);
            }

            // A newer entry from an earlier year means the code was already in force before this
            // year, so no change is reported.
            if (firstCodeChange.Date.Year != _date.Year)
            { 
                return (false, _date);
            }

            var secondCodeChange = codeChanges[1];

            if (!HasUvgCodeChange(firstCodeChange.Code, secondCodeChange.Code))
            {
                return (false, _date);
            }

            return (true, firstCodeChange.Date);
        }

        /// <summary>
        /// Ordinal comparison of whole codes; the query trims trailing spaces, so padding alone
        /// never counts as a change.
        /// </summary>
        private bool HasUvgzKtgCodeChange(string code1, string code2) => code1 != code2;

        private bool HasUvgCodeChange(string uvgCode1, string uvgCode2)
        {
            // A missing code on either side is treated as no change.
            if (uvgCode1.IsNullOrEmpty() || uvgCode2.IsNullOrEmpty()) return false;
            // Only the character returned by Right(1) is compared; if it isn't a digit, the result
            // is no change.
            if (int.TryParse(uvgCode1.Right(1), out var code1Digit)
                && int.TryParse(uvgCode2.Right(1), out var code2Digit))
            {
                var has1to2Switch = code1Digit == 1 && code2Digit == 2;
                var has2to1Switch = code2Digit == 1 && code1Digit == 2;
                // Codes ending 1 and 3 give true, while 1 and 2 in either order give false. Codes
                // that differ elsewhere but share a last digit also give false.
                if (code1Digit != code2Digit && !has1to2Switch && !has2to1Switch)
                {
                    return true;
                }
                return false;

            }
            return false;
        }

        /// <summary>
        /// The inner TOP(2) takes the person's two newest history keys; the outer query keeps the
        /// mapping rows for this VersCtrl, grouped to drop duplicates, newest Von first.
        /// </summary>
        private string GetQuery() =>
            "select Top(2) Rtrim(verscode) AS Code,Von from sal_LohncodeMAHistMapping " +
                    "   inner join sal_lohncodeHist on sal_lohncodeHist.key_lohncodeHist = sal_LohncodeMAHistMapping.fk_lchist " +
                    $"WHERE VersCtrl = {Convert.ToInt32(_lohncode)} " +
                    "and key_lohncodeHist IN (     select TOP(2) key_lohncodeHist from sal_lohncodeHist " +
                    $"   where fk_mitarbeiter = {_personKey} " +
                    $"   and year(von) <= {_date.Year}  " +
                    "   order by von desc )  group by RTRIM(VersCode),sal_LohncodeMAHistMapping.fk_versich,Von " +
                    " order by Von desc ";
        
        private List<LohncodeChange> GetResults()
        {
            using (var session = new DevExpress.Xpo.Session())
            {
                var queryResult = session.ExecuteQueryWithMetadata(GetQuery());
                // Result set 0 holds column metadata, used to find the Von and Code positions by
                // name; result set 1 holds the data rows.
                var columns = queryResult.ResultSet[0].ColumnNames();
                if(queryResult.ResultSet[1].Rows.IsNullOrEmpty())
                    return new List<LohncodeChange> { };
                return queryResult.ResultSet[1].Rows.Select(item => new 
                    LohncodeChange(
                        (DateTime)item.Values[columns["Von"]],
                        (string)item.Values[columns["Code"]])
                ).ToList();
            }
        }

        /// <summary>
        /// Immutable pair of one history entry's start date and its trimmed code.
        /// </summary>
        private class LohncodeChange
        {
            internal LohncodeChange(DateTime date, string code)
            {
                Date = date;
                Code = code;
            }

            public DateTime Date { get; }
            public string Code { get; }
        }
    }
}

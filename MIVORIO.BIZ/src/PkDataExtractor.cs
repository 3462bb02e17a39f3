/*
 * Works out an employee's pension-relevant (PK) date ranges within one year and sums posted wage
 * amounts over a period. GetPkRanges loads the employee's job sections (Stellen) for the year and
 * the PK wage-code history rows from SQL, then intersects every section's period with every
 * history period. The intersections are merged where the same wage code continues without a gap.
 * CalculateLohnInPeriod runs a separate SUM query over sal_jahr for one wage type, employee and
 * period. All database access goes through XpoDefault.Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ
{
    class PkDataExtractor
    {
        /// <summary>
        /// One PK wage code valid over a concrete, closed date range, after clipping to a job
        /// section.
        /// </summary>
        private class PkLohncodeHistoryRangeItem
        {
            public IRange<DateTime> Range { get; set; }
            public int LohncodeNr { get; set; }

            public override string ToString()
            {
                return String.Format("PkLohncodeHistoryRangeItem[Von:{0:dd.MM.yyyy}, Bis:{1:dd.MM.yyyy}, LcNr:{2}]", Range.Start, Range.End, LohncodeNr);
            }
        }

        /// <summary>
        /// A raw PK wage-code history row, whose Bis is null while the code is still open-ended.
        /// </summary>
        private class PkLohncodeHistoryItem
        {
            public DateTime Von { get; set; }
            public DateTime? Bis { get; set; }
            public int LohncodeNr { get; set; }

            /// <summary>
            /// Closes an open-ended entry at the given end. For example, Von 01.03, Bis null and
            /// end 30.06 give 01.03–30.06. A set Bis is kept even if it lies after end.
            /// </summary>
            public IRange<DateTime> GetDateRange(DateTime end)
            {
                return new Range<DateTime>{Start = Von, End = Bis.GetValueOrDefault(end)};
            }

            public override string ToString()
            {
                return String.Format("PkLohncodeHistoryItem[Von:{0:dd.MM.yyyy}, Bis:{1:dd.MM.yyyy}, LcNr:{2}]", Von, Bis, LohncodeNr);
            }
        }

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Uses the last day of the month of the current payroll date (Lohnlauf.Abrechnungsdatum)
        /// as the cut-off for open periods.
        /// </summary>
        public static List<IRange<DateTime>> GetPkRangesBisAbrechnungsdatum(int mitarbeiterKey)
        {
            return GetPkRanges(mitarbeiterKey, Lohnlauf.Abrechnungsdatum.LastDayOfMonth());
        }

        /// <summary>
        /// The year of date selects the job sections and history rows. The date itself closes any
        /// section without Austritt and any history entry without Bis.
        /// </summary>
        public static List<IRange<DateTime>> GetPkRanges(int mitarbeiterKey, DateTime date)
        {
            Logger.Debug(
                String.Format("Extracting PK-Relevant periods for employee {0} and {1:yyyy.MM.dd}", mitarbeiterKey,
                              date));

            //get all MA-Stellenabschnitte
            var stellen =
                MitarbeiterStelle.GetAlleStellenImJahr(mitarbeiterKey, date.Year, null).OrderBy(
                    x => x.Stelle_Eintritt ?? date.FirstDayOfYear()).ToList();

            //get all PK-Relevant lohncodes
            var pkHistoryItems = GetAllPkItems(mitarbeiterKey, date);

            // Items are appended section by section, in entry-date order, so that the join step
            // sees ranges from consecutive sections next to each other.
            var ranges = new List<PkLohncodeHistoryRangeItem>();

            //for every stelle
            foreach (var stelle in stellen)
            {
                Logger.Debug(
                    String.Format("Extracting PK-Relevant periods for employee {0} and stelle {1}", mitarbeiterKey,
                                  stelle));
                ranges.AddRange(ExtractPkRanges(mitarbeiterKey, stelle, pkHistoryItems, date));
            }

           
            // Example: section A runs 01.01–31.03 and section B runs 01.04–30.06, and wage code 5
            // is open from 01.01. The intersections 01.01–31.03 and 01.04–30.06 come back as one
            // range, 01.01–30.06.
            return 
                    JoinContiguousRanges(ranges).Select(x=> x.Range).ToList();
        }

        public static double CalculateLohnInPeriod(int keyLohnart, int persKey, IRange<DateTime> period)
        {
            Logger.Debug(
                String.Format(
                    "Calculating total for Lohnart {0}-, Employee:{1}, period:{2}"
                    , keyLohnart, persKey, period));
            // The scalar is cast to double? and a null result becomes 0.
            return ((double?)XpoDefault.Session.ExecuteScalar(GetCalculationQuery(keyLohnart, persKey, period))).GetValueOrDefault();
        }

        /// <summary>
        /// SET DATEFORMAT ymd makes SQL Server read the 'yyyy-MM-dd' literals as year-month-day.
        /// Both period bounds are inclusive, and only rows with Fixiert = '1' are summed.
        /// </summary>
        private static string GetCalculationQuery(int keyLohnart, int persKey, IRange<DateTime> period)
        {
            return
                "SET DATEFORMAT ymd " + Environment.NewLine +
                "SELECT SUM(sal_jahr.Betrag) AS betrag FROM sal_jahr " +
                String.Format(
                    "WHERE sal_jahr.FK_Pers ={0} ", persKey) +
                String.Format(
                    "AND sal_jahr.FK_Lohnart ={0} ", keyLohnart) +
                "AND Fixiert = '1' " +
                String.Format("AND sal_jahr.datum >= '{0:yyyy-MM-dd}' ", period.Start) +
                String.Format("AND sal_jahr.datum <= '{0:yyyy-MM-dd}' ", period.End)
                ;
        }

        private static List<PkLohncodeHistoryRangeItem> JoinContiguousRanges(
            List<PkLohncodeHistoryRangeItem> ranges)
        {
            Logger.Debug("Joining contiguous ramges with same lohncodenr");

            var result = new List<PkLohncodeHistoryRangeItem>();
            // A null or empty input yields an empty list.
            if (ranges.IsNullOrEmpty())
                return result;

            return ranges.SequentialGroup((a, b) =>
                {
                    // Two items are joined when they share LohncodeNr and b starts at most one day
                    // after a ends. End 31.03 and start 01.04 give Days = 1, so they join.
                    // Overlapping ranges give a negative value and also join.
                    return a.LohncodeNr == b.LohncodeNr &&
                        (b.Range.Start - a.Range.End).Days <= 1;
                }).Select((g, i) =>
                    new PkLohncodeHistoryRangeItem
                        {
                            LohncodeNr = g.First().LohncodeNr,
                            Range =
                                new Range<DateTime>
                                    {
                                        Start = g.Min(f => f.Range.Start),
                                        End = g.Max(f => f.Range.End)
                                    }
                        }).ToList();
        }


        /// <summary>
        /// Each history item that overlaps the section adds one range item. History items that do
        /// not overlap it add nothing.
        /// </summary>
        private static IEnumerable<PkLohncodeHistoryRangeItem> ExtractPkRanges(int mitarbeiterKey, sal_xxmitarbeiterstelle stelle,
                                                                              List<PkLohncodeHistoryItem>
                                                                                  pkHistoryItems, DateTime date)
        {
            var ranges = new List<PkLohncodeHistoryRangeItem>();

            // A missing Eintritt counts as the first day of the year, and a missing Austritt as
            // the cut-off date.
            var range = new Range<DateTime>
                {
                    Start = stelle.Stelle_Eintritt ?? date.FirstDayOfYear(),
                    End = stelle.Stelle_Austritt ?? date
                };

            Logger.Debug(String.Format("Stelle {0} period: {1}->{2}", stelle, range.Start, range.End));

            foreach (var item in pkHistoryItems)
            {
                IRange<DateTime> intersection;

                var histRange = item.GetDateRange(date);
                Logger.Debug(String.Format("History period: {0}->{1}", histRange.Start, histRange.End));

                // A null intersection means the two periods do not overlap.
                if ((intersection = Utils.GetIntersection(range, histRange)) != null)
                {
                    ranges.Add(new PkLohncodeHistoryRangeItem
                    {
                        Range = intersection,
                        LohncodeNr = item.LohncodeNr
                    });

                    Logger.Debug(String.Format("Intersection: {0}->{1}", intersection.Start, intersection.End));
                }

            }

            Logger.Debug(String.Format("Extracted {0} PK-Ranges for stelle {1}", ranges.Count, stelle));

            return ranges;
        }

        private static List<PkLohncodeHistoryItem> GetAllPkItems(int mitarbeiterKey, DateTime date)
        {
            Logger.Debug(String.Format("Extracting PkLohncodeHistoryItems for employee {0}", mitarbeiterKey));

            // The first result set carries the column metadata and the second carries the data
            // rows. Values are looked up by column name, not by position.
            var result = XpoDefault.Session.ExecuteQueryWithMetadata(GetLohncodeHistSQL(mitarbeiterKey, date));

            var histItems = result.ResultSet[0].ColumnNames();

            // Also returns an empty list when there are no rows at all, because All is true on an
            // empty sequence.
            if (result.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                return new List<PkLohncodeHistoryItem>();

            var pkItems =
                result.ResultSet[1].Rows.Select(
                    row =>
                        new
                            {
                                row,
                                von = (DateTime)row.Values[histItems["Von"]]
                            })
                     .Select(
                    a =>
                        new
                            {
                                a,
                                bis = (DateTime?)a.row.Values[histItems["Bis"]]
                            })
                     .Select(
                    a =>
                        new
                            {
                                a,
                                lcNr = (int)a.a.row.Values[histItems["fk_lohncodeslohncodenr"]]
                            })
                    .Select(item => new PkLohncodeHistoryItem
                        {
                            Von = item.a.a.von,
                            Bis = item.a.bis,
                            LohncodeNr = item.lcNr
                        })
                    
                    .ToList();

            Logger.Debug(String.Format("Got {0} PkLohncodeHistoryItems for employee {1}", pkItems.Count, mitarbeiterKey));
            // Sorting by Von keeps each section's intersections in chronological order for the
            // join step.
            return pkItems.OrderBy(x=>x.Von).ToList();
        }

        /// <summary>
        /// Selects PK history rows whose years overlap date.Year. For 2023, a row with Von
        /// 2021-05-01 and Bis null is included, while one with Bis 2022-12-31 is not. Only whole
        /// years are compared, so rows ending early in the year still match.
        /// </summary>
        private static string GetLohncodeHistSQL(int mitarbeiterKey, DateTime date)
        {
            return
                "SELECT Von, Bis, fk_lohncodeslohncodenr FROM sal_lohncodeHist " +
                "    INNER JOIN sal_LohncodeMAHistMapping " +
                "        ON sal_LohncodeMAHistMapping.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +
                String.Format(
                    "WHERE fk_mitarbeiter = {0} ", mitarbeiterKey) +
                String.Format(
                    "AND VersTyp = {0}", (int)LohncodePerson.PK) +
                String.Format(
                    " AND YEAR(Von) <= {0} ", date.Year) +
                String.Format(
                    " AND ( YEAR(Bis) is Null OR YEAR(Bis) >=  {0})", date.Year) +
                " AND fk_lohncodeslohncodenr is not null"
                ;
        }
    }
}

/*
 * Builds a filtered copy of a Company for the Lohnkonto report, based on criteria set through
 * chained builder calls on LohnkontoModelFilter. Filter copies the source and then runs four steps
 * in a fixed order: employee selection, month range, Lohnarten, then year. Each step edits the
 * copy's employee salary codes, and edits the Recapitulation list too when MitRekap(true) was set.
 * The month step clears amounts rather than removing items, so the Lohnarten step that follows can
 * drop codes that now have no amounts left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    public class LohnkontoModelFilter
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The constructor stores the source by reference, and Filter works on a new Company built
        /// from it.
        /// </summary>
        private readonly Company _original;
        /// <summary>
        /// The default is empty, and an empty selection makes FilterEmployees set Employees to
        /// null, so ByEmployees must be called for any employee to remain.
        /// </summary>
        private List<int> _selectedEmployees = new List<int>();
        /// <summary>
        /// Together with _toMonth, the default of 1 to 12 means the whole year, and
        /// FilterMonthRange then does nothing.
        /// </summary>
        private int _fromMonth = 1;
        private int _toMonth = 12;
        private bool _mitRekap;
        /// <summary>
        /// Chooses whether salary items in excluded months are set to 0 or to null.
        /// </summary>
        private bool _useZeroForFilteredItems;
        /// <summary>
        /// The default is empty, and FilterLohnarten removes every code not in this list, so an
        /// empty list leaves no salary codes.
        /// </summary>
        private List<int> _selectedLohnarten = new List<int>();
        /// <summary>
        /// A null value turns off year filtering.
        /// </summary>
        private int? _jahr;

        /// <summary>
        /// True when no salary item has a non-null amount that IsNumericNullOrZero rejects, meaning
        /// the code has no real amounts left.
        /// </summary>
        private readonly Func<SalaryCodeItem, bool> AllAmountsEmpty = x => x.SalaryItemsAsList().Count(q => q is { Amount: { } } && !q.Amount.IsNumericNullOrZero()) <= 0;

        /// <summary>
        /// Applies the same empty-amount test as AllAmountsEmpty, but to recapitulation rows.
        /// </summary>
        private readonly Func<RecapitulationItem, bool> AllRekapAmountsEmpty = x => x.SalaryItemsAsList().Count(q => q is { Amount: { } } && !q.Amount.IsNumericNullOrZero()) <= 0;

        public LohnkontoModelFilter(Company source)
        {
            _original = source;
        }

        /// <summary>
        /// Each builder method stores one criterion and returns this so calls can be chained; the
        /// lists passed in are kept by reference, not copied.
        /// </summary>
        public LohnkontoModelFilter MitRekap(bool mitRekap)
        {
            _mitRekap = mitRekap;
            return this;
        }

        public LohnkontoModelFilter UseZeroForFilteredItems()
        {
            _useZeroForFilteredItems = true;
            return this;
        }

        public LohnkontoModelFilter ByEmployees( List<int> selected )
        {
            _selectedEmployees = selected;
            return this;
        }

        public LohnkontoModelFilter ByMonth( int from, int to )
        {
            _fromMonth = from;
            _toMonth = to;
            return this;
        }

        public LohnkontoModelFilter ByLohnarten( List<int> selectedLohnarten )
        {
            _selectedLohnarten = selectedLohnarten;
            return this;
        }

        public LohnkontoModelFilter ByJahr( int? jahr )
        {
            _jahr = jahr;
            return this;
        }


        public Company Filter()
        {
            Logger.Debug("Start filtering Lohnkonto data");
            // The later steps change lists and amounts on this copy through the Company(Company)
            // constructor.
            var newObj = new Company( _original );

            // Sorts employees into the order of the selection list, because IndexOf gives each
            // employee's position. Ids that are not selected get -1 and sort first, but
            // FilterEmployees removes them right after.
            var lst = newObj.Employees?.OrderBy( i => _selectedEmployees.IndexOf( i.Id ) );
            newObj.Employees = lst != null ? lst.ToList() : null;
            // The order matters: month clearing must run before FilterLohnarten so that codes left
            // with only cleared amounts are removed by the empty-amount check.
            FilterEmployees( newObj );
            FilterMonthRange( newObj );
            FilterLohnarten( newObj );
            FilterJahr( newObj );

            Logger.Debug("End data filtering");
            return newObj;
        }

        private void FilterLohnarten( Company company )
        {
            Logger.Debug("Lohnarten filtering");

           // Löschen aller nicht benötigten Lohnarten für Mitarterbeiter
            if ( company.Employees.IsNotNullOrEmpty() )
            {
                foreach ( var emp in company.Employees )
                {
                    if ( !emp.SalaryCodes.IsNullOrEmpty() )
                    {
                        // Codes are parsed with Convert.ToInt32 so they can be compared with the
                        // integer selection.
                        emp.SalaryCodes.RemoveAll( x => !_selectedLohnarten.Contains( Convert.ToInt32( x.Code ) ) );
                        // Removes codes whose items carry no non-zero amount, including those
                        // zeroed or nulled by FilterMonthRange.
                        if ( emp.SalaryCodes.IsNotNullOrEmpty() )
                            emp.SalaryCodes.RemoveAll( x => AllAmountsEmpty( x ) );
                    }
                }
            }

           // Löschen aller nicht benötigten Lohnarten für aus dem Rekap
            if ( _mitRekap && company.Recapitulation.IsNotNullOrEmpty() )
            {
                // Recapitulation rows get the same two-stage removal as employee codes, but only
                // when MitRekap is enabled.
                company.Recapitulation.RemoveAll( x => !_selectedLohnarten.Contains( Convert.ToInt32( x.Code ) ) );
                if ( company.Recapitulation.IsNotNullOrEmpty() )
                    company.Recapitulation.RemoveAll( x => AllRekapAmountsEmpty( x ) );
            }
        }

        private void FilterEmployees( Company company )
        {
            Logger.Debug("Employees filtering, selection " + string.Join( ",", _selectedEmployees ));
            // A missing employee list and an empty selection both give a null Employees list, not
            // an unfiltered one.
            if ( company?.Employees == null || _selectedEmployees.IsNullOrEmpty() )
            {
                company.Employees = null;
                return;
            }

            var tmp = company.Employees.Where( x => _selectedEmployees.Contains( x.Id ) );
            company.Employees = tmp.ToList();
        }

        private void FilterMonthRange( Company company )
        {
            Logger.Debug($"Filtering Month range {_fromMonth} => {_toMonth}");
            if ( _fromMonth == 1 && _toMonth == 12 )
                return;

            var range1 = new List<int>();
            // Example: from 3 to 10 gives months 1,2 here and Range(11, 2) = 11,12 below, so
            // months 1, 2, 11 and 12 are excluded.
            if ( _fromMonth > 1 )
            {
                range1 = Enumerable.Range( 1, _fromMonth - 1 ).ToList();
            }

            var range2 = new List<int>();
            if ( _toMonth < 12 )
            {
                range2 = Enumerable.Range( _toMonth + 1, 12 - _toMonth ).ToList();
            }

            var monthToExclude = range1.Union( range2 ).ToList();
            Logger.Debug("Months to exclude " + string.Join( ",", monthToExclude ));

            var lstToExclude = new List<SalaryItem>();

            if ( company.Employees.IsNotNullOrEmpty() )
            {
                foreach ( var emp in company.Employees )
                {
                    foreach ( var salaryCode in emp.SalaryCodes )
                    {
                        var si1 = salaryCode.SalaryItemsAsList().Where( x => x is { } && monthToExclude.Contains( x.Month ) ).ToList();
                        lstToExclude.AddRange( si1 );
                    }
                }
            }

            if ( _mitRekap && company.Recapitulation.IsNotNullOrEmpty() )
            {
                foreach ( var rekapSalCode in company.Recapitulation )
                {
                    var si1 = rekapSalCode.SalaryItemsAsList().Where( x => x is { } && monthToExclude.Contains( x.Month ) ).ToList();
                    
                    lstToExclude.AddRange( si1 );
                }
            }

            // Items stay in place and only their Amount changes, to 0 or to null depending on
            // UseZeroForFilteredItems.
            lstToExclude.ForEach( x =>
            {
                if ( _useZeroForFilteredItems )
                {
                    x.Amount = 0;
                    return;
                }

                x.Amount = null;
            } );
        }

        private void FilterJahr( Company company )
        {
            Logger.Debug($"Filtering year {_jahr}");
            // With no year set, codes from all years are kept.
            if ( _jahr == null )
                return;

            if ( company.Employees.IsNotNullOrEmpty() )
            {
                foreach ( var emp in company.Employees )
                {
                    if ( !emp.SalaryCodes.IsNullOrEmpty() )
                    {
                        // Removes every employee salary code whose SalaryYear differs from the
                        // requested year, and also any code with a null SalaryYear.
                        emp.SalaryCodes.RemoveAll( x => x.SalaryYear != _jahr );
                    }
                }
            }

            // Löschen aller nicht benötigten Lohnarten für aus dem Rekap
            if ( _mitRekap && company.Recapitulation.IsNotNullOrEmpty() )
            {
                company.Recapitulation.RemoveAll( x => x.SalaryYear != _jahr );
            }
        }

    }
}

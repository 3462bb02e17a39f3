/*
 * Narrows a list of salary types to the ones that apply to one person. First, each type is checked
 * with Loer.Gueltig against the person's StelleKey and Id, and only the types it accepts are kept.
 * Then each FilterDef whose person predicate holds is applied in turn to the remaining list. The
 * only filter defined removes the keys in _stundenLohnLohnarten for persons whose Lohnstatus is
 * Monatslohn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service
{
    internal class PersonLohnartFilter
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly PersonProxy _person;
        private readonly List<LohnartModel> _lohnarten;

        private List<FilterDef> _filters;

        private readonly Loer _loer;

        /// <summary>
        /// The keys that NotStundenLohnLohnarten removes from the list.
        /// </summary>
        private readonly List<int> _stundenLohnLohnarten = new List<int>
        {
            10100,
            10101,
            10110
        };

        public PersonLohnartFilter(PersonProxy person, List<LohnartModel> lohnarten)
        {
            _person = person;
            // Resolved from the Bootstrapper container instead of being passed in by the caller.
            _loer = Bootstrapper.GetInstance<Loer>();
            _lohnarten = lohnarten;
        }

        public List<LohnartModel> Filter()
        {

            // The filter list is built again on every call; its order is the order in which the
            // filters are applied.
            _filters = new List<FilterDef>
            {
                new FilterDef(IsMonatslohn, NotStundenLohnLohnarten),
            };

            var start = new List<LohnartModel>(FilterGültige(_lohnarten));

            // Only filters whose person predicate holds are applied; each one receives the
            // previous filter's result, starting from the valid list.
            return _filters.Where(filter => filter.PersonFilter(_person)).Aggregate(start, (current, filter) => filter.LohnartFilter(current));
        }

        private List<LohnartModel> FilterGültige(List<LohnartModel> source)
        {
            var valid = new List<LohnartModel>();

            foreach (var x in source)
            {
                try
                {
                    // StelleKey.Value is read inside the try, so a null StelleKey makes every
                    // entry throw and be skipped with this warning. Any exception from Gueltig
                    // likewise drops only that one entry.
                    if (_loer.Gueltig(_person.StelleKey.Value, _person.Id, x.Key_Lohnart, true))
                    {
                        valid.Add(x);
                    }
                }
                catch
                {
                    Logger.Warn($"Ungültige Bedingung bei der Lohnart {x.Key_Lohnart}, skipping");
                }
            }

            return valid;
        }

        private class FilterDef
        {
            public FilterDef(Func<PersonProxy, bool> personFilter, Func<List<LohnartModel>, List<LohnartModel>> lohnartFilter)
            {
                PersonFilter = personFilter;
                LohnartFilter = lohnartFilter;
            }

            public Func<PersonProxy, bool> PersonFilter { get; }
            public Func<List<LohnartModel>, List<LohnartModel>> LohnartFilter { get; }
        }

        #region Filters to use

        private static Func<PersonProxy, bool> IsMonatslohn
        {
            // A null or undefined status value yields false before the enum cast is reached.
            get { return p => p.Lohnstatus != null && Enum.IsDefined(typeof(Lohnstatus), p.Lohnstatus.Value) && (Lohnstatus)p.Lohnstatus.Value == Lohnstatus.Monatslohn; }
        }

        private Func<List<LohnartModel>, List<LohnartModel>> NotStundenLohnLohnarten
        {
            get
            {
                return lohnarten => lohnarten.Where(x => !_stundenLohnLohnarten.Contains(x.Key_Lohnart)).ToList();
            }
        }

        #endregion
    }
}

/*
 * Keeps, for each payroll run id, the list of Lohnart models each employee may use, plus shared
 * lookup maps of all editable Lohnarten and of employee proxies. Init loads both maps and rebuilds
 * the entries for one run from its Vorerfassung rows. Update recomputes one employee's entry. Get
 * returns an employee's list, calling Init lazily when the Lohnart map is still empty. Both maps
 * hold data from the most recent Init only, so entries for other run ids are computed against that
 * data.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class EmployeeSalaryPositionCache
    {
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly Vorerfassung _vorerfassungDao;
        private readonly Lohnart _lohnartDao;

        /// <summary>
        /// The key is the payroll run id, and the value holds one entry per employee who has
        /// Vorerfassung rows in that run.
        /// </summary>
        private readonly Dictionary<int, List<PersonSalaryPositionEntry>> _cache =
            new Dictionary<int, List<PersonSalaryPositionEntry>>();

        /// <summary>
        /// Both maps are replaced wholesale on each Init, not merged.
        /// </summary>
        private Dictionary<int, LohnartModel> _lohnartMappings = new Dictionary<int, LohnartModel>();
        private Dictionary<int, PersonProxy> _personMappings = new Dictionary<int, PersonProxy>();

        public EmployeeSalaryPositionCache(Mitarbeiter mitarbeiterDao, Vorerfassung vorerfassungDao,
            Lohnart lohnartDao)
        {
            _mitarbeiterDao = mitarbeiterDao;
            _vorerfassungDao = vorerfassungDao;
            _lohnartDao = lohnartDao;
        }

        public void Init(int lohnlaufId, bool lohnartFilterActive)
        {
            // The old entry is removed first, so the run's entries reflect only this load.
            _cache.Remove(lohnlaufId);

            using (Session context = new Session())
            {
                // ToDictionary throws ArgumentException if two editable Lohnarten share the same
                // Key_Lohnart.
                _lohnartMappings = _lohnartDao.EditableLohnarten(context).ToList()
                    .ConvertAll(x => new LohnartModel(x))
                    .ToDictionary(x => x.Key_Lohnart);

                // Proxies are keyed by Id; a duplicate Id throws, and employees missing here get
                // no cache entry.
                _personMappings = _mitarbeiterDao.GetEmployeeProxies(lohnlaufId).ToDictionary(x => x.Id);

                FillCache(lohnlaufId, true, lohnartFilterActive);
            }
        }

        public void Update(int lohnlaufId, int employeeId)
        {
            // An employee missing from the proxy map is ignored, so the cache is left unchanged.
            if (_personMappings.TryGetValue(employeeId, out var personProxy))
            {
                // Unlike FillCache, Update always applies the person filter, whatever filter flag
                // was used at Init.
                var salaryPositionsOfCurrentPerson =
                    new PersonLohnartFilter(personProxy, _lohnartMappings.Values.ToList())
                        .Filter();

                if (!_cache.ContainsKey(lohnlaufId))
                {
                    _cache.Add(lohnlaufId, new List<PersonSalaryPositionEntry>());
                }

                var cachedPersonSalaryPosCacheEntry =
                    _cache[lohnlaufId].FirstOrDefault(x => x.PersonId == employeeId);

                if (cachedPersonSalaryPosCacheEntry == null)
                {
                    cachedPersonSalaryPosCacheEntry =
                        new PersonSalaryPositionEntry(personProxy.Id, salaryPositionsOfCurrentPerson);
                    _cache[lohnlaufId].Add(cachedPersonSalaryPosCacheEntry);
                }
                else
                {
                    cachedPersonSalaryPosCacheEntry.SalaryPositions = salaryPositionsOfCurrentPerson;
                }
            }
        }

        public List<LohnartModel> Get(int lohnlaufId, int employeeId, bool isFilteringActive)
        {
            // Lazy load: the first Get, or a Get after an empty Lohnart load, triggers a full Init
            // for this run.
            if (_lohnartMappings.IsNullOrEmpty())
            {
                Init(lohnlaufId, isFilteringActive);
            }

            // With filtering off, every editable Lohnart is returned and the per-person entries
            // are not consulted.
            if (!isFilteringActive)
            {
                return _lohnartMappings.Values.ToList();
            }

            if (_cache.TryGetValue(lohnlaufId, out var personSalaryPositions))
            {
                // An employee without an entry, for example one with no Vorerfassung rows, falls
                // back to the full Lohnart list.
                return personSalaryPositions.FirstOrDefault(x => x.PersonId == employeeId)?.SalaryPositions ??
                       _lohnartMappings.Values.ToList();
            }

            return _lohnartMappings.Values.ToList();
        }

        public void ResetCache()
        {
            _cache.Clear();
        }

        private void FillCache(int lohnlaufId, bool replaceExistingEntries, bool lohnartFilterActive)
        {
            // Distinct gives each employee one entry even when they have several Vorerfassung rows
            // in the run.
            var employeeIds = _vorerfassungDao.GetModels(lohnlaufId).Select(x => x.key_mitarbeiter).Distinct();

            var cache = new List<PersonSalaryPositionEntry>();
            foreach (var employeeId in employeeIds)
            {
                if (_personMappings.TryGetValue(employeeId, out var personProxy))
                {
                    // Init always passes true; with false, no entries are added and the run's list
                    // ends up empty.
                    if (replaceExistingEntries)
                    {
                        var lohnarten = _lohnartMappings.Values.ToList();
                        if (lohnartFilterActive)
                        {
                            lohnarten = new PersonLohnartFilter(personProxy, lohnarten).Filter();
                        }

                        cache.Add(new PersonSalaryPositionEntry(personProxy.Id, lohnarten));
                    }
                }
            }

            // The indexer assigns or overwrites, so rebuilding a run that already has entries does
            // not throw.
            _cache[lohnlaufId] = cache;
        }

        private class PersonSalaryPositionEntry
        {
            public PersonSalaryPositionEntry(int personId, List<LohnartModel> salaryPositions)
            {
                PersonId = personId;
                SalaryPositions = salaryPositions;
            }

            public int PersonId { get; }
            public List<LohnartModel> SalaryPositions { get; set; }
        }
    }
}

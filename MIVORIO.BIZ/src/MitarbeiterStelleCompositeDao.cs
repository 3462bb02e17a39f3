/*
 * Recomputes entry and exit data for each employee returned by the employee DAO's Data(false). For
 * each employee it fetches the position data through the position DAO and hands it to the
 * entry/exit DAO, raising ProgressChanged before each one.
 */
using StructureMap;
using System.Collections.Generic;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class MitarbeiterStelleCompositeDao
    {
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly MitarbeiterEinAustritt _mitarbeiterEinAustrittDao;
        private readonly Mitarbeiter _mitarbeiterDao;

        public MitarbeiterStelleCompositeDao(MitarbeiterStelle mitarbeiterStelleDao, MitarbeiterEinAustritt mitarbeiterEinAustrittDao, Mitarbeiter mitarbeiterDao)
        {
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _mitarbeiterEinAustrittDao = mitarbeiterEinAustrittDao;
            _mitarbeiterDao = mitarbeiterDao;
        }

        public delegate void ProgressValue(int max, int pos);

        public event ProgressValue ProgressChanged;

        public void BerechneAllMitarbeiterEinAustritt()
        {
            List<sal_mitarbeiter> list = _mitarbeiterDao.Data(false);
            int i = 0;
            foreach (sal_mitarbeiter pers in list)
            {
                // Progress is raised before each employee is processed, starting at 0. With 3
                // employees the calls are (3,0), (3,1), (3,2), so pos never reaches max.
                ProgressChanged?.Invoke(list.Count, i++);
                List<int> mitarbeiterStellen = _mitarbeiterStelleDao.GetMitarbeiterStellenDaten(pers.key_mitarbeiter, null);
                _mitarbeiterEinAustrittDao.BerechneMitarbeiterEinAustritt(pers.key_mitarbeiter, mitarbeiterStellen);
            }
        }
    }
}

/*
 * Works out a person's calculation status for one payroll run, then combines the statuses of
 * several runs into one. The single-run overload asks the Loer instance from the bootstrapper, and
 * the list overload calls it once per run.
 */
using Commons;
using PayrollAdminBIZ;
using MIVORIO.BIZ.ioc;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    public class BerechnungsDatenService
    {
        #region Modul Variables

        /// <summary>
        /// Resolved once when the service is created and shared by both overloads.
        /// </summary>
        private readonly Loer _loer = Bootstrapper.GetInstance<Loer>();

        #endregion Modul Variables

        #region Reakonto

        public BarStatus GetBerechnungsStatus(int personKey, sal_firmaLohnlaeufe ll)
        {
            // Checked first, so a later calculation returns Closed even if this run has its own
            // calculation.
            if (_loer.HatPersonNachfolgendeBerechnung(personKey, ll.abrechnungsdatum) != null)
            {
                return BarStatus.Closed;
            }

            if (_loer.HatPersonBerechnung(personKey, -1, 1, ll.key_Lohnlauf) == false)
            {
                return BarStatus.Disabled;
            }

            return BarStatus.Active;
        }

        public BarStatus GetBerechnungsStatus(int personKey, List<sal_firmaLohnlaeufe> lohnlaufList)
        {
            var barStatusList = lohnlaufList.Select(ll => GetBerechnungsStatus(personKey, ll)).ToList();

            // Priority is Active, then Closed, then Disabled. For example, [Closed, Active] gives
            // Active, and an empty list gives Disabled.
            if (barStatusList.Any(x => x == BarStatus.Active))
            {
                return BarStatus.Active;
            }

            if (barStatusList.Any(x => x == BarStatus.Closed))
            {
                return BarStatus.Closed;
            }

            return BarStatus.Disabled;
        }

        #endregion Reakonto
    }
}

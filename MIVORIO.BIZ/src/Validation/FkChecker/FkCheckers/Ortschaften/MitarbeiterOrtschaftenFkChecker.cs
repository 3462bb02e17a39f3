/*
 * Scans each employee returned by GetAllAkiveMitarbeiter within one session. It compares five
 * place references with the given key: FK_Heimatort, FK_PartnerHeimatort, FK_NotfallOrt, fk_qstort
 * and FK_PartnerOrt. Unlike the query-based checkers, it filters in memory. It collects a separate
 * resource message for each reference that matches.
 */
using ioc = MIVORIO.BIZ.ioc;
namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Ortschaften
{
    using System.Collections.Generic;

    using Commons;

    using DevExpress.Xpo;

    using MIVORIO.BIZ.Connection;

    using MIVORIO.BIZ.Validation.FkChecker.FkCheckers;

    internal class MitarbeiterOrtschaftenFkChecker : IFkChecker
    {
        /// <summary>
        /// Container-resolved employee access, fetched once when the checker is created.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            // A null key cannot match any reference, so it returns success with no messages.
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                // success starts true and only turns false when a reference matches. The pair
                // therefore stays (true, empty list) when no employee uses the key.
                var success = true;
                var result = new List<string>();
                // The employees are read through uow, so their related place objects load while
                // this session is open.
                foreach (var mitarbeiter in this._mitarbeiterDao.GetAllAkiveMitarbeiter(uow))
                {
                    // The null-conditional makes a missing place yield a null int?. A null int?
                    // compared with fk.Value is false, so employees without this reference are
                    // skipped.
                    if (mitarbeiter.FK_Heimatort?.key_plzortnr == fk.Value)
                    {
                        success = false;
                        result.Add(
                            string.Format(
                                MIVORIO.BIZ.Properties.Resources.MitarbeiterOrtschaftenFkChecker_CheckFk__0_____1___2___HeimatOrt,
                                mitarbeiter.PersNr.SecureTrim(),
                                mitarbeiter.Name.SecureTrim(),
                                mitarbeiter.Vorname.SecureTrim()));
                    }

                    // Each of the five checks runs on its own, not as else-if. An employee whose
                    // home place and partner home place are both key 42 adds two messages.
                    if (mitarbeiter.FK_PartnerHeimatort?.key_plzortnr == fk.Value)
                    {
                        success = false;
                        result.Add(
                            string.Format(
                                MIVORIO.BIZ.Properties.Resources.MitarbeiterOrtschaftenFkChecker_CheckFk__0_____1___2___Partner_HeimatOrt,
                                mitarbeiter.PersNr.SecureTrim(),
                                mitarbeiter.Name.SecureTrim(),
                                mitarbeiter.Vorname.SecureTrim()));
                    }

                    // The emergency place check follows the same null-safe comparison as the
                    // checks above.
                    if (mitarbeiter.FK_NotfallOrt?.key_plzortnr == fk.Value)
                    {
                        success = false;
                        result.Add(
                            string.Format(
                                MIVORIO.BIZ.Properties.Resources.MitarbeiterOrtschaftenFkChecker_CheckFk__0_____1___2___NotfallOrt,
                                mitarbeiter.PersNr.SecureTrim(),
                                mitarbeiter.Name.SecureTrim(),
                                mitarbeiter.Vorname.SecureTrim()));
                    }

                    // The fk_qstort check gets its own resource text, so the user can tell which
                    // field blocks the key.
                    if (mitarbeiter.fk_qstort?.key_plzortnr == fk.Value)
                    {
                        success = false;
                        result.Add(
                            string.Format(
                                MIVORIO.BIZ.Properties.Resources.MitarbeiterOrtschaftenFkChecker_CheckFk__0_____1___2___Qst_Ort,
                                mitarbeiter.PersNr.SecureTrim(),
                                mitarbeiter.Name.SecureTrim(),
                                mitarbeiter.Vorname.SecureTrim()));
                    }

                    // This is the last reference checked per employee. Within one employee,
                    // messages appear in the order these checks are written.
                    if (mitarbeiter.FK_PartnerOrt?.key_plzortnr == fk.Value)
                    {
                        success = false;
                        result.Add(
                            string.Format(
                                MIVORIO.BIZ.Properties.Resources.MitarbeiterOrtschaftenFkChecker_CheckFk__0_____1___2___Partner_Ort,
                                mitarbeiter.PersNr.SecureTrim(),
                                mitarbeiter.Name.SecureTrim(),
                                mitarbeiter.Vorname.SecureTrim()));
                    }
                }

                // The result can hold up to five messages per employee. success is false whenever
                // the list is non-empty.
                return (success, result);
            }
        }
    }
}

/*
 * Reports whether a Nationalität key is still used by an active employee, either as the employee's
 * own nationality or as the partner's. Unlike the query-based checkers, it loads
 * GetAllAkiveMitarbeiter and compares in memory. A null key passes with an empty list.
 */
using System.Collections.Generic;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class NationalitätFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var mitarbeiters = _mitarbeiterDao.GetAllAkiveMitarbeiter(session);
                var validationSuccess = true;
                var errorMessage = new List<string>();
                foreach (var mitarbeiter in mitarbeiters)
                {
                    // The null-conditional makes an employee without a nationality compare as
                    // null, which never equals the key, so such employees are skipped.
                    if (mitarbeiter.FK_Nationalitaet?.key_nationalitaet == fk.Value)
                    {
                        validationSuccess = false;
                        errorMessage.Add(string.Format(
                            Resources.MitarbeiterNationalitätFkChecker_CheckFk__0_____1___2___Nationalität,
                            mitarbeiter.PersNr.SecureTrim(), mitarbeiter.Name.SecureTrim(), mitarbeiter.Vorname.SecureTrim()));
                    }

                    // This is checked separately from the employee's own nationality, so an
                    // employee with both set to the key adds two messages, one per resource
                    // format.
                    if (mitarbeiter.FK_PartnerNationalitaet?.key_nationalitaet == fk.Value)
                    {
                        validationSuccess = false;
                        errorMessage.Add(string.Format(
                            Resources.MitarbeiterNationalitätFkChecker_CheckFk__0_____1___2___Partner_Nationalität,
                            mitarbeiter.PersNr.SecureTrim(), mitarbeiter.Name.SecureTrim(), mitarbeiter.Vorname.SecureTrim()));
                    }
                }

                return (validationSuccess, errorMessage);
            }
        }
    }
}

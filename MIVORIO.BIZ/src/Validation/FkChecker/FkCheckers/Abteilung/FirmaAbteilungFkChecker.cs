/*
 * Checks whether a department id is still the standard firm's finance or payroll responsible
 * department, returning false plus one message per matching role. A null id passes with an empty
 * list.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Abteilung
{
    class FirmaAbteilungFkChecker : IFkChecker
    {
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using Session session = ConnectionFactory.GetSession();
            sal_firma firma = Firma.StandardFirmaData(session);
            bool success = true;
            List<string> items = new List<string>();
            // With ?., a firm lacking this department yields null, which never equals fk. Example:
            // both roles on department 7 and fk 7 give false with two messages.
            if (firma.fk_finanzverantabteilung?.key_abteilung == fk.Value)
            {
                success = false;
                items.Add(Resources.FirmaAbteilungFkChecker_CheckFk_Firma__Finanzverantworter);
            }

            if (firma.fk_lohnverantabteilung?.key_abteilung == fk.Value)
            {
                success = false;
                items.Add(Resources.FirmaAbteilungFkChecker_CheckFk_Firma__Lohnveratworter);
            }

            return (success, items);
        }
    }
}

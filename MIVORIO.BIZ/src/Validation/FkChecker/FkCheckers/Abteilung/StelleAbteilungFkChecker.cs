/*
 * Checks whether a department id is still used by employee positions. It returns true with an
 * empty list when none match or fk is null, and otherwise false with one formatted line per
 * position.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.ioc;
using System.Linq;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Abteilung
{
    class StelleAbteilungFkChecker : IFkChecker
    {
        readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using Session session = ConnectionFactory.GetSession();
            // Only positions whose key appears as FK_Stelle_Key in this employee search list,
            // fetched with argument true, are counted.
            List<PersBrowserStruct> results = _mitarbeiterDao.SearchList(true);

            XPCollection<sal_xxmitarbeiterstelle> collection = new XPCollection<sal_xxmitarbeiterstelle>(session);
            collection.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse($"FK_Abteilung.key_abteilung == {fk.Value}"),
                new InOperator("Key_MaStelle", results.Select(x => x.FK_Stelle_Key)));

            // Each message lists the employee's trimmed PersNr, Name and Vorname together with the
            // designation of the position's FK_Stelle.
            return collection.IsNullOrEmpty() ? (true, new List<string>()) : (false, collection.Select(x => string.Format(Resources.StelleFunktionFkChecker_CheckFk__0_____1___2___Stelle__3_, x.fk_mitarbeiter.PersNr.SecureTrim(), x.fk_mitarbeiter.Name.SecureTrim(), x.fk_mitarbeiter.Vorname.SecureTrim(), x.FK_Stelle.GetBezeichnung())).ToList());
        }
    }
}

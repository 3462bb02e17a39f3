/*
 * Finds sal_xxmitarbeiterstelle rows that use a given Stelle key. Only rows listed by the
 * Mitarbeiter DAO's SearchList(true) count. Each hit becomes one formatted line with PersNr, Name,
 * Vorname and the Stelle description.
 */
using Commons.API.i18n;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class StellebezeichnungFkChecker : IFkChecker
    {
        /// <summary>
        /// Bootstrapper resolves the DAO once, when the checker is constructed.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            // SearchList(true) runs before the query. Its FK_Stelle_Key values limit which
            // Key_MaStelle rows are considered.
            List<MIVORIO.BIZ.Model.PersBrowserStruct> pbs = _mitarbeiterDao.SearchList(true);
            XPCollection<sal_xxmitarbeiterstelle> col = new XPCollection<sal_xxmitarbeiterstelle>(session);
            // Both conditions must hold: the Stelle key matches, and Key_MaStelle is among the
            // keys from SearchList.
            col.Criteria = CriteriaOperator.And(CriteriaOperator.Parse($"FK_Stelle.Key_Stelle == {fk.Value}"),
                    new InOperator("Key_MaStelle", pbs.Select(x => x.FK_Stelle_Key)));
            return col.IsNullOrEmpty()
                ? (true, new List<string>())
                : (false, col.Select(x => string.Format(Properties.Resources.StelleFunktionFkChecker_CheckFk__0_____1___2___Stelle__3_, 
                    x?.fk_mitarbeiter.PersNr.SecureTrim(), x?.fk_mitarbeiter.Name.SecureTrim(), x?.fk_mitarbeiter.Vorname.SecureTrim(), 
                    I18nUtils.GetBezeichnung(x?.FK_Stelle))).ToList());
        }
    }
}

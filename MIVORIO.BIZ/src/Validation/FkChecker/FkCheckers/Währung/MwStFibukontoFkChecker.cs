/*
 * Lists sal_fibukonto rows whose fk_waehrung has the given key_waehrung and whose key_konto is
 * among the numbers from GetNichtFixierteKontos. Each match is formatted as its account number
 * plus description.
 */
using Commons.API.i18n;
using Commons;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Währung
{
    internal class MwStFibukontoFkChecker : IFkChecker
    {
        /// <summary>
        /// Bootstrapper resolves the DAO once per checker instance.
        /// </summary>
        private readonly FibuConfigBasis _fibuConfigBasisDao = Bootstrapper.GetInstance<FibuConfigBasis>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            // Only account numbers in this list are considered. Accounts outside it never block
            // the Währung key.
            List<int> fixierteKontenNr = _fibuConfigBasisDao.GetNichtFixierteKontos();
            XPCollection<sal_fibukonto> col = new XPCollection<sal_fibukonto>(session);
            // And joins the two conditions, so a row must match the Währung key and have its
            // key_konto in the list.
            col.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"fk_waehrung.key_waehrung == {fk.Value}"),
                    new InOperator("key.key_konto", fixierteKontenNr));
                // Each message takes key.key_konto and the account's description from
                // I18nUtils.GetBezeichnung.
                return col.IsNullOrEmpty()
                ? (true, new List<string>())
                : (false, col.Select(x =>
                    string.Format(Properties.Resources.WährungFibukontoFkChecker_CheckFk_Konto__0____1_, 
                    x.key.key_konto, I18nUtils.GetBezeichnung(x))).ToList());
        }
    }
}

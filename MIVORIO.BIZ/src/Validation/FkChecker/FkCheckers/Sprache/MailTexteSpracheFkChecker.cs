/*
 * Checks whether any sal_mailtexte row still points to a language key through fk_sprache. A null
 * key passes without a query.
 */
using Commons.API.i18n;
using Commons;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Sprache
{
    internal class MailTexteSpracheFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            XPCollection<sal_mailtexte> col = new XPCollection<sal_mailtexte>(session);
            col.Criteria = CriteriaOperator.Parse($"fk_sprache == {fk.Value}");
            // Every matching row yields the same fixed resource text, so three mail texts give
            // three identical entries. Only the length of the list carries the count.
            return col.IsNullOrEmpty() ? (true, new List<string>()) : (false, col.ToList().Select(m => Properties.Resources.MailTexteSpracheFkChecker_CheckFk_Mail_Text).ToList());
        }
    }
}

/*
 * Checks whether employees from SearchList(true) use the given key as FK_Sprache or
 * fk_muttersprache. It returns (true, empty list) for a null key or no match. Otherwise it returns
 * false with one "PersNr - Name Vorname" line per employee.
 */
using ioc = MIVORIO.BIZ.ioc;
namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Sprache
{
    using System.Collections.Generic;
    using System.Linq;

    using Commons;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using MIVORIO.BIZ.Connection;

    internal class MitarbeiterSpracheFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var active    = _mitarbeiterDao.SearchList(true);
                var xpoResult = new XPCollection<sal_mitarbeiter>(uow)
                                {
                                    Criteria = CriteriaOperator.And(
                                        CriteriaOperator.Parse($"FK_Sprache.Key_Sprache == {fk.Value} || fk_muttersprache.Key_Sprache == {fk.Value}"),
                                        new InOperator("key_mitarbeiter", active.Select(x => x.key_mitarbeiter))),
                                };
                // The text is built inline rather than from a resource string, for example "0815 -
                // Muster Hans".
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false, xpoResult.ToList().Select(m => $"{m.PersNr.SecureTrim()} - {m.Name.SecureTrim()} {m.Vorname.SecureTrim()}").ToList());
            }
        }
    }
}

/*
 * Lists sal_firmakonto rows whose fk_waehrung matches the given key and whose key.kontoid is among
 * the numbers from GetNichtFixierteKontos. Each match yields one message showing its kontonr.
 */
using Commons;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Währung
{
    internal class WährungFirmakontoFkChecker : IFkChecker
    {
        private readonly FibuConfigBasis _fibuConfigBasisDao = Bootstrapper.GetInstance<FibuConfigBasis>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            // The number list is fetched before the session opens. It becomes the IN filter, so a
            // kontoid missing from it never blocks the key.
            List<int> fixierteKontenNr = _fibuConfigBasisDao.GetNichtFixierteKontos();
            using Session session = ConnectionFactory.GetSession();
            XPCollection<sal_firmakonto> col = new XPCollection<sal_firmakonto>(session);
            col.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"fk_waehrung.key_waehrung == {fk.Value}"),
                    new InOperator("key.kontoid", fixierteKontenNr));
                // The query filters on kontoid, but the message shows kontonr.
                return col.IsNullOrEmpty() ? (true, new List<string>()) : (false, col.Select(x => string.Format(Properties.Resources.WährungFirmakontoFkChecker_CheckFk_Firmakonto___0_, x.kontonr)).ToList());
            }
        }
    }

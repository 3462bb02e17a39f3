/*
 * Checks whether the first sal_optionen row's fk_leitwaehrung points to the given Währung key.
 * Only that one options row is examined.
 */
using Commons;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Währung
{
    internal class OptionenWährungFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            sal_optionen oe = new XPCollection<sal_optionen>(session).FirstOrDefault();
            // The null checks make an empty options table or an unset fk_leitwaehrung count as no
            // reference.
            if (oe?.fk_leitwaehrung != null && oe?.fk_leitwaehrung.key_waehrung == fk.Value)
            {
                // A single fixed resource message is returned, wrapped as a one-element list by
                // AsList.
                return (false, Properties.Resources.OptionenWährungFkChecker_CheckFk_Optionen__Leitwährung.AsList());
            }

            return (true, new List<string>());
        }
    }
}

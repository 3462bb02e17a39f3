/*
 * Checks whether a bank id is still the clearing bank of any firm account. A null id passes, and
 * otherwise each matching account yields a message with its kontonr and the result is false.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Validation.FkChecker;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Bank
{
    class BankFirmaKontoFkChecker : IFkChecker
    {
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using Session session = ConnectionFactory.GetSession();

            XPCollection<sal_firmakonto> collection = new XPCollection<sal_firmakonto>(session);
            collection.Criteria = CriteriaOperator.Parse($"fk_clearing.key_bank = {fk.Value}");

            // The result is true exactly when no firm account matched the criteria.
            return collection.IsNullOrEmpty() ? (true, new List<string>()) : (false, collection.Select(x => string.Format(Resources.BankFirmaKontoFkChecker_CheckFk_Firmakonto___0_, x.kontonr)).ToList());
        }
    }
}

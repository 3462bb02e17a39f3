/*
 * Checks whether a bank id is still the clearing bank of employee payout records, counting only
 * employees returned by SearchList(true). A null id passes with an empty list.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.ioc;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Connection;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Bank
{
    class BankMitarbeiterAuszahlungFkChecker : IFkChecker
    {
        readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using Session session = ConnectionFactory.GetSession();
            List<PersBrowserStruct> results = _mitarbeiterDao.SearchList(true);

            XPCollection<sal_mitarbeiterauszahlung> collection = new XPCollection<sal_mitarbeiterauszahlung>(session);
            // Both conditions must hold: the clearing bank matches fk, and the record's employee
            // key is among the search results' key_mitarbeiter values.
            collection.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse($"fk_clearingnr.key_bank = {fk.Value}"),
                new InOperator("key.fk_mitarbeiter.key_mitarbeiter", results.Select(x => x.key_mitarbeiter))
                );

            // Messages are built inline as "PersNr - Name Vorname" with each part trimmed, one per
            // matching record.
            return collection.IsNullOrEmpty() ? (true, new List<string>()) : (false, collection.Select(x => x.key.fk_mitarbeiter.PersNr.SecureTrim() + " - " + x.key.fk_mitarbeiter.Name.SecureTrim() + " " + x.key.fk_mitarbeiter.Vorname.SecureTrim()).ToList());
        }
    }
}

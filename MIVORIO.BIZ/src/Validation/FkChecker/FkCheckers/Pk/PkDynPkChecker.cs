/*
 * Checks whether a BVG table id is still referenced by sal_dynpk records whose Archived is 0. A
 * null id passes, and otherwise the result is false and lists each distinct trimmed code.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Validation.FkChecker;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Pk
{
    class PkDynPkChecker : IFkChecker
    {
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using Session session = ConnectionFactory.GetSession();
            XPCollection<sal_dynpk> collection = new XPCollection<sal_dynpk>(session);
            collection.Criteria = CriteriaOperator.Parse($"fk_bvgtabellen.key_bvg = {fk.Value} && Archived = 0");
            List<sal_dynpk> dynpks = collection.ToList();

            // Distinct runs after trimming, so codes differing only by padding merge: rows coded
            // "A ", "A" and "B" give two messages.
            IEnumerable<string> codes = dynpks.Select(x => x.Code.SecureTrim()).Distinct();
            return dynpks.IsNullOrEmpty() ? (true, new List<string>()) : (false, codes.Select(x => string.Format(Resources.PkDynPkChecker_CheckFk_PK___0_, x)).ToList());
        }
    }
}

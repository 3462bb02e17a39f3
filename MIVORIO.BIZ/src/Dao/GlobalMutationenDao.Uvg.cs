using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Searching in the DB and return the Mitarbeiter with UVG and the required data.
        /// </summary>
        /// <returns></returns>
        public List<MitarbeiterMitLc> GetUvgMitarbeiter()
        {
            // Returns the employees with accident insurance together with the data the insurer
            // change reports need; a result with no real rows gives an empty list.
            Logger.Debug("Getting UVG Mitarbeiter");

            // The unit of work exists only for the read and is disposed on every return path,
            // including the early empty return.
            using (var uow = new UnitOfWork())
            {
                var mitarbeiterList = uow.ExecuteQueryWithMetadata(Mitarbeiter_UVG_Query);

                // ResultSet[0] holds the column metadata and ResultSet[1] the data rows; both must
                // exist or the indexing throws.
                var columnNames = mitarbeiterList.ResultSet[0].ColumnNames();
                // A query that matches nobody can still return one row with only nulls; treating
                // it as empty avoids building an employee without a key from it.
                var allEmpty = mitarbeiterList.ResultSet[1].Rows.All(x => x.Values.All(c => c is null));
                if (allEmpty)
                {
                    return new List<MitarbeiterMitLc>();
                }

                // Each column goes to the property of its name (MitarbeiterRow), so the query's column
                // order can change freely; a column without such a property is skipped.
                var mitarbeiterListMitLc = mitarbeiterList.ResultSet[1].Rows
                    .Select(row => new MitarbeiterMitLc(columnNames.ToDictionary(c => c.Key, c => row.Values[c.Value])))
                    .ToList();

                Logger.Debug($"Found {mitarbeiterListMitLc.Count} UVG Mitarbeiter");
                return mitarbeiterListMitLc;
            }
        }
    }
}

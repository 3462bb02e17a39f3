using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Payroll.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Maps each row of the given query into a MitarbeiterMitLc record, each column to the
        /// property of its name. Returns an empty list when the query reports nothing to read.
        /// </summary>
        private List<MitarbeiterMitLc> GetBvgMitarbeiter(string query)
        {
            Logger.Debug("Getting BVG Mitarbeiter");

            // The unit of work is disposed when this block ends, so every row is read into memory
            // with ToList before returning.
            using (var unitOfWork = new UnitOfWork())
            {
                // Column headers come from the first result set, but data rows are read from the
                // second, so the query must return at least two result sets.
                var queryResult = unitOfWork.ExecuteQueryWithMetadata(query);
                var columns = queryResult.ResultSet[0].ColumnNames();

                // Treat the query as empty only when every row of the second result set has the
                // string "0" in its first column. Because `All` is true for no rows at all, an
                // empty second result set also returns an empty list.
                if (queryResult.ResultSet[1].Rows.All(o => o.Values[0] as string == "0"))
                {
                    return new List<MitarbeiterMitLc>();
                }

                // Each column goes to the property of its name (MitarbeiterRow); the query's
                // BvgPKABzugsart columns fill the Abzugsart properties.
                var data = queryResult.ResultSet[1].Rows
                    .Select(o => new MitarbeiterMitLc(columns.ToDictionary(c => c.Key, c => o.Values[c.Value])))
                    .ToList();
                // Data.Count is the number of rows mapped from the second result set.
                Logger.Debug($"Found {data.Count} BVG Mitarbeiter");

                return data;
            }
        }
    }
}

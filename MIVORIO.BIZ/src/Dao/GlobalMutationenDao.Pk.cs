using DevExpress.Xpo;
using Payroll.Model;
using System.Collections.Generic;
using StructureMap;
using NLog;
using System.Linq;
using DevExpress.Data.Filtering;
using System;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        #region GetPKMitarbeiter
        /// <summary>
        /// Reads the pension-fund employee rows produced by GetMitarbeiter_PK_Query and maps each
        /// one to a MitarbeiterMitLc by column name. Never returns null: an empty list stands for
        /// no match.
        /// </summary>
        public List<MitarbeiterMitLc> GetPKMitarbeiter()
        {
            Logger.Debug("Getting PK Mitarbeiter");

            // The unit of work is disposed on every path, including the early empty return.
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Execute Query and get result
                var rawResult = uow.ExecuteQueryWithMetadata(GetMitarbeiter_PK_Query);

                // Read columns headers
                var columnNamesInDatabase = rawResult.ResultSet[0].ColumnNames();

                // Rows of query result
                var rows = rawResult.ResultSet[1].Rows;

                // Check if result is empty
                if (rows.All(row => row.Values[0] == null))
                {
                    // A result whose rows all have a null first column (KeyMitarbeiter) counts as
                    // empty, so this also covers a set with no rows at all. A set where only some
                    // rows lack that column is still mapped.
                    return new List<MitarbeiterMitLc>();
                }

                // Convert to MitarbeiterMitLc
                var result = rows
                    .Select(row => new MitarbeiterMitLc(columnNamesInDatabase.ToDictionary(c => c.Key, c => row.Values[c.Value])))
                    .ToList();

                // Counts the mapped rows, which equals the number of rows the query returned,
                // since none are filtered out after the empty check.
                Logger.Debug(string.Format("Found {0} PK Mitarbeiter", result.Count));

                return result;
            }
        }
        #endregion
    }
}

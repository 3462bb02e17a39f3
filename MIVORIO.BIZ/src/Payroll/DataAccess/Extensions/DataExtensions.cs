/*
 * Helper for raw query results, used by the DAOs that read SQL.
 */
using System.Collections.Generic;
using DevExpress.Xpo.DB;

namespace Payroll.DataAccess.Extensions
{
    public static class DataExtensions
    {
        /// <summary>
        /// Column name to column index, from the metadata set of ExecuteQueryWithMetadata (one row per column,
        /// its first value the name).
        /// </summary>
        public static Dictionary<string, int> ColumnNames(this SelectStatementResult metadata)
        {
            var result = new Dictionary<string, int>();
            for (var i = 0; i < metadata.Rows.Length; i++)
            {
                result.Add((string)metadata.Rows[i].Values[0], i);
            }
            return result;
        }
    }
}

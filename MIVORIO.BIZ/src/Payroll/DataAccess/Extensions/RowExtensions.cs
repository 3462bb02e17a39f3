/*
 * Typed reads of one cell of a raw query row (ExecuteQueryWithMetadata), by column position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Xpo.DB;

namespace Payroll.DataAccess.Extensions
{
    public static class RowExtensions
    {
        /// <summary>
        /// The cell at column index of row as int; null when the result has no such column or the
        /// cell is empty (NULL).
        /// </summary>
        public static int? GetIntegerOrNull(this Dictionary<string, int> columnNames, SelectStatementResultRow row, int index)
        {
            var value = GetValue(columnNames, row, index);
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cell at column index of row as text; null when the result has no such column or the
        /// cell is empty (NULL).
        /// </summary>
        public static string GetString(this Dictionary<string, int> columnNames, SelectStatementResultRow row, int index)
        {
            return GetValue(columnNames, row, index)?.ToString();
        }

        private static object GetValue(Dictionary<string, int> columnNames, SelectStatementResultRow row, int index)
        {
            if (!columnNames.ContainsValue(index)) return null;
            var value = row.Values[index];
            return value is DBNull ? null : value;
        }
    }
}

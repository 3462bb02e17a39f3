/*
 * Copies the sheets of an IExcelDataReader into a DataSet, one DataTable per sheet that passes the
 * filter, with every column typed as object. AsDataSet handles the sheet the reader is on, then
 * moves on with NextResult. For each accepted sheet it hands the reader to ReadTable, which reads
 * that sheet's rows. The sheet index counts every sheet, rejected ones included. When a header row
 * is requested, the first row names the columns.
 */
namespace ExcelDataReader
{
    using System;
    using System.Data;

    /// <summary>
    /// Which sheets to read and how to read each one.
    /// </summary>
    internal class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, int, bool> FilterSheet { get; set; }
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    internal class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    internal static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// Reads every sheet that FilterSheet accepts into one DataTable; with UseHeaderRow the first row names the columns.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader, ExcelDataSetConfiguration configuration)
        {
            var result = new DataSet();
            var sheetIndex = 0;
            do
            {
                // A null FilterSheet accepts every sheet; a null ConfigureDataTable passes
                // ReadTable a null configuration, which means no header row.
                if (configuration.FilterSheet == null || configuration.FilterSheet(reader, sheetIndex))
                {
                    result.Tables.Add(ReadTable(reader, configuration.ConfigureDataTable?.Invoke(reader)));
                }
                sheetIndex++;
            } while (reader.NextResult());
            return result;
        }

        private static DataTable ReadTable(IExcelDataReader reader, ExcelDataTableConfiguration configuration)
        {
            var table = new DataTable(reader.Name);
            var useHeaderRow = configuration != null && configuration.UseHeaderRow;
            while (reader.Read())
            {
                if (table.Columns.Count == 0)
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var name = useHeaderRow ? Convert.ToString(reader.GetValue(i)) : null;
                        // A blank or repeated header falls back to Column plus its index, so
                        // headers A, A and a blank cell become A, Column1, Column2.
                        table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? "Column" + i : name, typeof(object));
                    }
                    if (useHeaderRow) continue;
                }
                var row = table.NewRow();
                // The first row fixes the columns, so later wider rows drop their extra cells and
                // shorter rows leave the rest DBNull.
                for (var i = 0; i < table.Columns.Count && i < reader.FieldCount; i++)
                {
                    row[i] = reader.GetValue(i) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}

/*
 * Reads the SalaerFeld17 to SalaerFeld21 columns of an XPO select-statement result row as nullable
 * doubles. Each getter finds the column's position by name via exportData.GetColumIndex with the
 * reader's columnNames, then unboxes that cell.
 */
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Dao
{
    public partial class PersonalExportData
    {
        private sealed partial class SalaerFeldReader
        {
            internal double? GetSalaerFeld17(SelectStatementResultRow row)
            {
                // The cast unboxes: a null cell gives null, but a cell boxing any other type, such
                // as decimal or DBNull, throws InvalidCastException.
                return (double?)row.Values[exportData.GetColumIndex(columnNames, "SalaerFeld17")];
            }

            internal double? GetSalaerFeld18(SelectStatementResultRow row)
            {
                return (double?)row.Values[exportData.GetColumIndex(columnNames, "SalaerFeld18")];
            }

            internal double? GetSalaerFeld19(SelectStatementResultRow row)
            {
                return (double?)row.Values[exportData.GetColumIndex(columnNames, "SalaerFeld19")];
            }

            internal double? GetSalaerFeld20(SelectStatementResultRow row)
            {
                return (double?)row.Values[exportData.GetColumIndex(columnNames, "SalaerFeld20")];
            }

            internal double? GetSalaerFeld21(SelectStatementResultRow row)
            {
                // As in every getter here, the index lookup runs on each call and is not cached.
                return (double?)row.Values[exportData.GetColumIndex(columnNames, "SalaerFeld21")];
            }
        }
    }
}

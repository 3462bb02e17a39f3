/*
 * Supplies the partial class's shared logger and a helper that turns a column name into its index
 * in a result row.
 */
namespace MIVORIO.BIZ.Dao
{
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using NLog;
    using MIVORIO.BIZ.Interfaces;
    using MIVORIO.BIZ.Service;
    using MIVORIO.Model;
    using StructureMap;
    using System.Collections.Generic;
    using static MIVORIO.BIZ.Dao.Helper;

    [Singleton]
    public partial class PersonalExportData
    {
        private static readonly Logger _logger = LogManager.GetLogger("*");
        private int GetColumIndex(Dictionary<string,int> columnNames, string columnName)
        {
            int index = 0;
            // A missing name yields 0, the first column's index, so a misspelt alias silently
            // reads the first column instead of failing.
            columnNames.TryGetValue(columnName, out index);
            return index;
        }
    }
}

/*
 * Obtains the next numeric key for a table through the default XPO session set up by
 * ConnectionFactory. The value comes from the spu_GetUniqueNumber procedure; when that yields -1
 * and a key column is named, a MAX+1 query runs instead, but only after both names pass a
 * word-character check.
 */
using System.Text.RegularExpressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;

namespace MIVORIO.BIZ.Connection
{
    public class DBHelper
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Accepts plain or dot-qualified names such as "dbo.Kunde" but rejects spaces, brackets
        /// and semicolons, because the names are concatenated into SQL.
        /// </summary>
        private static readonly Regex IdentifierPattern = new Regex(@"^\w+(\.\w+)*$");

        public static int GetUNIQUEKey(string tableName, string keyName = null)
        {
            Logger.Debug("Getting id form " + tableName + " and key " + keyName);
            var id = -1;

            // The key is the first value in the first row of the second result set.
            id = (int) XpoDefault.Session.ExecuteSproc("spu_GetUniqueNumber", new OperandValue(0),
                new OperandValue(tableName)).ResultSet[1].Rows[0].Values[0];
            Logger.Debug($"-->Id: {id}");
            if (id != -1 || keyName == null) return id;
            if (!IsSafeIdentifier(tableName) || !IsSafeIdentifier(keyName))
            {
                Logger.Warn("-->invalid table or key name, custom query skipped");
                return id;
            }
            Logger.Debug("-->unable to get key, trying custom query");
            // An empty table counts as a maximum of 0, so the first number is 1; concurrent callers can
            // receive the same number.
            id = (int) XpoDefault.Session.ExecuteQuery("SELECT COALESCE(MAX(" + keyName + "),0)+1 FROM " + tableName).ResultSet[0].Rows[0].Values[0];
            Logger.Debug($"-->Id: {id}");
            return id;
        }

        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && IdentifierPattern.IsMatch(name);
        }
    }
}

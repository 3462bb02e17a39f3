// Stand-in for XPO's data store exceptions (DevExpress.Xpo.DB.Exceptions): a failing statement is reported with its SQL;
// also the two XPO namespaces that files import without using a type.
using System;

namespace DevExpress.Xpo.DB.Exceptions
{
    public class SqlExecutionErrorException : Exception
    {
        public SqlExecutionErrorException(string sql, string parameters, Exception innerException)
            : base($"Executing SQL '{sql}' with parameters '{parameters}' failed: {innerException.Message}", innerException)
        {
            Sql = sql;
            Parameters = parameters;
        }

        public string Sql { get; }
        public string Parameters { get; }
    }
}

// Namespaces that persistence files import without using a type from them.
namespace DevExpress.Xpo.Metadata.Helpers
{
    internal static class MetadataHelpersNamespace { }
}

namespace DevExpress.Xpo.Extensions
{
    internal static class ExtensionsNamespace { }
}

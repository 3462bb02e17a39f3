using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;

namespace Payroll.DataAccess.Reports
{
    /// <summary>
    /// What the report data providers hand out: the rows and the report parameters (the provider's filters by name),
    /// as a finished task. Written from the providers' callers, which read them as DataModels and Params.
    /// </summary>
    internal static class ReportData
    {
        public static Task<(IEnumerable<T> DataModels, Dictionary<string, object> Params)> Result<T>(IEnumerable<T> rows, Dictionary<string, object> parameters)
        {
            return Task.FromResult<(IEnumerable<T>, Dictionary<string, object>)>((rows.ToList(), parameters));
        }

        /// <summary>The rows of a DevExpress report's data provider (the same query) as T.</summary>
        public static List<T> Rows<T>(IEnumerable rows) => rows.Cast<T>().ToList();

        /// <summary>True when no list is given or the value is in it (an empty or missing list filters nothing).</summary>
        public static bool InList<T>(List<T> list, T value) => list.IsNullOrEmpty() || list.Contains(value);
    }
}

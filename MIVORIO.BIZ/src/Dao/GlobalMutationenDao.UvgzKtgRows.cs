/*
 * Runs a raw query for KTG/UVGZ employees and turns each data row into a MitarbeiterMitLc built
 * from a column-name-to-value dictionary. It returns an empty list when no row qualifies.
 */
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using Payroll.Model;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        private List<MitarbeiterMitLc> GetKtgUvgzMitarbeiter(string query)
        {
            Logger.Debug("Getting KTG/UVGZ Mitarbeiter");

            using (UnitOfWork uow = new UnitOfWork())
            {
                var queryResult = uow.ExecuteQueryWithMetadata(query);
                // Result set 0 carries the column metadata (name to index), set 1 the data rows.
                var columnNames = queryResult.ResultSet[0].ColumnNames();
                // An empty list is returned when every row has values 8 and 9 equal to "False" and
                // value 10 below zero. An empty row set also satisfies All, so it returns an empty
                // list too.
                if (queryResult.ResultSet[1].Rows.All(t => 
                    t.Values[8]?.ToString() == "False" &&
                    t.Values[9]?.ToString() == "False" &&
                    Convert.ToInt32(t.Values[10]) < 0
                  ))
                    return new List<MitarbeiterMitLc>();

                // Each row becomes a dictionary from column name to row.Values at that column's
                // index. For example, a column mapped to index 2 takes row.Values[2]. ToList
                // builds the list before the unit of work is disposed.
                var result = queryResult.ResultSet[1].Rows
                    .Select(row => new MitarbeiterMitLc(columnNames.ToDictionary(c => c.Key, c => row.Values[c.Value])))
                    .ToList();

                Logger.Debug($"Found {result.Count} UVGZ/KTG Mitarbeiter");

                return result;
            }
        }
    }
}

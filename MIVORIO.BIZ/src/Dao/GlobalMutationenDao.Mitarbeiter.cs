using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
	public partial class GlobalMutationenDao
	{
		/// <summary>
		/// Returns one MitarbeiterMitLc per data row of Mitarbeiter_AHV_Query, in the order the
		/// query returns them.
		/// </summary>
		public List<MitarbeiterMitLc> GetAhvMitarbeiter()
		{
			Logger.Debug("Getting AHV Mitarbeiter");
			using (var uow = new UnitOfWork())
			{
				// ExecuteQueryWithMetadata returns the column metadata in ResultSet[0] and the
				// data rows in ResultSet[1], so both indexes must stay in this order.
				var result = uow.ExecuteQueryWithMetadata(Mitarbeiter_AHV_Query);
				var columnNames = result.ResultSet[0].ColumnNames();
				// A result whose rows all carry at most one value counts as having no employees,
				// and an empty list is returned instead of mapping. When ResultSet[1] has no rows
				// at all, All is true and the list is also empty.
				if (result.ResultSet[1].Rows.All(r=>r.Values.Length<=1))
					return new List<MitarbeiterMitLc>();
				// Every column goes to the property of its name (MitarbeiterRow); a column without
				// such a property is skipped.
				var list = result.ResultSet[1].Rows
					.Select(row => new MitarbeiterMitLc(columnNames.ToDictionary(c => c.Key, c => row.Values[c.Value])))
					.ToList();
				Logger.Debug($"Found {list.Count} AHV Mitarbeiter");
				return list;
			}
		}
	}
}

/*
 * Searches global mutation records for a text fragment and returns them as flat helper objects.
 * One SQL statement left-joins the mutation table to canton, municipality, place, postal code,
 * wage code, insurance wage code, wage code history and business-part tables, and filters with a
 * single LIKE parameter across several columns. The query runs with metadata through a unit of
 * work. Column names from the metadata result set are mapped to positions, and each data row is
 * copied into a helper through those positions. Finally the current user's rights decide whether
 * every returned record is flagged as writable.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Services;
using MIVORIO.Model.Enums;
using MIVORIO.Model.Helper;
using MIVORIO.Model.Util;
using MIVORIO.Model.XPO;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Data access object for GlobalMutationen entities in MIVORIO.
    /// </summary>
    [Singleton]
    public class GlobalMutationenDao
    {
        /// <summary>
        /// Filters GlobalMutationen reader with some criteria
        /// </summary>
        public IEnumerable<GlobalMutationenHelper> Filter(string searchString)
        {
            // A mutation without a match in a joined table still appears, with nulls in that
            // table's columns. It survives the WHERE clause only if at least one searched column
            // matches, because a null column never satisfies LIKE. Insurance columns fall back to
            // fixed per-language text when no insurance wage code is joined. The history subquery
            // exposes the history row plus its key wage code's texts, but the outer select reads
            // only the key and the date range.
            var query = @"select Kanton.Canton as Kanton,
					Gemeinde.Name as Gemeinde,
					Gemeinde.Name2 as Gemeinde2,
					Gemeinde.Name3 as Gemeinde3,
					Gemeinde.Id as GemeindeId,
					Ort.Name as Ort,
					Plz.Code as Plz,
					Lohncode.SwissdecCodeDE as LohncodeDE,
					Lohncode.SwissdecCodeFR as LohncodeFR,
					Lohncode.SwissdecCodeEN as LohncodeEN,
					Lohncode.SwissdecCodeIT as LohncodeIT,
					Lohncode.SwissdecCodeVersDE as LohncodeVersDE,
					Lohncode.SwissdecCodeVersFR as LohncodeVersFR,
					Lohncode.SwissdecCodeVersEN as LohncodeVersEN,
					Lohncode.SwissdecCodeVersIT as LohncodeVersIT,
					if(VersLohncode.SwissdecCodeDE is NULL, 'Kein Wert', VersLohncode.SwissdecCodeDE) as VersicherungDE,
					if(VersLohncode.SwissdecCodeFR is NULL, 'Aucune valeur', VersLohncode.SwissdecCodeFR) as VersicherungFR,
					if(VersLohncode.SwissdecCodeEN is NULL, 'No value', VersLohncode.SwissdecCodeEN) as VersicherungEN,
					if(VersLohncode.SwissdecCodeIT is NULL, 'Nessun valore', VersLohncode.SwissdecCodeIT) as VersicherungIT,
					LohncodeHistory.LohncodeHistoryKey as LohncodeHistoryKey,
					LohncodeHistory.LohncodeVon as LohncodeVon,
					LohncodeHistory.LohncodeBis as LohncodeBis,
					Betriebsteil.BetriebsteilDE as BetriebsteilDE,
					Betriebsteil.BetriebsteilFR as BetriebsteilFR,
					Betriebsteil.BetriebsteilEN as BetriebsteilEN
				from GlobalMutationen
				left join Kanton on Kanton.Oid = GlobalMutationen.Kanton
				left join Gemeinde as Gemeinde on Gemeinde.Oid = GlobalMutationen.Gemeinde
				left join Ort on Ort.Oid = GlobalMutationen.Ort
				left join Plz on Plz.Oid = GlobalMutationen.Plz
				left join LohnCode as Lohncode on Lohncode.Oid = GlobalMutationen.LohnCode
				left join LohnCode as VersLohncode on VersLohncode.Oid = GlobalMutationen.LohncodeVers
				left join (select LohnCodeHistory.*, LohncodeHistoryKey.SwissdecCodeDE, LohncodeHistoryKey.SwissdecCodeFR, LohncodeHistoryKey.SwissdecCodeEN, LohncodeHistoryKey.SwissdecCodeVersDE, LohncodeHistoryKey.SwissdecCodeVersFR, LohncodeHistoryKey.SwissdecCodeVersEN
				from LohnCodeHistory left join LohnCode as LohncodeHistoryKey on LohncodeHistoryKey.Oid = LohnCodeHistory.LohnCodeKey) as LohncodeHistory on LohncodeHistory.Oid = GlobalMutationen.LohncodeHistory
				left join BetriebsteilGm as Betriebsteil on Betriebsteil.Oid = GlobalMutationen.BetriebsteilGm
				WHERE Kanton.Canton LIKE @search OR Gemeinde.Name LIKE @search OR Ort.Name LIKE @search or Plz.Code LIKE @search or Lohncode.SwissdecCodeDE LIKE @search or Lohncode.SwissdecCodeFR LIKE @search or Lohncode.SwissdecCodeEN LIKE @search";
            // Maps each column alias to its position in a row, so the reads below use names rather
            // than relying on the select order.
            var columnNames = new Dictionary<string, int>();
            var list = new List<GlobalMutationenHelper>();
            // The using declaration disposes the unit of work when the method returns, after all
            // rows have been copied into the list.
            using var uow = XPOService.GetUoWInstance();
            // The term is wrapped in percent signs so it matches anywhere in a value. An empty or
            // null search string yields "%%", which matches every row with at least one non-null
            // searched column.
            var data = uow.ExecuteQueryWithMetadata(query, new[] { "@search" }, new object[] { "%" + searchString + "%" });
            // Counts metadata rows to produce each column's index, starting at zero to match the
            // row value positions.
            int i = 0;
            // The first result set holds one metadata row per selected column, in select order,
            // with the column name as its first value.
            foreach (var c in data.ResultSet[0].Rows)
            {
                // If two columns shared an alias, the later index would overwrite the earlier one.
                columnNames[(string)c.Values[0]] = i++;
            }
            // The second result set holds the data rows. Each helper property is read through the
            // name-to-index map, so a renamed alias must also be renamed in this map lookup.
            list = data.ResultSet[1].Rows.Select(row => new GlobalMutationenHelper
            {
                Kanton = (string)row.Values[columnNames["Kanton"]],
                Gemeinde = (string)row.Values[columnNames["Gemeinde"]],
                Gemeinde2 = (string)row.Values[columnNames["Gemeinde2"]],
                Gemeinde3 = (string)row.Values[columnNames["Gemeinde3"]],
                GemeindeId = (string)row.Values[columnNames["GemeindeId"]],
                Ort = (string)row.Values[columnNames["Ort"]],
                Plz = (string)row.Values[columnNames["Plz"]],
                LohncodeDE = (string)row.Values[columnNames["LohncodeDE"]],
                LohncodeFR = (string)row.Values[columnNames["LohncodeFR"]],
                LohncodeEN = (string)row.Values[columnNames["LohncodeEN"]],
                LohncodeIT = (string)row.Values[columnNames["LohncodeIT"]],
                VersicherungDE = (string)row.Values[columnNames["VersicherungDE"]],
                VersicherungFR = (string)row.Values[columnNames["VersicherungFR"]],
                VersicherungEN = (string)row.Values[columnNames["VersicherungEN"]],
                VersicherungIT = (string)row.Values[columnNames["VersicherungIT"]],
                LohncodeVersDE = (string)row.Values[columnNames["LohncodeVersDE"]],
                LohncodeVersFR = (string)row.Values[columnNames["LohncodeVersFR"]],
                LohncodeVersEN = (string)row.Values[columnNames["LohncodeVersEN"]],
                LohncodeVersIT = (string)row.Values[columnNames["LohncodeVersIT"]],
                LohncodeHistoryKey = (Nullable<int>)row.Values[columnNames["LohncodeHistoryKey"]],
                LohncodeVon = (Nullable<DateTime>)row.Values[columnNames["LohncodeVon"]],
                LohncodeBis = (Nullable<DateTime>)row.Values[columnNames["LohncodeBis"]],
                BetriebsteilDE = (string)row.Values[columnNames["BetriebsteilDE"]],
                BetriebsteilFR = (string)row.Values[columnNames["BetriebsteilFR"]],
                BetriebsteilEN = (string)row.Values[columnNames["BetriebsteilEN"]],
            }).ToList();
            // Holding any one of the insert, update or delete rights is enough to mark every returned record as
            // editable; without one of them CanWrite keeps the helper's default.
            if (SecurityService.HasRight(MIVORIO.Model.Enums.Operation.OnlyInsert) || SecurityService.HasRight(MIVORIO.Model.Enums.Operation.OnlyUpdate) || SecurityService.HasRight(MIVORIO.Model.Enums.Operation.OnlyDelete)) list = list.Select(x => { x.CanWrite = true; return x; }).ToList();
            // The list is already materialized; when nothing matches the search, it is empty
            // rather than null.
            return list;
        }
    }
}

/*
 * Keeps a per-cycle history of employment salary field rows: each live row (employment, sort key)
 * gets a history copy that also carries a salary cycle id. AddHistory uses raw SQL to find the
 * live rows that have no copy for a cycle and creates them. UpdateHistory refreshes the copies of
 * one employment. ReplaceByHistory writes a cycle's copies back onto the live rows, and
 * DeleteHistory removes copies by cycle. CopyAttributes and CopyBackAttributes hold the field
 * mapping in each direction. GetSalaryChanges reads the history for sort key 5001 across cycles
 * and reports the employees whose value changed.
 */
namespace MIVORIO.BIZ.Dao
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Commons;
    using Commons.API.DAL;
    using Commons.Exceptions;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;

    using Mdo;
    using NLog;
    using Payroll.DataAccess.Extensions;
    using Properties;
    using StructureMap;

    /// <summary>
    /// Dao for <see cref="Mdo.sal_mitarbeitersalaer" />.
    /// </summary>
    [SingletonAttribute]
    public class SalärFeldHistoryDao : BaseDao< sal_mitarbeitersalaer_h, int >, IDaoHistory
    {
        /// <summary>
        /// Returns Wert of the first history row for this employment, sort key and cycle; for
        /// example (12, 3, 5001) builds "FkMastelle == 12 &amp;&amp; Sortkey == 5001 &amp;&amp;
        /// FkLohnlauf == 3".
        /// </summary>
        public double GetData(int employmentId, int salaryCycleId, int index)
        {
            using(Session uow = new Session())
            {
                var criteria = CriteriaOperator.Parse(
                    $"FkMastelle == {employmentId} && "+
                    $"Sortkey == {index} && "+
                    $"FkLohnlauf == {salaryCycleId}");

                // The query runs on XpoDefault.Session; uow is only disposed when the method
                // returns.
                var collection = new XPCollection<sal_mitarbeitersalaer_h>(XpoDefault.Session)
                {
                    Criteria = criteria,
                } ;
            
                var result = collection?.FirstOrDefault()?.Wert;
                // A missing row and a null Wert both give 0, so a stored zero cannot be told apart
                // from no entry.
                return result == null ? 0 : result.Value;
            }
        }


        /// <summary>
        /// Deletes all entries for the given salary cycle IDs.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="salaryCycleIds">The salary cycle ids.</param>
        public void DeleteHistory(Session session, List< int > salaryCycleIds)
        {
            // InOperator matches every history row whose cycle id is in the list, so several
            // cycles are cleared in one call.
            var collection = new XPCollection<sal_mitarbeitersalaer_h>(session)
            {
                Criteria = new InOperator("FkLohnlauf", salaryCycleIds),
            };

            // The collection is turned into a list so that Delete is given the loaded objects.
            var zeiten = collection.ToList();

            session.Delete(zeiten);
        }

        public override int GetNextKey(object arg = null)
        {
            // History keys come from the database, as the exception text says, so asking the DAO
            // for a key is treated as an error.
            throw new ShouldNotHappenException("DB seed is used");
        }

        /// <summary>
        /// Every live field of the employment gets exactly one history row for lohnlauf: an
        /// existing row is overwritten and a new one is created only when none exists. All rows are
        /// saved in one call.
        /// </summary>
        public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
        {
            var all = new List< sal_mitarbeitersalaer_h >();

            var current = SalärdataByEmployment(session, employmentId);
            foreach(var field in current)
            {
                // ByKey and the key fields written by CopyAttributes give one history row per
                // (employment, sort key, cycle), so running this twice for the same cycle does not
                // duplicate rows.
                var item = ByKey(
                    new SalaerKey(field.key.fk_mastelle, field.key.Sortkey), lohnlauf, session)
                           ?? new sal_mitarbeitersalaer_h(session);

                CopyAttributes(field, item, lohnlauf);
                all.Add(item);
            }

            session.Save(all);
        }

        /// <summary>
        /// Returns the live rows that have no history row for the given cycle; these are the inputs
        /// AddHistory copies.
        /// </summary>
        private List< sal_mitarbeitersalaer > GetMissingHistory(Session session, int salaryCyleId)
        {
            // The correlated NOT EXISTS matches on employment and sort key, limited to the cycle.
            // With live rows (7,5001) and (7,5002) and only (7,5001) stored for cycle 3, only
            // (7,5002) is returned for cycle 3.
            var sql = " select FK_MaStelle,SortKey FROM sal_mitarbeitersalaer T1 " +
                      "  WHERE NOT exists (" +
                      "       SELECT 1 FROM sal_mitarbeitersalaer_h T2        WHERE T1.FK_MaStelle = T2.FK_MaStelle" +
                      "           AND   T1.SortKey       = T2.SortKey" +
                      $"           AND fk_lohnlauf = {salaryCyleId})";

            var result = session.ExecuteQueryWithMetadata(sql);
            // ResultSet[0] carries the column metadata and ResultSet[1] the rows; columnNames maps
            // a column name to its index in a row's Values.
            var columnNames = result.ResultSet[ 0 ].ColumnNames();
            // All() is true for an empty row set, so no rows and only empty rows both return an
            // empty list.
            if(result.ResultSet[ 1 ].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new List< sal_mitarbeitersalaer >();
            }

            // SalaerKey holds the employment object, not its id, so each FK_MaStelle is first
            // resolved through GetObjectByKey.
            var keys = result.ResultSet[ 1 ].Rows.Where(row => row.Values.IsNotNullOrEmpty())
                .Select(row => new SalaerKey()
                {
                    fk_mastelle =
                        session.GetObjectByKey< sal_xxmitarbeiterstelle >(
                            (int)row.Values[ columnNames[ "FK_MaStelle" ] ]),
                    Sortkey = (int)row.Values[ columnNames[ "SortKey" ] ],
                }).ToList();
            // All keys are loaded in one call; the true flag makes XPO read them from the
            // database.
            var obj = session.GetObjectsByKey(session.GetClassInfo< sal_mitarbeitersalaer >(), keys, true);
            return obj.Cast< sal_mitarbeitersalaer >().ToList();
        }

        /// <summary>
        /// Adds the history.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="salaryCyleId">The salary cycle id.</param>
        public void AddHistory(Session session, int salaryCyleId)
        {
            // Only rows that are missing for this cycle are copied, so existing history for the
            // cycle stays as it is, unlike UpdateHistory, which overwrites it.
            var missing = GetMissingHistory(session, salaryCyleId);
            var entries = new List< sal_mitarbeitersalaer_h >(missing.Count);

            foreach(var mitarbeiterSalaers in missing)
            {
                var item = new sal_mitarbeitersalaer_h(session);
                CopyAttributes(mitarbeiterSalaers, item, salaryCyleId);

                entries.Add(item);
            }

            session.Save(entries);
        }

        /// <summary>
        /// Finds the history row for the employment, sort key and cycle, or null; key.fk_mastelle
        /// must be set because its Key_MaStelle goes into the criteria.
        /// </summary>
        public sal_mitarbeitersalaer_h ByKey(SalaerKey key, int llKey, Session session = null)
        {
            session = session ?? XpoDefault.Session;
            var collection = new XPCollection<sal_mitarbeitersalaer_h>(session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"FkMastelle == {key.fk_mastelle.Key_MaStelle} && "+
                    $"Sortkey == {key.Sortkey} && "+
                    $"FkLohnlauf == {llKey}"),
            };

            return collection.FirstOrDefault();
        }

        /// <summary>
        /// Finds the live row by walking the composite key path; returns null when no row matches.
        /// </summary>
        public sal_mitarbeitersalaer ByKey(SalaerKey key, Session session = null)
        {
            session = session ?? XpoDefault.Session;
            var collection = new XPCollection<sal_mitarbeitersalaer>(session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"key.fk_mastelle.Key_MaStelle == {key.fk_mastelle.Key_MaStelle} && "
                    + $"key.Sortkey == {key.Sortkey} ")
            };

            return collection.FirstOrDefault();
        }


        public void ReplaceByHistory(Session session, int salaryCyleId)
        {
            // Each history row of the cycle is matched to the live row with the same employment
            // and sort key, and its values are copied back onto it.
            var collection = new XPCollection< sal_mitarbeitersalaer_h >(session)
            {
                Criteria = CriteriaOperator.Parse($"FkLohnlauf == {salaryCyleId}"),
            };

            var eintritte = collection.ToList();
            var result = new List< sal_mitarbeitersalaer >();
            foreach(var item in eintritte)
            {
                var key = new SalaerKey()
                {
                    Sortkey = item.Sortkey,
                    fk_mastelle = session.GetObjectByKey< sal_xxmitarbeiterstelle >(item.FkMastelle),
                };
                var target = this.ByKey(key, session);
                // A history row without a live counterpart is skipped, so this method never
                // creates live rows.
                if(target==null)
                {
                    continue;
                }
                this.CopyBackAttributes(session, item, target);
                result.Add(target);
            }

            session.Save(result);
        }

        /// <summary>
        /// Holds one typed row of the GetSalaryChanges query.
        /// </summary>
        private class SalaryFieldRow
        {
            public int SalaryCyleId { get; set; }
            public DateTime Abrechnungsdatum { get; set; }
            public int FKMaStelle { get; set; }
            public double Salary { get; set; }
        }

        /// <summary>
        /// Returns a change item keyed by employee id for each employee whose sort key 5001 value
        /// differs across the given cycles, and carries the value of the most recent cycle.
        /// </summary>
        public Dictionary< int, Model.BvgChangeItem > GetSalaryChanges(List<int> salaryCycleIds, List<Model.PersonProxy> activeEmployees)
        {
            // Only employments that are set are used. An empty cycle list or employment list
            // returns an empty result early, which also keeps the IN lists in the SQL from being
            // empty.
            List<int> employeeIDs=activeEmployees.Where(x=>x.StelleKey!=null).Select(x=>x.StelleKey.Value).Distinct().ToList();
            if(salaryCycleIds == null || salaryCycleIds.Count == 0 || employeeIDs.Count == 0)
            {
                return new Dictionary< int, Model.BvgChangeItem >();
            }
            // The dup subquery keeps only employments with more than one distinct Wert. For
            // example, employment 12 with 5000 in January and 5200 in February returns both rows,
            // while 5000 in both cycles returns none.
            using(Session uow = new Session())
            {
                // select distinct salaries on interval. Only if they differ.
                var sql=
                    "SELECT s1.fk_lohnlauf, sal_firmaLohnlaeufe.abrechnungsdatum, s1.FK_MaStelle, s1.Wert " +
                    "FROM sal_mitarbeitersalaer_h s1 " +
                    "INNER JOIN sal_firmaLohnlaeufe " +
                    "   ON sal_firmaLohnlaeufe.key_Lohnlauf = s1.fk_lohnlauf " +
                    "INNER JOIN (" +
                    "   SELECT s2.FK_MaStelle" +
                    "    FROM  sal_mitarbeitersalaer_h s2" +
                    "    where s2.fk_lohnlauf in ("+string.Join(",",salaryCycleIds)+")" +
                    "    and s2.SortKey = 5001" +
                    "    and s2.FK_MaStelle IN ("+string.Join(",",employeeIDs)+")" +
                    "    GROUP BY  s2.FK_MaStelle" +
                    "    HAVING COUNT(distinct s2.Wert) > 1)" +
                    " dup" +
                    "    ON  dup.FK_MaStelle = s1.FK_MaStelle" +
                    "    where s1.fk_lohnlauf in ("+string.Join(",",salaryCycleIds)+")" +
                    "   and s1.SortKey = 5001" +
            "    and s1.FK_MaStelle IN ("+string.Join(",",employeeIDs)+")" +
                    "   order by abrechnungsdatum";
                var queryResult=uow.ExecuteQueryWithMetadata(sql);
                var columnNames = queryResult.ResultSet[ 0 ].ColumnNames();
                // As in GetMissingHistory, an empty row set or one with only empty rows returns an
                // empty dictionary.
                if(queryResult.ResultSet[ 1 ].Rows.All(x => x.Values.IsNullOrEmpty()))
                {
                    return new Dictionary< int, Model.BvgChangeItem >();
                }
                var tempResult = queryResult.ResultSet[ 1 ].Rows.Where(row => row.Values.IsNotNullOrEmpty())
                    .Select(row => new SalaryFieldRow()
                    {
                        SalaryCyleId =(int)row.Values[ columnNames[ "fk_lohnlauf" ] ],
                        Abrechnungsdatum= (DateTime)row.Values[ columnNames[ "abrechnungsdatum" ] ],
                        FKMaStelle= (int)row.Values[ columnNames[ "FK_MaStelle" ] ],
                        Salary = Convert.ToDouble(row.Values[ columnNames[ "Wert" ] ])
                    }).ToList();
                // use only the latest entry for one employment
                var filtered=tempResult.GroupBy(x => x.FKMaStelle).ToDictionary(x=> x.Key,
                    y=> y.ToList().OrderByDescending(a=> a.Abrechnungsdatum).FirstOrDefault());
                // The lookup from employment to employee is built for the employments that remain
                // after filtering; the collection uses the default session.
                var employees=new XPCollection<sal_xxmitarbeiterstelle>();
                employees.Criteria = new InOperator("Key_MaStelle",
                    filtered.Keys.Distinct().ToList());
                var employeeLookup=employees.ToDictionary(x=> x.Key_MaStelle,y=> y.fk_mitarbeiter);
                var result= new Dictionary< int, Model.BvgChangeItem >();
                foreach (var entry in filtered)
                {
                    // Employments with no matching record are dropped.
                    if (employeeLookup.TryGetValue(entry.Key, out var employee))
                    {
                        // Only employees whose template is 0 are reported. In the January/February
                        // example, Value and ChangeText carry 5200.
                        if (employee.template == 0)
                        {
                            // If two employments of the same employee both qualify, the later one
                            // replaces the earlier, because the result is keyed by employee, not employment.
                            result[employee.key_mitarbeiter] = new Model.BvgChangeItem
                            {
                                FkEmploymentId = entry.Key,
                                Type = Commons.BVGChangeType.Salary,
                                SubType = 0,
                                Value = entry.Value.Salary,
                                ChangeText= string.Format(
                                    Properties.Resources.SalärFeldHistoryDao_GetSalaryChanges_Saläränderung___0_,
                                    entry.Value.Salary)
                            };
                        }

                    }
                }

                return result;
            }
        }
        
        private void CopyAttributes( sal_mitarbeitersalaer source, sal_mitarbeitersalaer_h target, int salaryCycleId )
		{
			// If either side is null, nothing is copied.
			if( target == null || source == null )
			{
                return; 
			}
			target.FkLohnlauf = salaryCycleId;
			// The id is taken from the source's composite key so that the history row repeats the
			// live key next to the cycle.
			target.FkMastelle = source.key.fk_mastelle.Key_MaStelle;
			target.Fromdate = source.fromdate;
			target.Insertdate = source.insertdate;
			target.Insertmachine = source.insertmachine;
			target.Insertuser = source.insertuser;
			target.Sortkey = source.key.Sortkey;
			target.Todate = source.todate;
			target.Wert = source.Wert;
		}
        
        /// <summary>
        /// Only values and insert metadata are copied back; the key fields stay unchanged because
        /// the target was found by them.
        /// </summary>
        private void CopyBackAttributes( Session session, sal_mitarbeitersalaer_h source, sal_mitarbeitersalaer target )
		{
			if( target == null || source == null )
			{
                return; 
			}

			target.fromdate = source.Fromdate;
			target.insertdate = source.Insertdate;
			target.insertmachine = source.Insertmachine;
			target.insertuser = source.Insertuser;
			target.todate = source.Todate;
			// A null history Wert writes 0 into the live row.
			target.Wert = Convert.ToDouble(source.Wert??0.0);
		}
        
        /// <summary>
        /// Returns all live field rows of one employment, across every sort key, for UpdateHistory.
        /// </summary>
        private List< sal_mitarbeitersalaer > SalärdataByEmployment(Session session, int employmentId)
        {
            var zeittypen = new XPCollection< sal_mitarbeitersalaer >(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_mastelle.Key_MaStelle == {employmentId}")
            };

            return zeittypen.ToList();
        }
         
    }
}

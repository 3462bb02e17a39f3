/*
 * Reads and writes the rows of sal_lohnartenIndividuelleBasen, each of which pairs a Lohnart
 * (fk_Lohnart) with a basis Lohnart (fk_basis); every method that creates rows uses firm key 1.
 * Save and the single-item Delete find one row by Lohnart, basis and firm through an XPO criteria.
 * Add, the other Delete overloads and the static Copy work on several bases of one Lohnart at
 * once. GetList reads through raw SQL that joins each basis to sal_lohnarten for its four trimmed
 * descriptions. Each method works in its own Session, a ConnectionFactory session or
 * XpoDefault.Session, and changes are written with session.Save or session.Delete while that
 * session is open.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ;
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Connection;

namespace MIVORIO.BIZ
{
    public class LohnartIndivBasen
    {
        /// <summary>
        /// Upserts one pairing. A matching firm-1 row is reused; otherwise a new one is created
        /// with key (1, LohnartKey, LohnartBasisKey). In both cases insertuser and insertdate are
        /// overwritten with the current login and time, so an existing row records its last save
        /// rather than its creation.
        /// </summary>
        public void Save(IndividualBaseSalaryItem toSave)
        {
            using (var session = new Session())
            {
                var itemCollection =
                    new XPCollection<sal_lohnartenIndividuelleBasen>(session);
                itemCollection.Criteria =
                    CriteriaOperator.Parse(
                        $"key.fk_Lohnart == {toSave.LohnartKey} && " +
                        $"key.fk_basis == {toSave.LohnartBasisKey} " +
                        "&& key.fk_Firma == 1");
                // SingleOrDefault throws if more than one row matches. The criteria covers the
                // whole composite key, so at most one row is expected.
                var iezItem = itemCollection.SingleOrDefault();
                if (iezItem == null)
                {
                    iezItem = new sal_lohnartenIndividuelleBasen(session);
                    iezItem.key = new LohnartenIndividuelleBasenKey(
                        1,
                        toSave.LohnartKey,
                        toSave.LohnartBasisKey.Value);
                }


                iezItem.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                iezItem.insertdate = DateTime.Now;
                session.Save(iezItem);
            }
        }

        /// <summary>
        /// Removes every row of one Lohnart whose basis is in basisToDelete. For example, Lohnart 5
        /// with {10, 11} deletes (5,10) and (5,11) but keeps (5,12). No firm condition is applied
        /// here.
        /// </summary>
        public void Delete(int lohnartKey, IEnumerable<int> basisToDelete)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                var itemCollection = new XPCollection<sal_lohnartenIndividuelleBasen>(session);
                itemCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"key.fk_Lohnart == {lohnartKey}"),
                    new InOperator("key.fk_basis", basisToDelete))
                    ;

                session.Delete(itemCollection);
            }
        }

        /// <summary>
        /// Ensures a firm-1 row exists for each basis in itemsToInsert. A key already in the
        /// database is fetched with GetObjectByKey and saved unchanged, so no second row is created
        /// for it. Rows created here get no insertuser or insertdate.
        /// </summary>
        public void Add(int lohnartKey, List<int> itemsToInsert)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                var batch = new List<sal_lohnartenIndividuelleBasen>(itemsToInsert.Count);
                batch.AddRange(itemsToInsert.Select(item => new LohnartenIndividuelleBasenKey(1, lohnartKey, item))
                    .Select(key =>
                    {
                        var obj = session.GetObjectByKey<sal_lohnartenIndividuelleBasen>(key) ??
                                  new sal_lohnartenIndividuelleBasen(session) { key = key };
                        return obj;
                    }));
                session.Save(batch);
            }
        }

        /// <summary>
        /// Removes the firm-1 row that matches the item's Lohnart and basis; if no such row exists,
        /// the call does nothing.
        /// </summary>
        public void Delete(IndividualBaseSalaryItem toDelete)
        {
            using (var session = new Session())
            {
                var itemCollection =
                    new XPCollection<sal_lohnartenIndividuelleBasen>(session);
                itemCollection.Criteria =
                    CriteriaOperator.Parse(
                        $"key.fk_Lohnart == {toDelete.LohnartKey} && key.fk_basis == {toDelete.LohnartBasisKey} && key.fk_Firma == 1");
                var iezItem = itemCollection.SingleOrDefault();
                if (iezItem != null)
                {
                    session.Delete(iezItem);
                }
            }
        }

        /// <summary>
        /// Loads every pairing in the table, with no firm filter, and groups the pairings by
        /// Lohnart. The join takes the descriptions from the sal_lohnarten row of the basis, not of
        /// the Lohnart itself. Pairings whose basis has no such row are dropped by the inner join.
        /// </summary>
        public Dictionary<int, List<IndividualBaseSalaryItem>> GetList()
        {
            using (var session = new Session())
            {
                var data = session.ExecuteQueryWithMetadata(
                    $" select " +
                    $"   fk_basis, " +
                    $"   fk_Lohnart, " +
                    $"   rtrim(bezeichnung0) as bezeichnung0, " +
                    $"  rtrim(bezeichnung1) as bezeichnung1, " +
                    $"  rtrim(bezeichnung2) as bezeichnung2, " +
                    $"  rtrim(bezeichnung3) as bezeichnung3 " +
                    $" from sal_lohnartenIndividuelleBasen " +
                    $"  inner join sal_lohnarten on fk_basis = Key_Lohnart"
                );
                // ResultSet[0] carries the column metadata and ResultSet[1] the data rows.
                // colNames is used to look up each column's position in a row's Values by name.
                var colNames = data.ResultSet[0].ColumnNames();

                if (data.ResultSet[1].Rows.Length == 0)
                {
                    return new Dictionary<int, List<IndividualBaseSalaryItem>>();
                }

                var items = new List<IndividualBaseSalaryItem>();

                foreach (var row in data.ResultSet[1].Rows)
                {

                    // The int casts expect fk_basis and fk_Lohnart to come back from the query as
                    // int values.
                    items.Add(new IndividualBaseSalaryItem()
                    {
                        LohnartBasisKey = (int)row.Values[colNames["fk_basis"]],
                        LohnartKey = (int)row.Values[colNames["fk_Lohnart"]],
                        Bezeichnung0 = (string)row.Values[colNames["bezeichnung0"]],
                        Bezeichnung1 = (string)row.Values[colNames["bezeichnung1"]],
                        Bezeichnung2 = (string)row.Values[colNames["bezeichnung2"]],
                        Bezeichnung3 = (string)row.Values[colNames["bezeichnung3"]]
                    });
                }

                // Example: rows (basis 10, Lohnart 5), (basis 11, Lohnart 5) and (basis 10,
                // Lohnart 7) give {5: [10, 11], 7: [10]}.
                return items.GroupBy(x => x.LohnartKey).ToDictionary(x => x.Key, y => y.ToList());


            }
        }

        /// <summary>
        /// Runs the same query as the parameterless GetList, restricted to one Lohnart, and returns
        /// the rows as a flat list; an empty result gives an empty list.
        /// </summary>
        public List<IndividualBaseSalaryItem> GetList(int loa)
        {
            using (var session = new Session())
            {
                var data = session.ExecuteQueryWithMetadata(
                     $" select " +
                    $"   fk_basis, " +
                    $"   fk_Lohnart, " +
                    $"   rtrim(bezeichnung0) as bezeichnung0, " +
                    $"  rtrim(bezeichnung1) as bezeichnung1, " +
                    $"  rtrim(bezeichnung2) as bezeichnung2, " +
                    $"  rtrim(bezeichnung3) as bezeichnung3 " +
                    $" from sal_lohnartenIndividuelleBasen " +
                    $"   inner join sal_lohnarten on fk_basis = Key_Lohnart " +
                    $" where fk_Lohnart = {loa} "
                );
                var colNames = data.ResultSet[0].ColumnNames();

                if (data.ResultSet[1].Rows.Length == 0)
                {
                    return new List<IndividualBaseSalaryItem>();
                }

                var items = new List<IndividualBaseSalaryItem>();

                foreach (var row in data.ResultSet[1].Rows)
                {

                    items.Add(new IndividualBaseSalaryItem()
                    {
                        LohnartBasisKey = (int)row.Values[colNames["fk_basis"]],
                        LohnartKey = (int)row.Values[colNames["fk_Lohnart"]],
                        Bezeichnung0 = (string)row.Values[colNames["bezeichnung0"]],
                        Bezeichnung1 = (string)row.Values[colNames["bezeichnung1"]],
                        Bezeichnung2 = (string)row.Values[colNames["bezeichnung2"]],
                        Bezeichnung3 = (string)row.Values[colNames["bezeichnung3"]]
                    });
                }

                return items;
            }
        }


        /// <summary>
        /// Deletes all rows of the Lohnart through the collection built by Data, whatever their
        /// basis or firm.
        /// </summary>
        public void Delete(int key)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                var itemCollection = Data(session, key);
                session.Delete(itemCollection);
            }
        }

        /// <summary>
        /// Duplicates every basis row of oldKey for newKey under firm 1, keeping fk_basis and
        /// todate and stamping the current user and time. Without a session argument it works in
        /// XpoDefault.Session, which is not disposed here. A caller can pass its own session so
        /// that the copies are saved within it.
        /// </summary>
        public static void Copy(int oldKey, int newKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var itemCollection = new XPCollection<sal_lohnartenIndividuelleBasen>(session);
            itemCollection.Criteria = CriteriaOperator.Parse($"key.fk_Lohnart == {oldKey} ");
            // ToList loads the source rows once before the copies are built from them.
            var items = itemCollection.ToList();
            var batch = new List<sal_lohnartenIndividuelleBasen>(items.Count);
            batch.AddRange(items.Select(item =>
                new sal_lohnartenIndividuelleBasen(session)
                {
                    key = new LohnartenIndividuelleBasenKey()
                    {
                        fk_Firma = 1,
                        fk_Lohnart = newKey,
                        fk_basis = item.key.fk_basis,
                    },
                    insertdate = DateTime.Now,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    todate = item.todate
                }));
            session.Save(batch);
        }

        /// <summary>
        /// Groups every row, across all firms, by Lohnart and returns live persistent objects of
        /// XpoDefault.Session. Reload makes the collection load its contents from the database.
        /// </summary>
        public Dictionary<int, List<sal_lohnartenIndividuelleBasen>> BasenByLohnarten()
        {
            var iezCollection = new XPCollection<sal_lohnartenIndividuelleBasen>(XpoDefault.Session);
            iezCollection.Reload();
            return iezCollection.GroupBy(x => x.key.fk_Lohnart)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Returns each Lohnart key mapped to the list of its basis keys, for example {5: [10,
        /// 11]}. ToList loads the rows before the session is disposed at the end of the using
        /// block.
        /// </summary>
        public Dictionary<int, List<int>> GetZugewieseneBasen()
        {
            using (var s = new Session())
            {
                var iezCollection = new XPCollection<sal_lohnartenIndividuelleBasen>(s);
                return iezCollection.ToList().GroupBy(x => x.key.fk_Lohnart)
                    .ToDictionary(g => g.Key, g => g.Select(i=>i.key.fk_basis).ToList());    
            }
        }

        /// <summary>
        /// Builds the collection of all rows for one Lohnart, sorted by basis in ascending order.
        /// DeleteObjectOnRemove makes removing an object from this collection delete it as well.
        /// </summary>
        private XPCollection<sal_lohnartenIndividuelleBasen> Data(Session session, int loa)
        {
            var itemCollection = new XPCollection<sal_lohnartenIndividuelleBasen>(session);
            itemCollection.Criteria = CriteriaOperator.Parse($"key.fk_Lohnart == {loa} ");
            itemCollection.Sorting.Add(new SortProperty("key.fk_basis", DevExpress.Xpo.DB.SortingDirection.Ascending));
            itemCollection.DeleteObjectOnRemove = true;
            return itemCollection;
        }
    }
}

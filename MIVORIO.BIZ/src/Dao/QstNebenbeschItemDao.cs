/*
 * Reads and writes the item rows that belong to a secondary-employment record, linked through
 * FKQstnebenbeschId. One lookup returns raw persistent objects for several parent ids in the
 * caller's session; the others open their own unit of work and map to or from
 * QstNebenbeschäftigungsItem models. Save inserts or updates a row and writes the stored Id back
 * onto the model.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class QstNebenbeschItemDao
    {
        public List<sal_qstnebenbeschitem> Get(Session session, List<int> qstNebenbeschäftigungIds)
        {
            // A null or empty id list returns an empty list straight away, so no query with an
            // empty IN list is run.
            if (qstNebenbeschäftigungIds.IsNullOrEmpty()) return new List<sal_qstnebenbeschitem>();

            var col = new XPCollection<sal_qstnebenbeschitem>(session)
            {
                Criteria = new InOperator(nameof(sal_qstnebenbeschitem.FKQstnebenbeschId), qstNebenbeschäftigungIds)
            };
            return col.ToList();
        }
        /// <summary>
        /// The rows are mapped to models before the unit of work is disposed, so the caller gets
        /// only detached models.
        /// </summary>
        public List<QstNebenbeschäftigungsItem> Get(int qstNebenbeschäftigungId)
        {
            using (var uow = new UnitOfWork())
            {
                var col = new XPCollection<sal_qstnebenbeschitem>(uow)
                {
                    Criteria = CriteriaOperator.Parse($"FKQstnebenbeschId = {qstNebenbeschäftigungId}")
                };

                return new List<QstNebenbeschäftigungsItem>(col.ToList().ConvertAll(x => new QstNebenbeschäftigungsItem()
                {
                    Pensum = x.Pensum,
                    QstLohn = x.Qstlohn,
                    Bezeichnung = x.Bezeichnung,
                    FKQstNebenBeschäftigungId = x.FKQstnebenbeschId,
                    Id = x.Id
                }));
            }
        }

        public void Delete(QstNebenbeschäftigungsItem item)
        {
            using (var uow = new UnitOfWork())
            {
                // An id with no row is ignored; the commit still runs.
                uow.GetObjectByKey<sal_qstnebenbeschitem>(item.Id)?.Delete();
                uow.CommitChanges();
            }
        }

        public void Save(QstNebenbeschäftigungsItem item)
        {
            using (var uow = new UnitOfWork())
            {
                // An item whose Id matches no row is inserted as a new row.
                var maybeDataObject = uow.GetObjectByKey<sal_qstnebenbeschitem>(item.Id);
                if (maybeDataObject == null)
                {
                    maybeDataObject = new sal_qstnebenbeschitem(uow);
                }
                else
                {
                    maybeDataObject.Id = item.Id;
                }

                maybeDataObject.Pensum = item.Pensum;
                maybeDataObject.Qstlohn = item.QstLohn;
                maybeDataObject.Bezeichnung = item.Bezeichnung;
                maybeDataObject.FKQstnebenbeschId = item.FKQstNebenBeschäftigungId;
                

                maybeDataObject.Save();
                uow.CommitChanges();

                // The key is copied back so that saving the same item again updates the row
                // instead of adding another.
                item.Id = maybeDataObject.Id;
            }
        }
    }
}

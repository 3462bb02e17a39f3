/*
 * Reads and writes the rows of a table keyed to an insurance history (sal_versicherungenHist),
 * ordered by their Zeile number. Rows with Code "VK" carry an administrative-cost value and get
 * dedicated getters and a setter. Copy rebuilds one history's rows from another history. Static
 * members work on a passed or default session. The instance methods that take DynAhv models open a
 * short-lived Session each.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class DynAHV : BaseDao<sal_dynahv, int>
    {
        /// <summary>
        /// Next key is the highest stored Key_dynahv plus one, computed on the default session.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            return new XPQuery<sal_dynahv>(XpoDefault.Session).Max(t => t.Key_dynahv) + 1;
        }

        public static XPCollection<sal_dynahv> Data(sal_versicherungenHist hist)
        {
            return Data(XpoDefault.Session, hist);
        }

        /// <summary>
        /// Rows of one history, highest Zeile first. DeleteObjectOnRemove makes removing an item
        /// from the returned collection delete that row.
        /// </summary>
        public static XPCollection<sal_dynahv> Data(Session session, sal_versicherungenHist hist)
        {
            var data = new XPCollection<sal_dynahv>(session);
            data.Criteria =
                new BinaryOperator("fk_versichhist", hist, BinaryOperatorType.Equal);

            data.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Descending));
            data.DeleteObjectOnRemove = true;
            data.Reload();
            return data;
        }

        public static sal_dynahv GetItem(sal_versicherungenHist hist, int zeile)
        {
            return GetItem(XpoDefault.Session, hist, zeile);
        }

        /// <summary>
        /// SingleOrDefault returns null when no row matches, but throws if the same history holds
        /// two rows with this Zeile.
        /// </summary>
        public static sal_dynahv GetItem(Session session, sal_versicherungenHist hist, int zeile)
        {
            var data = new XPCollection<sal_dynahv>(session);
            data.Criteria = CriteriaOperator.Parse($"fk_versichhist.key_versicherungshist == {hist.key_versicherungshist} && Zeile=={zeile}");
            data.Reload();
            return data.SingleOrDefault();
        }

        /// <summary>
        /// Replaces all rows of neu with copies of the non-archived rows of alt. The remark fields
        /// are reset to empty strings, and the original Zeile values are kept so ordering carries
        /// over.
        /// </summary>
        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu)
        {
            //delete all entries on the history
            var currentDynAhv = Data(session, neu);
            if (currentDynAhv.Any())
            session.Delete(currentDynAhv);            

            var collection = Data(session, alt).Where(x => x.Archived == false).ToList();

            var toSave = new List<sal_dynahv>(collection.Count);
             toSave.AddRange(collection.Where(i => i.Archived == false).Select(i => new sal_dynahv(session)
             {
                 fk_versichhist = neu,
                 Bemerkung0 = string.Empty,
                 Bemerkung1 = string.Empty,
                 Bemerkung2 = string.Empty,
                 Bemerkung3 = string.Empty,
                 AG_m = i.AG_m,
                 AG_w = i.AG_w,
                 AN_m = i.AN_m,
                 AN_w = i.AN_w,
                 Bezeichnung0 = i.Bezeichnung0,
                 Bezeichnung1 = i.Bezeichnung1,
                 Bezeichnung2 = i.Bezeichnung2,
                 Bezeichnung3 = i.Bezeichnung3,
                 Code = i.Code,
                 Zeile = i.Zeile,
                 Lohn_ab = i.Lohn_ab,
                 Lohn_bis = i.Lohn_bis
             }));


            session.Save(toSave);
        }


        /// <summary>
        /// Filters by comparing the foreign key to the raw id and sorts by key, not by Zeile.
        /// </summary>
        public List<sal_dynahv> GetListMitVK(int versHistoryId, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            XPCollection<sal_dynahv> list = new XPCollection<sal_dynahv>(session);
            list.Criteria = new BinaryOperator("fk_versichhist", versHistoryId);
            list.Sorting.Add(new SortProperty("Key_dynahv", DevExpress.Xpo.DB.SortingDirection.Ascending));
            list.Reload();
            return list.ToList();
        }

        /// <summary>
        /// Returns the first row coded "VK" for the history, or null when the history has none.
        /// </summary>
        public sal_dynahv GetVerwaltungskostenItem(Session session, int versHistoryId)
        {
            var infos = new XPCollection<sal_dynahv>(session);
            infos.Criteria =
                CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.key_versicherungshist == versHistoryId && x.Code == "VK");
            infos.Reload();
            return infos.FirstOrDefault();
        }

        /// <summary>
        /// Reads only AG_m. A missing VK row yields null rather than zero.
        /// </summary>
        public double? GetVerwaltungskostenValue(int versHistoryId)
        {
            using (var session = new Session())
            {
               var info = GetVerwaltungskostenItem(session, versHistoryId);
               return info?.AG_m;
            }
        }
        /// <summary>
        /// Writes the same value to both AG_m and AG_w. If the history has no VK row, nothing is
        /// created and the call does nothing.
        /// </summary>
        public void SetVerwaltungskostenValue(int versHistoryId, double value)
        {
            using (var session = new Session())
            {
                var info = GetVerwaltungskostenItem(session, versHistoryId);
                if (info == null)
                    return;

                info.AG_m = value;
                info.AG_w = value;
                info.Save();
            }
        }

        /// <summary>
        /// Same as GetByHistory but leaves out the VK row. Sorting by Zeile happens in memory after
        /// conversion to DynAhv.
        /// </summary>
        public List<DynAhv> GetByHistoryOhneVK(VersHistory hist)
        {
            using (var session = new Session())
            {
                XPCollection<sal_dynahv> infos;
                infos = new XPCollection<sal_dynahv>(session);
                infos.Criteria =
                    CriteriaOperator.FromLambda<sal_dynahv>(
                        x => x.fk_versichhist.key_versicherungshist == hist.Id && x.Code != "VK");
                return infos.ToList().ConvertAll(x => new DynAhv(x)).OrderBy(x => x.Zeile).ToList();
            }
        }
        public List<DynAhv> GetByHistory(VersHistory hist)
        {
            using (var session = new Session())
            {
                XPCollection<sal_dynahv> infos;
                infos = new XPCollection<sal_dynahv>(session);
                infos.Criteria =
                    CriteriaOperator.FromLambda<sal_dynahv>(
                        x => x.fk_versichhist.key_versicherungshist == hist.Id);
                return infos.ToList().ConvertAll(x => new DynAhv(x)).OrderBy(x => x.Zeile).ToList();
            }
        }

        /// <summary>
        /// An Id with no stored row is ignored silently.
        /// </summary>
        public void Delete(DynAhv toDelete)
        {
            using (var session = new Session())
            {
                var row = session.GetObjectByKey<sal_dynahv>(toDelete.Id);
                if (row == null)
                    return;

                row.Delete();
            }
        }

        /// <summary>
        /// Acts as an upsert: an unknown Id creates a new row, otherwise the existing row is
        /// overwritten field by field.
        /// </summary>
        public void Save(DynAhv data)
        {
            using (var session = new Session())
            {
                var row = session.GetObjectByKey<sal_dynahv>(data.Id);
                if (row == null)
                    row = new sal_dynahv(session);

                row.Bezeichnung0 = data.Bezeichnung0;
                row.Bezeichnung1 = data.Bezeichnung1;
                row.Bezeichnung2 = data.Bezeichnung2;
                row.Bezeichnung3 = data.Bezeichnung3;
                row.AG_m = data.AgM;
                row.AG_w = data.AgW;
                row.AN_m = data.AnM;
                row.AN_w = data.AnW;
                row.Lohn_ab = data.LohnAb;
                row.Lohn_bis = data.LohnBis;
                row.Archived = data.Archived;
                row.Code = data.Code;
                row.Bemerkung0 = data.Bemerkung0;
                row.Bemerkung1 = data.Bemerkung1;
                row.Bemerkung2 = data.Bemerkung2;
                row.Bemerkung3 = data.Bemerkung3;
                row.Zeile = data.Zeile;
                // The history link is looked up by key in this session. If no history has that
                // key, the row is saved with no history.
                row.fk_versichhist = session.GetObjectByKey<sal_versicherungenHist>(data.VersicherungHistory);
                row.Save();
            }
        }
    }
}

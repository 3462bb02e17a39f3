/*
 * Manages contribution table rows (sal_dynahv) that belong to an insurance history entry,
 * including the row with code "VK" that holds the administrative cost. Static methods read rows or
 * copy them from one history to another inside a caller's session. Instance methods open their own
 * sessions to read rows as API models, to delete or save single rows, and to read or set the "VK"
 * value. A row is identified either by its key or by the pair of history and Zeile.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class DynAHV : BaseDao<sal_dynahv, int>
    {
        public override int GetNextKey(object arg = null)
        {
            // The next key is the highest stored Key_dynahv plus one, read through the shared
            // default session.
            return new XPQuery<sal_dynahv>(XpoDefault.Session).Max(t => t.Key_dynahv) + 1;
        }

        public static XPCollection<sal_dynahv> Data(sal_versicherungenHist hist)
        {
            return Data(XpoDefault.Session, hist);
        }

        public static XPCollection<sal_dynahv> Data(Session session, sal_versicherungenHist hist)
        {
            var data = new XPCollection<sal_dynahv>(session);
            // Rows are listed newest line first by sorting Zeile descending. Removing a row from
            // the returned collection deletes it in XPO.
            data.Criteria = new BinaryOperator("fk_versichhist", hist, BinaryOperatorType.Equal);
            data.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Descending));
            data.DeleteObjectOnRemove = true;
            data.Reload();
            return data;
        }

        public static sal_dynahv GetItem(sal_versicherungenHist hist, int zeile)
        {
            return GetItem(XpoDefault.Session, hist, zeile);
        }

        public static sal_dynahv GetItem(Session session, sal_versicherungenHist hist, int zeile)
        {
            XPCollection<sal_dynahv> data = new XPCollection<sal_dynahv>(session);
            // The history key and line number are put directly into the criteria text.
            // SingleOrDefault throws if two rows share the same history and Zeile.
            data.Criteria = CriteriaOperator.Parse($"fk_versichhist.key_versicherungshist == {hist.key_versicherungshist} && Zeile=={zeile}");
            data.Reload();
            return data.SingleOrDefault();
        }

        /// <summary>
        /// Kopiert von alten Versicherungen die Version in die neue
        /// </summary>
        /// <param name="alt"></param>
        /// <param name="neu"></param>
        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu)
        {
            // Specify the unit of work object
            Session unitOfWork = session;

            // delete old
            XPCollection<sal_dynahv> oldData = Data(unitOfWork, neu);
            // The target history's rows are deleted first, so repeated copies replace rather than
            // duplicate.
            if (oldData.Any())
            {
                unitOfWork.Delete(oldData);
            }

            List<sal_dynahv> d = Data(unitOfWork, alt).Where(x => !x.Archived).ToList();
            List<sal_dynahv> list = new List<sal_dynahv>(d.Count);

            // Only non-archived rows are copied. Amounts, labels, codes and wage limits carry
            // over, remarks are cleared to empty strings, and Archived is left at its default on
            // the new rows.
            list.AddRange(d.Where(i => !i.Archived).Select(i => new sal_dynahv(unitOfWork)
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
            // Deletes and new rows are only queued in the caller's session or unit of work. They
            // are persisted when the caller commits.
            unitOfWork.Save(list);
        }

        /// <summary>
        /// Unlike Data, this includes archived rows and orders them by Key_dynahv ascending. The
        /// "VK" row is kept.
        /// </summary>
        public List<sal_dynahv> GetListMitVK(int versHistoryId, Session session = null)
        {
            if (session is null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_dynahv> data = new XPCollection<sal_dynahv>(session);
            data.Criteria = new BinaryOperator("fk_versichhist", versHistoryId, BinaryOperatorType.Equal);
            data.Sorting.Add(new SortProperty("Key_dynahv", DevExpress.Xpo.DB.SortingDirection.Ascending));
            data.Reload();
            return data.ToList();
        }

        public sal_dynahv GetVerwaltungskostenItem(Session session, int versHistoryId)
        {
            XPCollection<sal_dynahv> xpc1 = new XPCollection<sal_dynahv>(session);
            // Only the first row with code "VK" is returned. Without such a row the result is
            // null.
            xpc1.Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.key_versicherungshist == versHistoryId && x.Code == "VK");
            XPCollection<sal_dynahv> dynData = xpc1;
            dynData.Reload();
            return dynData.FirstOrDefault();
        }

        /// <summary>
        /// The administrative cost is read from AG_m. Null means the history has no "VK" row.
        /// </summary>
        public double? GetVerwaltungskostenValue(int versHistoryId)
        {
            double? result;
            using (Session session = new Session())
            {
                sal_dynahv dyn = GetVerwaltungskostenItem(session, versHistoryId);
                double? num;
                if (dyn == null)
                {
                    result = null;
                    num = result;
                }
                else
                {
                    num = dyn.AG_m;
                }
                result = num;
            }
            return result;
        }

        /// <summary>
        /// The value goes into both AG_m and AG_w. If no "VK" row exists, nothing is created and
        /// the call does nothing.
        /// </summary>
        public void SetVerwaltungskostenValue(int versHistoryId, double value)
        {
            using (Session session = new Session())
            {
                sal_dynahv item = GetVerwaltungskostenItem(session, versHistoryId);
                if (item != null)
                {
                    item.AG_m = value;
                    item.AG_w = value;
                    item.Save();
                }
            }
        }

        /// <summary>
        /// Archived rows are filtered out after conversion to DynAhv, and the rest are ordered by
        /// Zeile ascending. This also leaves out the administrative cost row.
        /// </summary>
        public List<MIVORIO.BIZ.Model.DynAhv> GetByHistoryOhneVK(VersHistory hist)
        {
            using (Session session = new Session())
            {
                XPCollection<sal_dynahv> xpc1 = new XPCollection<sal_dynahv>(session);
                xpc1.Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.key_versicherungshist == hist.Id && x.Code != "VK");
                XPCollection<sal_dynahv> dynData = xpc1;
                return (from x in dynData.ToList().ConvertAll(x => new MIVORIO.BIZ.Model.DynAhv(x))
                        where !x.Archived
                        orderby x.Zeile
                        select x).ToList();
            }
        }

        public List<MIVORIO.BIZ.Model.DynAhv> GetByHistory(VersHistory hist)
        {
            using (Session session = new Session())
            {
                XPCollection<sal_dynahv> xpc1 = new XPCollection<sal_dynahv>(session);
                xpc1.Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.key_versicherungshist == hist.Id);
                XPCollection<sal_dynahv> dynData = xpc1;
                return (from x in dynData.ToList().ConvertAll(x => new MIVORIO.BIZ.Model.DynAhv(x))
                        where !x.Archived
                        orderby x.Zeile
                        select x).ToList();
            }
        }

        /// <summary>
        /// The row is found by line number and history, not by key. If none matches, the call
        /// returns silently.
        /// </summary>
        public void Delete(MIVORIO.BIZ.Model.DynAhv toDelete)
        {
            using (Session session = new Session())
            {
                sal_dynahv one = session.FindObject<sal_dynahv>(
                    CriteriaOperator.Parse("Zeile == ? and fk_versichhist = ?", toDelete.Zeile, toDelete.VersicherungHistory)
                );

                if (one == null)
                {
                    return;
                }

                one.Delete();
            }
        }

        public void Save(MIVORIO.BIZ.Model.DynAhv data)
        {
            using (Session session = new Session())
            {
                // An Id with no stored row produces a new sal_dynahv in this session, so one
                // method serves both insert and update.
                sal_dynahv item = session.GetObjectByKey<sal_dynahv>(data.Id) ?? new sal_dynahv(session);
                item.Bezeichnung0 = data.Bezeichnung0;
                item.Bezeichnung1 = data.Bezeichnung1;
                item.Bezeichnung2 = data.Bezeichnung2;
                item.Bezeichnung3 = data.Bezeichnung3;
                item.AG_m = data.AgM;
                item.AG_w = data.AgW;
                item.AN_m = data.AnM;
                item.AN_w = data.AnW;
                item.Lohn_ab = data.LohnAb;
                item.Lohn_bis = data.LohnBis;
                item.Archived = data.Archived;
                item.Code = data.Code;
                item.Bemerkung0 = data.Bemerkung0;
                item.Bemerkung1 = data.Bemerkung1;
                item.Bemerkung2 = data.Bemerkung2;
                item.Bemerkung3 = data.Bemerkung3;
                item.Zeile = data.Zeile;
                // The history is resolved again in this session, because objects from another
                // session cannot be assigned here.
                item.fk_versichhist = session.GetObjectByKey<sal_versicherungenHist>(data.VersicherungHistory);
                item.Save();
            }
        }
    }
}

/*
 * Manages the sal_dynahv detail rows that belong to one insurance history entry. Data builds a
 * collection filtered by fk_versichhist and sorted by Code, and Save hands that current state,
 * together with the caller's desired list, to PersistCollectionHandler. Copy clones the
 * non-archived rows from one history entry to another, but only while the target has none yet.
 * SetArchived flags and saves a single row, and GetNextKey and MaxZeile derive the next number
 * from the current maximum.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Linq;
using DevExpress.Xpo.DB;
using static MIVORIO.BIZ.BizHelper;

namespace MIVORIO.BIZ
{
    public class DynBVG
    {
        public static XPCollection<sal_dynahv> Data(sal_versicherungenHist hist)
        {
            return Data(XpoDefault.Session, hist);
        }

        /// <summary>
        /// Because DeleteObjectOnRemove is set, removing a row from the returned collection deletes
        /// it in the database.
        /// </summary>
        public static XPCollection<sal_dynahv> Data(Session session, sal_versicherungenHist hist)
        {
            var cl = new XPCollection<sal_dynahv>(session)
            {
                Criteria = new BinaryOperator("fk_versichhist", hist, BinaryOperatorType.Equal)
            };
            cl.Sorting.Add(new SortProperty("Code", SortingDirection.Ascending));
            cl.DeleteObjectOnRemove = true;
            return cl;
        }

        public void SetArchived(sal_dynahv item, bool archived)
        {
            item.Archived = archived;
            item.Save();
        }

        public int GetNextKey(object arg = null)
        {
            // The next key is the highest Key_dynahv across all rows plus one, so a maximum of 41
            // gives 42.
            return new XPQuery<sal_dynahv>(XpoDefault.Session).Max(t => t.Key_dynahv) + 1;
        }

        public static int MaxZeile(sal_versicherungenHist hist)
        {
            // The row number is scoped to one history entry: if that entry's highest Zeile is 7,
            // the result is 8.
            return new XPQuery<sal_dynahv>(XpoDefault.Session).Where(t => t.fk_versichhist == hist).Select(t => t.Zeile).ToList().DefaultIfEmpty().Max() + 1;
        }

        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu)
        {
            // This guard makes repeated calls harmless, because a target that already has rows is
            // never filled twice.
            if (Data(session, neu).Any())
            {
                return;
            }

            var oldList = Data(session, alt).Where(x => !x.Archived).ToList();
            var newList = new List<sal_dynahv>(oldList.Count);
            foreach (sal_dynahv qDynHv in oldList)
            {
                // Properties are copied onto a new object bound to the given session. The history
                // link is then pointed at the new entry and Bemerkung is cleared, so remarks are
                // not carried over.
                var dynHv = GenericConverter<sal_dynahv, sal_dynahv>.Convert(qDynHv, new sal_dynahv(session));
                dynHv.fk_versichhist = neu;
                dynHv.Bemerkung = string.Empty;
                newList.Add(dynHv);
            }
            // All clones are saved in one call on the caller's session.
            session.Save(newList);
        }

        public void Save(sal_versicherungenHist hist, List<sal_dynahv> toSave)
        {
            // The stored rows are read through the default session and compared with toSave by the
            // handler.
            new PersistCollectionHandler<sal_dynahv>(Data(hist).ToList(), toSave).Execute();
        }
    }
}

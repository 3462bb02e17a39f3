/*
 * Manages the sal_dynahv detail rows of one insurance history entry, grouped by the first
 * character of their Code. Data returns the rows as a sorted list. Filter narrows them to one
 * group, which SetArchived and UpdatePG then change and save through the default session.
 * GetKTGItems flattens the rows into KTGItems for display, and Copy, Save, GetNextKey and MaxZeile
 * work as they do for the BVG rows.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static MIVORIO.BIZ.BizHelper;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;

    public class DynKTG
    {
        /// <summary>
        /// The key is the highest Key_dynahv across all rows plus one.
        /// </summary>
        public int GetNextKey(object arg = null)
        {
            return new XPQuery<sal_dynahv>(XpoDefault.Session).Max(t => t.Key_dynahv) + 1;
        }

        public static List<sal_dynahv> Data(sal_versicherungenHist hist)
        {
            return Data(XpoDefault.Session, hist);
        }

        /// <summary>
        /// The result is a materialized list, so removing an item from it deletes nothing even
        /// though the collection sets DeleteObjectOnRemove.
        /// </summary>
        public static List<sal_dynahv> Data(Session session, sal_versicherungenHist hist)
        {
            var cl = new XPCollection<sal_dynahv>(session)
            {
                Criteria = new BinaryOperator("fk_versichhist", hist, BinaryOperatorType.Equal)
            };
            cl.Sorting.Add(new SortProperty("Code", SortingDirection.Ascending));
            cl.DeleteObjectOnRemove = true;
            return cl.ToList();
        }

        /// <summary>
        /// Keeps rows whose Code starts with the same character as pg; for example, code "A12"
        /// matches pg "A". Rows with a null or empty Code are dropped, and an empty pg throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static List<sal_dynahv> Filter(IEnumerable<sal_dynahv> original, string pg)
        {
            return original.Where(x => !string.IsNullOrEmpty(x.Code) && x.Code.Substring(0, 1) == pg.Substring(0, 1))
              .ToList();
        }

        /// <summary>
        /// Sets the flag on every row of one group and saves them together.
        /// </summary>
        public void SetArchived(sal_versicherungenHist hist, string pg, bool archived)
        {
            var list = Filter(Data(hist), pg);
            foreach (var qDynHv in list)
            {
                qDynHv.Archived = archived;
            }

            XpoDefault.Session.Save(list);
        }

        public void SetArchived(sal_dynahv item)
        {
            item.Archived = true;
            item.Save();
        }

        public static List<KTGItems> GetKTGItems(sal_versicherungenHist hist)
        {
            // The label joins Zeile minus one with the description, so Zeile 3 with Bezeichnung
            // "X" gives "2, X".
            return Data(hist).Select(item => new KTGItems
            {
                Zeile = item.Zeile, Code = (item.Zeile - 1).ToString() + ", " + item.Bezeichnung, Bezeichnung = item.Bezeichnung, Archived = item.Archived
            }).ToList();
        }

        /// <summary>
        /// Selects the rows whose Code starts with the old PG's first character. In each of
        /// them, every occurrence of the old PG's first character is replaced with the new one. For
        /// example, with old "A" and new "B", the code "A1" becomes "B1".
        /// </summary>
        public void UpdatePG(sal_versicherungenHist versHistory, sal_firmaversicherungen fVers, string newPG)
        {
            var list = Filter(Data(versHistory), fVers.PG);

            foreach (var qDynHv in list)
            {
                qDynHv.Code = qDynHv.Code.Replace(fVers.PG[0], newPG[0]);
            }
            XpoDefault.Session.Save(list);
        }

        public static int MaxZeile(sal_versicherungenHist hist)
        {
            // The result is the highest Zeile of this history entry plus one.
            return (new XPQuery<sal_dynahv>(XpoDefault.Session).Where(t => t.fk_versichhist == hist).Max(t => (int?)t.Zeile) ?? 0) + 1;
        }

        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu)
        {
            // The copy is skipped when the target entry already has rows, so it is never
            // duplicated.
            if (Data(session, neu).Any())
            {
                return;
            }

            var oldList = Data(session, alt).Where(x => !x.Archived).ToList();
            var newList = new List<sal_dynahv>(oldList.Count);
            foreach (sal_dynahv qDynHv in oldList)
            {
                var dynHv = GenericConverter<sal_dynahv, sal_dynahv>.Convert(qDynHv, new sal_dynahv(session));
                dynHv.fk_versichhist = neu;
                // Remarks are cleared on every clone.
                dynHv.Bemerkung = string.Empty;
                newList.Add(dynHv);
            }
            session.Save(newList);
        }

        public void Save(sal_versicherungenHist hist, List<sal_dynahv> toSave)
        {
            // Hands the current and the desired rows to PersistCollectionHandler, which applies
            // the changes.
            new PersistCollectionHandler<sal_dynahv>(Data(hist).ToList(), toSave).Execute();
        }

        /// <summary>
        /// A flat row for display, with Code already formatted as the row number and description.
        /// </summary>
        public class KTGItems
        {
            public int Zeile { get; set; }

            public string Code { get; set; }

            public string Bezeichnung { get; set; }

            public bool Archived { get; set; }
        }
    }
}

/*
 * Handles sal_dynsuva rows that belong to a sal_versicherungenHist, each identified within its
 * history by Zeile. The static GetItem, Data and Copy work on persistent objects in a given or
 * default session. The instance Save, Delete and GetByHistory open their own Session and exchange
 * Model.DynUvg objects. Copy relies on Data both to clear the target history and to read the
 * source, then clones the source's non-archived rows with their remarks blanked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ {
    public class DynSUVA : MIVORIO.BIZ.Dao.BaseDao<sal_dynsuva, int> {
        public override int GetNextKey(object arg = null) {
            return new XPQuery<sal_dynsuva>(XpoDefault.Session).Max(t => t.Key_dynsuva) + 1;
        }

        public static sal_dynsuva GetItem(Session session, sal_versicherungenHist hist, int zeile) {
            // The history key and Zeile are embedded in the criteria string as literals.
            // FirstOrDefault returns the first match or null, so a duplicated Zeile does not throw
            // here.
            var xpc = new XPCollection<sal_dynsuva>(session, CriteriaOperator.Parse($"fk_versichhist.key_versicherungshist == {hist.key_versicherungshist} && Zeile=={zeile}"));
            xpc.Reload();
            return xpc.FirstOrDefault();
        }

        public static XPCollection<sal_dynsuva> Data(sal_versicherungenHist hist) {
            return MIVORIO.BIZ.DynSUVA.Data(XpoDefault.Session, hist);
        }
        public static XPCollection<sal_dynsuva> Data(Session session, sal_versicherungenHist hist) {
            XPCollection<sal_dynsuva> xpc = new XPCollection<sal_dynsuva>(session, new BinaryOperator("fk_versichhist", hist));
            // Unlike GetByHistory, this collection is sorted by Zeile from highest to lowest.
            xpc.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Descending));
            // Removing an item from the returned collection also deletes its row in the database.
            xpc.DeleteObjectOnRemove = true;
            xpc.Reload();
            return xpc;
        }

        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu) {
            // The target history's existing rows are deleted first, so the copy replaces them
            // instead of adding to them.
            var odl = MIVORIO.BIZ.DynSUVA.Data(session, neu);
            if (odl.Any()) {
                session.Delete(odl);
            }

            var lodl = MIVORIO.BIZ.DynSUVA.Data(session, alt)
                .Where(x => !x.Archived).ToList();
            var src = new List<sal_dynsuva>(lodl.Count);
            // Bemerkung0 to Bemerkung3 are reset to empty rather than copied. Archived is not set,
            // so each clone keeps the value a new sal_dynsuva starts with; all other listed
            // fields, including Zeile, come from the source row.
            src.AddRange(lodl.Where(i => !i.Archived).Select(i => new sal_dynsuva(session)
            {
                fk_versichhist = neu,
                Bemerkung0 = String.Empty,
                Bemerkung1 = String.Empty,
                Bemerkung2 = String.Empty,
                Bemerkung3 = String.Empty,

                Zeile = i.Zeile,
                BUAG_m = i.BUAG_m,
                BUAG_w = i.BUAG_w,
                Bezeichnung1 = i.Bezeichnung1,
                Bezeichnung2 = i.Bezeichnung2,
                Bezeichnung3 = i.Bezeichnung3,
                Bezeichnung0 = i.Bezeichnung0,
                Code = i.Code,
                NBUAG_m = i.NBUAG_m,
                NBUAG_w = i.NBUAG_w,
                NBUAN_m = i.NBUAN_m,
                NBUAN_w = i.NBUAN_w,
            }));

            session.Save(src);
        }

        public List<MIVORIO.BIZ.Model.DynUvg> GetByHistory(MIVORIO.BIZ.Model.VersHistory hist) {
            using (Session si = new Session()) {
                XPCollection<sal_dynsuva> xpc = new XPCollection<sal_dynsuva>(si);
                xpc.Criteria = CriteriaOperator.FromLambda<sal_dynsuva>(x => x.fk_versichhist.key_versicherungshist == hist.Id);
                // Rows are loaded without database sorting and are ordered ascending by Zeile in
                // memory after conversion; for example, Zeilen 3, 1, 2 come back as 1, 2, 3.
                return xpc.ToList().ConvertAll(x => new MIVORIO.BIZ.Model.DynUvg(x)).ToList().OrderBy(x => x.Zeile).ToList();
            }
        }

        public void Delete(MIVORIO.BIZ.Model.DynUvg toDelete) {
            using (Session si = new Session()) {
                sal_dynsuva mdo = si.GetObjectByKey<sal_dynsuva>(toDelete.Id);
                // A row that no longer exists is silently ignored.
                if (mdo == null) {
                    return;
                }

                mdo.Delete();
            }
        }

        public void Save(MIVORIO.BIZ.Model.DynUvg data) {
            using (Session si = new Session()) {
                // An Id with no stored row creates a new sal_dynsuva, so Save covers both insert
                // and update.
                sal_dynsuva mdo = si.GetObjectByKey<sal_dynsuva>(data.Id) ?? new sal_dynsuva(si);
                // The history is looked up by key, and an unknown key leaves the row without a
                // history.
                mdo.fk_versichhist = si.GetObjectByKey<sal_versicherungenHist>(data.VersicherungHistory);
                mdo.Bezeichnung0 = data.Bezeichnung0;
                mdo.Bezeichnung1 = data.Bezeichnung1;
                mdo.Bezeichnung2 = data.Bezeichnung2;
                mdo.Bezeichnung3 = data.Bezeichnung3;
                mdo.BUAG_m = data.BUAG_m;
                mdo.BUAG_w = data.BUAG_w;
                mdo.NBUAG_m = data.NBUAG_m;
                mdo.NBUAG_w = data.NBUAG_w;
                mdo.NBUAN_m = data.NBUAN_m;
                mdo.NBUAN_w = data.NBUAN_w;
                // Unlike DynPK.Save, changing Archived here affects only this row, not the other
                // rows of its history.
                mdo.Archived = data.Archived;
                mdo.Code = data.Code;

                mdo.Bemerkung0 = data.Bemerkung0;
                mdo.Bemerkung1 = data.Bemerkung1;
                mdo.Bemerkung2 = data.Bemerkung2;
                mdo.Bemerkung3 = data.Bemerkung3;
                mdo.Zeile = data.Zeile;
                mdo.Save();
            }
        }
    }
}

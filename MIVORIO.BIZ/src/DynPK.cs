/*
 * Manages sal_dynpk rows for each sal_versicherungenHist, ordered by Zeile. The instance Save,
 * Delete and GetByHistory open their own Session and use Model.DynPk, while the static Data and
 * Copy work in a given session. Save also keeps the Archived flag in step across a history:
 * changing it on one row rewrites it on every row of that history. The two-argument Data overload
 * is private, so outside code reaches it only through the default-session overload, Save or Copy.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ {
    public class DynPK : MIVORIO.BIZ.Dao.BaseDao<sal_dynpk, int> {
        public void Save(MIVORIO.BIZ.Model.DynPk data) {
            using (Session si = new Session()) {
                sal_dynpk mdo = si.GetObjectByKey<sal_dynpk>(data.Id) ?? new sal_dynpk(si);
                
                // This is compared before any new value is written. It is true when the incoming
                // Archived differs from the stored one, or from whatever a newly created object
                // starts with.
                bool isArchived = data.Archived != mdo.Archived;
                
                var hist = si.GetObjectByKey<sal_versicherungenHist>(data.VersicherungHistory);
                mdo.AG_m = data.AgM;
                mdo.AG_w = data.AgW;
                mdo.AN_m = data.AnM;
                mdo.AN_w = data.AnW;
                mdo.fk_bvgtabellen = si.GetObjectByKey<sal_bvgtabellen>(data.FkBvgTabelle);
                mdo.Alter_von_f = data.AlterVonF;
                mdo.Alter_von_m = data.AlterVonM;
                mdo.Archived = data.Archived;
                mdo.Zeile = data.Zeile;
                mdo.fk_versichhist = hist;
                mdo.Save();

                // When the flag is unchanged the method ends here. Otherwise every row of the same
                // history, this one included, gets the new value; for example, archiving Zeile 3
                // also archives Zeilen 1, 2 and 4.
                if (!isArchived) return;
                var xpc = DynPK.Data(si, hist);
                xpc.ToList().ForEach(x => x.Archived = data.Archived);
                si.Save(xpc);
            }
        }

        public void Delete(MIVORIO.BIZ.Model.DynPk toDelete) {
            using (Session si = new Session()) {
                sal_dynpk mdo = si.GetObjectByKey<sal_dynpk>(toDelete.Id);
                if (mdo == null) {
                    return;
                }
                mdo.Delete();
            }
        }

        public List<MIVORIO.BIZ.Model.DynPk> GetByHistory(MIVORIO.BIZ.Model.VersHistory hist) {
            using (Session si = new Session()) {
                XPCollection<sal_dynpk> xpc = new XPCollection<sal_dynpk>(si);
                xpc.Criteria = CriteriaOperator.FromLambda<sal_dynpk>(x => x.fk_versichhist.Id == hist.Id);
                xpc.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Ascending));
                return xpc.ToList().ConvertAll(x => new MIVORIO.BIZ.Model.DynPk(x)).ToList();
            }
        }

        public static XPCollection<sal_dynpk> Data(sal_versicherungenHist hist) {
            return MIVORIO.BIZ.DynPK.Data(XpoDefault.Session, hist);
        }
        private static XPCollection<sal_dynpk> Data(Session session, sal_versicherungenHist hist) {
            XPCollection<sal_dynpk> xpc = new XPCollection<sal_dynpk>(session);
            xpc.Criteria = new BinaryOperator("fk_versichhist", hist);
            xpc.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Ascending));
            xpc.DeleteObjectOnRemove = true;
            xpc.Reload();
            return xpc;
        }

        public sal_dynpk Data(Session session, sal_versicherungenHist hist, int zeile) {
            XPCollection<sal_dynpk> xpc = new XPCollection<sal_dynpk>(session);
            xpc.Criteria = CriteriaOperator.And(new BinaryOperator("fk_versichhist", hist), new BinaryOperator("Zeile", zeile));
            xpc.Reload();
            // SingleOrDefault returns null when no row of the history has this Zeile, and it
            // throws when more than one row does.
            return xpc.SingleOrDefault();
        }

        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu) {
            // Rows already on the target history are deleted first, so the copy replaces them.
            var odl = MIVORIO.BIZ.DynPK.Data(session, neu);
            if (odl.Any()) {
                session.Delete(odl);
            }

            // Archived rows of the source are left out. Archived itself is not copied, so each
            // clone takes the value a new sal_dynpk starts with.
            var lodl = DynPK.Data(session, alt)
                .Where(x => !x.Archived).ToList();
            var src = new List<sal_dynpk>(lodl.Count);
            // Each clone re-fetches its sal_bvgtabellen by Id in this session and keeps the source
            // Zeile, so the row order carries over to the new history.
            src.AddRange(lodl.Where(i => !i.Archived).Select(i => new sal_dynpk(session) {
                        fk_versichhist = neu,
                        fk_bvgtabellen = session.GetObjectByKey<sal_bvgtabellen>(i.fk_bvgtabellen.Id),
                        AG_m = i.AG_m,
                        AG_w = i.AG_w,
                        AN_w = i.AN_w,
                        AN_m = i.AN_m,
                        Alter_von_f = i.Alter_von_f,
                        Alter_von_m = i.Alter_von_m,
                        Bemerkung = i.Bemerkung,

                        Zeile = i.Zeile
                    }));

            session.Save(src);
        }

        /// <summary>
        /// The next key is the largest Key_dynpk plus one, read through the default session rather
        /// than any session in use; for example, 17 gives 18.
        /// </summary>
        public override int GetNextKey(object arg = null) {
            return new XPQuery<sal_dynpk>(XpoDefault.Session).Max(t => t.Key_dynpk) + 1;
        }
    }
}

/*
 * Reads, writes, deletes and copies sal_dynfak rows, each tied to one sal_versicherungenHist and
 * ordered by Zeile. Instance methods open their own short-lived Session and exchange Model.DynFak
 * objects. The static Data and Copy work on persistent objects in a session the caller supplies,
 * or in the default XPO session. Copy builds on Data: it clears the target history's rows, then
 * clones the source history's rows onto the target.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ {
    public class DynFAK : MIVORIO.BIZ.Dao.BaseDao<sal_dynfak, int> {
        /// <summary>
        /// The rows are converted to Model.DynFak inside the using block, while the session that
        /// loaded them is still open.
        /// </summary>
        public List<MIVORIO.BIZ.Model.DynFak> GetByHistory(MIVORIO.BIZ.Model.VersHistory hist) {
            using (Session si = new Session()) {
                XPCollection<sal_dynfak> xpc = new XPCollection<sal_dynfak>(si);
                xpc.Criteria = CriteriaOperator.FromLambda<sal_dynfak>(x => x.fk_versichhist.Id == hist.Id);
                xpc.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Ascending));
                return xpc.ToList().ConvertAll(x => new MIVORIO.BIZ.Model.DynFak(x)).ToList();
            }
        }

        public void Save(MIVORIO.BIZ.Model.DynFak data) {
            using (Session si = new Session()) {
                // An Id with no stored row falls through to a new sal_dynfak, so this method both
                // inserts and updates.
                sal_dynfak mdo = si.GetObjectByKey<sal_dynfak>(data.Id) ?? new sal_dynfak(si) ;
                mdo.operatorbis = data.OperatorBis;
                mdo.bisalter = data.BisAlter;
                mdo.biskinder = data.BisKinder;
                mdo.monatsansatz = data.MonatsAnsatz;
                mdo.operatorvon = data.OperatorVon;
                mdo.stundenansatz = data.StundenAnsatz;
                mdo.tagesansatz = data.TagesAnsatz;
                mdo.vonalter = data.VonAlter;
                mdo.vonkinder = data.VonKinder;
                // Both references are resolved by key in this same session, and a key with no row
                // leaves that reference null.
                mdo.fk_familienak = si.GetObjectByKey<sal_familienak>(data.FkFamilieAk);
                mdo.fk_versichhist = si.GetObjectByKey<sal_versicherungenHist>(data.FkVersHist);
                mdo.Zulagenart = data.ZulagenArt;
                mdo.Save();
            }
        }

        public void Delete(MIVORIO.BIZ.Model.DynFak toDelete) {
            using (Session si = new Session()) {
                sal_dynfak mdo = si.GetObjectByKey<sal_dynfak>(toDelete.Id);
                // A row that is already gone is ignored rather than reported.
                if (mdo == null) {
                    return;
                }
                mdo.Delete();
            }
        }

        public static XPCollection<sal_dynfak> Data(sal_versicherungenHist hist) {
            return MIVORIO.BIZ.DynFAK.Data(XpoDefault.Session, hist);
        }
        public static XPCollection<sal_dynfak> Data(Session session, sal_versicherungenHist hist) {
            XPCollection<sal_dynfak> xpc = new XPCollection<sal_dynfak>(session);
            xpc.Criteria = new BinaryOperator("fk_versichhist", hist);
            xpc.Sorting.Add(new SortProperty("Zeile", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // With DeleteObjectOnRemove set, removing an item from the returned collection also
            // deletes that row in the database.
            xpc.DeleteObjectOnRemove = true;
            xpc.Reload();
            return xpc;
        }

        /// <summary>
        /// The next key is one above the current largest Key_dynfak, read through the default
        /// session; for example, a highest key of 41 yields 42.
        /// </summary>
        public override int GetNextKey(object arg = null) {
            return new XPQuery<sal_dynfak>(XpoDefault.Session).Max(t => t.Key_dynfak) + 1;
        }

        public static void Copy(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu) {
            // Rows already on the target history are deleted first, so repeated copies replace
            // those rows rather than duplicate them.
            var odl = MIVORIO.BIZ.DynFAK.Data(session, neu);
            if (odl.Any()) {
                session.Delete(odl);
            }

            var xpc = MIVORIO.BIZ.DynFAK.Data(session, alt);
            var src = new List<sal_dynfak>(xpc.Count);
            // Each clone points at the new history and re-fetches its sal_familienak by key in
            // this session. Only the fields listed here are carried over, so a new column must be
            // added here to survive a copy.
            src.AddRange(xpc.Select(i => new sal_dynfak(session) { fk_versichhist = neu, fk_familienak = session.GetObjectByKey<sal_familienak>(i.fk_familienak.key_familienak), Zeile = i.Zeile, bisalter = i.bisalter, vonalter = i.vonalter, Zulagenart = i.Zulagenart, biskinder = i.biskinder, monatsansatz = i.monatsansatz, operatorbis = i.operatorbis, operatorvon = i.operatorvon, stundenansatz = i.stundenansatz, tagesansatz = i.tagesansatz, vonkinder = i.vonkinder }));

            session.Save(src);
        }
    }
}

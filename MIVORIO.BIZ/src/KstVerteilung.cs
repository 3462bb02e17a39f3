/*
 * Maintains cost-distribution rows (sal_kstverteilung), whose composite key is the run, the
 * position, the cost-center id (fk_kst) and the fk_sicht3 id; each row stores a percentage and a
 * stammkst flag. Save runs in a separate transaction session: it first removes the original row
 * when one of the two ids changed, then clears stammkst on the position's rows if the model is
 * flagged, and finally updates or creates the target row. Delete and Exists open their own
 * short-lived Session. Copy and CopyFrom clone rows to another position or another run.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Model;

#endregion

namespace MIVORIO.BIZ
{
    public class KstVerteilung
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public void Delete(KostenVerteilungModel model)
        {
            // The event-suppression scope is active for the lookup and the delete.
            using (SuppressEventScope us = SuppressEventScope.Create())
            using (Session session = new Session())
            {
                // When no row has this key, the method returns without deleting anything.
                sal_kstverteilung entity = GetByKey(session, model.LohnlaufId, model.StelleId, model.KostenstelleId, model.KostenträgerId);
                if (entity == null)
                {
                    return;
                }

                entity.Delete();
            }
        }

        public void Save(KostenVerteilungModel original, KostenVerteilungModel model)
        {
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                using (SuppressEventScope us = SuppressEventScope.Create())
                {
                    // The two ids are part of the key, so changing either one addresses a
                    // different row. For example, moving from (kst 5, 2) to (kst 7, 2) deletes row
                    // (5, 2) and then loads or creates row (7, 2).
                    if (HasKostenstelleOrKostenträgerChanged(original, model))
                    {
                        Logger.Debug("Kostenstelle und/oderKostenträger haben sich geändert, lösche das original");
                        sal_kstverteilung originalEntity = GetByKey(session, original.LohnlaufId, original.StelleId, original.KostenstelleId, original.KostenträgerId);
                        originalEntity?.Delete();
                        Logger.Debug("Original gelöscht");

                    }
                    // The reset runs before the target row is written, so the row saved below ends
                    // up as the position's only stammkst row in this run.
                    if (model.IsStammkst)
                    {
                        Logger.Debug("Reset stammkst flags");
                        ResetStammFlags(session, model.LohnlaufId, model.StelleId);
                    }
                    // When the ids are unchanged, this finds the existing row and only its
                    // percentage and flag change. Otherwise a new row is built in the transaction
                    // session.
                    sal_kstverteilung entity = GetByKey(session, model.LohnlaufId, model.StelleId, model.KostenstelleId, model.KostenträgerId);
                    entity ??= new sal_kstverteilung(session)
                    {
                        key = new KstverteilungKey()
                        {
                            fk_kst = model.KostenstelleId,
                            fk_sicht3 = model.KostenträgerId,
                            fk_stelle = session.GetObjectByKey<sal_xxmitarbeiterstelle>(model.StelleId),
                            fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(model.LohnlaufId),
                        }
                    };
                    entity.prozent = model.Prozent;
                    entity.stammkst = model.IsStammkst ? 1 : 0;
                    entity.Save();
                    Logger.Debug("kstverteilung gespeichert");
                }
            }, ex => Logger.Error(ex.Message), true);
            
        }

        private bool HasKostenstelleOrKostenträgerChanged(KostenVerteilungModel original, KostenVerteilungModel model)
        {
            return original.KostenstelleId != model.KostenstelleId
                || original.KostenträgerId != model.KostenträgerId;
        }

        /// <summary>
        /// The rows are loaded through the transaction session so that clearing the flags becomes
        /// part of the same transaction.
        /// </summary>
        private void ResetStammFlags(Session session, int llId, int stelleId)
        {
            var list = Data(llId, stelleId, session);
            list.ForEach(x => x.stammkst = 0);
            session.Save(list);
        }

        public void Copy(int oldstelle, sal_xxmitarbeiterstelle newStelle)
        {
            // The source rows are read from the current run. The copies are written to that same
            // run, under the new position.
            XPCollection<sal_kstverteilung> xc = new XPCollection<sal_kstverteilung>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {Lohnlauf.AktuellerLL.Id} && key.fk_stelle =={oldstelle}")
            };

            List<sal_kstverteilung> k = xc.ToList();

            // With no source rows, nothing is created or saved.
            if (k.IsNullOrEmpty())
                return;

            List<sal_kstverteilung> taeDictionary = new List<sal_kstverteilung>(k.Count);
            foreach (sal_kstverteilung sichtweisen in k)
            {
                taeDictionary.Add(new sal_kstverteilung
                {
                    key = new KstverteilungKey()
                    {
                        fk_lohnlauf = Lohnlauf.AktuellerLL,
                        fk_sicht3 = sichtweisen.key.fk_sicht3,
                        fk_sicht4 = sichtweisen.key.fk_sicht4,
                        fk_stelle = newStelle,
                        fk_kst = sichtweisen.key.fk_kst
                    },
                    fromdate = sichtweisen.fromdate,
                    insertdate = System.DateTime.Now,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    prozent = sichtweisen.prozent,
                    stammkst = sichtweisen.stammkst,
                    todate = sichtweisen.todate
                });
            }

            // All copies are saved in one call through the default session.
            XpoDefault.Session.Save(taeDictionary);
        }

        public bool Exists(int llId, int stelleId, int kostenstelleId, int kostenträgerI)
        {
            using (Session session = new Session())
            {
                return GetByKey(session, llId, stelleId, kostenstelleId, kostenträgerI) != null;
            }
        }

        /// <summary>
        /// The key object references the loaded run and position objects; fk_sicht4 is left at its
        /// default. GetObjectByKey returns null when no row matches.
        /// </summary>
        public sal_kstverteilung GetByKey(Session session, int llId, int stelleId, int kostenstelleId, int kostenträgerId)
        {
            KstverteilungKey key = new KstverteilungKey()
            {
                fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(llId),
                fk_sicht3 = kostenträgerId,
                fk_stelle = session.GetObjectByKey<sal_xxmitarbeiterstelle>(stelleId),
                fk_kst = kostenstelleId
            };
            return session.GetObjectByKey<sal_kstverteilung>(key);
        }

        /// <summary>
        /// The criteria use single =, which the parser treats as equality. No company filter is
        /// applied.
        /// </summary>
        List<sal_kstverteilung> Data(int lohnlauf, int stelle, Session session = null)
        {
            session ??= XpoDefault.Session;
            XPCollection<sal_kstverteilung> xpc = new XPCollection<sal_kstverteilung>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf = {lohnlauf} AND key.fk_stelle = {stelle}")
            };
            xpc.Reload();

            return xpc.ToList();
        }

        public List<KostenVerteilungModel> DataModel(int lohnlauf, int stelle, Session session = null)
        {
            var entities = Data(lohnlauf, stelle, session);
            return entities.ConvertAll(x => new KostenVerteilungModel(x));
        }

        /// <summary>
        /// This returns every row of the run across all positions.
        /// </summary>
        public List<sal_kstverteilung> Data(int ll)
        {
            XPCollection<sal_kstverteilung> x = new XPCollection<sal_kstverteilung>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {ll}")
            };
            x.Reload();

            return x.ToList();
        }

        /// <summary>
        /// The copies keep every key part except the run and are returned unsaved. All of them
        /// share one insertdate.
        /// </summary>
        public List<sal_kstverteilung> CopyFrom(sal_firmaLohnlaeufe sourceFkLohnlauf, sal_firmaLohnlaeufe newLL)
        {
            var data = Data(sourceFkLohnlauf.key_Lohnlauf);
            var now = System.DateTime.Now;

            List<sal_kstverteilung> taeDictionary = new List<sal_kstverteilung>(data.Count);
            foreach (var sichtweisen in data)
            {
                taeDictionary.Add(new sal_kstverteilung()
                {
                    key = new KstverteilungKey()
                    {
                        fk_lohnlauf = newLL,
                        fk_stelle = sichtweisen.key.fk_stelle,
                        fk_kst = sichtweisen.key.fk_kst,
                        fk_sicht3 = sichtweisen.key.fk_sicht3,
                        fk_sicht4 = sichtweisen.key.fk_sicht4,
                    },
                    fromdate = sichtweisen.fromdate,
                    insertdate = now,
                    insertmachine = null,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    todate = sichtweisen.todate,
                    prozent = sichtweisen.prozent,
                    stammkst = sichtweisen.stammkst,
                });
            }

            return taeDictionary;
        }
    }
}

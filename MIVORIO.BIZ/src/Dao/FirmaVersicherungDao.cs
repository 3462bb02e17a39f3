/*
 * Manages sal_firmaversicherungen rows, keyed by a FirmaversicherungenKey with fk_versicherung and
 * codenummer parts and grouped under a sal_versicherungenHist period. Readers filter by the period
 * key and sort ascending by codenummer. Save and Delete keep sal_dynahv rows of the same period in
 * step, since their Code begins with the entry's PG. A PG change rewrites the first character of
 * those codes, an archive change copies the flag to them, and deleting an entry removes them. Key
 * proposals take the highest existing value plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class FirmaVersicherungDao : BaseDao<sal_firmaversicherungen, FirmaversicherungenKey>
    {
        /// <summary>
        /// The first key part is the highest fk_versicherung over all rows plus one; the second is
        /// the code number given.
        /// </summary>
        public static FirmaversicherungenKey GetNextKey(int newCodeNr)
        {
            return new FirmaversicherungenKey(new XPQuery<sal_firmaversicherungen>(XpoDefault.Session)
                .Max(x => x.key.fk_versicherung) + 1, newCodeNr);
        }

        /// <summary>
        /// The first key part is the global highest fk_versicherung plus one. The second is the
        /// highest codenummer in the given history plus one, or 1 when the history has no entries.
        /// Any other argument type throws ShouldNotHappenException.
        /// </summary>
        public override FirmaversicherungenKey GetNextKey(object arg)
        {
            var newCodeNr = new XPQuery<sal_firmaversicherungen>(XpoDefault.Session)
                                .Max(x => x.key.fk_versicherung) + 1;
            var hist = arg as sal_versicherungenHist;
            if (hist != null)
            {
                // Loads every row and filters in memory by the history's Id.
                var data = new XPQuery<sal_firmaversicherungen>(XpoDefault.Session).ToList()
                    .Where(x => x.fk_versicherungenHist.Id == hist.Id).ToList();
                if (data.IsNotNullOrEmpty())
                {
                    var newCodeNummer = data.Max(x => x.Id.codenummer) + 1;
                    return new FirmaversicherungenKey(newCodeNr, newCodeNummer);
                }
                else
                {
                    return new FirmaversicherungenKey(newCodeNr, 1);
                }

            }

            throw new Commons.Exceptions.ShouldNotHappenException(string.Format("Expecting sal_versicherungenHist but got {0}", arg.GetType()));

        }

        public void SetArchived(sal_firmaversicherungen v, bool archived)
        {
           v.Archived = archived;
           this.Save(v, null);
        }


        /// <summary>
        /// Works in a fresh session; a key with no row is ignored.
        /// </summary>
        public void SetArchived(FirmaversicherungenKey key, bool archived)
        {
            using (var session = new Session())
            {
                var versicherung = session.GetObjectByKey<sal_firmaversicherungen>(key);
                if (versicherung == null)
                {
                    return;
                }

                versicherung.Archived = archived;
                session.Save(versicherung);
            }
        }

        /// <summary>
        /// Returns the period's entries in codenummer order, using XpoDefault.Session when no
        /// session is passed.
        /// </summary>
        public List<sal_firmaversicherungen> Data(int histId, Session session = null)
        {

            if (session == null)
                session = XpoDefault.Session;

            var xpcData = new XPCollection<sal_firmaversicherungen>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_versicherungenHist.key_versicherungshist == {histId} "),
            };
            xpcData.Sorting.Add(new SortProperty("key.codenummer", SortingDirection.Ascending));
            return xpcData.ToList();
        }

        /// <summary>
        /// Returns a live collection on XpoDefault.Session for binding, or null without a history.
        /// Because of DeleteObjectOnRemove, removing an item from the collection deletes its
        /// object.
        /// </summary>
        public XPCollection<sal_firmaversicherungen> GridData(sal_versicherungenHist hist)
        {

            if (hist == null)
            {
                return null;
            }

            var xpData = new XPCollection<sal_firmaversicherungen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"fk_versicherungenHist.key_versicherungshist == {hist.key_versicherungshist} "),
            };
            xpData.Sorting.Add(new SortProperty("key.codenummer", SortingDirection.Ascending));
            xpData.DeleteObjectOnRemove = true;
            xpData.Reload();
            return xpData;
        }

        /// <summary>
        /// Matches the single entry with both the period key and the code number.
        /// </summary>
        private string GetPGCriteria(int versHistId, int codeNr)
        {
            string criteria = $"fk_versicherungenHist.key_versicherungshist == {versHistId} && ";
            criteria += $"key.codenummer == {codeNr}";
            return criteria;
        }

        public sal_firmaversicherungen GetPGItem(int versHistId, int codeNr)
        {
            return GetPGItem(XpoDefault.Session, versHistId, codeNr);
        }

        public sal_firmaversicherungen GetPGItem(Session session, int versHistId, int codeNr)
        {
            var itemsxpc = new XPCollection<sal_firmaversicherungen>(session)
            {
                Criteria = CriteriaOperator.Parse(GetPGCriteria(versHistId, codeNr)),
            };
            // SingleOrDefault gives null when nothing matches and throws when more than one row
            // matches.
            return itemsxpc.SingleOrDefault();
        }

        public string GetPGKuerzel(int versHistId, int codeNr)
        {
            var versicherung = GetPGItem(versHistId, codeNr);
            if (versicherung == null)
            {
                // A missing entry yields an empty string rather than null.
                return string.Empty;
            }

            return versicherung.PG.SecureTrim() ?? "";
        }

        /// <summary>
        /// Upserts the entry in a fresh session, then cascades PG and archive changes to the
        /// period's sal_dynahv codes.
        /// </summary>
        public void Save(FirmaVersicherungData toSave)
        {
            using (var session = new Session())
            {
                sal_firmaversicherungen data = session.GetObjectByKey<sal_firmaversicherungen>(toSave.Id) ??
                                               new sal_firmaversicherungen(session)
                                               {
                                                   key = toSave.Id,
                                               };

                // True only when both the old and new PG are non-empty and differ, so setting a PG
                // for the first time or clearing it leaves the codes alone.
                bool changingPG = toSave.PG.IsNotNullOrEmpty() && data.PG.IsNotNullOrEmpty() && !toSave.PG.Equals(data.PG);
                bool changingArchive = toSave.Archived != data.Archived;
                var oldPG = data.PG;
                // archivePrefix follows the prefix the codes carry after any PG rewrite, so the
                // archive step below still finds them.
                var archivePrefix = oldPG;
                data.Bezeichnung0 = toSave.Bezeichnung0;
                data.Bezeichnung1 = toSave.Bezeichnung1;
                data.Bezeichnung2 = toSave.Bezeichnung2;
                data.Bezeichnung3 = toSave.Bezeichnung3;
                data.Kommentar0 = toSave.Kommentar0;
                data.Kommentar1 = toSave.Kommentar1;
                data.Kommentar2 = toSave.Kommentar2;
                data.Kommentar3 = toSave.Kommentar3;
                data.PG = toSave.PG;
                data.wert = toSave.Wert;
                data.Archived = toSave.Archived;
                data.fk_versicherungenHist = session.GetObjectByKey<sal_versicherungenHist>(toSave.FkVersicherungenHist);
                // The insert fields are overwritten on every save, updates included.
                data.insertdate = DateTime.Now;
                data.insertmachine = Environment.MachineName;
                data.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                data.Save();

                if (changingPG)
                {
                    var dynahvs = new XPCollection<sal_dynahv>(session)
                    {
                        Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.Id == toSave.FkVersicherungenHist && x.Code.StartsWith(oldPG)),
                    };

                    // Returning here also skips the archive step below when no code starts with
                    // the old PG.
                    if (dynahvs.IsNullOrEmpty()) return;

                    var newChar = toSave.PG.ToCharArray()[0];
                    // Replaces only the leading character of the code; e.g. old PG "A", new "B"
                    // turns "A1A" into "B1A".
                    dynahvs.ForEach(x => x.Code = newChar + x.Code.Substring(1));
                    // Only the first character of the new PG is used. For example, old "AB" and
                    // new "CD" turn "AB12" into "CB12" and set archivePrefix to "CB".
                    archivePrefix = newChar + oldPG.Substring(1);
                    session.Save(dynahvs);
                }
                // Copies the saved archive flag to every code of the period that starts with the
                // current prefix.
                if (changingArchive && archivePrefix.IsNotNullOrEmpty())
                {
                    var dynahvs = new XPCollection<sal_dynahv>(session)
                    {
                        Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.Id == toSave.FkVersicherungenHist && x.Code.StartsWith(archivePrefix)),
                    };

                    if (dynahvs.IsNullOrEmpty()) return;

                    dynahvs.ForEach(x => x.Archived = data.Archived);
                    session.Save(dynahvs);
                }
            }
        }

        /// <summary>
        /// The DTOs are built inside GetData, before the session is disposed.
        /// </summary>
        public List<FirmaVersicherungData> GetData(int histKey)
        {
            using (var session = new Session())
            {
                return GetData(session, histKey);
            }
        }

        public List<FirmaVersicherungData> GetData(Session session, int histKey)
        {
            // A key of zero or below returns null, not an empty list.
            if (histKey <= 0)
                return null;

            var data = new XPCollection<sal_firmaversicherungen>(session)
            {
                Criteria = CriteriaOperator.FromLambda<sal_firmaversicherungen>(x => x.fk_versicherungenHist.key_versicherungshist == histKey),
            };
            data.Sorting.Add(new SortProperty("key.codenummer", SortingDirection.Ascending));
            return data.ToList().ConvertAll(x => new FirmaVersicherungData(x));
        }

        /// <summary>
        /// Proposes the key for a new entry in the given history. Code numbers start at 101 and
        /// then continue from the highest plus one. fk_versicherung is taken from the first entry,
        /// or the global highest plus one when the history is empty. For example, entries 101 and
        /// 102 with fk_versicherung 7 give (7, 103).
        /// </summary>
        public FirmaversicherungenKey GetNextKey(VersHistory history)
        {
            var datas = GetData(history.Id);
            var newCodeNr = datas.IsNullOrEmpty() ? 101 : datas.Max(x => x.Id.codenummer) + 1;
            int newCodeNummer;
            if (datas.IsNullOrEmpty())
            {
                using (var session = new Session())
                {
                    newCodeNummer = new XPQuery<sal_firmaversicherungen>(session).Max(x => x.key.fk_versicherung) + 1;
                }
            }
            else
            {
                newCodeNummer = datas.First().Id.fk_versicherung;
            }

            return new FirmaversicherungenKey(newCodeNummer, newCodeNr);
        }

        public void Delete(FirmaVersicherungData toDelete)
        {
            using (var session = new Session())
            {
                // An id with no row makes the method return without deleting anything.
                var toDel = session.GetObjectByKey<sal_firmaversicherungen>(toDelete.Id);

                if (toDel == null) return;

                var dynahvs = new XPCollection<sal_dynahv>(session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.Id == toDelete.FkVersicherungenHist && x.Code.StartsWith(toDelete.PG)),
                };
                // An empty PG would make StartsWith match every code of the period, so codes are
                // deleted only when a PG is set.
                if (toDelete.PG.IsNotNullOrEmpty() && dynahvs.IsNotNullOrEmpty())
                {
                    session.Delete(dynahvs);
                }

                toDel.Delete();
            }
        }

        /// <summary>
        /// Deletes every entry of the period together with all of its sal_dynahv rows.
        /// </summary>
        public void Delete(sal_versicherungenHist toDelete)
        {
            using (var session = new Session())
            {
                // Collects the insurance entries of the history period.
                var toDel = new XPCollection<sal_firmaversicherungen>(session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_firmaversicherungen>(x => x.fk_versicherungenHist.key_versicherungshist == toDelete.key_versicherungshist),
                };

                // When the period has no entries, its codes are left in place as well.
                if (toDel.IsNullOrEmpty()) return;

                var dynahvs = new XPCollection<sal_dynahv>(session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_dynahv>(x => x.fk_versichhist.Id == toDelete.key_versicherungshist)
                };
                if (dynahvs.IsNotNullOrEmpty())
                {
                    session.Delete(dynahvs);
                }

                session.Delete(toDel);
            }
        }
    }
}

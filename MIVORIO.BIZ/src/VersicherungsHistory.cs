/*
 * Keeps the dated periods of each insurance in sal_versicherungenHist. When a new period is saved,
 * it copies the active company insurance rows and the type-specific dyn rows of the latest earlier
 * period into the new one. Save opens its own Session, writes the period and then calls the
 * private CopyFromVersich; if copying throws, the copied company rows and the period are deleted
 * and a ManagedException is raised. The static Data, GetActualData, HatData and GetData helpers
 * query by insurance key, and several fall back to XpoDefault.Session when no session is passed.
 * Deleting a period removes its child rows before the period itself.
 */
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using System;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Its only instance state is the DAO used to read and delete company insurance rows; every
    /// other object comes from a session passed in or created per call.
    /// </summary>
    public class VersicherungsHistory : IVersicherungsHistory
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly FirmaVersicherungDao _firmaVersicherungDao;

        public VersicherungsHistory(FirmaVersicherungDao firmaVersicherungDao)
        {
            _firmaVersicherungDao = firmaVersicherungDao;
        }

        /// <summary>
        /// Upserts by history.Id: an existing period is updated in place, and a missing one is
        /// created and then filled from the previous period. Only Bemerkung, Von and the insurance
        /// link are written.
        /// </summary>
        public void Save(VersHistory history)
        {
            bool isNew = false;
            using (Session session = new Session())
            {
                sal_versicherungenHist entity = session.GetObjectByKey<sal_versicherungenHist>(history.Id);

                if (entity == null)
                {
                    entity = new sal_versicherungenHist(session);
                    // Only a freshly created period triggers copying, so editing an existing
                    // period never copies rates again.
                    isNew = true;
                }

                entity.Bemerkung = history.Bemerkung;
                entity.Von = history.Von;
                // The insurance is resolved by key in the same session, so the link points to an
                // object of this session.
                entity.fk_versicherung = session.GetObjectByKey<sal_versicherungen>(history.FkVersicherung);

                // The period is saved before copying because CopyFromVersich excludes it by Id and
                // links every copied row to it.
                session.Save(entity);

                try
                {
                    if (isNew)
                    {
                        Logger.Debug("New VersHist, copying data");
                        CopyFromVersich(session, entity);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("En error occurred while copying Vers.history: {0}: {1}", history.Id, ex.Message));
                    // On a copy failure, the period's company rows are removed through the DAO and
                    // the period is deleted, so no half-filled period remains; the caller receives
                    // the original exception wrapped in a ManagedException.
                    _firmaVersicherungDao.Delete(entity);
                    entity.Delete();

                    throw new ManagedException(Resources.Fehler_beim_speichern, ex);
                }
            }
        }

        /// <summary>
        /// Takes the other period of the same insurance with the latest Von and copies its
        /// non-archived company insurance rows and its dyn rows onto newHistory. With no earlier
        /// period it returns without copying, so the first period of an insurance starts empty.
        /// </summary>
        private void CopyFromVersich(Session session, sal_versicherungenHist newHistory)
        {
            // Find the last history from the current vers, excluding the new history
            sal_versicherungenHist lastHistory = new XPQuery<sal_versicherungenHist>(session).Where(t => t.key_versicherungshist != newHistory.Id && t.fk_versicherung.key_versicherung == newHistory.fk_versicherung.key_versicherung)
                .OrderBy(x => x.Von)
                .LastOrDefault();

            if (lastHistory == null)
            {
                Logger.Debug($"Keine Versicherungshistory gefunden mit fk_vers {newHistory.fk_versicherung.Id}");
                return;
            }

            // The DAO returns FirmaVersicherungData records rather than persistent rows, so new
            // persistent rows are built from their values below.
            List<FirmaVersicherungData> firmaVersList = _firmaVersicherungDao.GetData(session, lastHistory.key_versicherungshist);

            List<sal_firmaversicherungen> newFirmaVersList = new List<sal_firmaversicherungen>(firmaVersList.Count);

            // All copied rows share one new first key part: the current maximum of that key part
            // over every sal_firmaversicherungen row plus one, e.g. a maximum of 41 gives 42. Each
            // row keeps its codenummer as the second key part.
            int nexKey = new XPQuery<sal_firmaversicherungen>(session).Max(x => x.key.fk_versicherung) + 1;

            Logger.Debug($"Copying sal_firmaversicherungen from history {lastHistory.Id} to history {newHistory.Id}");

            // Archived rows are skipped. Texts are trimmed with SecureTrim and the value is
            // carried over. The insert audit fields record this machine, the logged-in user and
            // the current time.
            newFirmaVersList.AddRange(firmaVersList.Where(i => i.Archived == false).Select(i => new sal_firmaversicherungen(session)
            {
                key = new FirmaversicherungenKey(nexKey, i.Id.codenummer),
                Bezeichnung0 = i.Bezeichnung0.SecureTrim(),
                Bezeichnung1 = i.Bezeichnung1.SecureTrim(),
                Bezeichnung2 = i.Bezeichnung2.SecureTrim(),
                Bezeichnung3 = i.Bezeichnung3.SecureTrim(),
                Kommentar0 = i.Kommentar0.SecureTrim(),
                Kommentar1 = i.Kommentar1.SecureTrim(),
                Kommentar2 = i.Kommentar2.SecureTrim(),
                Kommentar3 = i.Kommentar3.SecureTrim(),
                PG = i.PG.SecureTrim(),
                fk_versicherungenHist = newHistory,
                Archived = false,
                wert = i.Wert,
                insertmachine = System.Environment.MachineName,
                insertuser = SessionManager.Current.LoggedInUser.Loginname,
                insertdate = DateTime.Now,
            }));

            Logger.Debug($"Saving sal_firmaversicherungen from history {lastHistory.Id} to history {newHistory.Id}");

            session.Save(newFirmaVersList);

            Logger.Debug($"Copying sal_dynxx from history {lastHistory.Id} to history {newHistory.Id}");

            // Picks the dyn copier by insurance type: seven types share DynAHV, SUVA and PK have
            // their own copiers, QST goes to DynFAK, and any other type copies no dyn rows.
            switch (newHistory.fk_versicherung.VersTyp)
            {
                case (int)VersicherungType.AHV:
                case (int)VersicherungType.ALV:
                case (int)VersicherungType.FAM:
                case (int)VersicherungType.UVG:
                case (int)VersicherungType.VIP:
                case (int)VersicherungType.UVGZ:
                case (int)VersicherungType.KTG:
                    DynAHV.Copy(session, lastHistory, newHistory);
                    break;
                case (int)VersicherungType.SUVA:
                    DynSUVA.Copy(session, lastHistory, newHistory);
                    break;
                case (int)VersicherungType.PK:
                    DynPK.Copy(session, lastHistory, newHistory);
                    break;
                case (int)VersicherungType.QST:
                    DynFAK.Copy(session, lastHistory, newHistory);
                    break;
            }
        }

        /// <summary>
        /// Does nothing for a null history, a null Id or an Id with no row; otherwise it works in a
        /// fresh session.
        /// </summary>
        public void Delete(VersHistory history)
        {
            if (history?.Id == null)
            {
                return;
            }
            using (Session session = new Session())
            {
                sal_versicherungenHist entity = session.GetObjectByKey<sal_versicherungenHist>(history.Id);

                if (entity == null)
                    return;

                //all Children must be deleted first
                Delete(session, entity);

                //after that own entry may be deleted
                DeleteOwn(session, entity);
            }
        }

        /// <summary>
        /// Get every history from act
        /// </summary>
        public List<sal_versicherungenHist> GetAllHistoriesFromActual(Session session, int versKey, DateTime von)
        {
            // Walks the periods from newest to oldest and adds each one. As soon as the period
            // in force on von (the first one starting on or before von) is added, the loop stops.
            // Example with periods starting in 2024, 2023, 2022 and 2021 and von in mid-2022: 2024,
            // 2023 and 2022 are added and the loop stops. If von is after every period, only the
            // newest period is returned.
            XPCollection<sal_versicherungenHist> col = new XPCollection<sal_versicherungenHist>(session);
            col.Criteria = CriteriaOperator.Parse($"fk_versicherung.key_versicherung == {versKey} ");
            col.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Descending));
            List<sal_versicherungenHist> versicherungenHists = new List<sal_versicherungenHist>();
            foreach (sal_versicherungenHist hist in col)
            {
                versicherungenHists.Add(hist);
                if (von >= hist.Von)
                {
                    break;
                }
            }
            return versicherungenHists;
        }

        /// <summary>
        /// Returns a live collection of one insurance's periods, newest Von first. With
        /// DeleteObjectOnRemove off, removing an item only detaches it from the collection and
        /// leaves the row in place.
        /// </summary>
        public static XPCollection<sal_versicherungenHist> Data(Session session, int versKey)
        {
            XPCollection<sal_versicherungenHist> query = new XPCollection<sal_versicherungenHist>(session);
            query.Criteria = CriteriaOperator.Parse($"fk_versicherung.key_versicherung == {versKey} ");
            query.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Descending));
            // davon gehen wir (spaeter) bei GenerateData aus
            query.DeleteObjectOnRemove = false;
            return query;
        }

        public static XPCollection<sal_versicherungenHist> Data(int versKey)
        {
            // Uses the shared default session, so the returned objects stay bound to that session.
            return Data(XpoDefault.Session, versKey);
        }

        public List<VersHistory> GetData(int versKey)
        {
            using (Session session = new Session())
            {
                // Materialises and converts the rows to VersHistory before the using block
                // disposes the session.
                return Data(session, versKey).ToList().ConvertAll(x => new VersHistory(x));
            }
        }

        public static sal_versicherungenHist GetActualData(int versKey, DateTime von)
        {
            return GetActualData(XpoDefault.Session, versKey, von);
        }

        /// <summary>
        /// Returns the newest period whose Von is on or before von, which is the period in force on
        /// that date. If von lies before every period, it falls back to the newest period. It
        /// returns null only when the insurance has no periods. Reload makes the collection read
        /// from the database again.
        /// </summary>
        public static sal_versicherungenHist GetActualData(Session session, int versKey, DateTime von)
        {
            XPCollection<sal_versicherungenHist> col = new XPCollection<sal_versicherungenHist>(session);
            col.Criteria = CriteriaOperator.Parse($"fk_versicherung.key_versicherung == {versKey} ");
            col.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Descending));
            col.Reload();
            foreach (sal_versicherungenHist hist in col)
            {
                if (von >= hist.Von)
                {
                    return hist;
                }
            }
            return col.FirstOrDefault();
        }

        /// <summary>
        /// Letzte VersHist von Vers
        /// </summary>
        public sal_versicherungenHist LetztesHistoryEntry(int versKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Loads every period in the session and filters in memory; the null-conditional skips
            // periods without an insurance link. The result is the period with the latest Von, or
            // null.
            List<sal_versicherungenHist> data = new XPCollection<sal_versicherungenHist>(session).Where(t => t.fk_versicherung?.key_versicherung == versKey).ToList();

            if (data.IsNotNullOrEmpty())
            {
                return data.OrderBy(x => x.Von).ToList().LastOrDefault();
            }

            return null;
        }

        /// <summary>
        /// True when any period exists, for any insurance, in the default session.
        /// </summary>
        public static bool HatData()
        {
            XPCollection<sal_versicherungenHist> col = new XPCollection<sal_versicherungenHist>(XpoDefault.Session);
            col.Reload();
            return col.Any();
        }

        /// <summary>
        /// Returns the first period found for the insurance in the default session, with no sort
        /// order, or null when there is none.
        /// </summary>
        public static sal_versicherungenHist GetData(sal_versicherungen fkVersicherung)
        {
            XPCollection<sal_versicherungenHist> col = new XPCollection<sal_versicherungenHist>(XpoDefault.Session);
            col.Criteria = CriteriaOperator.Parse($"fk_versicherung == {fkVersicherung.key_versicherung}");
            col.Reload();
            return col.FirstOrDefault();
        }

        /// <summary>
        /// Runs only while no period exists anywhere. It then takes each mapped company insurance,
        /// reuses the insurance's first found period or creates one starting on 1 January of date's
        /// year, and links the company row to it. Example: 15.08.2023 gives Von 01.01.2023. Both
        /// return paths give null.
        /// </summary>
        public List<IErrorLog> BindVersicherungsHist(DateTime date, Dictionary<sal_firmaversicherungen, sal_versicherungen> mappedVersicherungen)
        {
            if (HatData() == true)
            {
                return null;
            }
            date = new DateTime(date.Year, 1, 1);
            foreach (KeyValuePair<sal_firmaversicherungen, sal_versicherungen> mapping in mappedVersicherungen)
            {

                //	 Historie: falls bisher keine bestehende Vers.-Historie besteht, wird eine erstellt 
                //	 im Oracle mit der $Laufzeit 01.01.tt.mm (Jahr von $Laufzeit-Bis, Tag und Monat von $Laufzeit-Von) 
                //	  ins sal_versicherungshist gespeichert 

                //	 dann wird die FirmenVers. entsprechend verlinkt

                var firmaVers = mapping.Key;
                sal_versicherungen vers = mapping.Value;

                // Pairs without an insurance are skipped, and their company rows stay unlinked.
                if (vers != null)
                {
                    sal_versicherungenHist hist = GetData(vers) ?? new sal_versicherungenHist { Von = date, fk_versicherung = vers };

                    // The link, the period and the company row are saved in one transaction;
                    // errors are logged and rethrown.
                    BizHelper.ExecuteInOneTransaction(() =>
                    {
                        firmaVers.fk_versicherungenHist = hist;
                        hist.Save();
                        firmaVers.Save();
                    }, exp =>
                    {
                        Logger.Error(exp);
                        throw exp;
                    }, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the period's company insurance rows and the rows of all four dyn tables,
        /// whatever the insurance type. Run it before DeleteOwn, because these rows refer to the
        /// period.
        /// </summary>
        public static void Delete(Session session, sal_versicherungenHist hist)
        {
            session.Delete(hist.sal_firmaversicherungen);

            session.Delete(hist.sal_dynahv);

            session.Delete(hist.sal_dynpk);

            session.Delete(hist.sal_dynsuva);

            session.Delete(hist.sal_dynfak);
        }

        /// <summary>
        /// Errors while deleting the period are only logged, so the caller gets no sign when the
        /// period row remains.
        /// </summary>
        public static void DeleteOwn(Session session, sal_versicherungenHist hist)
        {
            try
            {
                session.Delete(hist);
            }
            catch (Exception exp)
            {
                Logger.Error(exp, $"Error Deleting sal_versicherungenHist {hist.key_versicherungshist} because: {exp.Message}");
            }
        }

        /// <summary>
        /// Copies each non-archived company insurance row of alt field by field with
        /// GenericConverter. Each copy gets a new key from FirmaVersicherungDao.GetNextKey for the
        /// same codenummer, fresh insert audit fields and the link to neu. Keys are allocated per
        /// row here, unlike the shared key used by the private overload.
        /// </summary>
        public void CopyFromVersich(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu)
        {
            //Firmaversicherungen
            foreach (sal_firmaversicherungen ofversicherung in alt.sal_firmaversicherungen.Where(x => x.Archived == false))
            {
                sal_firmaversicherungen firmaversicherung = BizHelper.GenericConverter<sal_firmaversicherungen, sal_firmaversicherungen>.Convert(ofversicherung, new sal_firmaversicherungen(session));
                firmaversicherung.key = MIVORIO.BIZ.Dao.FirmaVersicherungDao.GetNextKey(ofversicherung.key.codenummer);
                firmaversicherung.insertdate = DateTime.Now;
                firmaversicherung.insertmachine = Environment.MachineName;
                firmaversicherung.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                firmaversicherung.fk_versicherungenHist = neu;
                session.Save(firmaversicherung);
            }

            //dyns
            switch (neu.fk_versicherung.VersTyp)
            {
                case (int)VersicherungType.AHV:
                case (int)VersicherungType.ALV:
                case (int)VersicherungType.FAM:
                case (int)VersicherungType.UVG:
                case (int)VersicherungType.VIP:
                case (int)VersicherungType.UVGZ:
                case (int)VersicherungType.KTG:
                    DynAHV.Copy(session, alt, neu);
                    break;
                case (int)VersicherungType.SUVA:
                    DynSUVA.Copy(session, alt, neu);
                    break;
                case (int)VersicherungType.PK:
                    DynPK.Copy(session, alt, neu);
                    break;
                case (int)VersicherungType.QST:
                    DynFAK.Copy(session, alt, neu);
                    break;
            }
        }

        /// <summary>
        /// Returns the earliest Von among the insurance's periods. It returns null when versid is
        /// null or the insurance has no periods.
        /// </summary>
        public DateTime? GetFirstTimeLine(int? versid)
        {
            if (versid == null)
            {
                return null;
            }

            using (Session session = new Session())
            {
                XPCollection<sal_versicherungenHist> col = new XPCollection<sal_versicherungenHist>(session);
                col.Criteria = CriteriaOperator.Parse($"fk_versicherung.key_versicherung == {versid.Value} ");
                col.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Ascending));
                sal_versicherungenHist data = col.FirstOrDefault();
                return data?.Von;
            }
        }
    }
}

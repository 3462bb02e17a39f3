using Commons.Exceptions;
using Commons;
using DevExpress.Xpo;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs the raw FAK query with metadata: result set 0 holds the column names, result set 1
        /// holds the data rows.
        /// </summary>
        public List<MitarbeiterFak> GetFAKMitarbeiter()
        {
            Logger.Debug("Getting FAK Mitarbeiter");
            using (var uow = new UnitOfWork())
            {
                var sData = uow.ExecuteQueryWithMetadata(
                    Mitarbeiter_FAK_Query);
                var columns = sData.ResultSet[0].ColumnNames();
                var results = sData.ResultSet[1].Rows;
                // An empty result comes back as an empty list, never null. It also covers rows
                // whose values are all null or empty.
                if (results.All(x => x.Values.IsNullOrEmpty()))
                {
                    return new List<MitarbeiterFak>();
                }

                // Each row is turned into a column-name dictionary, and fields are matched by the
                // MitarbeiterFak property names (FAKKanton fills FAKCanton); a missing column leaves
                // the property at its default.
                var fakDatas = results.Select(row => columns.ToDictionary(c => c.Key, c => row.Values[c.Value]))
                    .Select(b => new MitarbeiterFak(b))
                    .ToList();
                Logger.Debug($"Found {fakDatas.Count} FAK Mitarbeiter");
                return fakDatas;
            }
        }

        private void MigrateMitarbeiter(MitarbeiterMitLc mitarbeiter, IdMappingContainerEntry mappingEntry,
            DateTime dateTime)
        {
            Logger.Debug($"Start migrating mitarbeiter {mitarbeiter.KeyMitarbeiter}");
            // Creates and saves the new history period in its own session before the transaction
            // below, which looks it up again for the same date.
            GetOrCreateLohncodeHistory(mitarbeiter, dateTime);
            BizHelper.ExecuteInOneSeparateTransaction(
                uow =>
                {
                    var newMappingEntry = TranslateSession(mappingEntry, uow);
                    // Fetches the same period again in this transaction's session, so the mapping
                    // below attaches to objects from this unit of work.
                    var newLohncodeHist = GetOrCreate(uow, null, dateTime, mitarbeiter.KeyMitarbeiter);
                    // The entry names one insurance (VersCtrl) with its code and wage code; it
                    // replaces that insurance's mapping in the new period.
                    _lohncodeMaHistMappingDao.SaveOrUpdateEntry(uow, newLohncodeHist.key_lohncodeHist, newMappingEntry);
                },
                exception =>
                {
                    // Rolls back in a fresh unit of work, so the history created by
                    // GetOrCreateLohncodeHistory is removed even though it was committed before
                    // this transaction began.
                    RollBackLohncodeHistory(mitarbeiter, dateTime);
                    throw new ManagedException(exception);
                }, true);
        }

        /// <summary>
        /// Loads each mapped insurance object again by key in the given unit of work, since XPO
        /// objects cannot be shared across sessions. Null entries stay null.
        /// </summary>
        private IdMappingContainerEntry TranslateSession(IdMappingContainerEntry source, UnitOfWork uow)
        {
            var ahvM = source.Ahv == null ? null : _dynAHV.ByPk(uow, source.Ahv.Key_dynahv);
            var fakM = source.Fak == null ? null : _dynFakDao.ByPk(uow, source.Fak.Key_dynfak);
            var pkM = source.Pk == null ? null : _dynPkDao.ByPk(uow, source.Pk.Key_dynpk);
            var suvaM = source.Suva == null ? null : _dynSuvaDao.ByPk(uow, source.Suva.Key_dynsuva);
            var bvgM = source.Bvg == null ? null : _bvgTabelleDao.ByPK(uow, source.Bvg.key_bvg);
            var firmaVersM = source.FirmaVers == null ? null : _firmaVersicherungDao.ByPk(uow, source.FirmaVers.key);
            // The key, control, code, type and lohncode fields are copied unchanged; only the
            // persistent objects are swapped.
            return new IdMappingContainerEntry(source.VersKey, source.VersCtrl, source.VersCode, source.VersTyp,
                source.LohncodesKey, ahvM, fakM, pkM, suvaM, bvgM, firmaVersM);
        }
        private void RollBackLohncodeHistory(MitarbeiterMitLc mitarbeiter, DateTime dateTime)
        {
            using (var uow = new UnitOfWork())
            {
                var newLcHist = _lohncodeHistoryDao
                    .GetByDate(uow, mitarbeiter.KeyMitarbeiter, dateTime);
                // The period created for this date may not exist if creation failed early, so a
                // missing row is skipped rather than treated as an error.
                newLcHist?.Delete();

                if (mitarbeiter.LohncodeHistoryKey != null)
                {
                    var currentLcHist = _lohncodeHistoryDao
                        .ByPk(uow, mitarbeiter.LohncodeHistoryKey.Value);
                    // Only the previous period's end date is cleared here; it is the counterpart
                    // of the close in GetOrCreateLohncodeHistory when it opens the new period.
                    currentLcHist.Bis = null;
                    currentLcHist.Save();
                }

                uow.CommitChanges();
            }
        }


        /// <summary>
        /// The new period is saved first, then filled in a separate transaction with the mappings
        /// of the current period, which it closes. A failure in either step deletes it and reopens
        /// the previous period.
        /// </summary>
        private void GetOrCreateLohncodeHistory(MitarbeiterMitLc mitarbeiter, DateTime date)
        {
            Logger.Debug(
                $"Creating new LohncodeHistory for {mitarbeiter.KeyMitarbeiter} and date {date:dd.MM.yyyy}");
            // Without a current history key there is no previous period, and null is passed on as
            // the source.
            var currentLcHistory = mitarbeiter.LohncodeHistoryKey == null
                ? null
                : _lohncodeHistoryDao.ByPk(mitarbeiter.LohncodeHistoryKey.Value);
            var session = new Session();
            sal_lohncodeHist newLohncodeHist = null;
            try
            {
                newLohncodeHist = GetOrCreate(session, currentLcHistory, date, mitarbeiter.KeyMitarbeiter);
                newLohncodeHist.Save();
            }
            catch (Exception ex)
            {
                RollBackLohncodeHistory(mitarbeiter, date);
                // Only the message of the original exception is kept in the thrown exception.
                throw new ManagedException(string.Format(Resources.Allegemein_Fehler__0_, ex.Message));
            }

            BizHelper.ExecuteInOneSeparateTransaction((Session sess) =>
            {
                if (currentLcHistory != null && currentLcHistory.key_lohncodeHist != newLohncodeHist.key_lohncodeHist)
                {
                    _lohncodeMaHistMappingDao.Copy(currentLcHistory, newLohncodeHist, sess);
                    var previous = sess.GetObjectByKey<sal_lohncodeHist>(currentLcHistory.key_lohncodeHist);
                    previous.Bis = newLohncodeHist.Von.LastDayOfPrevMonth();
                    previous.Save();
                }
            }, exception =>
            {
                RollBackLohncodeHistory(mitarbeiter, date);
                throw new ManagedException(exception);

            }, true);
        }

        /// <summary>
        /// The source period is accepted but not used; the DAO finds or creates the period by
        /// employee key and date.
        /// </summary>
        private sal_lohncodeHist GetOrCreate(Session session, sal_lohncodeHist source, DateTime date, int mitKey)
        {
            var lohncodeHist = _lohncodeHistoryDao.GetOrCreate(session, mitKey, date);
            // The employee is loaded in the same session so that the reference is valid in that
            // session.
            lohncodeHist.fk_mitarbeiter = _mitarbeiterDao.ByPK(mitKey, session);
            return lohncodeHist;
        }
    }
}

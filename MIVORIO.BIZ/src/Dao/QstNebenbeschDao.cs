/*
 * Stores and reads each employee's secondary-employment records for withholding tax, one per
 * employee and pay run, and turns them into QstNebenbeschäftigung models whose pay run is loaded
 * by key through the injected Lohnlauf instance. Lookups find a record by pay run, pick the latest
 * one overall, or build a per-month view of a whole year, and they fall back from month to month
 * to earlier records. GetByYear needs a tax code history row for the current pay run, so it
 * creates one first when none exists. Save inserts or updates a record and writes the stored Id
 * back onto the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class QstNebenbeschDao
    {
        private readonly Lohnlauf _lohnlaufDao;
        private readonly MitarbQstCodeHistDao _qstCodeHistDao;
        private readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao;

        public QstNebenbeschDao(Lohnlauf lohnlaufDao, MitarbQstCodeHistDao qstCodeHistDao, MitarbQstCodeHistDao mitarbQstCodeHistDao)
        {
            _lohnlaufDao = lohnlaufDao;
            _qstCodeHistDao = qstCodeHistDao;
            _mitarbQstCodeHistDao = mitarbQstCodeHistDao;
        }

        /// <summary>
        /// Returns null when the employee has no record for this pay run, unlike Get, which always
        /// returns a model.
        /// </summary>
        public QstNebenbeschäftigung GetByLohnlauf(int mitarbeiterId, int ll)
        {
			using (var uow = new UnitOfWork())
			{
				var maybeDataObject = new XPCollection<sal_qstnebenbesch>(uow)
				{
					Criteria = CriteriaOperator.Parse(string.Format("FKMitarbeiterId = {0} && FKLohnlauf == {1}", mitarbeiterId, ll))
				}.FirstOrDefault();

				if (maybeDataObject == null)
					return null;

				// The pay run is loaded in the same unit of work, before it is disposed at the end
				// of the using block.
				return new QstNebenbeschäftigung()
				{
					Typ = (NebenbeschType) maybeDataObject.Typ,
					MitarbeiterId = maybeDataObject.FKMitarbeiterId,
					FKLohnlauf = _lohnlaufDao.ByPk(uow, maybeDataObject.FKLohnlauf),
					Id = maybeDataObject.Id,
					Pensum = maybeDataObject.Pensum,
					QstLohn = maybeDataObject.Qstlohn
				};
			}
        }

        /// <summary>
        /// Returns exactly twelve entries, keyed by the first day of each month; a month with no
        /// default pay runs maps to null.
        /// </summary>
        public Dictionary<DateTime, QstNebenbeschäftigung> GetByYear(int mitarbeiterId, int year)
        {
            Logger.Debug($"Getting Nebenbeschäftigungen fro mitarbeiter {mitarbeiterId} und Jahr {year}");

            var lastLLID = Lohnlauf.AktuellerKey;
            // Makes sure a tax code history row exists for the current pay run; the call passes
            // null as its last argument.
            if (_qstCodeHistDao.ByLL(mitarbeiterId, lastLLID, XpoDefault.Session) == null)
            {
                _mitarbQstCodeHistDao.AddQstCodeHistory(mitarbeiterId, lastLLID, null);
            }

            using (var uow = new Session())
            {
                // alle LL
                var allLL = _lohnlaufDao.GetAlleLLImJahr(year, Lohnlauf.LohnlaufTyp.DEFAULT, uow);

                // ToDictionary throws if a pay run key appears twice, so the list is expected to
                // hold distinct runs.
                var dictLL = allLL.ToDictionary(x => x.key_Lohnlauf);

                // Runs are grouped by the month of their settlement date; the year is not checked
                // again, so the grouping relies on GetAlleLLImJahr returning only runs of the
                // requested year.
                var dictGroupedLL = allLL.OrderBy(x => x.abrechnungsdatum)
                    .GroupBy(x => x.abrechnungsdatum.Month)
                    .ToDictionary(g => g.Key, g => g.ToList());

                // Keyed by pay run; ToDictionary throws if the employee has two history rows for
                // the same run.
                var dictQstHist = MitarbQstCodeHistDao.Data(mitarbeiterId, year, uow)
                    .ToDictionary(x => x.fk_lohnlauf.key_Lohnlauf);

                // Only records of this year's pay runs are loaded; two records for the same run
                // would make ToDictionary throw.
                var dictQstNeben = new XPCollection<sal_qstnebenbesch>(uow)
                                {
                                    Criteria = CriteriaOperator.And(
                                        CriteriaOperator.Parse($"FKMitarbeiterId = {mitarbeiterId}"),
                                        new InOperator(nameof(sal_qstnebenbesch.FKLohnlauf), dictLL.Keys))
                                }.ToList()
                                    .ToDictionary(x => x.FKLohnlauf);

                var result = new Dictionary<DateTime, QstNebenbeschäftigung>();
                QstNebenbeschäftigung AktuellerMonat = null;

                for (int month = 1; month <= 12; month++)
                {
                    Logger.Debug($"Getting Nebenbesch for {month}.{year}");
                    QstNebenbeschäftigung monthlyNebenbesch = null;
                    
                    if (dictGroupedLL.TryGetValue(month, out List<sal_firmaLohnlaeufe> monthLLL))
                    {
                        // Latest run first, so the newest qualifying run of the month wins.
                        foreach (var ll in monthLLL.OrderByDescending(x => x.abrechnungsdatum).ToList())
                        {
                            Logger.Debug($"Nebenerwerb is active, trying to get it from LL: {ll.key_Lohnlauf}");
                            // A record counts only if that run's history has the Nebenerwerb flag
                            // set; a record on a run without the flag is ignored.
                            if (dictQstHist.TryGetValue(ll.key_Lohnlauf, out var qstHist) &&
                                qstHist.Nebenerwerb &&
                                dictQstNeben.TryGetValue(ll.key_Lohnlauf, out var qstNeben))
                            {
                                monthlyNebenbesch = new QstNebenbeschäftigung(qstNeben, ll);

                                Logger.Debug($"Nebenerwerb found in LL: {ll.key_Lohnlauf}");
                                // The match is remembered so later months without a match can
                                // inherit it.
                                AktuellerMonat = monthlyNebenbesch;
                                break;
                            }
                        }

                        // Carry-over example: if January's run matches and March's run does not,
                        // March reuses January's record; a February without runs stays null, and
                        // the value still carries on to March.
                        if (monthlyNebenbesch == null)
                        {
                            // no active nebenbesch, get the one from last month

                            Logger.Debug($"Nebenerwerb not found in month: {month}, the current one is {AktuellerMonat}");
                            // The database is only queried when nothing has been found earlier in
                            // the year, and then only for records settled before the first of this
                            // month; the result is cached for the following months.
                            AktuellerMonat ??= GetLastKnown(mitarbeiterId, new DateTime(year, month, 1));

                            Logger.Debug($"last known is {AktuellerMonat}");
                            monthlyNebenbesch = AktuellerMonat;
                        }
                    }

                    result.Add(new DateTime(year, month, 1), monthlyNebenbesch);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the employee's record with the latest settlement date across all pay runs and
        /// years, or only before the given date when one is given; null if none exists.
        /// </summary>
        public QstNebenbeschäftigung GetLastKnown(int mitarbeiterId, DateTime? before = null)
        {
            Logger.Debug($"Current Nebenerwerb is null, get the last known one");

            using var uow = new UnitOfWork();
            // All of the employee's records are loaded and each one's pay run is fetched by key
            // before filtering, so the date filter and sorting run in memory.
            var current = new XPCollection<sal_qstnebenbesch>(uow)
            {
                Criteria = CriteriaOperator.Parse($"FKMitarbeiterId = {mitarbeiterId}")
            }.ToList()
                .ConvertAll(item => new QstNebenbeschäftigung()
                {
                    Typ = (NebenbeschType)item.Typ,
                    MitarbeiterId = item.FKMitarbeiterId,
                    FKLohnlauf = _lohnlaufDao.ByPk(uow, item.FKLohnlauf),
                    Id = item.Id,
                    Pensum = item.Pensum,
                    QstLohn = item.Qstlohn
                })
                .Where(x => before == null || x.FKLohnlauf.abrechnungsdatum < before)
                .OrderByDescending(x => x.FKLohnlauf.abrechnungsdatum)
                .FirstOrDefault();

            Logger.Debug($"Current Nebenerwerb found: {current}");
            return current;
        }

        public QstNebenbeschäftigung Get(int mitarbeiterId, int lohnlaufId)
        {
            return Get(XpoDefault.Session, mitarbeiterId,lohnlaufId);
        }

        /// <summary>
        /// Never returns null: with no record, the model keeps type PROZENT, the requested employee
        /// and pay run, and default values for Id, Pensum and QstLohn.
        /// </summary>
        public QstNebenbeschäftigung Get(Session session, int mitarbeiterId, int lohnlaufId)
        {
            var col = new XPCollection<sal_qstnebenbesch>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"FKMitarbeiterId = {mitarbeiterId}"),
                    CriteriaOperator.Parse($"FKLohnlauf = {lohnlaufId}"))
            };

            var item = col.FirstOrDefault();

            var result = new QstNebenbeschäftigung()
            {
                Typ = NebenbeschType.PROZENT,
                MitarbeiterId = mitarbeiterId,
                FKLohnlauf = _lohnlaufDao.ByPk(session, lohnlaufId)
            };

            if (item == null) return result;

            result.Id = item.Id;
            result.Pensum = item.Pensum;
            result.Typ = (NebenbeschType)item.Typ;
            result.QstLohn = item.Qstlohn;

            return result;
        }

        /// <summary>
        /// Returns the persistent objects themselves, bound to the caller's session.
        /// </summary>
        public List<sal_qstnebenbesch> Get(Session session, int mitarbeiterId)
        {
            var col = new XPCollection<sal_qstnebenbesch>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKMitarbeiterId = {mitarbeiterId}")
            };

            return col.ToList();
        }

        public void Delete(Session session, QstNebenbeschäftigung item)
        {
            // Does not commit; a missing key is ignored, and with a UnitOfWork the deletion takes
            // effect only when the caller commits.
            session.GetObjectByKey<sal_qstnebenbesch>(item.Id)?.Delete();
        }

        public void Save(QstNebenbeschäftigung item)
        {
            using (var uow = new UnitOfWork())
            {
                // An Id that matches no row, for example on a new model, leads to a new row being
                // created.
                var maybeDataObject = uow.GetObjectByKey<sal_qstnebenbesch>(item.Id);
                if (maybeDataObject == null)
                {
                    maybeDataObject = new sal_qstnebenbesch(uow);
                }
                else
                {
                    maybeDataObject.Id = item.Id;
                }


                maybeDataObject.Pensum = item.Pensum;
                maybeDataObject.Qstlohn = item.QstLohn;
                maybeDataObject.Typ = (int)item.Typ;
                maybeDataObject.FKMitarbeiterId = item.MitarbeiterId;
                // FKLohnlauf must be set on the model, since its key is read here.
                maybeDataObject.FKLohnlauf = item.FKLohnlauf.key_Lohnlauf;

                maybeDataObject.Save();
                uow.CommitChanges();

                // The stored key is copied back so that a new model can be updated rather than
                // inserted again on the next save.
                item.Id = maybeDataObject.Id;
            }
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}

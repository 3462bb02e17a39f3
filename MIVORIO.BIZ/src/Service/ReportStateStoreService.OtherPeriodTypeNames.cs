/*
 * Persists and reads back report publishing state for each employee. A publishing record is looked
 * up by report period and created on first save. Under it, one publishing-data row per employee
 * holds errors and report data, and under that row one status row per link service type records
 * whether that channel published. Save creates missing parent records, while SavePublishingStatus
 * and Get return early when the publishing record or data row is absent. Save must therefore run
 * for a period and employee before a status can be stored or a state read.
 */
using System;
using System.Linq;
using Commons;
using Commons.API.Model;
using Commons.API.Service;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    internal class ReportStateStoreService : IReportStateStoreService
    {
        private readonly PublishingDao _publishingDao;
        private readonly PublishingDataDao _publishingDataDao;
        private readonly PublishingStatusDao _publishingStatusDao;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ReportStateStoreService(PublishingDao publishingDao, PublishingDataDao publishingDataDao,
            PublishingStatusDao publishingStatusDao)
        {
            _publishingDao = publishingDao;
            _publishingDataDao = publishingDataDao;
            _publishingStatusDao = publishingStatusDao;
        }

        public void Save(IReportState reportstate)
        {
            Logger.Debug($"Saving report state for employee {reportstate.EmployeeId} and period {reportstate.ReportPeriod}");
            try
            {
                // The publishing record is fetched or created through its DAO outside the session;
                // only the data row is written in the new session.
                var publishing = GetPublishing(reportstate);
                using (var session = ConnectionFactory.GetSession())
                {
                    SavePublishingData(session, reportstate, publishing.Id);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and rethrown unchanged, so callers still see the original
                // exception; SavePublishingStatus does the same.
                Logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Works as an upsert keyed by publishing data and link type: an existing status for
        /// linkServiceType is updated, and otherwise a new one is created. A missing publishing
        /// record or data row makes it return without saving or signalling anything.
        /// </summary>
        public void SavePublishingStatus(IReportState reportState, LinkServiceType linkServiceType, int employeeId, bool published, string errors, string incamailId = null)
        {
            try
            {
                var publishing = _publishingDao.Get(reportState.ReportPeriod);
                if (publishing == null)
                    return;

                var publishingData = _publishingDataDao.Get(publishing.Id, employeeId);
                if (publishingData == null) 
                    return;

                using (var session = ConnectionFactory.GetSession())
                {
                    // FirstOrDefault yields null when no status exists for this link type, and ??
                    // then supplies a new PublishingStatus.
                    var currentPublishingStatus = (PublishingStatus)_publishingStatusDao.Get(publishingData.Id).FirstOrDefault(x => x.PublishingType == (int)linkServiceType) ?? new PublishingStatus();
                    currentPublishingStatus.PublishingType = (int)linkServiceType;
                    currentPublishingStatus.Published = published;
                    currentPublishingStatus.Errors = errors;
                    currentPublishingStatus.PublishingData = publishingData;
                    currentPublishingStatus.EPostId = incamailId;

                    _publishingStatusDao.Save(session, currentPublishingStatus);
                }

            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The row is looked up in the given session, so a new row and its link to sal_publishing
        /// are created in that same session. Insert fields are set only on creation, and update
        /// fields on every call.
        /// </summary>
        private void SavePublishingData(Session session, IReportState reportstate, int publishId)
        {
            var dao = _publishingDataDao.Get(session, publishId, reportstate.EmployeeId);
            if (dao == null)
            {
                dao = new sal_publishing_data(session)
                {
                    FkMitarbeiter = reportstate.EmployeeId,
                    FkPublishing = session.GetObjectByKey<sal_publishing>(publishId),
                    Insertdate = DateTime.Now,
                    Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0
                };
            }
            dao.Errors = reportstate.Error;
            dao.Reportdata = reportstate.ReportData;
            // This is true only when ReportData is non-null and has at least one element; null and
            // empty both give false.
            dao.HasReportData = reportstate.ReportData != null && reportstate.ReportData.Any();
            dao.Updatedate = DateTime.Now;
            // With no current session or no logged-in user, the user id falls back to 0, both here
            // and for Insertuser.
            dao.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;

            dao.Save();
        }

        /// <summary>
        /// The period type decides which key is filled: Lohnlauf stores the salary cycle and
        /// ExportLSV the year. Any other type throws ArgumentOutOfRangeException and nothing is
        /// saved.
        /// </summary>
        private Publishing GetPublishing(IReportState reportstate)
        {
            var publishing = _publishingDao.Get(reportstate.ReportPeriod);
            if (publishing == null)
            {
                switch (reportstate.ReportPeriod.Type)
                {
                    case ReportLinkedServiceType.Lohnlauf:
                        publishing = new Publishing
                        {
                            ReportType = (int)reportstate.ReportPeriod.Type,
                            FkLohnlauf = reportstate.ReportPeriod.SalaryCycle,
                        };break;
                    case ReportLinkedServiceType.ExportLSV:
                        publishing = new Publishing
                        {
                            ReportType = (int)reportstate.ReportPeriod.Type,
                            Year = reportstate.ReportPeriod.Year
                        }; break;
                default:
                        throw new ArgumentOutOfRangeException();
                }
                _publishingDao.Save(publishing);
            }

            return publishing;
        }


        /// <summary>
        /// Returns null when either record is missing. The report data is loaded by a separate DAO
        /// call keyed by the data row id.
        /// </summary>
        public IReportState Get(int employeeId, IReportPeriod period)
        {
            Logger.Debug($"Get report state for employee {employeeId} and period {period}");
            var publishing = _publishingDao.Get(period);
            if (publishing == null)
                return null;

            var publishingData = _publishingDataDao.Get(publishing.Id, employeeId);
            if (publishingData == null)
                return null;

            var data = _publishingDataDao.GetReportData(publishingData.Id);

            var state = new Commons.Model.ReportState
            {
                Error = publishingData.Errors,
                ReportPeriod = period,
                EmployeeId = publishingData.FkMitarbeiter,
                ReportData = data
            };

            return state;
        }
    }
}

/*
 * Stores and reads the delivery state of a published report per employee and report period. A
 * period maps to one publishing record, which is created on first save. Under it, each employee
 * has one publishing data row holding the report bytes and errors. For each delivery channel, a
 * status row records whether publishing succeeded. Save and SavePublishingStatus log and rethrow
 * any exception, while SavePublishingStatus and Get quietly do nothing or return null when the
 * records are missing.
 */
using System;
using System.Linq;
using Commons;
using Commons.API.Model;
using Commons.API.Service;
using Commons.Model;
using DevExpress.Xpo;
using NLog;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Service;

[Singleton]
internal class ReportStateStoreService : IReportStateStoreService
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly PublishingDao _publishingDao;
    private readonly PublishingDataDao _publishingDataDao;
    private readonly PublishingStatusDao _publishingStatusDao;

    public ReportStateStoreService(PublishingDao publishingDao, PublishingDataDao publishingDataDao, PublishingStatusDao publishingStatusDao)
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
            // The publishing record is resolved or created through _publishingDao before the
            // session opens, so only its Id is carried into the session below.
            var publishing = GetPublishing(reportstate);

            using var session = ConnectionFactory.GetSession();
            SavePublishingData(session, reportstate, publishing.Id);
        }
        catch (Exception e)
        {
            Logger.Error(e);
            throw;
        }
    }

    public void SavePublishingStatus(IReportState reportState, LinkServiceType linkServiceType, int employeeId, bool published, string? errors, string? incamailId = null)
    {
        try
        {
            // Unlike Save, nothing is created here: without a publishing record or an employee row
            // for this period, the status is dropped without notice.
            var publishing = _publishingDao.Get(reportState.ReportPeriod);

            if (publishing is null)
            {
                return;
            }

            var publishingData = _publishingDataDao.Get(publishing.Id, employeeId);

            if (publishingData is null)
            {
                return;
            }

            using var session = ConnectionFactory.GetSession();

            // An existing status with the same channel type is reused, so repeated calls for one
            // channel update a row instead of adding another.
            var existedPublishingStatus = (PublishingStatus?)_publishingStatusDao.Get(publishingData.Id).FirstOrDefault(x => x.PublishingType == (int)linkServiceType);
            
            var publishingStatus = existedPublishingStatus ?? new PublishingStatus();

            publishingStatus.PublishingType = (int)linkServiceType;
            publishingStatus.Published = published;
            publishingStatus.Errors = errors;
            publishingStatus.PublishingData = publishingData;
            // incamailId is written on every call, so a call without it clears any id stored
            // earlier.
            publishingStatus.EPostId = incamailId;

            _publishingStatusDao.Save(session, publishingStatus);
        }
        catch (Exception e)
        {
            Logger.Error(e);

            throw;
        }
    }

    private void SavePublishingData(Session session, IReportState reportstate, int publishId)
    {
        // The lookup uses the caller's session, so a newly created row and its publishing object
        // belong to the same session.
        var publishingData = _publishingDataDao.Get(session, publishId, reportstate.EmployeeId);

        if (publishingData is null)
        {
            // Insert fields are set only on creation; the update fields below are refreshed on
            // every save.
            publishingData = new sal_publishing_data(session)
            {
                FkMitarbeiter = reportstate.EmployeeId,
                FkPublishing = session.GetObjectByKey<sal_publishing>(publishId),
                Insertdate = DateTime.Now,
                Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0
            };
        }

        publishingData.Errors = reportstate.Error;
        publishingData.Reportdata = reportstate.ReportData;
        // True only for non-null data with at least one byte; null and empty arrays both give
        // false.
        publishingData.HasReportData = reportstate.ReportData is { Length: > 0 };

        publishingData.Updatedate = DateTime.Now;
        // Falls back to user id 0 when there is no current session or logged-in user, as the
        // insert user does.
        publishingData.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
        publishingData.Save();
    }

    private Publishing GetPublishing(IReportState reportstate)
    {
        var publishing = _publishingDao.Get(reportstate.ReportPeriod);

        if (publishing is null)
        {
            // Salary periods are identified by their salary cycle and bonus periods by their year;
            // any other type throws before anything is saved.
            switch (reportstate.ReportPeriod.Type)
            {
                case ReportLinkedServiceType.Salary:
                    publishing = new Publishing
                                 {
                                     ReportType = (int)reportstate.ReportPeriod.Type,
                                     FkLohnlauf = reportstate.ReportPeriod.SalaryCycle
                                 };
                    break;
                case ReportLinkedServiceType.Bonus:
                    publishing = new Publishing
                                 {
                                     ReportType = (int)reportstate.ReportPeriod.Type,
                                     Year = reportstate.ReportPeriod.Year
                                 };
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _publishingDao.Save(publishing);
        }

        return publishing;
    }

    public IReportState? Get(int employeeId, IReportPeriod period)
    {
        Logger.Debug($"Get report state for employee {employeeId} and period {period}");

        var publishing = _publishingDao.Get(period);

        if (publishing is null)
        {
            return null;
        }

        var publishingData = _publishingDataDao.Get(publishing.Id, employeeId);

        if (publishingData is null)
        {
            return null;
        }

        // Report bytes are loaded in a separate call by the data row's Id rather than read from
        // the row itself.
        var reportData = _publishingDataDao.GetReportData(publishingData.Id);

        return new ReportState
               {
                   Error = publishingData.Errors,
                   ReportPeriod = period,
                   EmployeeId = publishingData.FkMitarbeiter,
                   ReportData = reportData
               };
    }
}

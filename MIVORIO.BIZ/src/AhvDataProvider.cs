/*
 * Builds an AhvDataModel for a given date from one of two sources, chosen by the
 * AhvCentralServiceActiveKey setting: local XPO tables or the PayrollAdminBIZ history, versdata
 * and dynAHV services. GetModel keeps the last model together with the flag and date it was built
 * for, rereads the flag on each call, and discards the model when the flag or the date differs.
 * Both paths resolve the AHV insurance history for the date and throw ManagedException when it is
 * missing. In central mode the dynAHV list comes from the service, while the single VK item is
 * still read from the local database and appended.
 */
using Commons;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.API.Service.Enums;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using PayrollAdminBIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Checks settings if VK is calculated by central service or locally and takes care of data management
    /// </summary>
    public class AhvDataProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each instance resolves its DAOs from the MIVORIO container when it is created; the three
        /// services below come from the separate PayrollAdminBIZ container.
        /// </summary>
        private readonly IConfigDao _configDao = Bootstrapper.GetInstance<IConfigDao>();
        private readonly VersicherungDao _versicherungDao = Bootstrapper.GetInstance<VersicherungDao>();
        private readonly DynAHV _dynAhvDao = Bootstrapper.GetInstance<DynAHV>();
        private readonly FirmaVersicherungDao _firmaVersicherungDao = Bootstrapper.GetInstance<FirmaVersicherungDao>();

        private readonly IVersHistService _versHistService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<IVersHistService>();
        private readonly IVersDataService _versDataService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<IVersDataService>();
        private readonly IDynAhvService _dynAhvService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<IDynAhvService>();

        /// <summary>
        /// Cache state: _model is valid only for the flag in _useCentralService and the date in
        /// _dateTime, and GetModel clears it when either no longer matches.
        /// </summary>
        private AhvDataModel _model;
        private bool _useCentralService;
        private DateTime _dateTime;

        public AhvDataProvider()
        {
            // Reading the flag here gives GetModel a baseline to compare against on its first
            // call.
            _useCentralService = GetCurrentCentralServiceFlag();
            Logger.Debug($"Use AHV Central Service:{_useCentralService}");
        }

        public AhvDataModel GetModel(DateTime dateFrom)
        {
            var newConfigFlag = GetCurrentCentralServiceFlag();
            // The date test is exact DateTime equality, so the same day with a different time
            // counts as a new date. Only one model is kept: asking for date A, then B, then A
            // again loads three times.
            if (newConfigFlag != _useCentralService || dateFrom != _dateTime)
            {
                _useCentralService = newConfigFlag;
                _dateTime = dateFrom;
                _model = null;
            }

            // Loads lazily and stores the result, so repeated calls with the same flag and date
            // return the same instance.
            return _model ?? (_model = LoadModel(dateFrom));
        }

        private bool GetCurrentCentralServiceFlag()
        {
            // A null stored value gives false, which selects the local path; if the value is text,
            // only true or false in any letter case is accepted and anything else makes
            // Convert.ToBoolean throw FormatException.
            return Convert.ToBoolean(_configDao.GetValue(ConfigKeys.AhvCentralServiceActiveKey));
        }

        private AhvDataModel LoadModel(DateTime dateFrom)
        {
            if (!_useCentralService)
            {
                return LoadDataFromLocalDb(dateFrom);
            }

            return LoadDataFromCentralService(dateFrom);
        }

        private AhvDataModel LoadDataFromLocalDb(DateTime dateFrom)
        {
            Logger.Debug("Loading data from local DB");

            using (var session = new Session())
            {
                var model = new AhvDataModel();
                // The first insurance for LohncodePerson._5001 is used and any further ones are
                // ignored.
                var ahvInsurance = _versicherungDao.GetModels(LohncodePerson._5001).FirstOrDefault();
                if (ahvInsurance == null)
                {
                    throw new ManagedException(Resources.AhvDataProvider_LoadDataFromLocalDb_AHV_Versicherung_nicht_erfasst);
                }

                var history = VersicherungsHistory.GetActualData(session, ahvInsurance.Id, dateFrom);
                if (history == null)
                {
                    throw new ManagedException(string.Format(Resources.AhvDataProvider_LoadDataFromLocalDb_Historie_für_AHV_Versicherung_ab___0__dd_MM_yyyy___nicht_gefunden, dateFrom));
                }

                model.VersicherungHistory = history.Id;

                Logger.Debug("Loading versdata from local DB");
                // Both lists are materialized and converted inside the using block, while the
                // session that loaded the rows is still open.
                model.VersDataModel = _firmaVersicherungDao.Data(history.Id, session)
                    .ToList()
                    .ConvertAll(x => new VersDataModel(x));

                Logger.Debug("Loading ahvdata from local DB");
                model.DynAhvModel = _dynAhvDao.GetListMitVK(history.Id, session)
                    .ToList()
                    .ConvertAll(x => new DynAhvModel(x));

                return model;
            }
        }

        private AhvDataModel LoadDataFromCentralService(DateTime dateFrom)
        {
            Logger.Debug("Loading data from Admin UI");

            var model = new AhvDataModel();
            var history = _versHistService.GetHistory(VersicherungTyp.Ahv, null, dateFrom);
            if (history == null)
            {
                throw new ManagedException(string.Format(Resources.AhvDataProvider_LoadDataFromLocalDb_Historie_für_AHV_Versicherung_ab___0__dd_MM_yyyy___nicht_gefunden, dateFrom));
            }

            // A history without an Id yields 0 here.
            model.VersicherungHistory = history.Id.GetValueOrDefault();
            Logger.Debug("Loading versdata from Admin UI");
            model.VersDataModel = _versDataService.GetByHistory(history)
                .ToList()
                .ConvertAll(x => new VersDataModel(x));

            Logger.Debug("Loading ahvdata from Admin UI");
            var dynAhvList = _dynAhvService.GetByHistory(history)
                .ToList()
                .ConvertAll(x => new DynAhvModel(x));


            using (var session = new Session())
            {
                Logger.Debug("Loading vk item from local");

                // Even in central mode the local insurance and its history must exist, or this
                // throws the same ManagedException as the local path; they are needed here only to
                // find the VK item.
                var ahvInsurance = _versicherungDao.GetModels(LohncodePerson._5001).FirstOrDefault();
                if (ahvInsurance == null)
                {
                    throw new ManagedException(Resources.AhvDataProvider_LoadDataFromLocalDb_AHV_Versicherung_nicht_erfasst);
                }

                var localHistory = VersicherungsHistory.GetActualData(session, ahvInsurance.Id, dateFrom);
                if (localHistory == null)
                {
                    throw new ManagedException(string.Format(Resources.AhvDataProvider_LoadDataFromLocalDb_Historie_für_AHV_Versicherung_ab___0__dd_MM_yyyy___nicht_gefunden, dateFrom));
                }

                var vk = GetVkModelFromLocal(localHistory);
                if (vk != null)
                {
                    Logger.Debug("vk item found, adding it");
                    // A missing VK item is not an error: the model is returned without it and only
                    // a debug line records it.
                    dynAhvList.Add(vk);
                }
                else
                {
                    Logger.Debug("vk item NOT found");
                }
            }

            model.DynAhvModel = dynAhvList;

            return model;
        }

        private DynAhvModel GetVkModelFromLocal(sal_versicherungenHist history)
        {
            // Opens its own session, separate from the caller's; only history.Id is used, so the
            // history object may come from another session.
            using (var session = new Session())
            {
                // additional request to local db (different object type may require different data sets and additional client side casting)
                var vkItem = _dynAhvDao.GetVerwaltungskostenItem(session, history.Id);
                return vkItem == null ? null : new DynAhvModel(vkItem);
            }
        }
    }
}

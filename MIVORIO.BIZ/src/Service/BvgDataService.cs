/*
 * Reads, builds, saves and deletes stored BVG data: header records (BvgData) with their line items
 * (BvgDataItem), looked up by date and optionally by employee. The DAOs do the storage, and every
 * write method opens its own XPO Session. When an employee has nothing stored for a date, the
 * per-employee lookup builds an unsaved forecast from BvgCalculationService instead. Saving writes
 * the header first and then replaces its items. Any failure during a save removes the header again
 * through Delete and rethrows the error wrapped in ManagedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;
using StructureMap;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Model;


using NLog;

using MIVORIO.BIZ.Mdo;
using Commons.Exceptions;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class BvgDataService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly BvgDataDao _bvgDataDao;
        private readonly BvgDataItemDao _bvgDataItemDao;
        
        /// <summary>
        /// Created in the constructor rather than injected; only ByDate(date, employeeId) uses it,
        /// to build a forecast when nothing is stored.
        /// </summary>
        private readonly BvgCalculationService _bvgCalculationService;


        public BvgDataService(BvgDataDao bvgDataDao, BvgDataItemDao bvgDataItemDao)
        {
            _bvgDataDao = bvgDataDao;
            _bvgDataItemDao = bvgDataItemDao;
           
            _bvgCalculationService = new BvgCalculationService();
        }
        
        public List<DateTime> GetDates() => _bvgDataDao.GetDates();


        /// <summary>
        /// Returns the stored entries for the date; when the DAO returns none, a new empty list
        /// comes back. Unlike the per-employee overload, no forecast is computed here.
        /// </summary>
        public List<BvgData> ByDate(DateTime date)
        {
            Logger.Debug($"Loading BVG Data by date {date:dd.MM.yyyy}");
            var models = _bvgDataDao.GetByDate(date);

            if (models.IsNotNullOrEmpty())
            {
                return models;
            }

            return new List<BvgData>();
        }

        /// <summary>
        /// Delegates straight to the DAO with no fallback, so the result is whatever the DAO
        /// returns for that date and employee.
        /// </summary>
        public BvgData LatestByDate(DateTime date, int employeeId)
        {
            Logger.Debug($"Loading last transmitted BVG Data by date {date:dd.MM.yyyy}");            
            return _bvgDataDao.LatestByDate(date, employeeId);            
        }


        public List<BvgData> ByDate(DateTime date, int employeeId)
        {
            Logger.Debug($"Loading BVG Data by date {date:dd.MM.yyyy}");
            var models = _bvgDataDao.GetByDate(date, employeeId);

            if (models.IsNotNullOrEmpty())
            {
                return models;
            }

            // Nothing is stored, so the items come from the calculation service's forecast; only
            // the first tuple element is used.
            var items = _bvgCalculationService.GetForecastByDate(date, employeeId).Item1;


            // The result is one unsaved entry with Calcdate set to now and Forecast set to the sum
            // of the items' Yearlyamount. For example, items of 1200 and 300 give a Forecast of
            // 1500. It is returned as a one-element list.
            return new BvgData
            {
                Calcdate = DateTime.Now,
                DataItems = items.ConvertAll(x => (IBvgDataItem)x),
                Date = date,
                FkMitarbeiterId = employeeId,
                Forecast = items.Sum(x => x.Yearlyamount)
            }.AsList();
        }

        public List<BvgDataItem> ByBvgDataId(int bvgDataId)
        {
            // The items are converted with ToModel inside the using block, so the conversion runs
            // before the session is disposed.
            using (var session = new DevExpress.Xpo.Session())
            {
                var models = _bvgDataItemDao.ByBvgDataId(session, bvgDataId);

                return models.ConvertAll(x => _bvgDataItemDao.ToModel(x));
            }
        }

        public void SetTransmitted(DateTime date)
        {
            Logger.Debug($"Setting transmitted flag to BvgData for date  {date:dd.MM.yyyy}");
            using (var session = new DevExpress.Xpo.Session())
            {
                // All headers of the date are flagged in one session and written with one Save
                // call.
                var mdos = _bvgDataDao.GetByDate(session, date);
                mdos.ForEach(x => x.Sent = true);
                session.Save(mdos);
            }
        }

        /// <summary>
        /// Stores a header and then replaces its items. The header is saved first, so the item
        /// lookup by toSave.Id and the FkBvgdata link both refer to it.
        /// </summary>
        public void Save(BvgData toSave)
        {
            Logger.Debug($"Storing BvgData {toSave}");
            try
            {
                using (var session = new DevExpress.Xpo.Session())
                {
                    _bvgDataDao.Save(session, toSave);

                    Logger.Debug($"BvgData {toSave} stored");

                    if (toSave.DataItems.IsNullOrEmpty())
                    {
                        //dataitems sind Pflicht.
                        return;
                    }
                    Logger.Debug($"Deleting old dataitems for {toSave}");

                    // The existing items of this header are removed before the new set is written,
                    // so saving again replaces the items instead of adding to them.
                    var olddata = _bvgDataItemDao.ByBvgDataId(session, toSave.Id);
                    session.Delete(olddata);

                    foreach (var _bvgDataItem in toSave.DataItems)
                    {
                        Logger.Debug($"Storing {_bvgDataItem}");
                        // Each item is linked to the header before it is saved; the cast requires
                        // DataItems to hold BvgDataItem instances.
                        _bvgDataItem.FkBvgdata = toSave;
                        _bvgDataItemDao.Save(session, (BvgDataItem)_bvgDataItem);                        
                        Logger.Debug($"{_bvgDataItem} stored ");
                    }

                }

            }
            catch (Exception ex)
            {

                // Delete runs in its own session and removes the header and the items held in
                // memory; the original error is then rethrown, wrapped.
                Logger.Error($"Error storing {toSave}: {ex.Message}");

                // Delete walks toSave.DataItems and skips the items when DataItems is null.
                this.Delete(toSave);

                throw new ManagedException(ex);
            }


        }

        /// <summary>
        /// Saves the entries one at a time. An exception from one entry ends the loop, and the
        /// entries saved before it stay stored.
        /// </summary>
        public void Save(List<BvgData> toSave)
        {
            if (toSave.IsNullOrEmpty())
            {
                return;
            }
            Logger.Debug($"Storing BvgData List");
            foreach (var _bvgDatum in toSave)
            {
                this.Save(_bvgDatum);
            }

            Logger.Debug($"BvgData List stored");
        }

        /// <summary>
        /// Items are deleted before their header, all in one session; the cast requires BvgDataItem
        /// instances.
        /// </summary>
        public void Delete(BvgData toDelete)
        {
            Logger.Debug($"Deleting {toDelete}");
            using (var session = new DevExpress.Xpo.Session())
            {
                Logger.Debug($"Deleting DataItems {toDelete.DataItems?.Count ?? 0}");
                foreach (var dataItem in toDelete.DataItems ?? Enumerable.Empty<IBvgDataItem>())
                {
                    Logger.Debug($"Deleting {dataItem}");
                    _bvgDataItemDao.Delete(session, (BvgDataItem)dataItem);
                    Logger.Debug($"{dataItem} deleted");
                }
                Logger.Debug($"deleting {toDelete}");
                _bvgDataDao.Delete(session, toDelete);
                Logger.Debug($"{toDelete} deleted");
            }
        }

        public void Delete(DateTime date)
        {
            Logger.Debug($"Deleting BVG Data by date {date:dd.MM.yyyy}");
            using (var session = new DevExpress.Xpo.Session())
            {
                var bvgdata = _bvgDataDao.GetByDate(session, date);

                // The items of all headers for the date are fetched with one id list and removed
                // before the headers they point to.
                var items = _bvgDataItemDao.ByBvgDataIds(session, bvgdata.Select(x => x.Id).ToList());

                session.Delete(items);
                session.Delete(bvgdata);



                Logger.Debug($"BVG Data in date {date:dd.MM.yyyy} deleted");
            }
        }

        /// <summary>
        /// Builds one unsaved entry per employee from calculation results. Calcdate is taken once,
        /// so every entry of one run carries the same timestamp.
        /// </summary>
        private List<BvgData> ConvertCalculations(Dictionary<IEmployee, List<BvgBerechnung>> calculations, DateTime date)
        {
            var datas = new List<BvgData>();
            DateTime calcdate = DateTime.Now;
            foreach (var calculation in calculations)
            {
                datas.Add(new BvgData
                {
                    Calcdate = calcdate,
                    Date = date,
                    FkMitarbeiterId = calculation.Key.Id,
                    Forecast = calculation.Value.Sum(c => c.YearAmount),
                    DataItems = calculation.Value.ConvertAll(x => (IBvgDataItem)new BvgDataItem
                    {
                        Bvgfactor = x.BVGFaktor,
                        FkLohnartId = x.KeyLohnart,
                        Monthlyamount = x.MonthAmount,
                        Nrdays = x.SvTage,
                        Type = x.Typ,
                        Yearlyamount = x.YearAmount,
                        Periods = PeriodToString(x.Periods)
                    }).ToList()
                });
            }

            return datas;
        }

        /// <summary>
        /// Formats each range as "dd.MM.yyyy - dd.MM.yyyy" and joins the ranges with ", "; null or
        /// empty input gives an empty string.
        /// </summary>
        private string PeriodToString(List<IRange<DateTime>> periods)
        {
            if (periods.IsNullOrEmpty())
            {
                return string.Empty;
            }

            return string.Join(", ", periods.Select(range => $"{range.Start:dd.MM.yyyy} - {range.End:dd.MM.yyyy}").ToList());
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Service for bvg related calculations 
    /// 
    /// </summary>
    public class BvgCalculationService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Jahr _jahrDao = Bootstrapper.GetInstance<Jahr>();
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        private readonly ModelConverter _modelConverter = Bootstrapper.GetInstance<ModelConverter>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();

        /// <summary>
        /// Lives as long as the service and is cleared at the start of each call to Calculate, which
        /// returns a copy of it, so a run only returns its own forecasts.
        /// </summary>
        private readonly List<BvgData> _bvgForecasts = new List<BvgData>();

        /// <summary>
        /// Gets BVG forecast calculation for all employees. Return datas also the errors during calculations.
        /// </summary>
        /// <param name="date">Jan date</param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public List<BvgData> Calculate(DateTime date, out Dictionary<IEmployee, List<IErrorLog>> errors)
        {
            Logger.Debug("BvgCalculationService: getting january calculations");
            errors = new Dictionary<IEmployee, List<IErrorLog>>();
            _bvgForecasts.Clear();
            var bvgBerechnungen = _jahrDao.GetBvgBerechnungen(date.Year, true);

            // Keys of a dictionary are already unique; the list is only used to load the employees
            // in one query.
            var employeeIds = bvgBerechnungen.Keys.Distinct().ToList();
            Logger.Debug("BVG Relevante Mitarbeiter: " + string.Join(",", employeeIds));
            var employees = _mitarbeiterDao.ByPKs(employeeIds).ConvertAll(x => _modelConverter.Convert(x));
            // Taken once before the loop so every BvgData of one run carries the same Calcdate,
            // which lets the whole batch be recognised as one calculation run.
            var calcdate = DateTime.Now; // all calculations have the same calcdatetime
            foreach (var employee in employees)
            {
                Logger.Debug($"Calculating BVG forecasts for  Mitarbeiter: {employee}");
                List<BvgBerechnung> calculations;
                // Only employees that have BVG calculations for the year get a forecast; the
                // others are logged and skipped, and leave no entry in the result or in errors.
                if (bvgBerechnungen.TryGetValue(employee.Id, out calculations))
                {
                    // Employment of the employee on the payroll date
                    IEmployment employment = GetStelleAt(employee.Id, date);
                    List<BvgDataItem> calcResult;
                    List<IErrorLog> errorResult;
                    // BVG Calculation
                    calcResult = new BvgCalculator(_jahrDao, _mitarbeiterStelleDao, _modelConverter)
                        .Calculate(employee, employment, calculations, date, out errorResult);
                    // Produced data
                    _bvgForecasts.Add(new BvgData
                    {
                        Calcdate = calcdate,
                        DataItems = calcResult.ConvertAll(x => (IBvgDataItem)x),
                        Date = date,
                        FkMitarbeiterId = employee.Id,
                        Forecast = calcResult.Sum(x => x.Yearlyamount)
                    });
                    // Error List
                    if (errorResult.IsNotNullOrEmpty())
                    {
                        // An employee appears in errors only when the calculator reported at least
                        // one error, so an empty dictionary means no employee had errors.
                        errors.Add(employee, errorResult);
                    }
                }
                else
                {
                    Logger.Debug(
                        $"Keine Berechnungen für  Mitarbeiter: {employee}");
                }
            }

            return new List<BvgData>(_bvgForecasts);
        }

        /// <summary>
        ///     Gets BVG forecast calculation for on employee. Return datas also the errors during calculations.
        /// </summary>
        /// <param name="date">El.Year date</param>
        /// <param name="employeeId">EmployeeId for Calculation</param>
        /// <returns></returns>
        public (List<BvgDataItem>, List<IErrorLog>) GetForecastByDate(DateTime date, int employeeId)
        {
            Logger.Debug($"Calculating BVG forecasts for employee {employeeId} at date {date:dd.MM.yyyy}");
            var employee = _modelConverter.Convert(_mitarbeiterDao.ByPK(employeeId));
            // Unlike Calculate, this neither adds to the stored forecasts nor needs the employee
            // to be among the BVG relevant employees.
            return new BvgCalculator(_jahrDao, _mitarbeiterStelleDao, _modelConverter)
                .CalculateBasedOnDate(date, employee);
        }

        /// <summary>
        ///     gets the position of the employee at the specified date
        /// </summary>
        /// <param name="mitarbeiterKey"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private IEmployment GetStelleAt(int mitarbeiterKey, DateTime date)
        {
            // The session is disposed on leaving the block, so the stelle is converted to the
            // model while the session is still open.
            using (var ses = new Session())
            {
                var stelle = _mitarbeiterStelleDao.GetAktuelleStelleAt(mitarbeiterKey, date, ses);
                return _modelConverter.Convert(stelle);
            }
        }
    }
}

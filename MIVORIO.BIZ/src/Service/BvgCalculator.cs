/*
 * The pension (BVG) forecast of one employee, written from its callers (BvgCalculationService.Calculate and
 * GetForecastByDate) and the two messages the resources hold for it: each BVG-relevant wage type of the January
 * run becomes one item; a forecast (VORAUSSICHTLICH) wage type counts its amount times the wage type's BVG factor
 * for the year and is refused without a factor, a retroactive one counts its amount once. The period is the
 * employment's part of the year from the month of the date on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using Payroll.Model.API;
using Payroll.Model.Impl;

namespace MIVORIO.BIZ.Service
{
    public class BvgCalculator
    {
        private readonly Jahr _jahrDao;
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly ModelConverter _modelConverter;

        public BvgCalculator(Jahr jahrDao, MitarbeiterStelle mitarbeiterStelleDao, ModelConverter modelConverter)
        {
            _jahrDao = jahrDao;
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _modelConverter = modelConverter;
        }

        public List<BvgDataItem> Calculate(IEmployee employee, IEmployment employment, List<BvgBerechnung> calculations,
                                           DateTime date, out List<IErrorLog> errors)
        {
            errors = new List<IErrorLog>();
            if (calculations.IsNullOrEmpty())
            {
                errors.Add(new ErrorLog(Resources.BvgCalculator_Calculate_Keine_Berechnungen_vorhanden__bitte_erst_Januar_berechnen));
                return new List<BvgDataItem>();
            }

            var start = new DateTime(date.Year, date.Month, 1);
            var end = new DateTime(date.Year, 12, 31);
            if (employment != null && employment.EntryDate > start) start = employment.EntryDate;
            if (employment?.LeaveDate != null && employment.LeaveDate.Value < end) end = employment.LeaveDate.Value;

            var items = new List<BvgDataItem>();
            foreach (var calculation in calculations)
            {
                var item = new BvgDataItem
                {
                    FkLohnartId = calculation.KeyLohnart,
                    Type = calculation.Typ,
                    Monthlyamount = calculation.Betrag,
                    Bvgfactor = calculation.BVGFaktor,
                    Nrdays = end < start ? 0 : (end - start).Days + 1,
                    Periods = $"{start:dd.MM.yyyy} - {end:dd.MM.yyyy}"
                };
                if (calculation.Typ == BvgCalculationType.VORAUSSICHTLICH)
                {
                    if (calculation.BVGFaktor.GetValueOrDefault() == 0)
                    {
                        errors.Add(new ErrorLog(Resources.BvgCalculator_ProcessVoraussichtlicheItems_Lohnart_ist_als_BVG_Relevant_Voraussichtlich_markiert__hat_aber_kein_BVG_Faktor_hinterlegt) { Source = calculation.ToString() });
                        continue;
                    }
                    item.Yearlyamount = calculation.Betrag * calculation.BVGFaktor.Value;
                }
                else
                {
                    item.Yearlyamount = calculation.Betrag;
                }
                items.Add(item);
            }

            return items;
        }

        public (List<BvgDataItem>, List<IErrorLog>) CalculateBasedOnDate(DateTime date, IEmployee employee)
        {
            _jahrDao.GetBvgBerechnungen(date.Year, true, employee.Id).TryGetValue(employee.Id, out var calculations);
            IEmployment employment;
            using (var session = new Session())
            {
                employment = _modelConverter.Convert(_mitarbeiterStelleDao.GetAktuelleStelleAt(employee.Id, date, session));
            }

            var items = Calculate(employee, employment, calculations, date, out var errors);
            return (items, errors);
        }
    }
}

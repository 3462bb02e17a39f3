/*
 * Counts how many of an employee's children are still subject to withholding tax in a payroll
 * period, and lists the withholding-tax tariff codes for the canton of a place. The count comes
 * from a raw SQL query over the employee's children flagged QST = 1 and keeps those whose qst_bis
 * month is not before the period month. The tariff list resolves the place through PLZOrt.Data and
 * turns its fk_kanton into a canton short name. It then asks the tariff service for that canton's
 * codes in the year of the current payroll date.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using StructureMap;

namespace MIVORIO.BIZ
{
    using System.Collections.Generic;

    /// <summary>
    /// In dieser Client-BK befindet sich die Methode, die die Anzahl QST-pflichtiger Kinder ermittelt.
    /// </summary>
    [Singleton]
    public class Qst
    {
        /// <summary>
        /// Get die Anzahl der QST pflichtigen Kinder
        /// </summary>
        /// <param name="lMitarbeiter">Key des Mitarbeiters</param>
        /// <param name="date">Der Lohnlauf. Default: Abrechnungsperiode</param>
        public static int GetAnzahlQSTPflichtigeKinder(int lMitarbeiter, DateTime? date = null)
        {
            var iKinder = 0;
            var x = 0;
            // The employee key is appended to the SQL text; only children with QST = 1 are read,
            // and only their qst_bis column.
            var sSelect = "SELECT sal_mitarbeiterkinder.qst_bis FROM sal_mitarbeiterkinder WHERE fk_mitarbeiter =";
            sSelect += lMitarbeiter.ToString();
            sSelect += " AND QST = 1";

            var res = XpoDefault.Session.ExecuteQuery(sSelect);
            if (res?.ResultSet != null && res.ResultSet[0].Rows.Any())
            {
                // The reference period defaults to the payroll run's Abrechnungsdatum, and a
                // supplied date replaces it.
                var dat = Lohnlauf.Abrechnungsdatum;
                if (date != null)
                {
                    dat = Convert.ToDateTime(date);
                }

                var curYear = dat.Year;
                var curMonth = dat.Month;

                for (var i = 0; i < res.ResultSet[0].Rows.Count(); i++)
                {
                    var pos0 = res.ResultSet[0].Rows[i].Values[0];
                    int year;
                    int month;
                    // A qst_bis that is null or not a DateTime becomes year 0 and month 0, which
                    // never reaches the reference period, so that child is not counted.
                    if (pos0 != null && pos0.GetType() == typeof(DateTime))
                    {
                        dat = Convert.ToDateTime(pos0);
                        year = dat.Year;
                        month = dat.Month;
                    }
                    else
                    {
                        year = 0;
                        month = 0;
                    }

                    // qst_biss gültig?
                    if (year > curYear || (year == curYear && month >= curMonth))
                    {
                        // For example, with the period in month 6 of year Y, a qst_bis in month 6
                        // of Y or in any month of Y+1 counts, while month 5 of Y does not.
                        x++;
                    }
                }

                iKinder = x;
            }

            return iKinder;
        }
    }

    public class QstTabelle
    {
        readonly QstTarifService.API.Service.IQstTarifService _qstTarifService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<QstTarifService.API.Service.IQstTarifService>();
        readonly Commons.Service.CantonService _cantonService = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Commons.Service.CantonService>();

        /// <summary>
        /// Initialisierung der Klasse
        /// </summary>
        public QstTabelle()
        {
        }

        /// <summary>
        /// Public Function Datalist, gibt die Qst-Tarifcodes des Kantons
        /// der gegebenen Ortschaft zurück
        /// </summary>
        /// <returns>Liste aller Tarifcodes</returns>
        public List<string> DataList(int ortschaftsKey)
        {
            var tarifList = new List<string>();
            var ort = PLZOrt.Data(ortschaftsKey);

            // With no place, or a place without a canton key, the result is an empty list, not
            // null.
            if (ort?.fk_kanton == null)
            {
                return tarifList;
            }

            var kanton = _cantonService.GetCantonShortName(ort.fk_kanton);
            // The year comes from Lohnlauf.GetAbrechnungsDatum, not from any date stored with the
            // place.
            tarifList.AddRange(_qstTarifService.GetTarifCodesByKanton(Lohnlauf.GetAbrechnungsDatum().Year, kanton));

            return tarifList;
        }
    }
}

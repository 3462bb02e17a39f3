/*
 * Checks the PersAdress data from ReportDaten: one row per selected employee, holding the payroll
 * address and the salutation in the requested language. The constructor seeds one town, one
 * company and one salutation with German and French text. It then seeds four employees through
 * Employee, which differ in whether their address is the payslip address and in the template flag.
 * The parameters pick employees 1 to 3, and just one of them qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraReports.Parameters;
using MIVORIO.BIZ.Model;
using Payroll.DataAccess.Reports.DataProviders.AdressListe;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The DevExpress report data that <see cref="ReportDaten"/> builds, from employees seeded on MariaDB.
    /// </summary>
    public class ReportDatenTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ReportDatenTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            var ort = new sal_ortschaften(XpoDefault.Session) { key_plzortnr = 10, plz = "8000", ort = "Zürich", land = "CH" };
            var firma = new sal_firma(XpoDefault.Session) { key_firma = 1, bezeichnung = "Muster AG", fk_plzortnr = ort };
            var frau = new sal_anreden(XpoDefault.Session) { key_anrede = 1, bezeichnung0 = "Frau", bezeichnung1 = "Madame" };
            XpoDefault.Session.Save(new object[] { ort, firma, frau });
            Employee(1, "Muster", frau, firma, ort, true, 0);
            Employee(2, "Beispiel", frau, firma, ort, false, 0);
            Employee(3, "Vorlage", frau, firma, ort, true, 1);
            Employee(4, "Andere", frau, firma, ort, true, 0);
        }

        /// <summary>
        /// Saves an employee whose key, PersNr and house number all come from key, plus one address
        /// with sequence 1 on Bahnhofstrasse. lohnblatt sets that address's payslip flag to 1 or 0.
        /// </summary>
        static void Employee(int key, string name, sal_anreden anrede, sal_firma firma, sal_ortschaften ort, bool lohnblatt, int template)
        {
            var ma = new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = key, PersNr = key.ToString(), Name = name, FK_Anrede = anrede, FK_Firma = firma, template = template };
            ma.Save();
            new sal_mitarbeiteradressen(XpoDefault.Session) { key = new MitarbeiteradressenKey(ma, 1), strasse = "Bahnhofstrasse", HouseNr = key.ToString(), fk_plzort = ort, lohnblattadresse = lohnblatt ? 1 : 0 }.Save();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void AddressListHoldsTheSelectedEmployeesPayrollAddressesInTheReportLanguage()
        {
            var parameters = new ParameterCollection
            {
                new Parameter { Name = "Language", Value = Language.fr }, new Parameter { Name = "MitarbeiterList", Value = new List<int> { 1, 2, 3 } }
            };

            var rows = new ReportDaten().GetReportData(parameters, ReportDataType.PersAdress).Cast<AdressModel>();

            // Employee 2 has no payslip address, employee 3 has template 1, and employee 4 is not
            // in the list, so only employee 1 is left.
            var row = Assert.Single(rows);
            // Madame is bezeichnung1, the French text, picked by Language.fr. Street and house
            // number arrive joined by a space.
            Assert.Equal(new object[] { 1, "Muster", "Madame", "Bahnhofstrasse 1", "8000", "Zürich" },
                new object[] { row.EmplKey, row.EmplName, row.EmplTitle, row.EmplAddress, row.EmplZIP, row.EmplCity });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using combit.Reporting.DataProviders;
using PayrollAdminBIZ.BIZ.Model;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraReports.Parameters;
using MIVORIO.BIZ.Reports;
using Payroll.DataAccess.Reports.Entities;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The report data that the List &amp; Label provider hands over, from employees seeded on MariaDB.
    /// </summary>
    public class ReportDataTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ReportDataTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            var firma = new sal_firma(XpoDefault.Session) { key_firma = 1 };
            firma.Save();
            new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", GebDatum = new DateTime(1980, 5, 1), FK_Firma = firma }.Save();
            new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 2, PersNr = "2", Name = "Beispiel", Vorname = "Ben", GebDatum = new DateTime(1975, 4, 30), FK_Firma = firma }.Save();
            new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 3, PersNr = "3", Name = "Abt", Vorname = "Eva", GebDatum = new DateTime(1990, 6, 2), FK_Firma = firma }.Save();
            new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 4, PersNr = "9", Name = "Vorlage", GebDatum = new DateTime(1990, 5, 2), FK_Firma = firma, template = 1 }.Save();
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Login = "tester" } });
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public async Task BirthdayListHoldsTheCompanysEmployeesBornInTheMonthsByName()
        {
            var parameters = new ParameterCollection
            {
                new Parameter { Name = "VonMonat", Value = 5 }, new Parameter { Name = "BisMonat", Value = 6 }, new Parameter { Name = "Jahr", Value = 2024 }
            };
            var provider = new ListAndLabelsReportsDataProvider();
            var reportParams = Activator.CreateInstance(typeof(ListAndLabelsReportsDataProvider).Assembly.GetType("MIVORIO.BIZ.Reports.Parameters.ReportParams"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { parameters }, null);
            var method = typeof(ListAndLabelsReportsDataProvider).GetMethod("GetGeburtstagCollection", BindingFlags.Instance | BindingFlags.NonPublic);

            var (collection, args) = await (Task<(DataProviderCollection, Dictionary<string, object>)>)method.Invoke(provider, new[] { null, reportParams });

            var rows = (List<GeburtstagModel>)Assert.Single(collection).Data;
            Assert.Equal(new[] { "Abt", "Muster" }, rows.Select(r => r.EmplName));
            Assert.Equal(2024, args["Jahr"]);
        }
    }
}

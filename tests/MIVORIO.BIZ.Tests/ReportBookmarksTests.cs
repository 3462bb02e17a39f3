/*
 * Checks that toggling a report adds it to user 42's favourites and that toggling again removes
 * it. The constructor registers an ADM connection on the container's connection provider, pointing
 * at a fresh database with the payroll_adm_ prefix. Dispose removes that registration before it
 * drops the database, so the provider keeps no connection to a dropped database.
 */
using System;
using System.Collections.Generic;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports;
using Payroll.Tests;
using PayrollAdminBIZ.IOC;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A user's favourite reports, kept in the user options (binary serializer) of a master database of its own on MariaDB.
    /// </summary>
    public class ReportBookmarksTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase("payroll_adm_");
        readonly ConnectionProvider _provider = (ConnectionProvider)Bootstrapper.GetInstance<IConnectionProvider>();

        public ReportBookmarksTests()
        {
            _provider.AddConnection(new ConnectionConfig
            {
                Database = Database.ADM,
                Assemblies = new List<System.Reflection.Assembly> { typeof(AdmUser).Assembly },
                ConnectionString = _database.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
        }

        public void Dispose()
        {
            _provider.RemoveConnection(Database.ADM);
            _database.Dispose();
        }

        [Fact]
        public void ToggledReportIsAFavouriteUntilToggledAgain()
        {
            var bookmarks = new ReportBookmarksService();
            var report = new ReportModel { KeyReport = 7, Reportname0 = "Lohnjournal", FkSprache = (int)Commons.Language.DE };

            bookmarks.ToggleFavorit(42, report);
            // A second service instance sees the favourite, so it was written to the user options
            // and not only held by the first instance.
            Assert.True(new ReportBookmarksService().IsFavorit(42, report));

            bookmarks.ToggleFavorit(42, report);
            // After the second toggle the user's list is empty, not just without this report.
            Assert.Empty(bookmarks.Load(42));
        }
    }
}

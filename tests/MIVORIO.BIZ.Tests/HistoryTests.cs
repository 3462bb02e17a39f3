/*
 * Checks that the per-run history of employee, position and salary can be restored, refreshed and
 * deleted. The constructor seeds one employee with an 80 % position and a salary of 5000, plus two
 * runs at the end of March and April 2024. Change alters all three values in one unit of work.
 * Each test can therefore take a history, change the live data and check which state the service
 * leaves behind. Dispose clears the XPO defaults before dropping the database.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The master-data history of payroll runs through <see cref="HistoryService"/> as <see cref="Bootstrapper"/> hands
    /// it out, on MariaDB in a database of the test's own (the whole schema, since the history queries join the tables).
    /// </summary>
    public class HistoryTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public HistoryTests()
        {
            var dictionary = new ReflectionDictionary();
            dictionary.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            // The data layer is built from every persistent class of the model assembly, so every
            // table the history queries join exists.
            XpoDefault.DataLayer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma };
                var position = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 3, fk_mitarbeiter = employee, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Pensum = 80 };
                // The salary row's key combines the position with 5001; the tests reach it with
                // Single because it is the only salary row.
                new sal_mitarbeitersalaer(uow) { key = new SalaerKey(position, 5001), Wert = 5000 };
                new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 3, 31) };
                new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 2, abrechnungsdatum = new DateTime(2024, 4, 30) };
                uow.CommitChanges();
            }
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        /// <summary>
        /// Name, pensum and the single salary row are committed together, so a history taken before
        /// Change and one taken after differ in all three values.
        /// </summary>
        static void Change(string name, double pensum, double salary)
        {
            using (var uow = new UnitOfWork())
            {
                uow.GetObjectByKey<sal_mitarbeiter>(1).Name = name;
                uow.GetObjectByKey<sal_xxmitarbeiterstelle>(3).Stelle_Pensum = pensum;
                new XPCollection<sal_mitarbeitersalaer>(uow).Single().Wert = salary;
                uow.CommitChanges();
            }
        }

        [Fact]
        public void RestoringARunsHistoryBringsBackItsMasterDataAndDropsTheLaterRunsHistory()
        {
            var history = Bootstrapper.GetInstance<HistoryService>();
            history.AddHistory(1);
            Change("Beispiel", 60, 4000);
            // Run 1's history holds Muster, 80 and 5000; run 2's holds Beispiel, 60 and 4000.
            history.AddHistory(2);

            // Restoring run 1 with run 2 in the list is expected to bring back run 1's values and
            // to leave only run 1's employee history.
            history.ReplaceByHistory(1, new[] { 2 }.ToList());

            using (var session = new Session())
            {
                Assert.Equal(("Muster", 80.0, 5000.0), (session.GetObjectByKey<sal_mitarbeiter>(1).Name, session.GetObjectByKey<sal_xxmitarbeiterstelle>(3).Stelle_Pensum.Value,
                    new XPCollection<sal_mitarbeitersalaer>(session).Single().Wert));
                Assert.Equal(new[] { 1 }, new XPCollection<sal_mitarbeiter_h>(session).Select(x => x.fk_lohnlauf.key_Lohnlauf));
            }
        }

        [Fact]
        public void UpdatingAPositionsHistoryTakesItsCurrentDataAndDeletingTheRunsHistoryRemovesIt()
        {
            var history = Bootstrapper.GetInstance<HistoryService>();
            history.AddHistory(1);
            Change("Beispiel", 60, 4000);

            // Run 1's history is refreshed for employee 1's position 3 from the current data, so
            // after Change it is expected to hold Beispiel and 60.
            history.UpdateHistory(new PersonStelleModel { Person = new PersStruct { Key_mitarbeiter = 1 }, Stelle = new StelleStruct { Key_MaStelle = 3 } }, 1);

            using (var session = new Session())
            {
                Assert.Equal("Beispiel", new XPCollection<sal_mitarbeiter_h>(session).Single().Name);
                Assert.Equal(60.0, new XPCollection<sal_xxmitarbeiterstelle_h>(session).Single().Stelle_Pensum);
            }
            // Deleting run 1's history is expected to empty both the employee and the position
            // history tables, since run 1 is the only run with history.
            history.DeleteHistory(1);
            using (var session = new Session())
            {
                Assert.Empty(new XPCollection<sal_mitarbeiter_h>(session));
                Assert.Empty(new XPCollection<sal_xxmitarbeiterstelle_h>(session));
            }
        }
    }
}

/*
 * Checks that importing exchange rates updates the currency whose ISO code matches each rate and
 * leaves the other currencies untouched. The constructor seeds two currencies through a unit of
 * work on a data layer of its own, which is disposed right after the commit. It then has
 * ConnectionFactory build the host connection to the same catalog. The test reads back through
 * sessions from that factory, and Dispose releases the factory before dropping the database.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Exchange rates through <see cref="Waehrung"/> as <see cref="Bootstrapper"/> hands it out, over the connection the
    /// host builds, on MariaDB in a database of the test's own.
    /// </summary>
    public class ExchangeRateImportTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ExchangeRateImportTests()
        {
            using (var layer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema))
            using (var uow = new UnitOfWork(layer))
            {
                // USD starts at rate 0.9 per 1 unit, so the last assertion can show that an import
                // of JPY alone leaves it unchanged; JPY starts with no rate or unit.
                new sal_waehrungen(uow) { key_waehrung = 1, kuerzel = "USD", isocode = "USD", Kurs = 0.9, Einheit = 1 };
                new sal_waehrungen(uow) { key_waehrung = 2, kuerzel = "JPY", isocode = "JPY" };
                uow.CommitChanges();
            }
            // The server name comes from TestDatabase and the catalog is this test's database, so
            // the factory's sessions see the rows committed above.
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
        }

        public void Dispose()
        {
            ConnectionFactory.Dispose();
            _database.Dispose();
        }

        [Fact]
        public void RateIsImportedIntoTheCurrencyOfItsCodeAndReadBackByIsoCode()
        {
            var currencies = Bootstrapper.GetInstance<Waehrung>();

            currencies.Import(new List<ExchangeRate>
            {
                new ExchangeRate { Currency = "JPY", Rate = 0.58, CurrencyValue = "100 JPY", CurrencyNameDE = "Japan", CurrencyNameEN = "Japan" }
            });

            var yen = currencies.ByISOCode("JPY", ConnectionFactory.GetSession());
            Assert.Equal(0.58, yen.Kurs);
            // The rate's CurrencyValue is "100 JPY" and the expected Einheit is 100, so the unit
            // is expected to come from the number in that text, while the name is expected to come
            // from CurrencyNameDE.
            Assert.Equal(100, yen.Einheit);
            Assert.Equal("Japan", yen.bezeichnung0);
            Assert.Equal(0.9, currencies.ByISOCode("USD", ConnectionFactory.GetSession()).Kurs);
        }
    }
}

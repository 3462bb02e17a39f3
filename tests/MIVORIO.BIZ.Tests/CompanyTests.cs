/*
 * Checks saving and reading back the company, soft-deleting a locality, and validating postcode,
 * place and country. The constructor points XPO at a fresh database and saves the standard firm
 * named "Alt" and locality 10, which is 8000 Zürich in CH. Tests add further localities through
 * the same helper and work through the business objects the container hands out.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Iso20022_2025;
using MIVORIO.BIZ.Model;
using Payroll.Tests;
using Xunit;
using PaymentError = Commons.PaymentError;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The company and its locality, through the business objects as <see cref="Bootstrapper"/> hands them out, on
    /// MariaDB in a database of the test's own.
    /// </summary>
    public class CompanyTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public CompanyTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY, bezeichnung = "Alt" }.Save();
            // Locality 10 is the one the company save refers to through fk_plzortnr.
            Locality(10, "8000", "Zürich", "CH", false);
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        /// <summary>
        /// The helper saves straight through the default session, so the row exists before any
        /// business object looks for it.
        /// </summary>
        static void Locality(int key, string plz, string ort, string land, bool deleted) =>
            new sal_ortschaften(XpoDefault.Session) { key_plzortnr = key, plz = plz, ort = ort, land = land, deleted = deleted }.Save();

        [Fact]
        public void CompanyIsSavedWithItsLocalityAndReadBack()
        {
            Bootstrapper.GetInstance<Firma>().Save(new FirmaStruct { key_firma = Firma.STD_FIRMA_KEY, bezeichnung = "Muster AG", fk_plzortnr = 10 });
            // A fresh default session makes DataStruct and Bezeichnung read from the database
            // instead of the cached firm named "Alt".
            XpoDefault.Session = new Session();

            var company = Bootstrapper.GetInstance<Firma>().DataStruct();
            Assert.Equal("Muster AG", company.bezeichnung);
            Assert.Equal(10, company.fk_plzortnr);
            // The static Bezeichnung must return the saved name as well.
            Assert.Equal("Muster AG", Firma.Bezeichnung());
        }

        [Fact]
        public void LocalityIsOnlyFlaggedWhenDeleted()
        {
            var localities = Bootstrapper.GetInstance<PLZOrt>();

            localities.MarkAsDeleted(10);

            // Data leaves out flagged localities, while ByPk with forceReload still finds row 10
            // and shows it as deleted.
            Assert.Empty(localities.Data(new Session()));
            Assert.True(localities.ByPk(10, forceReload: true).deleted);
        }

        [Fact]
        public void LocalityIsValidatedByPostcodePlaceAndCountry()
        {
            // Bern is stored as deleted, and Vaduz carries the country code "QQ", which the checks
            // below reject.
            Locality(11, "3000", "Bern", "CH", true);
            Locality(12, "9490", "Vaduz", "QQ", false);
            List<PaymentErrorDescription> errors;

            // A leading space and a lowercase place still match 8000 Zürich with no errors.
            Assert.True(PLZOrt.ValidateOrtschaftAndCountryCode(" 8000", "zürich", out errors));
            Assert.Empty(errors);
            // The place exists but the postcode does not go with it, which gives a single
            // combination error.
            Assert.False(PLZOrt.ValidateOrtschaftAndCountryCode("8001", "Zürich", out errors));
            Assert.Equal(PaymentError.InvalidOrtschaftPlzCombination, Assert.Single(errors).PaymentError);
            // The only match is deleted, and the validation fails with BothOrtschaftenDeleted.
            Assert.False(PLZOrt.ValidateOrtschaftAndCountryCode("3000", "Bern", out errors));
            Assert.Equal(PaymentError.BothOrtschaftenDeleted, Assert.Single(errors).PaymentError);
            // The result is true even though InvalidCountryCode is reported, so callers must check
            // the error list as well as the return value.
            Assert.True(PLZOrt.ValidateOrtschaftAndCountryCode("9490", "Vaduz", out errors));
            Assert.Equal(PaymentError.InvalidCountryCode, Assert.Single(errors).PaymentError);
        }
    }
}

/*
 * Seeds employee 1 with one child born 2015-03-01, whose qst is 1 from that date, and locality 10,
 * Zürich. It then asks the proposer for a code for 2026-01-31 on single-person models built for
 * that employee and locality. The expected results separate the case where the child is counted,
 * "H1", from the case where it is not, "A0". The custody value and KonkubinatsArt decide which
 * case applies.
 */
using System;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The proposed withholding-tax code through <see cref="TaxAtSourceCodeProposer"/> as <see cref="Bootstrapper"/>
    /// hands it out, with the employee's children and tax locality on MariaDB in a database of the test's own.
    /// </summary>
    public class TaxAtSourceCodeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public TaxAtSourceCodeTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            var firma = new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY };
            firma.Save();
            var employee = new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", FK_Firma = firma };
            employee.Save();
            // The child key pairs the employee with the number 1, and qst and qst_von are set from
            // the birth date.
            new sal_mitarbeiterkinder(XpoDefault.Session) { key = new MitarbeiterkinderKey(employee, 1), name = "Muster", gebdatum = new DateTime(2015, 3, 1), qst = 1, qst_von = new DateTime(2015, 3, 1) }.Save();
            new sal_ortschaften(XpoDefault.Session) { key_plzortnr = 10, plz = "8000", ort = "Zürich", land = "CH" }.Save();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        /// <summary>
        /// A single person with status Ledig since 2000, an empty StelleStruct and a history that
        /// points to locality 10, the seeded row. Only the custody passed in changes between calls.
        /// </summary>
        static PersonStelleModel SingleParent(ConcubinageCustody? custody) => new PersonStelleModel(
            new PersStruct { Key_mitarbeiter = 1, FK_Zivilstand = (int)Zivilstand.Ledig, ZivilStandGueltigAb = new DateTime(2000, 1, 1), KonkubinatsCustody = custody },
            new StelleStruct(),
            new MitQstCodeHistoryModel { FkQstort = 10 });

        [Fact]
        public void SingleParentCountsTheChildOnlyWithSoleCustody()
        {
            var proposer = Bootstrapper.GetInstance<TaxAtSourceCodeProposer>();
            var date = new DateTime(2026, 1, 31);

            // With sole custody the child is counted, giving "H1" with an empty error list. With
            // null custody and KonkubinatsArt left as SingleParent sets it, the result is "A0".
            Assert.Equal("H1", proposer.GetTaxAtSourceCode(SingleParent(ConcubinageCustody.Has_alone_parental_authority), date, out var errors));
            Assert.Empty(errors);
            Assert.Equal("A0", proposer.GetTaxAtSourceCode(SingleParent(null), date, out _));
        }

        [Fact]
        public void SingleParentInConcubinageWithoutSoleCustodyGetsTheZeroChildCode()
        {
            var proposer = Bootstrapper.GetInstance<TaxAtSourceCodeProposer>();
            var date = new DateTime(2026, 1, 31);
            var inConcubinage = SingleParent(null);
            // With null custody, KonkubinatsArt alone decides the code. Yes gives "A0", while Kein
            // gives "H1" even without sole custody.
            inConcubinage.Person.KonkubinatsArt = (int)KonkubinatsArt.Yes;
            var notInConcubinage = SingleParent(null);
            notInConcubinage.Person.KonkubinatsArt = (int)KonkubinatsArt.Kein;

            Assert.Equal("A0", proposer.GetTaxAtSourceCode(inConcubinage, date, out _));
            Assert.Equal("H1", proposer.GetTaxAtSourceCode(notInConcubinage, date, out _));
        }
    }
}

/*
 * The constructor seeds one employee with a position, a March 2024 payroll run with a wage line,
 * an AHV insurance with its period and code 101, and a BVG code mapping valid from the entry date.
 * Each test then asks EmaService for the notices of one month. The first test reads the entry
 * notices of March and the BVG forecast stored under the entry date. The second test turns the
 * position into an exit in August, with its own runs and wage lines, and reads the exit notices.
 * Dispose clears the session user and the XPO defaults before dropping the test's database.
 */
using System;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Service;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The entry/exit notices (EMA) of a month through <see cref="EmaService"/> as <see cref="Bootstrapper"/> hands it
    /// out, with the BVG changes of <see cref="BvgChangeTrackerService"/>, on MariaDB in a database of the test's own.
    /// </summary>
    public class EmaChangeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public EmaChangeTests()
        {
            var schema = new DevExpress.Xpo.Metadata.ReflectionDictionary();
            // Registers every persistent class of the model assembly with the data layer,
            // including tables the seed never writes.
            schema.GetDataStoreSchema(new[] { typeof(sal_jahr).Assembly });
            XpoDefault.DataLayer = new SimpleDataLayer(schema, new MSSqlConnectionProvider(new System.Data.SqlClient.SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            XpoDefault.Session = new Session();
            // User id 7 is what the first test expects as CreatedBy of the stored BVG forecast.
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Id = 7, Login = "tester" } });
            // All seed objects are written in one unit of work and reach the database only at
            // CommitChanges.
            using (var uow = new UnitOfWork())
            {
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var fak = new sal_familienak(uow) { key_familienak = 1, bezeichnung = "FAK ZH" };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma, FK_FAK = fak, FK_Anrede = new sal_anreden(uow) { key_anrede = 2 } };
                var position = new sal_xxmitarbeiterstelle(uow)
                {
                    Key_MaStelle = 3, fk_mitarbeiter = employee, Stelle_Eintritt = new DateTime(2024, 3, 1), FK_Lohnstatus = 1,
                    FK_EinAustritt = new sal_mitarbeitereinaustritt(uow) { key_eintritt = 3 }, FK_Stelle = new sal_Stellen(uow) { Key_Stelle = 5, FK_Firma = firma }
                };
                // The March run is marked aktiv = 1 and closes on 31 March 2024, the date the
                // first test asks about.
                var march = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 3, 31), aktiv = 1 };
                // Wage type 100 is flagged BVG-liable with FaktorBVG 13, and the sal_jahr line of
                // 5000 below books it on the March run.
                new sal_lohnarten(uow) { key = new LohnartenKey(100, firma), bezeichnung0 = "Monatslohn", b_pflichtbvg = 1, FaktorBVG = 13 };
                new sal_jahr(uow) { Key_Jahr = 1, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = march, FK_Lohnart = 100, Betrag = 5000 };
                // The AHV insurance with its period; code 101 is the age from which AHV is due.
                var ahv = new sal_versicherungen(uow) { key_versicherung = 1, VersTyp = (int)LohncodePerson._5001 };
                var ahvPeriod = new sal_versicherungenHist(uow) { fk_versicherung = ahv, Von = new DateTime(2020, 1, 1) };
                new sal_firmaversicherungen(uow) { key = new FirmaversicherungenKey(1, 101), fk_versicherungenHist = ahvPeriod, wert = 18 };
                // BVG-insured under code 2 from the entry on.
                var bvg = new sal_versicherungen(uow) { key_versicherung = 2, VersTyp = (int)LohncodePerson.BVG };
                var codes = new sal_lohncodeHist(uow) { fk_mitarbeiter = employee, Von = new DateTime(2024, 3, 1) };
                // The first commit stores the code history, so key_lohncodeHist holds a value
                // before the mapping below refers to it by number.
                uow.CommitChanges();
                new sal_LohncodeMAHistMapping(uow)
                {
                    fk_lchist = codes.key_lohncodeHist, VersCtrl = LohncodePerson.BVG, fk_versich = bvg, VersCode = "2",
                    fk_lohncodes = new sal_lohncodes(uow) { key = new LohncodesKey((int)LohncodePerson.BVG, 2, firma) }
                };
                uow.CommitChanges();
            }
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void AnEntryGivesItsAhvFakAndBvgNoticesAndStoresTheBvgForecast()
        {
            var changes = Bootstrapper.GetInstance<EmaService>().GetChanges(new DateTime(2024, 3, 31));

            // The notices are expected in the order AHV, FAK, BVG, each one for employee 1 and
            // position 3.
            Assert.Equal(new[] { EmaType.Ahv, EmaType.Fak, EmaType.Bvg }, changes.Select(x => x.InsuranceType).ToArray());
            Assert.All(changes, x => Assert.Equal((1, 3), (x.FkEmployeeId, x.FkEmploymentId)));
            Assert.Equal(new DateTime(2024, 3, 1), changes.Single(x => x.InsuranceType == EmaType.Bvg).EntryValidAsOf);
            // GetChanges also stores a BVG forecast: one row under the entry date of 1 March, for
            // employee 1, created by user 7 from the constructor.
            var forecast = Assert.Single(Bootstrapper.GetInstance<BvgDataService>().ByDate(new DateTime(2024, 3, 1)));
            Assert.Equal((1, 7), (forecast.FkMitarbeiterId, forecast.CreatedBy));
        }

        [Fact]
        public void AnExitGivesItsAhvFakAndBvgNoticesAndTheBvgNoticeCarriesTheExitDate()
        {
            using (var uow = new UnitOfWork())
            {
                // Position 3 gets an exit on 31 August, and the March run is switched off, so
                // August is the only run with aktiv = 1.
                var position = uow.GetObjectByKey<sal_xxmitarbeiterstelle>(3);
                position.Stelle_Austritt = new DateTime(2024, 8, 31);
                position.Stelle_Aktiv = 1;
                uow.GetObjectByKey<sal_firmaLohnlaeufe>(1).aktiv = 0;
                // The July and August runs belong to a 2024 year of the employee's firm, and each
                // gets a wage line of 5000 under wage type 100.
                var year = new sal_firmaLohnlaufjahr(uow) { key_jahr = 2024, fk_firma = position.fk_mitarbeiter.FK_Firma };
                var july = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 7, fk_jahr = year, abrechnungsdatum = new DateTime(2024, 7, 31) };
                var august = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 8, fk_jahr = year, abrechnungsdatum = new DateTime(2024, 8, 31), aktiv = 1 };
                new sal_jahr(uow) { Key_Jahr = 7, FK_Pers = position.fk_mitarbeiter, FK_PersStelle = position, FK_LohnLauf = july, FK_Lohnart = 100, Betrag = 5000 };
                new sal_jahr(uow) { Key_Jahr = 8, FK_Pers = position.fk_mitarbeiter, FK_PersStelle = position, FK_LohnLauf = august, FK_Lohnart = 100, Betrag = 5000 };
                uow.CommitChanges();
            }

            var changes = Bootstrapper.GetInstance<EmaService>().GetChanges(new DateTime(2024, 8, 31));

            Assert.Equal(new[] { EmaType.Ahv, EmaType.Fak, EmaType.Bvg }, changes.Select(x => x.InsuranceType).ToArray());
            var bvg = changes.Single(x => x.InsuranceType == EmaType.Bvg);
            // The BVG notice is expected to carry the exit date, 31 August, in LeaveValidAsOf.
            Assert.Equal((1, 3, new DateTime(2024, 8, 31)), (bvg.FkEmployeeId, bvg.FkEmploymentId, bvg.LeaveValidAsOf));
        }
    }
}

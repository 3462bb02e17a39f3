/*
 * Checks two copy helpers: one copies an employee's data into another employee and that employee's
 * position, the other copies a run's ledger configuration into a new run. The constructor points
 * XPO at a fresh database, runs the unique-number script, and opens a user session. Dispose clears
 * these in reverse order before it drops the database. Each test seeds rows in the default
 * session, calls the helper, and reads the result through a new session, so cached objects cannot
 * stand in for what was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Manager;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The copy helpers of Manager/ with the business objects as <see cref="Bootstrapper"/> hands them out, on
    /// MariaDB in a database of the test's own.
    /// </summary>
    public class CopyHelperTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public CopyHelperTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            _database.RunScript("spu_GetUniqueNumber.sql");
            XpoDefault.Session = new Session();
            // The copy code runs under the session user with id 3 and login "tester".
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Id = 3, Login = "tester" } });
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void EmployeeWithAPositionIsCopiedWithTheChosenParts()
        {
            var session = XpoDefault.Session;
            var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
            // Run 1 is the active run that the source's note and cost distribution refer to.
            var run = new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 1, aktiv = 1, abrechnungsdatum = new DateTime(2024, 3, 31) };
            var stelle = new sal_Stellen(session) { Key_Stelle = 5, FK_Firma = firma };
            // qstcode and QSTWohnsitzKanton are set only on the source; with the Qst option the
            // target is expected to get both.
            var source = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", FK_Firma = firma, qstcode = "A0N", QSTWohnsitzKanton = 26 };
            var target = new sal_mitarbeiter(session) { key_mitarbeiter = 2, PersNr = "2", FK_Firma = firma };
            // FK_AnzLohnzahlungen 13 is set only on source position 10 and is expected on target
            // position 11 after the copy.
            var sourceStelle = new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 10, fk_mitarbeiter = source, FK_Stelle = stelle, Stelle_Eintritt = new DateTime(2020, 1, 1), FK_AnzLohnzahlungen = 13 };
            var targetStelle = new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 11, fk_mitarbeiter = target, FK_Stelle = stelle, Stelle_Eintritt = new DateTime(2024, 1, 1) };
            var sourceHistory = new sal_lohncodeHist(session) { fk_mitarbeiter = source, Von = new DateTime(2020, 1, 1) };
            var targetHistory = new sal_lohncodeHist(session) { fk_mitarbeiter = target, Von = new DateTime(2024, 1, 1) };
            // These objects are saved first because the rows below refer to their keys, for
            // example sourceHistory.key_lohncodeHist.
            session.Save(new XPBaseObject[] { firma, run, stelle, source, target, sourceStelle, targetStelle, sourceHistory, targetHistory });
            // The AHV mapping hangs on the source wage-code history and is expected again on the
            // target history.
            new sal_LohncodeMAHistMapping(session) { fk_lchist = sourceHistory.key_lohncodeHist, VersCtrl = LohncodePerson.AHV, PersLohn = 1 }.Save();
            // This row is keyed by employee number 1, and the copy is expected under employee 2.
            new sal_mitarbeiterreslohncodepers(session) { key = new MitarbeiterreslohncodepersKey { fk_Mitarbeiter = 1, ResLohncodeNr = 3 }, ResLohncodeWert = 1 }.Save();
            // Note 50 belongs to employee 1 in run 1; the Notizen option should give employee 2
            // the same text.
            new sal_lohnblattbemerkungen(session) { key_bemerkung = 50, fk_mitarbeiter = 1, fk_lohnlauf = 1, Bemerkung0 = "Hinweis" }.Save();
            new sal_mitarbeiterzusatzfelderPers(session) { key = new MitarbeiterzusatzfelderPersKey(source, 4), werttext = "Velo" }.Save();
            // The payout row is copied under the Auszahlung option, and fk_firmakontonr 3 is the
            // value checked on the target.
            new sal_mitarbeiterauszahlung(session) { key = new MitarbeiterauszahlungKey { fk_mitarbeiter = source, auszahlungsid = 0 }, prioritaet = 1, fk_firmakontonr = 3 }.Save();
            new sal_mitarbeiterreslohncode(session) { key = new MitarbeiterreslohncodeKey(sourceStelle, 7), ResLohncodeWert = 2 }.Save();
            // The org code is keyed by source position 10, and the copy is expected under position
            // 11.
            new sal_mitarbeiterorgcodes(session) { key = new MitarbeiterorgcodesKey(10, 1), fk_orgcode = 4 }.Save();
            // Cost centre 20 takes 100 percent of source position 10 in run 1, and RWVerteilung
            // should give position 11 the same.
            new sal_kstverteilung(session) { key = new KstverteilungKey(run, sourceStelle, 20, 0, 0), prozent = 100 }.Save();
            // FK_Stelle 10 refers to the source position by its key, so the Lohnausweis copy must
            // rewrite it to 11.
            new sal_NLA2(session) { FK_Stelle = 10, LohnausweisType = 2 }.Save();
            // Collects the step numbers the helper reports through Notification, in the order it
            // reports them.
            var steps = new List<int>();

            // Every person and position option is switched on, so each seeded row above has an
            // expected copy below.
            new MitarbeiterCopyHelper(source, target, targetStelle, targetHistory,
                    new PersonOptions { Lohncodes = true, Notizen = true, Qst = true, ResFelder = true, Auszahlung = true },
                    new StelleOptions { Lohncodes = true, RWVerteilung = true, Lohnausweis = true })
                .Notification((_, step) => steps.Add(step))
                .Copy();

            // Exactly steps 2 and 3 are expected, in that order.
            Assert.Equal(new[] { 2, 3 }, steps);
            var read = new Session();
            var copy = read.GetObjectByKey<sal_mitarbeiter>(2);
            Assert.Equal("A0N", copy.qstcode);
            Assert.Equal(26, copy.QSTWohnsitzKanton);
            // The mapping is looked up by the target history's key, so it must have been created
            // for the target and not only for the source.
            Assert.Equal(1, new XPCollection<sal_LohncodeMAHistMapping>(read).Single(x => x.fk_lchist == targetHistory.key_lohncodeHist).PersLohn);
            Assert.Equal(1, new XPCollection<sal_mitarbeiterreslohncodepers>(read).Single(x => x.key.fk_Mitarbeiter == 2).ResLohncodeWert);
            Assert.Equal("Hinweis", new XPCollection<sal_lohnblattbemerkungen>(read).Single(x => x.fk_mitarbeiter == 2).Bemerkung0);
            Assert.Equal("Velo", new XPCollection<sal_mitarbeiterzusatzfelderPers>(read).Single(x => x.key.fk_mitarbeiter.key_mitarbeiter == 2).werttext);
            Assert.Equal(3, new XPCollection<sal_mitarbeiterauszahlung>(read).Single(x => x.key.fk_mitarbeiter.key_mitarbeiter == 2).fk_firmakontonr);
            Assert.Equal(13, read.GetObjectByKey<sal_xxmitarbeiterstelle>(11).FK_AnzLohnzahlungen);
            // The position-level rows are looked up by target position 11, not by employee.
            Assert.Equal(2, new XPCollection<sal_mitarbeiterreslohncode>(read).Single(x => x.key.fk_Mastelle.Key_MaStelle == 11).ResLohncodeWert);
            Assert.Equal(4, new XPCollection<sal_mitarbeiterorgcodes>(read).Single(x => x.key.fk_mastelle == 11).fk_orgcode);
            Assert.Equal(100, new XPCollection<sal_kstverteilung>(read).Single(x => x.key.fk_stelle.Key_MaStelle == 11).prozent);
            Assert.Equal(2, new XPCollection<sal_NLA2>(read).Single(x => x.FK_Stelle == 11).LohnausweisType);
        }

        [Fact]
        public void LedgerConfigurationIsCopiedWithItsAccountsAndCostCentresIntoTheNewRun()
        {
            var session = XpoDefault.Session;
            var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
            var run = new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 12, 31) };
            // Configuration 7 belongs to run 1, and the copy is expected to receive a new key for
            // run 2.
            var source = new sal_fibuconfigbasis(session) { key_config = 7, fk_lohnlauf = run, fk_firma = firma };
            session.Save(new XPBaseObject[] { firma, run, source });
            // Account 5 of run 1 is expected to be copied as key (5, 2) with the same number.
            new sal_fibukonto(session) { key = new FibuKontoKey(5, 1), fk_firma = firma, fibukontonr = "5000" }.Save();
            // Cost centre 20 is keyed by run, so the copy is expected under run 2.
            new sal_kostenstellen(session) { key = new KstKey { key_kst = 20, fk_lohnlauf = 1 }, FK_Firma = firma, kstnr = "100" }.Save();
            // The wage-type row points at account 5 and cost centre "100", and both values must
            // survive the copy.
            new sal_fibuconfigloa(session) { key = new FibuconfigloaKey { fk_config = source, fk_loa = 1000, fk_loafirma = 1 }, fk_fibusoll = 5, Kostenstelle = "100" }.Save();
            // Copied accounts and cost centres are keyed under the new run's key, 2.
            var newRun = new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 2, abrechnungsdatum = new DateTime(2025, 1, 31) };

            // The helper gets the source configuration, the new run, and pay period 1 linked to
            // that run, and returns the copied configuration.
            var copy = Bootstrapper.GetInstance<FibuDataCopyHelper>()
                .NewKontenplanFrom(source, newRun, new sal_firmaLohnperioden(session) { key_Lohnperiode = 1, fk_lohnlauf = newRun });

            var read = new Session();
            Assert.Equal(2, read.GetObjectByKey<sal_fibuconfigbasis>(copy.key_config).fk_lohnlauf.key_Lohnlauf);
            var wageType = new XPCollection<sal_fibuconfigloa>(read).Single(x => x.key.fk_config.key_config == copy.key_config);
            Assert.Equal(5, wageType.fk_fibusoll);
            // FibuSoll is expected to read "5000", the number of account 5.
            Assert.Equal("5000", wageType.FibuSoll);
            Assert.Equal("100", wageType.Kostenstelle);
            Assert.Equal("5000", read.GetObjectByKey<sal_fibukonto>(new FibuKontoKey(5, 2)).fibukontonr);
            Assert.Equal("100", read.GetObjectByKey<sal_kostenstellen>(new KstKey { key_kst = 20, fk_lohnlauf = 2 }).kstnr);
            // Pay period 1, which was handed only to the helper, is expected to be stored
            // afterwards.
            Assert.NotNull(read.GetObjectByKey<sal_firmaLohnperioden>(1));
        }
    }
}

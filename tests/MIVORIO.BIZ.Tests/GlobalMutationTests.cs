/*
 * Exercises the bulk mutations and the per-insurance employee lists of GlobalMutationenDao against
 * a seeded database: one firm, three employees with active positions, one active run and a
 * versioned insurance. The constructor builds the data layer by hand from the persistent classes
 * of the model assembly and sets XPO's default session. It seeds all rows through a separate
 * session that saves each object as it goes. Each test takes the DAO from the container and checks
 * either the stored rows or the returned list. Dispose clears the XPO defaults, disposes the
 * container and drops the database, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The bulk mutations of GlobalMutationenDao, as the container hands it out, against MariaDB in a database of
    /// its own that is created with the schema and dropped afterwards. Three active employees of firm 1 in the active
    /// January 2024 run; Anna's wage-code period maps insurance 1 as accident insurance (code A1) and as AHV. Insurance 1
    /// has versions from 2020, 2023 and 2025 (after the run), each with an accident-insurance part and an AHV/pension
    /// table row (line 1) of code A named after its year, and the firm's code 0 of it has price group A.
    /// </summary>
    public class GlobalMutationTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public GlobalMutationTests()
        {
            // The schema covers every persistent class in the assembly of sal_mitarbeiter, so all
            // tables the DAO's queries join are created, not only those seeded here.
            var schema = new ReflectionDictionary();
            schema.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            // Auto-creation of database and schema lets the first session create all tables in the
            // empty test database.
            XpoDefault.DataLayer = new SimpleDataLayer(schema, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            XpoDefault.Session = new Session();
            using (var session = new Session())
            {
                // Firm 1 is the firm of every employee and of the run year, and its key is also
                // the first part of the firm code (1, 0) below.
                var firma = new sal_firma(session) { key_firma = 1 };
                firma.Save();
                // All three employees start in fund 1, "FAK ZH"; fund 2 exists only as the target
                // of the FAK mutation test.
                var oldFak = new sal_familienak(session) { key_familienak = 1, bezeichnung = "FAK ZH" };
                oldFak.Save();
                new sal_familienak(session) { key_familienak = 2, bezeichnung = "FAK BE" }.Save();
                var anrede = new sal_anreden(session) { key_anrede = 1 };
                new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma, FK_FAK = oldFak, FK_Anrede = anrede }.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 2, PersNr = "2", Name = "Beispiel", Vorname = "Ben", FK_Firma = firma, FK_FAK = oldFak, FK_Anrede = anrede }.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 3, PersNr = "3", Name = "Probe", Vorname = "Eva", FK_Firma = firma, FK_FAK = oldFak, FK_Anrede = anrede }.Save();
                // Each employee gets one active position from 2020 whose key equals the employee
                // key, so position 1 is Anna's and is the one the AHV list test attaches
                // workplaces to.
                for (var key = 1; key <= 3; key++)
                    new sal_xxmitarbeiterstelle(session) { Key_MaStelle = key, fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(key), Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Aktiv = 1 }.Save();
                var year = new sal_firmaLohnlaufjahr(session) { key_jahr = 1, fk_firma = firma };
                // The only run is active with settlement date 31 January 2024; the list tests
                // expect the 2023 version of the insurance, so version choice is measured against
                // this date.
                new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 1, fk_jahr = year, aktiv = 1, abrechnungsdatum = new DateTime(2024, 1, 31) }.Save();
                var oldUvg = new sal_versicherungen(session) { key_versicherung = 1, Bezeichnung0 = "Unfall" };
                oldUvg.Save();
                // Insurance 2 has no versions; it is only the new insurance that the UVG mutation
                // puts into Anna's new period.
                new sal_versicherungen(session) { key_versicherung = 2 }.Save();
                // Anna gets the only wage-code period, starting in 2020 with no Bis set here;
                // ExecuteMutation is expected to close it, and MapForAnna adds mappings to it.
                var period = new sal_lohncodeHist(session) { fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(1), Von = new DateTime(2020, 1, 1) };
                period.Save();
                // The UVG mapping is typed SUVA with code A1, and the AHV mapping points at the
                // same insurance with code X; the mutation test expects the AHV one to be carried
                // over unchanged.
                new sal_LohncodeMAHistMapping(session) { fk_lchist = period.key_lohncodeHist, VersCtrl = LohncodePerson.UVG, VersTyp = (int)LohncodePerson.SUVA, fk_versich = oldUvg, VersCode = "A1" }.Save();
                new sal_LohncodeMAHistMapping(session) { fk_lchist = period.key_lohncodeHist, VersCtrl = LohncodePerson.AHV, VersTyp = (int)LohncodePerson.AHV, fk_versich = oldUvg, VersCode = "X" }.Save();
                // Firm code 0 of insurance 1, labelled "Betrieb" with price group A; MapForAnna
                // links it, and the KTG list is expected to show that price group as the code.
                new sal_firmaversicherungen(session) { key = new FirmaversicherungenKey(1, 0), Bezeichnung0 = "Betrieb", PG = "A" }.Save();
                foreach (var from in new[] { 2020, 2023, 2025 })
                {
                    var version = new sal_versicherungenHist(session) { fk_versicherung = oldUvg, Von = new DateTime(from, 1, 1) };
                    new sal_dynsuva(session) { fk_versichhist = version, Code = "A", Bezeichnung0 = "Teil " + from }.Save();
                    new sal_dynahv(session) { fk_versichhist = version, Zeile = 1, Code = "A", Bezeichnung0 = "Plan " + from }.Save();
                }
            }
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            Bootstrapper.Dispose();
            _database.Dispose();
        }

        [Fact]
        public void UpdateFakMovesOnlyTheSelectedEmployeesToTheNewFundAndReportsEach()
        {
            // The callback gets an index and a text, and each call is recorded as "index text", so
            // both order and labels can be compared.
            var progress = new List<string>();
            // Employee 2 is left out so the test can show that only the selected keys move.
            var selected = new List<MitarbeiterFak> { new MitarbeiterFak { KeyMitarbeiter = 1 }, new MitarbeiterFak { KeyMitarbeiter = 3 } };

            // 2 is the key of the target fund.
            Bootstrapper.GetInstance<GlobalMutationenDao>().UpdateFak(selected, 2, (i, text) => progress.Add(i + " " + text), null);

            using (var session = new Session())
            {
                Assert.Equal(2, session.GetObjectByKey<sal_mitarbeiter>(1).FK_FAK.key_familienak);
                Assert.Equal(1, session.GetObjectByKey<sal_mitarbeiter>(2).FK_FAK.key_familienak);
                Assert.Equal(2, session.GetObjectByKey<sal_mitarbeiter>(3).FK_FAK.key_familienak);
            }
            // The index counts from 0 over the selected list, and the text is "[key] Name,
            // Vorname"; Eva, second in the list, gives "1 [3] Probe, Eva".
            Assert.Equal(new[] { "0 [1] Muster, Anna", "1 [3] Probe, Eva" }, progress);
        }

        [Fact]
        public void ExecuteMutationOpensAPeriodWithTheNewInsuranceClosesTheOldAndKeepsTheOtherMappings()
        {
            // The seed holds exactly one period, Anna's, so Single finds it.
            var oldPeriod = new XPCollection<sal_lohncodeHist>(new Session()).Single();
            var employee = new MitarbeiterMitLc { KeyMitarbeiter = 1, LohncodeHistoryKey = oldPeriod.key_lohncodeHist };

            // With a mutation date of 1 January 2024, the old period is expected to end on 31
            // December 2023 and the new one to start on that date; the entry asks for insurance 2
            // with code B2 under the UVG control.
            Bootstrapper.GetInstance<GlobalMutationenDao>().ExecuteMutation(new List<MitarbeiterMitLc> { employee }, new DateTime(2024, 1, 1),
                new IdMappingContainerEntry(2, LohncodePerson.UVG, "B2", null), null, null);

            using (var session = new Session())
            {
                var periods = new XPCollection<sal_lohncodeHist>(session).OrderBy(p => p.Von).ToList();
                Assert.Equal(new DateTime(2023, 12, 31), periods[0].Bis);
                Assert.Equal(new DateTime(2024, 1, 1), periods[1].Von);
                var mappings = new XPCollection<sal_LohncodeMAHistMapping>(session).Where(m => m.fk_lchist == periods[1].key_lohncodeHist).ToList();
                // Two mappings are expected on the new period: the replaced UVG one and the AHV
                // one copied from the old period.
                Assert.Equal(2, mappings.Count);
                var uvg = mappings.Single(m => m.VersCtrl == LohncodePerson.UVG);
                Assert.Equal((2, "B2"), (uvg.fk_versich.key_versicherung, uvg.VersCode));
                Assert.Equal("X", mappings.Single(m => m.VersCtrl == LohncodePerson.AHV).VersCode);
            }
        }

        [Fact]
        public void AhvListShowsEachActiveEmployeeWithTheAhvInsuranceAndThePlaceOfTheNewestWorkplace()
        {
            using (var session = new Session())
            {
                var position = session.GetObjectByKey<sal_xxmitarbeiterstelle>(1);
                // Two workplaces on Anna's position, Bern from 2020 and Thun from 2022; the list
                // is expected to show Thun, the one with the later start.
                foreach (var (key, from, place) in new[] { (1, 2020, "Bern"), (2, 2022, "Thun") })
                {
                    new sal_ortschaften(session) { key_plzortnr = key, plz = "300" + key, ort = place }.Save();
                    // The inline sal_bur uses the place key for both BUR_ID and PLZOrt_ID, which
                    // ties each workplace to the place created just before it.
                    new sal_burstelle(session) { fk_Stelle_Key = position, Von = new DateTime(from, 1, 1), fk_bur = new sal_bur(session) { BUR_ID = key, PLZOrt_ID = key } }.Save();
                }
            }

            var list = Bootstrapper.GetInstance<GlobalMutationenDao>().GetAhvMitarbeiter();

            // All three active employees are expected, although only Anna has workplaces.
            Assert.Equal(new[] { 1, 2, 3 }, list.Select(m => m.KeyMitarbeiter).OrderBy(k => k));
            var anna = list.Single(m => m.KeyMitarbeiter == 1);
            Assert.Equal(("Unfall", "Thun"), (anna.VersicherungDE, anna.Ort));
        }

        [Fact]
        public void UvgListShowsTheInsurancePartOfTheNewestVersionBeforeTheRun()
        {
            var list = Bootstrapper.GetInstance<GlobalMutationenDao>().GetUvgMitarbeiter();

            Assert.Equal(3, list.Count);
            var anna = list.Single(m => m.KeyMitarbeiter == 1);
            // A1 is the code of Anna's UVG mapping, and "Teil 2023" is the accident part of the
            // 2023 version, not of 2025, which starts after the run.
            Assert.Equal(("Unfall", "A1", "Teil 2023"), (anna.VersicherungDE, anna.VersicherungCode, anna.BetriebsteilDE));
        }

        [Fact]
        public void PkListShowsTheTableRowOfTheFirmCodesLineInTheNewestVersionBeforeTheRun()
        {
            // The seed has no PK mapping, so one is added for Anna before the list is read.
            MapForAnna(LohncodePerson.PK);

            var anna = Bootstrapper.GetInstance<GlobalMutationenDao>().GetPKMitarbeiter().Single(m => m.KeyMitarbeiter == 1);

            // Code A and "Plan 2023" are the line-1 table row of the 2023 version.
            Assert.Equal(("Unfall", "A", "Plan 2023"), (anna.VersicherungDE, anna.BvgPKCode, anna.BvgPKBezeichnungDE));
        }

        [Fact]
        public void PkListLeavesOutTemplateEmployees()
        {
            using (var session = new Session())
            {
                // Employee 4 has template set to 1 and an active position like the others, yet the
                // PK list is expected to hold only keys 1 to 3.
                var template = new sal_mitarbeiter(session) { key_mitarbeiter = 4, PersNr = "4", Name = "Vorlage", template = 1, FK_Firma = session.GetObjectByKey<sal_firma>(1), FK_Anrede = session.GetObjectByKey<sal_anreden>(1) };
                new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 4, fk_mitarbeiter = template, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Aktiv = 1 }.Save();
            }

            Assert.Equal(new[] { 1, 2, 3 }, Bootstrapper.GetInstance<GlobalMutationenDao>().GetPKMitarbeiter().Select(m => m.KeyMitarbeiter).OrderBy(k => k));
        }

        [Fact]
        public void BvgListReadsTheMappingOfTheAskedPlanOnly()
        {
            MapForAnna(LohncodePerson.LcVorsorge1);
            var dao = Bootstrapper.GetInstance<GlobalMutationenDao>();

            // Only plan 1 is mapped for Anna, so that list gives her the insurance name and the
            // 2023 table row.
            var anna = dao.GetBvgMitarbeiter(LohncodePerson.LcVorsorge1).Single(m => m.KeyMitarbeiter == 1);

            Assert.Equal(("Unfall", "Plan 2023"), (anna.VersicherungDE, anna.BvgPKBezeichnungDE));
            // Anna still appears in the plan 2 list, but without an insurance name, since she has
            // no mapping for that plan.
            Assert.Null(dao.GetBvgMitarbeiter(LohncodePerson.LcVorsorge2).Single(m => m.KeyMitarbeiter == 1).VersicherungDE);
        }

        [Fact]
        public void KtgListShowsTheFirmCodeWithItsPriceGroupAndTheTableRowOfTheNewestVersion()
        {
            MapForAnna(LohncodePerson.KTGArbeitgeberbeitrag);

            var anna = Bootstrapper.GetInstance<GlobalMutationenDao>().GetUvgzKtgMitarbeiter(LohncodePerson.KTGArbeitgeberbeitrag).Single(m => m.KeyMitarbeiter == 1);

            // Expected: the firm code's label "Betrieb", its price group A as the code, and the
            // 2023 table row.
            Assert.Equal(("Betrieb", "A", "Plan 2023"), (anna.BetriebsteilDE, anna.VersicherungCode, anna.LohncodeVersDE));
        }

        [Fact]
        public void FakListShowsEachActiveEmployeeWithTheFund()
        {
            var list = Bootstrapper.GetInstance<GlobalMutationenDao>().GetFAKMitarbeiter();

            Assert.Equal(new[] { 1, 2, 3 }, list.Select(m => m.KeyMitarbeiter).OrderBy(k => k));
            // Every employee still points to fund 1, so each row shows "FAK ZH" with id 1.
            Assert.All(list, m => Assert.Equal(("FAK ZH", 1), (m.FAKCanton, m.FAKId)));
        }

        /// <summary>Maps insurance 1 with the firm's code 0 (code A) in Anna's period as the given kind.</summary>
        static void MapForAnna(LohncodePerson kind)
        {
            // The mapping is saved in a session of its own that is disposed right away, so the DAO
            // reads it from the database.
            using (var session = new Session())
                new sal_LohncodeMAHistMapping(session)
                {
                    // Single works because the seed has exactly one period, Anna's; the mapping
                    // links insurance 1 and firm code (1, 0) with code A under the given control.
                    fk_lchist = new XPCollection<sal_lohncodeHist>(session).Single().key_lohncodeHist, VersCtrl = kind, VersCode = "A",
                    fk_versich = session.GetObjectByKey<sal_versicherungen>(1),
                    fk_firmaVersich = session.GetObjectByKey<sal_firmaversicherungen>(new FirmaversicherungenKey(1, 0))
                }.Save();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The bulk mutations of GlobalMutationenDao, as the container hands it out, against MariaDB in a database of
    /// its own that is created with the schema and dropped afterwards.
    /// </summary>
    public class GlobalMutationTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public GlobalMutationTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var session = new Session())
            {
                var firma = new sal_firma(session) { key_firma = 1 };
                firma.Save();
                var oldFak = new sal_familienak(session) { key_familienak = 1, bezeichnung = "FAK ZH" };
                oldFak.Save();
                new sal_familienak(session) { key_familienak = 2, bezeichnung = "FAK BE" }.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma, FK_FAK = oldFak }.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 2, PersNr = "2", Name = "Beispiel", Vorname = "Ben", FK_Firma = firma, FK_FAK = oldFak }.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 3, PersNr = "3", Name = "Probe", Vorname = "Eva", FK_Firma = firma, FK_FAK = oldFak }.Save();
                var oldUvg = new sal_versicherungen(session) { key_versicherung = 1 };
                oldUvg.Save();
                new sal_versicherungen(session) { key_versicherung = 2 }.Save();
                var period = new sal_lohncodeHist(session) { fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(1), Von = new DateTime(2020, 1, 1) };
                period.Save();
                new sal_LohncodeMAHistMapping(session) { fk_lchist = period.key_lohncodeHist, VersCtrl = LohncodePerson.UVG, fk_versich = oldUvg, VersCode = "A1" }.Save();
                new sal_LohncodeMAHistMapping(session) { fk_lchist = period.key_lohncodeHist, VersCtrl = LohncodePerson.AHV, fk_versich = oldUvg, VersCode = "X" }.Save();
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
            var progress = new List<string>();
            var selected = new List<MitarbeiterFak> { new MitarbeiterFak { KeyMitarbeiter = 1 }, new MitarbeiterFak { KeyMitarbeiter = 3 } };

            Bootstrapper.GetInstance<GlobalMutationenDao>().UpdateFak(selected, 2, (i, text) => progress.Add(i + " " + text), null);

            using (var session = new Session())
            {
                Assert.Equal(2, session.GetObjectByKey<sal_mitarbeiter>(1).FK_FAK.key_familienak);
                Assert.Equal(1, session.GetObjectByKey<sal_mitarbeiter>(2).FK_FAK.key_familienak);
                Assert.Equal(2, session.GetObjectByKey<sal_mitarbeiter>(3).FK_FAK.key_familienak);
            }
            Assert.Equal(new[] { "0 [1] Muster, Anna", "1 [3] Probe, Eva" }, progress);
        }

        [Fact]
        public void ExecuteMutationOpensAPeriodWithTheNewInsuranceClosesTheOldAndKeepsTheOtherMappings()
        {
            var oldPeriod = new XPCollection<sal_lohncodeHist>(new Session()).Single();
            var employee = new MitarbeiterMitLc { KeyMitarbeiter = 1, LohncodeHistoryKey = oldPeriod.key_lohncodeHist };

            Bootstrapper.GetInstance<GlobalMutationenDao>().ExecuteMutation(new List<MitarbeiterMitLc> { employee }, new DateTime(2024, 1, 1),
                new IdMappingContainerEntry(2, LohncodePerson.UVG, "B2", null), null, null);

            using (var session = new Session())
            {
                var periods = new XPCollection<sal_lohncodeHist>(session).OrderBy(p => p.Von).ToList();
                Assert.Equal(new DateTime(2023, 12, 31), periods[0].Bis);
                Assert.Equal(new DateTime(2024, 1, 1), periods[1].Von);
                var mappings = new XPCollection<sal_LohncodeMAHistMapping>(session).Where(m => m.fk_lchist == periods[1].key_lohncodeHist).ToList();
                Assert.Equal(2, mappings.Count);
                var uvg = mappings.Single(m => m.VersCtrl == LohncodePerson.UVG);
                Assert.Equal((2, "B2"), (uvg.fk_versich.key_versicherung, uvg.VersCode));
                Assert.Equal("X", mappings.Single(m => m.VersCtrl == LohncodePerson.AHV).VersCode);
            }
        }
    }
}

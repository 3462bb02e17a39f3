using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.Biz.Reports.Parameters;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports;
using Payroll.DataAccess.Reports.API;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal.Model;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournalRekap;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap.Model;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The report data of <see cref="CalculatedRun"/>'s January run as <see cref="Bootstrapper"/> hands out its providers
    /// (ReportsRegistry): the wage account for the PDF batch, the run journal and its recap, the short-time work list
    /// through the List &amp; Label provider, the personnel master data. Both positions get a workplace (BUR), which the
    /// wage account's query joins, and both employees a payslip address, which it reads; the report views are installed
    /// (views.sql).
    /// </summary>
    public class ReportsTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public ReportsTests(CalculatedRun run)
        {
            _run = run;
            if (BUR.AnzahlBur() > 0) return;
            _run.Database.RunScript("views.sql");
            new sal_ortschaften(XpoDefault.Session) { key_plzortnr = 8000, plz = "8000", ort = "Zürich", kt = "ZH", land = "CH" }.Save();
            Bootstrapper.GetInstance<BUR>().Save(new List<Burstruct> { new Burstruct { Nr = "71234567", Name = "Hauptsitz", PLZOrt_ID = 8000 } });
            BURStelle.ErfasseBur(_run.AnnaPosition);
            BURStelle.ErfasseBur(_run.BeatPosition);
            foreach (var employee in new[] { _run.AnnaKey, _run.BeatKey })
            {
                Bootstrapper.GetInstance<MitarbeiterAdressen>().Save(new List<MitarbeiterAdressenStruct>
                {
                    new MitarbeiterAdressenStruct { strasse = "Bahnhofstrasse", houseNr = employee.ToString(), fk_plzort = 8000, lohnblattadresse = 1 }
                }, employee);
            }
        }

        [Fact]
        public void WageAccountForThePdfBatchHoldsTheEmployeesAmountsPerWageTypeAndMonth()
        {
            var company = Assert.Single(Bootstrapper.GetInstance<IReportDataProvider>().GetLohnkontoData(ReportDataType.PdfBatch, Language.DE, 2024,
                new List<int> { _run.AnnaKey }, false, null, null, null, false, true));

            var anna = Assert.Single(company.Employees);
            Assert.Equal(new Dictionary<string, double?>
            {
                [CalculatedRun.Salary.ToString()] = 6000, [CalculatedRun.Bonus.ToString()] = 500, [CalculatedRun.Gross.ToString()] = 6500,
                [CalculatedRun.Alv.ToString()] = -71.50, [CalculatedRun.Net.ToString()] = 6428.50,
                [CalculatedRun.AlvBase.ToString()] = 6500, [CalculatedRun.AlvWage.ToString()] = 6500
            }, anna.SalaryCodes.ToDictionary(c => c.Code, c => c.January?.Amount == null ? null : (double?)Math.Round(c.January.Amount.Value, 2)));
            Assert.All(anna.SalaryCodes, c => Assert.Null(c.February));
        }

        [Fact]
        public void RunJournalListsEachEmployeesWageTypesAndItsRecapSumsThemAndAnEmptyRunGivesNoRows()
        {
            var journal = Bootstrapper.GetInstance<LohnlaufJournalDapperDataProvider>()
                .AddParameters(_run.RunKey, null, null, null, null, null, null, null, Language.DE).PrepareMitarbeiterList(null).GetDataAsync().Result;
            var packages = new LohnlaufJournalModelConverter().Get(journal.DataModels.ToList());
            var recap = Bootstrapper.GetInstance<LohnlaufJournalRekapDapperDataProvider>()
                .AddParameters(_run.RunKey, null, null, null, null, Language.DE).PrepareMitarbeiterList(false, null).GetDataAsync().Result;

            Assert.Equal(new[] { ("2", "Beispiel"), ("1", "Muster") }, packages.Select(p => (p.EmplNo, p.EmplName)));
            Assert.Equal(6428.50, Math.Round(packages[1].Lines.Single(l => l.SalCodeKey == CalculatedRun.Net).Amount, 2));
            Assert.Equal("Monatslohn", packages[1].Lines.Single(l => l.SalCodeKey == CalculatedRun.Salary).SalCodeCaption);
            Assert.Equal(21000, recap.DataModels.Single(r => r.SalCodeKey == CalculatedRun.Salary).Amount);

            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            runs.AddSalaryCycle(runs.CreateLL(new DateTime(2024, 3, 31)));
            var empty = runs.GetLastLL().key_Lohnlauf;
            Assert.Empty(Bootstrapper.GetInstance<LohnlaufJournalDapperDataProvider>()
                .AddParameters(empty, null, null, null, null, null, null, null, Language.DE).PrepareMitarbeiterList(null).GetDataAsync().Result.DataModels);
        }

        [Fact]
        public void ShortTimeWorkListThroughListAndLabelHoldsEachEmployeesJournalWageAndWhetherTheyOweUnemploymentInsurance()
        {
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            void Type(int key, TypJahresAuswertung typ)
            {
                var wageType = wageTypes.DataStru(key);
                wageType.TypJahresAuswertung = (int)typ;
                wageTypes.Save(wageType);
            }
            Type(CalculatedRun.Gross, TypJahresAuswertung.Lohnjournal);
            Type(CalculatedRun.AlvWage, TypJahresAuswertung.VwSfKurzarbeitEntschaedigung);

            var (providers, parameters) = Bootstrapper.GetInstance<ListAndLabelsReportsDataProvider>().DataProvider(
                new ReportModel { ReportDataSource = ReportDataType.KurzarbeitEntschädigung },
                new KurzarbeitReportParams { Lohnlauf = _run.RunKey, Language = Language.DE }, CultureInfoProvider.ByLanguage(Language.DE)).Result;

            var entries = (List<KurzarbeitEntry>)Assert.Single(providers).Data;
            Assert.Equal(new[] { ("Beispiel", 15200.0, true), ("Muster", 6500.0, true) }, entries.Select(e => (e.Name, e.AHVLohnSumme, e.ALVPflichtig)));
            Assert.Equal(_run.RunKey, parameters["Lohnlauf"]);
        }

        [Fact]
        public void PersonnelMasterDataHoldsTheEmployeesAndTheirPositions()
        {
            var company = Assert.Single(Bootstrapper.GetInstance<IReportDataProvider>().GetPersonalStammData(ReportDataType.PdfBatch, Language.DE,
                new List<int> { _run.AnnaKey, _run.BeatKey }));

            var anna = company.Employees.Single(e => e.PersNr == "1");
            Assert.Equal(("Muster", "Anna", new DateTime(2015, 4, 1), 6000.0), (anna.Name, anna.Vorname, anna.Stelle.Von, anna.Stelle.GrundLohn));
        }

        [Fact]
        public void WithholdingTaxRecapSumsTheWageTypesOfTheEmployeesWithATaxCodeInTheirCanton()
        {
            Bootstrapper.GetInstance<Dao.MitarbQstCodeHistDao>().Save(new MitQstCodeHistoryModel
            {
                Fklohnlauf = _run.RunKey, FkMitarbeiter = _run.AnnaKey, QstCode = "A0N", FkQstort = 8000, FK_qst = 1
            });

            var rows = Bootstrapper.GetInstance<QSTAbrechnungRekapDapperDataProvider>()
                .AddParameters(1, 12, 2024, "ZH", null, _run.FirmKey, Language.DE).GetDataAsync().Result.DataModels.ToList();
            var recap = new QstAbrechnungModelConverter(Language.DE).Get(rows);

            Assert.All(recap, line => Assert.Equal(("ZH", "A0N", "Muster"), (line.QstState, line.QstTarif, line.EmplName)));
            Assert.Equal((6000.0, "Monatslohn"), recap.Where(l => l.SalCodeKey == CalculatedRun.Salary).Select(l => (l.Amount, l.SalCodeCaption)).Single());
            Assert.Empty(Bootstrapper.GetInstance<QSTAbrechnungRekapDapperDataProvider>()
                .AddParameters(1, 12, 2024, "BE", null, _run.FirmKey, Language.DE).GetDataAsync().Result.DataModels);
        }

        [Fact]
        public void LedgerJournalListsTheAssignedRowsOfTheChosenAccounts()
        {
            _run.Assign();

            var rows = Bootstrapper.GetInstance<FibuDetailDapperDataProvider>()
                .AddParameters(null, _run.RunKey, null, null, null, null, null, null, new List<string> { "2271" }, null, _run.FirmKey, Language.DE)
                .GetDataAsync().Result.DataModels.ToList();

            Assert.Equal(new[] { ("1091", "Lohndurchlauf", "2271", "Beispiel", CalculatedRun.Alv, 135.85), ("1091", "Lohndurchlauf", "2271", "Muster", CalculatedRun.Alv, 71.5) },
                new FibuDetailConverter().Get(rows).Select(l => (l.FibuSollNo, l.FibuSollL1, l.FibuHabenNo, l.EmplName, l.SalCodeKey, Math.Round(l.Amount, 2))).OrderBy(l => l.EmplName));
        }
    }
}

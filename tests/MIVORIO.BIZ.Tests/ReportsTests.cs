/*
 * Reads report data for the January run that the CalculatedRun fixture computes, through providers
 * and ReportDaten as the container hands them out. The amounts are checked against that run. The
 * constructor runs for every test but prepares the shared database once. It returns when a BUR
 * already exists; otherwise it installs the views, adds town 8000, a workplace for both positions,
 * and a payslip address for both employees. Several tests write data of their own into the shared
 * fixture (tax codes, ledger assignment, payouts, extra runs, a family fund), and that data stays
 * for later tests. Report and Field read the DevExpress report data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.XtraReports.Parameters;
using MIVORIO.Biz.Reports.Parameters;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports;
using MIVORIO.BIZ.Service;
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
    /// through the List &amp; Label provider, the personnel master data, and the DevExpress reports that
    /// <see cref="ReportDaten.GetReportData"/> serves from the report views (payouts, payslip, wage types, anniversaries,
    /// paid child allowances, pre-entries, processing log, differences, ledger). Both positions get a workplace (BUR),
    /// which the wage account's and the payslip's queries join, and both employees a payslip address, which they read;
    /// the report views are installed (views.sql).
    /// </summary>
    public class ReportsTests : IClassFixture<CalculatedRun>
    {
        /// <summary>
        /// Shared by every test of the class through IClassFixture. Its database, keys and global
        /// session are used here, and some tests write to it.
        /// </summary>
        readonly CalculatedRun _run;

        public ReportsTests(CalculatedRun run)
        {
            _run = run;
            // xunit builds a new instance per test, so this guard keeps the setup from running
            // twice on the shared database. An existing BUR marks it as done.
            if (BUR.AnzahlBur() > 0) return;
            _run.Database.RunScript("views.sql");
            // Town 8000 in canton ZH. The workplace, both addresses and the withholding-tax code
            // all refer to key 8000.
            new sal_ortschaften(XpoDefault.Session) { key_plzortnr = 8000, plz = "8000", ort = "Zürich", kt = "ZH", land = "CH" }.Save();
            // The workplace is saved on town 8000 through PLZOrt_ID before it is assigned to the
            // positions below.
            Bootstrapper.GetInstance<BUR>().Save(new List<Burstruct> { new Burstruct { Nr = "71234567", Name = "Hauptsitz", PLZOrt_ID = 8000 } });
            BURStelle.ErfasseBur(_run.AnnaPosition);
            BURStelle.ErfasseBur(_run.BeatPosition);
            foreach (var employee in new[] { _run.AnnaKey, _run.BeatKey })
            {
                // One address per employee, with the employee key as house number and the payslip
                // flag set. The payslip test expects Bahnhofstrasse 1 for Anna, whose key is 1.
                Bootstrapper.GetInstance<MitarbeiterAdressen>().Save(new List<MitarbeiterAdressenStruct>
                {
                    new MitarbeiterAdressenStruct { strasse = "Bahnhofstrasse", houseNr = employee.ToString(), fk_plzort = 8000, lohnblattadresse = 1 }
                }, employee);
            }
        }

        [Fact]
        public void WageAccountForThePdfBatchHoldsTheEmployeesAmountsPerWageTypeAndMonth()
        {
            // PdfBatch for 2024 and Anna only. The result holds a single company.
            var company = Assert.Single(Bootstrapper.GetInstance<IReportDataProvider>().GetLohnkontoData(ReportDataType.PdfBatch, Language.DE, 2024,
                new List<int> { _run.AnnaKey }, false, null, null, null, false, true));

            var anna = Assert.Single(company.Employees);
            // January amounts are rounded to two places. Salary 6000 plus bonus 500 gives gross
            // 6500. ALV -71.50 equals 1.1 % of 6500, and 6500 - 71.50 gives net 6428.50. A code
            // without a January amount maps to null.
            Assert.Equal(new Dictionary<string, double?>
            {
                [CalculatedRun.Salary.ToString()] = 6000, [CalculatedRun.Bonus.ToString()] = 500, [CalculatedRun.Gross.ToString()] = 6500,
                [CalculatedRun.Alv.ToString()] = -71.50, [CalculatedRun.Net.ToString()] = 6428.50,
                [CalculatedRun.AlvBase.ToString()] = 6500, [CalculatedRun.AlvWage.ToString()] = 6500
            }, anna.SalaryCodes.ToDictionary(c => c.Code, c => c.January?.Amount == null ? null : (double?)Math.Round(c.January.Amount.Value, 2)));
            // Only January was calculated, so no code has a February amount.
            Assert.All(anna.SalaryCodes, c => Assert.Null(c.February));
        }

        [Fact]
        public void RunJournalListsEachEmployeesWageTypesAndItsRecapSumsThemAndAnEmptyRunGivesNoRows()
        {
            // Builder chain: parameters for the run in German, then the employee list (null), then
            // the async query, waited on through Result.
            var journal = Bootstrapper.GetInstance<LohnlaufJournalDapperDataProvider>()
                .AddParameters(_run.RunKey, null, null, null, null, null, null, null, Language.DE).PrepareMitarbeiterList(null).GetDataAsync().Result;
            // The converter groups the journal rows into one package per employee.
            var packages = new LohnlaufJournalModelConverter().Get(journal.DataModels.ToList());
            var recap = Bootstrapper.GetInstance<LohnlaufJournalRekapDapperDataProvider>()
                .AddParameters(_run.RunKey, null, null, null, null, Language.DE).PrepareMitarbeiterList(false, null).GetDataAsync().Result;

            // The expected order puts Beispiel, number 2, before Muster, number 1.
            Assert.Equal(new[] { ("2", "Beispiel"), ("1", "Muster") }, packages.Select(p => (p.EmplNo, p.EmplName)));
            // packages[1] is Anna's. Her net of 6428.50 matches the wage account.
            Assert.Equal(6428.50, Math.Round(packages[1].Lines.Single(l => l.SalCodeKey == CalculatedRun.Net).Amount, 2));
            Assert.Equal("Monatslohn", packages[1].Lines.Single(l => l.SalCodeKey == CalculatedRun.Salary).SalCodeCaption);
            // The recap adds the salaries of both employees: 6000 for Anna and 15000 for Beispiel
            // make 21000.
            Assert.Equal(21000, recap.DataModels.Single(r => r.SalCodeKey == CalculatedRun.Salary).Amount);

            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            // A March run created here and not calculated in this test. Its journal gives no rows.
            runs.AddSalaryCycle(runs.CreateLL(new DateTime(2024, 3, 31)));
            var empty = runs.GetLastLL().key_Lohnlauf;
            Assert.Empty(Bootstrapper.GetInstance<LohnlaufJournalDapperDataProvider>()
                .AddParameters(empty, null, null, null, null, null, null, null, Language.DE).PrepareMitarbeiterList(null).GetDataAsync().Result.DataModels);
        }

        [Fact]
        public void ShortTimeWorkListThroughListAndLabelHoldsEachEmployeesJournalWageAndWhetherTheyOweUnemploymentInsurance()
        {
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            // Sets the annual evaluation type of a wage type by loading its data structure,
            // changing it and saving it.
            void Type(int key, TypJahresAuswertung typ)
            {
                var wageType = wageTypes.DataStru(key);
                wageType.TypJahresAuswertung = (int)typ;
                wageTypes.Save(wageType);
            }
            // Gross is marked as the journal wage and AlvWage with the short-time work type. The
            // list reads its amounts by these types.
            Type(CalculatedRun.Gross, TypJahresAuswertung.Lohnjournal);
            Type(CalculatedRun.AlvWage, TypJahresAuswertung.VwSfKurzarbeitEntschaedigung);

            var (providers, parameters) = Bootstrapper.GetInstance<ListAndLabelsReportsDataProvider>().DataProvider(
                new ReportModel { ReportDataSource = ReportDataType.KurzarbeitEntschädigung },
                new KurzarbeitReportParams { Lohnlauf = _run.RunKey, Language = Language.DE }, CultureInfoProvider.ByLanguage(Language.DE)).Result;

            var entries = (List<KurzarbeitEntry>)Assert.Single(providers).Data;
            // AHVLohnSumme follows the gross, 6500 for Muster and 15200 for Beispiel, and both owe
            // unemployment insurance.
            Assert.Equal(new[] { ("Beispiel", 15200.0, true), ("Muster", 6500.0, true) }, entries.Select(e => (e.Name, e.AHVLohnSumme, e.ALVPflichtig)));
            // The run key also comes back among the report parameters.
            Assert.Equal(_run.RunKey, parameters["Lohnlauf"]);
        }

        [Fact]
        public void PersonnelMasterDataHoldsTheEmployeesAndTheirPositions()
        {
            var company = Assert.Single(Bootstrapper.GetInstance<IReportDataProvider>().GetPersonalStammData(ReportDataType.PdfBatch, Language.DE,
                new List<int> { _run.AnnaKey, _run.BeatKey }));

            var anna = company.Employees.Single(e => e.PersNr == "1");
            // Anna's entry date and base salary come from her position.
            Assert.Equal(("Muster", "Anna", new DateTime(2015, 4, 1), 6000.0), (anna.Name, anna.Vorname, anna.Stelle.Von, anna.Stelle.GrundLohn));
        }

        [Fact]
        public void WithholdingTaxRecapSumsTheWageTypesOfTheEmployeesWithATaxCodeInTheirCanton()
        {
            // Gives Anna tax code A0N in run's period, with tax place 8000 in canton ZH. Beispiel
            // gets no code, so every recap line is Anna's.
            Bootstrapper.GetInstance<Dao.MitarbQstCodeHistDao>().Save(new MitQstCodeHistoryModel
            {
                Fklohnlauf = _run.RunKey, FkMitarbeiter = _run.AnnaKey, QstCode = "A0N", FkQstort = 8000, FK_qst = 1
            });

            // Months 1 to 12 of 2024, canton ZH, for the fixture's firm.
            var rows = Bootstrapper.GetInstance<QSTAbrechnungRekapDapperDataProvider>()
                .AddParameters(1, 12, 2024, "ZH", null, _run.FirmKey, Language.DE).GetDataAsync().Result.DataModels.ToList();
            var recap = new QstAbrechnungModelConverter(Language.DE).Get(rows);

            Assert.All(recap, line => Assert.Equal(("ZH", "A0N", "Muster"), (line.QstState, line.QstTarif, line.EmplName)));
            Assert.Equal((6000.0, "Monatslohn"), recap.Where(l => l.SalCodeKey == CalculatedRun.Salary).Select(l => (l.Amount, l.SalCodeCaption)).Single());
            // The same query for BE finds nothing, since Anna's tax code is in ZH.
            Assert.Empty(Bootstrapper.GetInstance<QSTAbrechnungRekapDapperDataProvider>()
                .AddParameters(1, 12, 2024, "BE", null, _run.FirmKey, Language.DE).GetDataAsync().Result.DataModels);
        }

        [Fact]
        public void LedgerJournalBalancesAndWageTypeAccountsListTheAssignedRowsOfTheRun()
        {
            // The ledger reports list assigned rows, so the run's rows are assigned first. The
            // assignment stays in the shared database.
            _run.Assign();

            // Limited to credit account 2271 for this run and firm.
            var rows = Bootstrapper.GetInstance<FibuDetailDapperDataProvider>()
                .AddParameters(null, _run.RunKey, null, null, null, null, null, null, new List<string> { "2271" }, null, _run.FirmKey, Language.DE)
                .GetDataAsync().Result.DataModels.ToList();

            // ALV rows go from debit 1091 to credit 2271: 135.85 for Beispiel and 71.50 for Anna.
            Assert.Equal(new[] { ("1091", "Lohndurchlauf", "2271", "Beispiel", CalculatedRun.Alv, 135.85), ("1091", "Lohndurchlauf", "2271", "Muster", CalculatedRun.Alv, 71.5) },
                new FibuDetailConverter().Get(rows).Select(l => (l.FibuSollNo, l.FibuSollL1, l.FibuHabenNo, l.EmplName, l.SalCodeKey, Math.Round(l.Amount, 2))).OrderBy(l => l.EmplName));

            // The balances take each row on its debit and on its credit account; the wage-type accounts add the run's total of the wage type.
            var balances = Report(ReportDataType.FibuSaldo, ("LohnLauf", _run.RunKey)).Cast<ReportDaten.RecordvrACC01500>();
            // 2271 credit 207.35 is 71.50 + 135.85. 1020 credit 21492.65 is the nets 6428.50 +
            // 15064.15. 1091 carries 21700 on both sides and 5000 debit 21700, the grosses 6500 +
            // 15200. Also 21492.65 + 207.35 = 21700.
            Assert.Equal(new[] { ("1020", "H", 21492.65), ("1091", "H", 21700.0), ("1091", "S", 21700.0), ("2271", "H", 207.35), ("5000", "S", 21700.0) },
                balances.GroupBy(b => (b.FibuNo, b.SHTyp)).Select(g => (g.Key.FibuNo, g.Key.SHTyp, Math.Round(g.Sum(b => b.Amount), 2))).OrderBy(b => b.FibuNo).ThenBy(b => b.SHTyp));
            // Only salary rows are kept, one per employee.
            var accounts = Report(ReportDataType.FibuLoaFibuKst, ("LohnLauf", _run.RunKey)).Cast<ReportDaten.RecordvrACC00300>()
                .Where(a => a.SalCodeKey == CalculatedRun.Salary);
            // Each row carries its own amount, 6000 or 15000, as amount and positive year amount,
            // and both carry the wage type's run total of 21000.
            Assert.Equal(new[] { ("5000", "1091", 6000.0, 6000.0, 21000.0), ("5000", "1091", 15000.0, 15000.0, 21000.0) },
                accounts.Select(a => (a.FibuSollNo, a.FibuHabenNo, a.AmountAcc, a.AmountYearPositiv, a.AmountYearTotalPositiv)).OrderBy(a => a.AmountAcc));
        }

        [Fact]
        public void PayoutListAndPayslipHoldTheRunsFixedPayoutsAndEachEmployeesWageTypeRows()
        {
            // Generates the run's payouts with the billing date as both dates, then updates their
            // status. The payout list below is read afterwards.
            var payouts = Bootstrapper.GetInstance<PaymentsService>().GeneratePayments(_run.RunKey, CalculatedRun.BillingDate, CalculatedRun.BillingDate, null);
            Bootstrapper.GetInstance<Jahrauszahlung>().UpdateStatus(payouts.Select(p => p.key_zahlung).ToList());
            var employees = new List<int> { _run.AnnaKey, _run.BeatKey };

            var list = Report(ReportDataType.Auszahlung, ("LohnLauf", _run.RunKey), ("MitarbeiterList", employees)).Cast<ReportDaten.RecordvrPAO00100>();
            var payslip = Report(ReportDataType.LohnBlatt, ("LohnLauf", _run.RunKey), ("MitarbeiterList", new List<int> { _run.AnnaKey }))
                .Cast<ReportDaten.RecordvrPAR00800>().ToList();

            // Payout amounts equal the nets, 6428.50 and 15064.15, dated on the billing date.
            Assert.Equal(new[] { ("Beispiel", 15064.15, CalculatedRun.BillingDate), ("Muster", 6428.50, CalculatedRun.BillingDate) },
                list.Select(p => (p.PayoffEmplName, p.PayOffAmount, p.ParRunDate)).OrderBy(p => p.PayoffEmplName));
            // Anna's payslip rows in statement order follow the wage types salary, bonus, gross,
            // ALV, net, ALV base, ALV wage.
            Assert.Equal(new[] { CalculatedRun.Salary, CalculatedRun.Bonus, CalculatedRun.Gross, CalculatedRun.Alv, CalculatedRun.Net, CalculatedRun.AlvBase, CalculatedRun.AlvWage },
                payslip.OrderBy(l => l.SalaryStatementKey).Select(l => l.SalCodeKey));
            var bonus = payslip.Single(l => l.SalCodeKey == CalculatedRun.Bonus);
            // BurPlzId 8000 is the workplace's town. The bonus row shows 1 unit at rate 500 for
            // 500.
            Assert.Equal(("Muster", "Bahnhofstrasse 1", 8000, "Treueprämie", 1.0, 500.0, 500.0),
                (bonus.EmplName, bonus.EmplAddress, bonus.BurPlzId, bonus.SalCodeCaptionL1, bonus.SalaryStatementUnit, bonus.SalaryStatementRate, bonus.SalaryStatementAmount));
        }

        [Fact]
        public void WageTypesAnniversariesAndPaidChildAllowancesListTheFirmsMasterDataAndTheCantonsAllowances()
        {
            // Anna's family compensation fund is Zurich's, and the bonus counts as a paid family allowance.
            var session = XpoDefault.Session;
            // Changes go through the fixture's global session and stay in the shared database.
            var anna = session.GetObjectByKey<sal_mitarbeiter>(_run.AnnaKey);
            // A new family compensation fund with key 1, named ZH, saved along with Anna.
            anna.FK_FAK = new sal_familienak(session) { key_familienak = 1, bezeichnung = "ZH" };
            anna.Save();
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            var bonusType = wageTypes.DataStru(CalculatedRun.Bonus);
            bonusType.TypJahresAuswertung = (int)TypJahresAuswertung.FAKEK;
            wageTypes.Save(bonusType);

            // Wage types from Salary to Bonus. Both rows show that the wage type owes ALV.
            var types = Report(ReportDataType.Lohnarten, ("VonLoa", CalculatedRun.Salary), ("BisLoa", CalculatedRun.Bonus)).Cast<ReportDaten.RecordvrcSAL00400>();
            // Anniversaries in April: Anna entered on 1 April 2015.
            var anniversaries = Report(ReportDataType.Jubilaeum, ("VonMonat", 4), ("BisMonat", 4)).Cast<ReportDaten.RecordvrcPER00400>();
            var allowances = Report(ReportDataType.Auszahlungsliste, ("Jahr", 2024), ("Kanton", "ZH")).Cast<ReportDaten.RecordvrPER01200>();

            Assert.Equal(new[] { (CalculatedRun.Salary, "Monatslohn", 1), (CalculatedRun.Bonus, "Treueprämie", 1) },
                types.Select(t => (t.SalCodeKey, t.SalCodeCaptionL1, t.SalCodeRequiringALV)).OrderBy(t => t.SalCodeKey));
            var entry = new DateTime(2015, 4, 1);
            // Years of service are counted up to today's year, so this expectation moves with the
            // date the test runs.
            Assert.Equal(("Muster", entry, DateTime.Today.Year - entry.Year), anniversaries.Select(a => (a.EmplName, a.EmplEntranceDate, a.EmplYearsOfService)).Single());
            // Anna's 500 bonus counts in canton ZH through her fund.
            Assert.Equal(("Muster", 500.0, "ZH"), allowances.Select(a => (a.EmplName, a.Amount, a.EmplChildBonusState)).Single());
        }

        [Fact]
        public void PreEntriesProcessingLogAndDifferencesListTheRunsEntriesItsErrorsAndTheNetWagesAgainstAnotherRun()
        {
            // A bonus pre-entry for Anna's position in this run, at rate 300.
            Bootstrapper.GetInstance<Vorerfassung>().Save(new VorerfassungStruct
            {
                key_vorerfassung = -1, fk_mastelle = _run.AnnaPosition, fk_lohnart = CalculatedRun.Bonus, einheit = 1, ansatz = 300, vortragen_bis = new DateTime(2024, 3, 31), FK_LohnLauf = _run.RunKey
            });
            // One processing error for Anna in this run, which the log shows with its type and
            // text.
            Bootstrapper.GetInstance<Dao.LohnLaufErrorDao>().AddLohnlaufError(BerechnungErrors.MissingAustrittsdatum, "Austritt fehlt", _run.AnnaKey, _run.AnnaPosition, _run.RunKey);
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            var february = new DateTime(2024, 2, 29);
            // A February run, the second run that Differenzen compares against.
            runs.AddSalaryCycle(runs.CreateLL(february));
            // Its key is read back by billing date through a new Session.
            var other = new XPQuery<sal_firmaLohnlaeufe>(new Session()).Single(r => r.abrechnungsdatum == february).key_Lohnlauf;

            var preEntries = Report(ReportDataType.Vorerfassung, ("LohnLauf", _run.RunKey));
            var byWageType = Report(ReportDataType.VorerfassungLohnart, ("LohnLauf", _run.RunKey)).Cast<ReportDaten.RecordvrPAR00700>();
            var log = Report(ReportDataType.VerarbeitungsProtokoll, ("LohnLauf", _run.RunKey)).Cast<ReportDaten.RecordvrPAR00100>();
            var differences = Report(ReportDataType.Differenzen, ("LohnLauf", _run.RunKey), ("LohnLauf2", other)).Cast<object>();

            // Rows of these types are classes of their own, so their columns are read by name
            // through Field.
            Assert.Equal(("Muster", CalculatedRun.Bonus, 300.0), preEntries.Cast<object>().Select(p => ((string)Field(p, "EmplName"), (int)Field(p, "BeforeCollectionPayCodeKey"), (double)Field(p, "BeforeCollectionRate"))).Single());
            Assert.Equal(("Muster", "Treueprämie", 300.0), byWageType.Select(p => (p.EmplName, p.BeforeCollectionPayCodeCaption, p.BeforeCollectionRate)).Single());
            Assert.Equal(("Muster", (int)BerechnungErrors.MissingAustrittsdatum, "Austritt fehlt"), log.Select(e => (e.EmplName, e.ParRunErrorType, e.ParRunErrorAdditionText)).Single());
            // The differences equal the January nets, 15064.15 and 6428.50, because the February
            // run has no amounts calculated in this test.
            Assert.Equal(new[] { ("Beispiel", 15064.15), ("Muster", 6428.50) }, differences.Select(d => ((string)Field(d, "EmplName"), Math.Round((double)Field(d, "JobAmount_Diff"), 2))));
        }

        [Fact]
        public void EachLanguageOfAReportIsSavedAsARowOfItsOwn()
        {
            // Two languages of the same report id, each with its own file.
            Bootstrapper.GetInstance<Dao.ReportDao>().Save(new List<ReportModel>
            {
                new ReportModel { Id = "Lohnjournal", FileName = "Lohnjournal_de-ch.xml", FkSprache = (int)Language.DE, Reportname0 = "Lohnjournal", Enabled = true },
                new ReportModel { Id = "Lohnjournal", FileName = "Lohnjournal_fr-ch.xml", FkSprache = (int)Language.FR, Reportname0 = "Journal des salaires", Enabled = true }
            });

            var rows = new XPQuery<sal_report>(new Session()).Where(r => r.name == "Lohnjournal").ToList();
            // One row per language, told apart by file name.
            Assert.Equal(new[] { "Lohnjournal_de-ch.xml", "Lohnjournal_fr-ch.xml" }, rows.Select(r => r.file_name).OrderBy(n => n).ToArray());
        }

        /// <summary>The report data that the DevExpress report of this type gets, with the given parameters.</summary>
        static System.Collections.ArrayList Report(ReportDataType type, params (string Name, object Value)[] parameters)
        {
            // Each (name, value) pair becomes a report parameter. ReportDaten reads them by name,
            // as LohnLauf, MitarbeiterList and so on.
            var collection = new ParameterCollection();
            foreach (var (name, value) in parameters) collection.Add(new Parameter { Name = name, Value = value });
            return Bootstrapper.GetInstance<ReportDaten>().GetReportData(collection, type);
        }

        /// <summary>A column of a row that the provider built as a class of its own (the columns its report type needs).</summary>
        static object Field(object row, string name) => row.GetType().GetProperty(name).GetValue(row);
    }
}

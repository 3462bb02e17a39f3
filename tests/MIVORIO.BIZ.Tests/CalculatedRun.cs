using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using PayrollAdminBIZ.BIZ.Model;
using DynAhv = MIVORIO.BIZ.Model.DynAhv;
using Payroll.Tests;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A firm with two employees and the January 2024 run calculated for both, on MariaDB in a database of its own
    /// (schema from the persistent classes), connected as the host does (<see cref="ConnectionFactory.Build"/>) and
    /// calculated through the classes as <see cref="Bootstrapper"/> hands them out. Other tests take it as a fixture.
    /// Wage types: the monthly salary (salary field 1), a long-service bonus (500 from five years in the position,
    /// else 200), gross, the unemployment deduction (1.1 % of the ALV base up to the ceiling that row 3 of the AHV
    /// table gives, 148'200 a year, i.e. 12'350 for the 30 days of January), net, and the ALV bases.
    /// Anna earns 6'000 and entered in 2015, Beat 15'000 and entered in 2022.
    /// </summary>
    public sealed class CalculatedRun : IDisposable
    {
        public const int Salary = 1000, Bonus = 1100, Gross = 50000, Alv = 52000, Net = 70000, AlvBase = 91100, AlvWage = 93800;

        public static readonly DateTime BillingDate = new DateTime(2024, 1, 31);

        internal TestDatabase Database { get; } = new TestDatabase();
        public int FirmKey => Firma.STD_FIRMA_KEY;
        public int RunKey { get; }
        public int AnnaKey => 1;
        public int BeatKey => 2;
        public int AnnaPosition { get; }
        public int BeatPosition { get; }

        public CalculatedRun()
        {
            var schema = new ReflectionDictionary();
            schema.GetDataStoreSchema(new[] { typeof(sal_jahr).Assembly });
            using (new SimpleDataLayer(schema, new MSSqlConnectionProvider(new System.Data.SqlClient.SqlConnection(Database.ConnectionString), AutoCreateOption.DatabaseAndSchema)))
            {
            }
            Database.RunScript("spu_GetUniqueNumber.sql");
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = Database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Id = 1, Login = "tester" } });

            // No code creates the firm, its workplace, the wage-type definition or an employee row (the licence check stays in force).
            var session = XpoDefault.Session;
            var firm = new sal_firma(session) { key_firma = FirmKey };
            firm.Save();
            new sal_swissdecdef(session) { Key_swissdecdef = 1, Typ = (int)LohnartenDef.Haupt, Feld1 = Gross.ToString(), Feld2 = Net.ToString(), Feld3 = Net.ToString() }.Save();
            new sal_Stellen(session) { Key_Stelle = 1, FK_Firma = firm }.Save();
            new sal_mitarbeiter(session) { key_mitarbeiter = AnnaKey, PersNr = "1", FK_Firma = firm }.Save();
            new sal_mitarbeiter(session) { key_mitarbeiter = BeatKey, PersNr = "2", FK_Firma = firm }.Save();
            Bootstrapper.GetInstance<Optionen>().DataStru();

            var ahv = new VersicherungModel { VersTyp = (int)LohncodePerson.AHV, Bezeichnung0 = "AHV" };
            Bootstrapper.GetInstance<VersicherungDao>().Save(ahv);
            Bootstrapper.GetInstance<IVersicherungsHistory>().Save(new VersHistory { FkVersicherung = ahv.Id, Von = new DateTime(2024, 1, 1) });
            var period = VersicherungsHistory.Data(new Session(), ahv.Id).Single().key_versicherungshist;
            Bootstrapper.GetInstance<DynAHV>().Save(new DynAhv { VersicherungHistory = period, Zeile = 3, LohnBis = 148200, AnM = 1.1 });

            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            void WageType(int key, string name, string einheit, string ansatz, double step, int abzug = 0, int alv = 0, int nichtrechnen = 0) =>
                wageTypes.Save(new LoaStruct
                {
                    Key_Lohnart = key, Loa_Nr = key.ToString(), Bezeichnung0 = name, loastatus = 2, einheit = einheit, ansatz = ansatz,
                    rundung = 2, aufabrundungsdelta = step, b_betrag = 1, b_abzug = abzug, b_pflichtalv = alv, b_nichtrechnen = nichtrechnen
                }, true);
            // Gross and net take the amounts the run sums up; the ALV bases keep what the flagged wage types add (EINHEIT()).
            WageType(Salary, "Monatslohn", "1", "LOHANSA()", 0.01, alv: 1);
            WageType(Bonus, "Treueprämie", "1", "IF(DJ_S() >= 5, 500, 200)", 0.01, alv: 1);
            WageType(Gross, "Bruttolohn", "0", "1", 0.01);
            WageType(Alv, "ALV-Beitrag", "ALVABZUG()", "DYNTAB(\"AHV\", 3, 2) / 100", 0.05, abzug: 1);
            WageType(Net, "Nettolohn", "0", "1", 0.05);
            WageType(AlvBase, "ALV-Basis", "EINHEIT()", "1", 0.01, nichtrechnen: 1);
            WageType(AlvWage, "ALV-Lohn", "EINHEIT()", "1", 0.01, nichtrechnen: 1);

            AnnaPosition = Employ(AnnaKey, "Muster", "Anna", new DateTime(1985, 3, 1), new DateTime(2015, 4, 1), 6000, ahv.Id);
            BeatPosition = Employ(BeatKey, "Beispiel", "Beat", new DateTime(1990, 7, 1), new DateTime(2022, 9, 1), 15000, ahv.Id);

            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            runs.AddSalaryCycle(runs.CreateLL(BillingDate));
            RunKey = runs.GetLastLL().key_Lohnlauf;
            runs.AktiviereLL(RunKey);

            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct>
            {
                new PersBrowserStruct { key_mitarbeiter = AnnaKey }, new PersBrowserStruct { key_mitarbeiter = BeatKey }
            }, RunKey);
        }

        List<RwError> _assignment;

        /// <summary>
        /// The run's account assignment (<see cref="RWManager.StartLaufUI"/>), run at the first call (later calls give its
        /// errors), with a small chart where the run has none (1020 bank, 1091 payroll transit, 2271 unemployment
        /// insurance, 5000 wages) and the run's accounting setup (transit account 1091): salary and bonus charge wages, the
        /// ALV deduction is owed to 2271, net wages leave the bank, each against the transit account.
        /// </summary>
        public List<RwError> Assign() => _assignment ?? (_assignment = Assignment());

        List<RwError> Assignment()
        {
            var chart = Bootstrapper.GetInstance<FibuKonto>();
            foreach (var (number, name) in new[] { ("1020", "Bank"), ("1091", "Lohndurchlauf"), ("2271", "ALV"), ("5000", "Lohnaufwand") })
                if (FibuKonto.FibuKontoKey(number, RunKey) == -1)
                    chart.Save(RunKey, new FibuKontoStruct { key_konto = chart.GetUniqueKey(), fibukontonr = number, Bezeichnung0 = name });
            var config = Bootstrapper.GetInstance<FibuConfigBasis>().Save(new FibuconfigbasisStruct
            {
                key_config = -1, fk_lohnlauf = RunKey, fk_lohndurchlaufkto = FibuKonto.FibuKontoKey("1091", RunKey), techverteilschluessel = 0, Bezeichnung0 = "Januar"
            }, null);
            var loas = Bootstrapper.GetInstance<FibuConfigLoa>();
            loas.DataEinlesen(config);
            var accounts = new Dictionary<int, (string, string)> { [Salary] = ("5000", null), [Bonus] = ("5000", null), [Alv] = (null, "2271"), [Net] = (null, "1020") };
            foreach (var row in loas.Data(config).ToList().Where(r => accounts.ContainsKey(r.key.fk_loa)))
            {
                var (debit, credit) = accounts[row.key.fk_loa];
                row.kontierung = 1;
                row.fk_fibusoll = debit == null ? null : FibuKonto.FibuKontoKey(debit, RunKey);
                row.fk_fibuhaben = credit == null ? null : FibuKonto.FibuKontoKey(credit, RunKey);
                row.Save();
            }
            return Bootstrapper.GetInstance<RWManager>().StartLaufUI(config, BillingDate, "Lohn Januar", null);
        }

        /// <summary>Saves the employee, its main position (sorted first) with its salary and the wage-code history that maps the AHV insurance.</summary>
        static int Employ(int employee, string name, string firstName, DateTime birth, DateTime entry, double salary, int ahv)
        {
            Bootstrapper.GetInstance<Mitarbeiter>().Save(new PersStruct { Key_mitarbeiter = employee, PersNr = employee.ToString(), Name = name, Vorname = firstName, GebDatum = birth });
            var position = Bootstrapper.GetInstance<MitarbeiterStelle>().Save(new StelleStruct
            {
                Key_MaStelle = -1, fk_mitarbeiter = employee, FK_Stelle = 1, Stelle_Eintritt = entry, Stelle_Pensum = 100, Stelle_Aktiv = 1, StelleSortierung = 1
            }, ohneBUR: true);
            Bootstrapper.GetInstance<Salaer>().Save(position, 1, salary);
            Bootstrapper.GetInstance<LohncodeHistory>().Save(new LcHistory { FkMitarbeiter = employee, Von = entry });
            using (var session = new Session())
            {
                var history = new XPQuery<sal_lohncodeHist>(session).Single(h => h.fk_mitarbeiter.key_mitarbeiter == employee).key_lohncodeHist;
                Bootstrapper.GetInstance<LohncodeMAHistMappingDao>().SaveOrUpdateEntry(session, history, new IdMappingContainerEntry(ahv, LohncodePerson.VERS_AHV, null, (int)LohncodePerson.AHV));
            }
            return position;
        }

        public void Dispose()
        {
            Bootstrapper.Dispose();
            SessionManager.Current = null;
            ConnectionFactory.Dispose();
            Database.Dispose();
        }
    }
}

/*
 * Checks the annual salary declaration from end to end against a shared calculated run. The first
 * test prepares the data, recalculates the run, then builds and serializes the declaration. It
 * compares each employee's AHV and UVG amounts with the run's rows and validates the XML. The
 * second test builds one employee's withholding-tax salary and expects no result in the two cases
 * it sets up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml;
using MIVORIO.BIZ.SwissDecXml.Builders;
using MIVORIO.BIZ.SwissDecXml.Validation;
using Obbenix.Payroll.Swissdec.Xml;
using Payroll.Serializers;
using Payroll.Serializers.Enums;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The annual salary declaration (AHV and UVG) of <see cref="CalculatedRun"/>'s firm, built from its run by
    /// <see cref="DeclareSalaryBuilder"/> over <see cref="SwissDecDataProvider"/>. The salary and bonus are typed as the
    /// AHV wage and the gross as the UVG wage, each position gets a workplace, each employee a home address and the
    /// codes of the AHV fund (as its ALV mapping) and of a UVG insurer; the run is then deleted and calculated again,
    /// so that the calculation links its rows to the insurers (sal_jahrberkoord). The withholding-tax builder (internal,
    /// so made by name) is run for an employee picked in the export selection.
    /// </summary>
    public class AnnualDeclarationTests : IClassFixture<CalculatedRun>
    {
        /// <summary>
        /// The class fixture is one instance shared by both tests, so data saved in one test, such
        /// as wage-type settings, a child or an export flag, stays in the database for the other.
        /// </summary>
        readonly CalculatedRun _run;

        public AnnualDeclarationTests(CalculatedRun run) => _run = run;

        [Fact]
        public void TheDeclarationCarriesEachEmployeesAhvAndUvgWagesOfTheRun()
        {
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            // Salary and bonus become AHV/UVG wage lines and the gross becomes the accident line.
            // The XML checks below rely on this split.
            foreach (var (key, typ) in new[] { (CalculatedRun.Salary, TypJahresAuswertung.AHV_UVG_Lohn), (CalculatedRun.Bonus, TypJahresAuswertung.AHV_UVG_Lohn), (CalculatedRun.Gross, TypJahresAuswertung.UNFALLZEILE_Unfall) })
            {
                var wageType = wageTypes.DataStru(key);
                wageType.TypJahresAuswertung = (int)typ;
                wageTypes.Save(wageType);
            }
            // The locality with key 8000 is the one that the workplace and the home addresses
            // point to through PLZOrt_ID and fk_plzort.
            new sal_ortschaften(XpoDefault.Session) { key_plzortnr = 8000, plz = "8000", ort = "Zürich", kt = "ZH", land = "CH" }.Save();
            Bootstrapper.GetInstance<BUR>().Save(new List<Burstruct> { new Burstruct { Nr = "71234567", Name = "Hauptsitz", PLZOrt_ID = 8000 } });
            // The UVG insurer is saved as a new insurance of type NBU. Its Id is used in the
            // second mapping below.
            var uvg = new VersicherungModel { VersTyp = (int)LohncodePerson.NBU, Bezeichnung0 = "UVG" };
            Bootstrapper.GetInstance<VersicherungDao>().Save(uvg);
            using (var session = new Session())
            {
                // Exactly one AHV insurance must exist, or Single throws.
                var ahv = new XPQuery<sal_versicherungen>(session).Single(v => v.VersTyp == (int)LohncodePerson.AHV).key_versicherung;
                foreach (var (employee, position) in new[] { (_run.AnnaKey, _run.AnnaPosition), (_run.BeatKey, _run.BeatPosition) })
                {
                    BURStelle.ErfasseBur(position);
                    Bootstrapper.GetInstance<MitarbeiterAdressen>().Save(new List<MitarbeiterAdressenStruct>
                    {
                        new MitarbeiterAdressenStruct { strasse = "Bahnhofstrasse", houseNr = employee.ToString(), fk_plzort = 8000, fk_adresstyp = (int)Commons.AdressTyp.Wohnort, lohnblattadresse = 1 }
                    }, employee);
                    // Each employee must have exactly one salary-code history row, and both
                    // insurer mappings are saved against it.
                    var history = new XPQuery<sal_lohncodeHist>(session).Single(h => h.fk_mitarbeiter.key_mitarbeiter == employee).key_lohncodeHist;
                    var mappings = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
                    mappings.SaveOrUpdateEntry(session, history, new IdMappingContainerEntry(ahv, LohncodePerson.ALV, "1", (int)LohncodePerson.AHV));
                    mappings.SaveOrUpdateEntry(session, history, new IdMappingContainerEntry(uvg.Id, LohncodePerson.UVG_NBU, "A1", (int)LohncodePerson.NBU));
                }
            }
            Bootstrapper.GetInstance<Lohnlauf>().LoescheBerechnungLohnlauf(_run.RunKey, false);
            // Only the fixture's two employees are recalculated, under the same run key that
            // Runs.Amounts reads below.
            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct>
            {
                new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey }, new PersBrowserStruct { key_mitarbeiter = _run.BeatKey }
            }, _run.RunKey);

            // Selects only the AHV and UVG parts, over the full calendar year.
            var declaration = new DeclareSalaryBuilder(new SwissDecDataProvider(new SwissdecXmlInputParams
            {
                Date = new Range<DateTime>(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)), RequestID = "1", Language = Language.DE,
                IsAHVSelected = true, IsUVGSelected = true
            })).Build();
            var xml = PayrollStringSerializerFactory.Create<DeclareSalary>(SerializerType.Xml).Serialize(declaration);

            var rows = Runs.Amounts(_run.RunKey);
            XNamespace sd = "http://www.swissdec.ch/schema/sd/20130514/SalaryDeclaration";
            // Persons are keyed by employee number, and the lookup below expects that number to
            // equal the employee key as text.
            var persons = XDocument.Parse(xml).Descendants(sd + "Person").ToDictionary(p => p.Element(sd + "Particulars").Element(sd + "EmployeeNumber").Value);
            foreach (var employee in new[] { _run.AnnaKey, _run.BeatKey })
            {
                var person = persons[employee.ToString()];
                // AHV income must equal salary plus bonus, for example rows of 5000 and 1000 give
                // 6000. The value is parsed with the invariant culture so that a point is read as
                // the decimal separator.
                Assert.Equal(rows[(employee, CalculatedRun.Salary)] + rows[(employee, CalculatedRun.Bonus)], double.Parse(person.Descendants(sd + "AHV-AVS-Income").Single().Value, CultureInfo.InvariantCulture));
                Assert.Equal(rows[(employee, CalculatedRun.Gross)], double.Parse(person.Descendants(sd + "UVG-LAA-ContributorySalary").Single().Value, CultureInfo.InvariantCulture));
            }
            // reported stays null unless the validator hands the callback an error list.
            List<IXmlError> reported = null;
            new SwissdecXmlValidator(new ValidationContext()).WhenHasErrors(errors => reported = errors).Validate(xml);
            Assert.Null(reported);
        }

        [Fact]
        public void TheTaxAtSourceBuilderTakesAnEmployeeWithAChildAndNoCivilStateOrNoConcubinageType()
        {
            var anna = XpoDefault.Session.GetObjectByKey<sal_mitarbeiter>(_run.AnnaKey);
            // Gives the employee a child, stored under key index 1.
            new sal_mitarbeiterkinder(XpoDefault.Session) { key = new MitarbeiterkinderKey(anna, 1), vorname = "Lea", qst = 1, kz = 1 }.Save();
            // Marks the employee as picked in the export selection.
            new sal_mitarbeiterExport(XpoDefault.Session) { makey_org = _run.AnnaKey, Check = true }.Save();
            var provider = new SwissDecDataProvider(new SwissdecXmlInputParams
            {
                Date = new Range<DateTime>(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)), RequestID = "1", Language = Language.DE, IsAHVEintrittAustrittSelected = true
            });

            // The builder is created by reflection from the assembly of SalaryBuilderBase, with
            // the provider, an empty salary list and the employee.
            var builder = (SalaryBuilderBase<List<TaxAtSourceSalary>>)Activator.CreateInstance(typeof(SalaryBuilderBase<>).Assembly.GetType("MIVORIO.BIZ.SwissDecXml.Builders.QstSalaryBuilder"),
                provider, new List<MIVORIO.BIZ.SwissDecXml.Models.SalaryExtended>(), anna);

            Assert.Null(anna.FK_Zivilstand);
            Assert.Null(builder.Build()); // the employee has no withholding-tax canton in the year

            // Setting the civil state to single still gives no result while the concubinage type
            // stays null.
            anna.FK_Zivilstand = (int)Zivilstand.Ledig;
            Assert.Null(anna.KonkubinatsArt);
            Assert.Null(builder.Build());
        }
    }
}

/*
 * Builds a small salary declaration with one company and one employee, writes it as XML, and runs
 * the validator over it twice. The first run uses the text as written and expects the error
 * callback never to hand over a list. The second run renames one element and expects exactly one
 * error. That error must carry the element name, its 1-based line, the employee as "Lastname,
 * Firstname" and the institution reference of the salary entry that holds the element. The
 * callback has to be registered with WhenHasErrors before Validate runs, because it is the only
 * way errors come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.SwissDecXml.Validation;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using Payroll.Serializers;
using Payroll.Serializers.Enums;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The salary declaration as XML: written by the project's XML serializer and checked by
    /// <see cref="SwissdecXmlValidator"/> against the three schemas it loads from beside the program.
    /// </summary>
    public class SalaryDeclarationTests
    {
        [Fact]
        public void TheDeclarationValidatesCleanAndAWrongElementIsReportedWithItsLineAndPerson()
        {
            var xml = PayrollStringSerializerFactory.Create<DeclareSalary>(SerializerType.Xml).Serialize(Declaration());

            // This starts as null, so the Assert.Null below passes only if the first validation
            // hands no error list to the callback.
            List<IXmlError> reported = null;
            new SwissdecXmlValidator(new ValidationContext()).WhenHasErrors(errors => reported = errors).Validate(xml);
            Assert.Null(reported);

            // Replace changes every occurrence, so both "<ALV-AC-Income>" and "</ALV-AC-Income>"
            // are renamed. The XML stays well formed, and only the element name breaks the schema.
            var wrong = xml.Replace("ALV-AC-Income>", "ALV-AC-Incomes>");
            var line = wrong.Split('\n').ToList().FindIndex(l => l.Contains("<ALV-AC-Incomes>")) + 1;
            // A fresh validator and context are used, and the same reported variable is
            // overwritten, so any leftover state from the first pass cannot affect this result.
            new SwissdecXmlValidator(new ValidationContext()).WhenHasErrors(errors => reported = errors).Validate(wrong);

            // Exactly one error is required, so the renamed element must not cause any follow-on
            // errors.
            var error = Assert.Single(reported);
            Assert.Equal("ALV-AC-Incomes", error.NodeName);
            Assert.Equal(line, error.LineNumber);
            // Expected to be built from the Particulars below: Lastname "Muster" and Firstname
            // "Anna" give "Muster, Anna".
            Assert.Equal("Muster, Anna", error.Person);
            // The renamed element sits inside the AHV_AVS_Salary whose InstitutionIDRef is
            // "#AHV-AVS-1". The error takes its institution from that entry.
            Assert.Equal("#AHV-AVS-1", error.InstitutionId);
        }

        /// <summary>
        /// The declaration is kept internally consistent so that it validates as written. Each
        /// reference "#AHV-AVS-1" and "#UVG-LAA-2" appears in the addressees, the institutions, the
        /// salary entry and the totals. The counters record one salary entry per institution, and
        /// every total equals the single 60000.00 salary.
        /// </summary>
        static DeclareSalary Declaration()
        {
            // The calendar year 2024 serves as the AccountingTime of both salary entries and
            // matches AccountingPeriod "2024" further down.
            var year = new TimePeriod { from = "2024-01-01", until = "2024-12-31" };
            return new DeclareSalary
            {
                RequestContext = new RequestContext
                {
                    UserAgent = new UserAgent { Producer = "Hersteller", Name = "Lohn", Version = "1.0", Certificate = "1130.16", ELMSalaryStandardVersion = "4.0" },
                    CompanyName = new CompanyName { HRRCName = "Muster AG" },
                    TransmissionDate = "2025-01-15T10:00:00Z",
                    RequestID = "1",
                    LanguageCode = LanguageCode.GERMAN,
                    MonitoringID = "lohn",
                },
                Job = new Job
                {
                    Addressees = new Addressees
                    {
                        AHV_AVS = new HashSet<AHV_AVS> { new AHV_AVS { InstitutionIDRef = "#AHV-AVS-1", ProcessByDistributor = true } },
                        UVG_LAA = new HashSet<UVG_LAA> { new UVG_LAA { InstitutionIDRef = "#UVG-LAA-2", ProcessByDistributor = true } },
                    }
                },
                SalaryDeclaration = new SalaryDeclaration
                {
                    Company = new Company
                    {
                        CompanyDescription = new CompanyDescription
                        {
                            Name = new CompanyName { HRRCName = "Muster AG" },
                            Address = new Address { Street = "Hauptstrasse 1", ZIP_Code = "8000", City = "Zürich", Country = "Schweiz" },
                            Workplace = new List<Workplace> { new Workplace { WorkplaceID = "#1", AddressExtended = new AddressExtension { City = "Zürich", Canton = CantonAddress.W_ZH, MunicipalityID = 261 }, CompanyWorkingTime = new CompanyWorkingTime { WeeklyHours = "42.00" } } },
                        },
                        Staff = new List<Person>
                        {
                            new Person
                            {
                                // The employee has no insurance number, so
                                // SocialInsuranceIdentification is set through its unknown member.
                                Particulars = new Particulars
                                {
                                    SocialInsuranceIdentification = new SocialInsuranceIdentification { unknown = new Unknown() },
                                    EmployeeNumber = "1", Lastname = "Muster", Firstname = "Anna", Sex = Sex.F, DateOfBirth = "1980-05-01",
                                    Nationality = "CH", ResidenceCanton = CantonAndEX.W_ZH,
                                    CivilStatus = new CivilStatusAndDate { Status = CivilStatus.Single, ValidAsOf = "1980-05-01" },
                                    LanguageCode = LanguageCode.GERMAN,
                                },
                                Work = new Work { EntryDate = "2020-01-01", ActivityRate = 100, LeaveEntitlement = 25, WorkingTime = new WorkingTime { WeeklyHours = "42.00" } },
                                AHV_AVS_Salaries = new List<AHV_AVS_Salary> { new AHV_AVS_Salary { InstitutionIDRef = "#AHV-AVS-1", AccountingTime = year, AHV_AVS_Income = "60000.00", AHV_AVS_Open = "", ALV_AC_Income = "60000.00" } },
                                UVG_LAA_Salaries = new List<UVG_LAA_Salary> { new UVG_LAA_Salary { InstitutionIDRef = "#UVG-LAA-2", AccountingTime = year, UVG_LAA_Code = "A1", UVG_LAA_ContributorySalary = "60000.00", UVG_LAA_GrossSalary = "60000.00" } },
                            }
                        },
                        Institutions = new CustomerIdentification
                        {
                            AHV_AVS = new List<AHV_AVS_CustomerIdentification> { new AHV_AVS_CustomerIdentification { InstitutionID = "#AHV-AVS-1", AK_CC_BranchNumber = "100", AK_CC_CustomerNumber = "12345" } },
                            UVG_LAA = new List<GenericCustomerIdentificationMulti> { new GenericCustomerIdentificationMulti { InstitutionID = "#UVG-LAA-2", InsuranceID = "S1", CustomerIdentity = "99" } },
                        },
                        SalaryCounters = new SalaryCounters { NumberOf_AHV_AVS_Salary_Tags = 1, NumberOf_UVG_LAA_Salary_Tags = 1 },
                        SalaryTotals = new SalaryTotals
                        {
                            AHV_AVS_Totals = new List<AHV_AVS_Totals> { new AHV_AVS_Totals { InstitutionIDRef = "#AHV-AVS-1", Total_AHV_AVS_Incomes = "60000.00", Total_ALV_AC_Incomes = "60000.00" } },
                            UVG_LAA_Totals = new List<UVG_LAA_Totals> { new UVG_LAA_Totals { InstitutionIDRef = "#UVG-LAA-2", NumberOfFemalePersons = 1, UVG_LAA_MasterTotal = "60000.00" } },
                        },
                    },
                    GeneralSalaryDeclarationDescription = new GeneralSalaryDeclarationDescription { CreationDate = "2025-01-15T10:00:00", AccountingPeriod = "2024" },
                }
            };
        }
    }
}

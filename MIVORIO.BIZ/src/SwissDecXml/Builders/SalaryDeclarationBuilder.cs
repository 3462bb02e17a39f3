/*
 * Builds the salary declaration section. The company part is delegated to a CompanyBuilder sharing
 * the same provider and salary data, and the general description is filled from the company record
 * with the payroll contact, reporting year and creation timestamp.
 */
using Commons;
using NLog;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class SalaryDeclarationBuilder : SwissdecBuilderBase<ISwissdecDataProvider, SalaryDeclaration>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly SalaryData _salaryData;

        public SalaryDeclarationBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData) : base(dataProvider)
        {
            _salaryData = salaryData;
        }

        public override SalaryDeclaration Build()
        {
            Logger.Debug("Building SalaryDeclaration Section");

            var firma = DataProvider.Company();
            // Its max-count, progress and error notifications are forwarded to this builder's
            // handlers before its Build runs in the initializer below.
            var companyBuilder = new CompanyBuilder(DataProvider, _salaryData);

            companyBuilder.ForwardEventHandlers(NotifyMaxCountHandler, NotifyProgressHandler, NotifyErrorHandler);

            // AccountingPeriod holds only the year of the range start; the quoted separators keep
            // the CreationDate layout fixed under any culture, with no time zone offset.
            return new SalaryDeclaration()
            {
                Company = companyBuilder.Build(),
                GeneralSalaryDeclarationDescription = new GeneralSalaryDeclarationDescription()
                {
                    ContactPerson = new ContactPerson()
                    {
                        Name = Helper.SecureTrim(firma.lohnverantname) + " " + Helper.SecureTrim(firma.lohnverantvorname),
                        EmailAddress = Helper.SecureTrim(firma.email),
                        MobilePhoneNumber = Helper.SecureTrim(firma.telefon2),
                        PhoneNumber = Helper.SecureTrim(firma.telefon1)
                    },
                    Comment = null,
                    AccountingPeriod = $"{DataProvider.InputParams.Date.Start:yyyy}",
                    CreationDate = $"{DataProvider.CreationDate:yyyy'-'MM'-'dd'T'HH':'mm':'ss}"
                }
            };
        }
    }
}

/*
 * Assembles the top-level salary declaration request. It holds the request context (user agent,
 * company name and request metadata), the job with its addressees, an optional substitution, and
 * the salary declaration itself. A single SalaryData created in the constructor is shared by the
 * addressee and salary declaration builders. Object initializers run in textual order, so Job,
 * Substitution and SalaryDeclaration are built in that sequence.
 */
using Commons;
using NLog;
using System;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using Job = Obbenix.Payroll.Swissdec.Xml.Job;
using RequestContext = Obbenix.Payroll.Swissdec.Xml.RequestContext;
using TestCase = Obbenix.Payroll.Swissdec.Xml.TestCase;

namespace MIVORIO.BIZ.SwissDecXml.Builders;

public class DeclareSalaryBuilder : SwissdecBuilderBase<ISwissdecDataProvider, DeclareSalary>
{
    #region Logger

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion Logger

    private readonly SalaryData _salaryData;

    public DeclareSalaryBuilder(ISwissdecDataProvider dataProvider)
        : base(dataProvider)
    {
        // Created once per builder, so addressees and the salary declaration read the same data.
        _salaryData = new SalaryData(dataProvider);
    }

    public override DeclareSalary Build()
    {
        Logger.Debug("Building DeclareSalary Section..");
        return new DeclareSalary
        {
            RequestContext = new RequestContext
            {
                UserAgent = new UserAgent
                {
                    Producer = DataProvider.Producer,
                    Name = DataProvider.Name,
                    Version = DataProvider.Version,
                    Certificate = DataProvider.Certificate,
                    ELMSalaryStandardVersion = DataProvider.ELMSalaryStandardVersion,
                },
                CompanyName = new CompanyName { HRRCName = Helper.SecureTrim(DataProvider.Company().bezeichnung) },
                TransmissionDate = $"{DataProvider.CreationDate:yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'}",
                RequestID = DataProvider.InputParams.RequestID,
                LanguageCode = TypeConverters.ConvertLanguage(DataProvider.InputParams.Language),
                TestCase = DataProvider.InputParams.Is4Test ? new TestCase() : null,
                MonitoringID = DataProvider.MonitoringID,
            },
            Job = Job(),
            Substitution = Substitution(),
            SalaryDeclaration = SalaryDeclaration(),
        };
    }

    private Job Job()
    {
        Logger.Debug("Building Job Section..");
        return new Job
        {
            Addressees = new AddresseeBuilder(DataProvider, _salaryData).Build(),
            EndUserNotification = null,
        };
    }

    private SalaryDeclaration SalaryDeclaration()
    {
        Logger.Debug("Building Salary Declaration Section..");
        var salaryDeclarationBuilder = new SalaryDeclarationBuilder(DataProvider, _salaryData);
        // Forwards this builder's handlers so that progress and errors from building the salary
        // declaration reach its subscribers.
        salaryDeclarationBuilder.ForwardEventHandlers(NotifyMaxCountHandler, NotifyProgressHandler, NotifyErrorHandler);

        return salaryDeclarationBuilder.Build();
    }

    private Substitution Substitution()
    {
        Logger.Debug("Building Substitution Section..");

        // A null or empty ErsatzMeldung means no Substitution element. Otherwise the value is sent
        // unchanged as the predecessor declaration ID.
        if (string.IsNullOrEmpty(DataProvider.InputParams.ErsatzMeldung))
        {
            return null;
        }

        return new Substitution
        {
            PredecessorDeclarationIDWithAcceptedState = DataProvider.InputParams.ErsatzMeldung
        };
    }
}

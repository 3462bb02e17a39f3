/*
 * Builds the company part of the declaration: the description with address and workplaces, the
 * staff, the institutions, salary counters and totals, and an optional statistic block. Staff is
 * built first by a PersonBuilder that shares the salary data and this builder's progress and error
 * handlers. The tax-at-source salaries of that staff then feed a SalarySummaryAggregator, which
 * supplies the counters and totals. Workplaces come from the provider's BUR list. A missing place
 * or working time is recorded as a validation error, and building continues with null parts.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders;

internal class CompanyBuilder : SwissdecBuilderBase<ISwissdecDataProvider, Company>
{
    #region Logger

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion Logger

    /// <summary>
    /// Shared with PersonBuilder and the aggregator; it is also the source of the relevant
    /// insurances for the institutions block.
    /// </summary>
    private readonly SalaryData _salaryData;

    public CompanyBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData)
        : base(dataProvider)
    {
        _salaryData = salaryData;
    }

    public override Company Build()
    {
        Logger.Debug("Building Company Section");
        var firma = DataProvider.Company();
        // Both lookups use the company's fk_plzortnr. When no place is found, City and ZIP_Code
        // stay null while Country is still set.
        var ortschaftItem = DataProvider.PlzOrtStruct(firma.fk_plzortnr);
        var country = DataProvider.Land(firma.fk_plzortnr);

        var personBuilder = new PersonBuilder(DataProvider, _salaryData);
        // Forwarding lets progress and errors raised while building persons reach whoever
        // subscribed to this builder.
        personBuilder.ForwardEventHandlers(NotifyMaxCountHandler, NotifyProgressHandler, NotifyErrorHandler);
        var staff = personBuilder.Build();

        // Only persons with a non-empty TaxAtSourceSalaries list contribute. The query is lazy and
        // runs when the aggregator enumerates it, after staff is complete.
        var taxAtSourceSalaries = staff
            .Where(x => x.TaxAtSourceSalaries.IsNotNullOrEmpty())
            .SelectMany(x => x.TaxAtSourceSalaries);

        // Salary Aggregator hier aufrufen
        var salaryAggregator = new SalarySummaryAggregator(DataProvider,staff,_salaryData,taxAtSourceSalaries);


        return new Company
               {
                   CompanyDescription = new CompanyDescription
                                        {
                                            Name = new CompanyName { HRRCName = Helper.SecureTrim(firma.bezeichnung) },
                                            Address = new Address
                                                      {
                                                          City = ortschaftItem != null ? Helper.SecureTrim(ortschaftItem.ort) : null,
                                                          Country = Helper.SecureTrim(country),
                                                          ComplementaryLine = Helper.SecureTrim(firma.strassezusatz),
                                                          Street = Helper.SecureTrim(firma.strasse),
                                                          ZIP_Code = ortschaftItem != null ? Helper.SecureTrim(ortschaftItem.plz) : null,
                                                      },
                                            UID_BFS = firma.UID,
                                            UID_EHRA = firma.HRNR,
                                            Workplace = Workplaces(),
                                        },
                   Staff = staff,
                   Institutions = Institutions(_salaryData.GetRelevanteVersicherungen()),
                   SalaryCounters = salaryAggregator.GetSalaryCounters(),
                   SalaryTotals = salaryAggregator.GetSalaryTotals(),
                   Statistic = Statistic(),
               };
    }

    private Statistic Statistic()
    {
        // Returns null unless statistic is selected, which leaves the element out. Otherwise the
        // pay agreement is converted from the company's Lohnvereinbarung.
        if (!DataProvider.InputParams.IsStatisticSelected)
            return null;
        Logger.Debug("Building Statistic");
        return new Statistic
        {
            PayAgreement = TypeConverters.ConvertFirmaLseId(DataProvider.Company().Lohnvereinbarung ?? 0)
        };
    }

    private CustomerIdentification Institutions(List<sal_versicherungen> versicherungsList)
    {
        Logger.Debug("Building Institutions");

        // One action per insurance kind converts the full relevant list through TypeConverters,
        // and Process runs last on an empty CustomerIdentification.
        return new InputTypeProcessor<CustomerIdentification>(DataProvider).
            AHVAction(t => t.AHV_AVS = TypeConverters.ConvertAHV(DataProvider, versicherungsList)).
            FAKAction(t => t.FAK_CAF = TypeConverters.ConvertFAK(DataProvider, versicherungsList)).
            KTGAction(t => t.KTG_AMC = TypeConverters.ConvertKTG(DataProvider, versicherungsList)).
            QSTAction(t => t.TaxAtSource = TypeConverters.ConvertQST(DataProvider, versicherungsList)).
            UVGAction(t => t.UVG_LAA = TypeConverters.ConvertUVG(DataProvider, versicherungsList)).
            UVGZAction(t => t.UVGZ_LAAC = TypeConverters.ConvertUVGZ(DataProvider, versicherungsList)).
            Process(new CustomerIdentification { });
    }

    private List<Workplace> Workplaces()
    {
        Logger.Debug("Building Workplaces");

        // Produces one workplace per BUR entry, in list order, and drops null results.
        return DataProvider.BURList().Select(Workplace).Where(wp => wp is not null).ToList();
    }

    private Workplace Workplace(Burstruct buritem)
    {
        Logger.Debug($"Building Workplace for BUR {buritem.BUR_ID}");
        var country = DataProvider.Land(buritem.PLZOrt_ID);

        // Looks up the place by wrapping the single PLZOrt_ID in a new list and taking the first
        // match, or null if there is none.
        var ortschaft = DataProvider.GetOrtschaften(new()
                                                    {
                                                        buritem.PLZOrt_ID,
                                                    }).FirstOrDefault();
        // A missing place is only reported. The workplace is still returned with a null city, ZIP
        // code and municipality, and ConvertCanton receives null.
        if (ortschaft is null)
        {
            var errorMsg = String.Format(MIVORIO.BIZ.Properties.Resources.CompanyBuilder_Workplace_Ortschaft_mit_ID__0___bei_BUR__1__wurde_nicht_gefunden_, buritem.PLZOrt_ID, buritem.Nr.SecureTrim());
            DataProvider.AddValidationError(new Validation.XmlErrorData("Workplace", errorMsg));
        }
        var canton = TypeConverters.ConvertCanton(DataProvider.GetKanton(ortschaft?.fk_kanton ?? 0));
        // WorkplaceID is the BUR_ID prefixed with "#", so 12 gives "#12".
        return new Workplace
               {
                   AddressExtended = new AddressExtension
                                     {
                                         ComplementaryLine = null,
                                         Canton = canton,
                                         City = ortschaft is not null ? Helper.SecureTrim(ortschaft.ort) : null,
                                         Country = country,
                                         Locality = null,
                                         MunicipalityID = ortschaft?.GDENr,
                                         Postbox = null,
                                         Street = Helper.SecureTrim(buritem.Strasse),
                                         ZIP_Code = ortschaft is not null ? Helper.SecureTrim(ortschaft.plz) : null,
                                     },
                   BUR_REE_Number = Helper.SecureTrim(buritem.Nr),
                   CompanyWorkingTime = CompanyWorkingTime(buritem),
                   WorkplaceID = $"#{buritem.BUR_ID}",
               };
    }

    private CompanyWorkingTime CompanyWorkingTime(Burstruct buritem)
    {
        Logger.Debug("Building CompanyWorkingTime");

        // Lessons become an int and hours become a two-decimal invariant string, so 42.5 gives
        // "42.50". Both conversions happen before the checks below.
        var lektionen = Convert.ToInt32(buritem.Lektionen);
        var stunden = Convert.ToDouble(buritem.Stunden).ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture) ?? "";

        // Only strictly positive values count, so zero or negative hours or lessons are treated as
        // absent.
        bool hasStunden = buritem.Stunden > 0;
        bool hasLektionen = buritem.Lektionen > 0;

        // When both are present they go together into WeeklyHoursAndLessons. When only one is
        // present, it is set directly on CompanyWorkingTime.
        if (hasStunden && hasLektionen)
        {
            return new CompanyWorkingTime
            {
                WeeklyHoursAndLessons = new WeeklyHoursAndLessons
                {
                    WeeklyLessons = lektionen,
                    WeeklyHours = stunden,
                }
            };
        }

        if (hasLektionen)
        {
            return new CompanyWorkingTime
            {
                WeeklyLessons = lektionen,
            };
        }

        if (hasStunden)
        {
            return new CompanyWorkingTime
            {
                WeeklyHours = stunden,
            };
        }
        // Neither is present. This records a validation error naming the BUR number and name under
        // the company name, and the workplace gets a null working time.
        var errorMsg = String.Format(MIVORIO.BIZ.Properties.Resources.CompanyBuilder_CompanyWorkingTime_Keine_Stunden_Lektionen_erfasst_für_BUR__Id__0___Name__1_, buritem.Nr.SecureTrim(), buritem.Name.SecureTrim());
        DataProvider.AddValidationError(new Validation.XmlErrorData("CompanyWorkingTime", errorMsg, DataProvider.Company().bezeichnung.SecureTrim()));

        return null;
    }
}

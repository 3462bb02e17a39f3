/*
 * Works out which receiving institutions the declaration is addressed to, grouped by kind of
 * addressee. In an entry/exit run it addresses only the insurers relevant to the employees being
 * reported. Otherwise it takes the relevant insurances from the shared SalaryData, splits them by
 * VersTyp, and lets an InputTypeProcessor fill each addressee kind through the action registered
 * for it. Every addressee gets an institution reference from the data provider and is flagged for
 * processing by the distributor.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders;

internal class AddresseeBuilder : SwissdecBuilderBase<ISwissdecDataProvider, Addressees>
{
    #region Logger

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion Logger

    private readonly SalaryData _salaryData;

    internal AddresseeBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData)
        : base(dataProvider)
    {
        _salaryData = salaryData;
    }

    public override Addressees Build()
    {
        Logger.Debug("Building Addressees Section..");

        // In entry/exit mode only AHV_AVS is set. The insurances come from the keys of the
        // employees to report for the input period.
        if (DataProvider.InputParams.IsAHVEintrittAustrittSelected)
        {
            var versicherungen = DataProvider.GetAhvEARelevanteVersicherungen(DataProvider.MitarbeiterZuMelden(DataProvider.InputParams.Date)
                                                                                 .Select(x => x.key_mitarbeiter).ToList());

            return new Addressees
            {
                AHV_AVS = Convert<AHV_AVS>(versicherungen),
            };
        }

        var versicherungList = _salaryData.GetRelevanteVersicherungen();
        // When HasFakVerband is true, only the main FAK insurance is used, wrapped in a list.
        // Otherwise every relevant insurance with VersTyp 5011 is used.
        var fakVersicherungen = DataProvider.HasFakVerband()
            ? DataProvider.GetMainFakVersicherung().AsList()
            : versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.FAK).ToList();

        // Each action filters the relevant insurances by its VersTyp values, for example 5005 or
        // 5017 for KTG_AMC. Statistic and tax addressees carry no institution. Process runs last
        // on an empty Addressees.
        return new InputTypeProcessor<Addressees>(DataProvider).
            AHVAction(t => t.AHV_AVS = Convert<AHV_AVS>(versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.AHV).ToList())).
            FAKAction(t => t.FAK_CAF = GetFak(fakVersicherungen)).
            KTGAction(t => t.KTG_AMC = Convert<KTG_AMC>(versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.KTG1 || x.VersTyp == (int)LohncodePerson.KTG2).ToList())).
            QSTAction(t => t.TaxAtSource = Convert<TaxAtSource>(versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.QST).ToList())).
            UVGAction(t => t.UVG_LAA = Convert<UVG_LAA>(versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.NBU || x.VersTyp == (int)LohncodePerson.SUVA).ToList())).
            UVGZAction(t => t.UVGZ_LAAC = Convert<UVGZ_LAAC>(versicherungList.Where(x => x.VersTyp == (int)LohncodePerson.UVGZ1 || x.VersTyp == (int)LohncodePerson.UVGZ2).ToList())).
            StatisticSalaryAction(t => t.Statistic = new Controls { ProcessByDistributor = true }).
            TaxSalaryAction(t => t.Tax = new Tax { ProcessByDistributor = true }).
            Process(new Addressees { });
    }

    /// <summary>
    /// Unlike Convert, this passes the insurance Id to GetInstitutionIDRef rather than the record,
    /// and it does not sort.
    /// </summary>
    private HashSet<FAK_CAF> GetFak(IEnumerable<sal_versicherungen> versicherungen)
    {
        return versicherungen.ToList().ConvertAll(x => new FAK_CAF
                                                  {
                                                      InstitutionIDRef = DataProvider.GetInstitutionIDRef(x.Id),
                                                      ProcessByDistributor = true,
                                                  }).ToHashSet()
        ;
    }

    /// <summary>
    /// Creates one addressee of type T per insurance, so one routine serves every Addressee
    /// subtype. The entries are sorted by InstitutionIDRef and copied into the set that is
    /// returned.
    /// </summary>
    private HashSet<T> Convert<T>(IEnumerable<sal_versicherungen> versicherungen)
        where T : Addressee, new()
    {
        var addresseeSet = new HashSet<T>();
        foreach (var versicherung in versicherungen)
        {
            T addressee = new()
            {
                InstitutionIDRef = DataProvider.GetInstitutionIDRef(versicherung),
                ProcessByDistributor = true,
            };
            addresseeSet.Add(addressee);
        }

        return addresseeSet.OrderBy(x => x.InstitutionIDRef).ToHashSet();
    }
}

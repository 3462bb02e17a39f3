/*
 * Turns each employee reported for the input period into a payroll-declaration person record.
 * Particulars come from the employee and the home address, work data from the latest job, and the
 * salary sections are chosen by the input-type processor. Build runs the loop and raises the
 * max-count and progress events, while each private helper fills one part. A missing address,
 * canton, wage status or working time is recorded with AddValidationError and building goes on
 * with empty values. No reportable employees, a missing job or an unknown wage status throw and
 * stop the whole run.
 */
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.Validation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.Exceptions;
using MIVORIO.BIZ.Properties;
using Obbenix.Payroll.Swissdec;
using static Commons.Extensions;
using static Commons.Helper;
using Person = Obbenix.Payroll.Swissdec.Xml.Person;
using Xml = Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
  internal class PersonBuilder : SwissdecBuilderBase<ISwissdecDataProvider, List<Person>>
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Shared salary calculator passed in by the caller; every per-insurance section and the nested
    /// tax and statistic builders read from this same instance.
    /// </summary>
    private readonly SalaryData _salaryData;

    internal PersonBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData) : base(dataProvider)      
    {
      _salaryData = salaryData;
    }

    public override List<Person> Build()
    {
      Logger.Debug("Building Person Section..");

      var mitarbeiterList = DataProvider.MitarbeiterZuMelden(DataProvider.InputParams.Date);
      // A null or empty selection aborts with a user-facing ManagedException before any event is
      // raised.
      if (mitarbeiterList.IsNullOrEmpty())
        throw new ManagedException(Resources.NoLohnRelevanteMitarbeiterInSelection);

      // The max count is announced once, before the loop. Progress then runs from 1 to Count and
      // is raised before each person is built, so the last report equals Count.
      NotifyMaxCountHandler?.Invoke(this, new GenericEventArgs<int>(mitarbeiterList.Count));

      var persons = new List<Person>(mitarbeiterList.Count);
      var counter = 1;
      foreach (var mitarbeiter in mitarbeiterList)
      {
        NotifyProgressHandler?.Invoke(this,
          new ProgressEventArgs
          {
            Text = Resources.Swissdec_Wait_Form_person_Processing + " [" + mitarbeiter.PersNr.SecureTrim() + "] " + mitarbeiter.Name.SecureTrim() + ", " +
                   mitarbeiter.Vorname.SecureTrim(),
            Progress = counter
          });
        persons.Add(Person(mitarbeiter));
        ++counter;
      }
      return persons;
    }

    private Person Person(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug("========================================================================================================");
      Logger.Debug("Building Person " + mitarbeiter.PersNr + "," + mitarbeiter.Name + " " + mitarbeiter.Vorname + "..");
      Logger.Debug("========================================================================================================");
      // Particulars and Work are built first, so their validation errors and exceptions come
      // before any salary section is computed.
      var person = new Person
      {
        Particulars = Particulars(mitarbeiter),
        Work = Work(mitarbeiter)
      };

      // The processor decides which of these actions run on the person, and each action fills one
      // salary section. The value returned by Process is the result.
      return new InputTypeProcessor<Person>(DataProvider)
        .AHVAction(t => t.AHV_AVS_Salaries = _salaryData.AHVSalaries(mitarbeiter))
        .FAKAction(t => t.FAK_CAF_Salaries = _salaryData.FAKSalaries(mitarbeiter))
        .KTGAction(t => t.KTG_AMC_Salaries = _salaryData.KTGSalaries(mitarbeiter))
        .QSTAction(t => t.TaxAtSourceSalaries = _salaryData.QstSalaries(mitarbeiter))
        .UVGAction(t => t.UVG_LAA_Salaries = _salaryData.UVGSalaries(mitarbeiter))
        .UVGZAction(t => t.UVGZ_LAAC_Salaries = _salaryData.UVGZSalaries(mitarbeiter))
        .StatisticSalaryAction(t => t.StatisticSalaries = StatisticSalaries(mitarbeiter))
        .TaxSalaryAction(t => t.TaxSalaries = TaxSalaries(mitarbeiter))
        .Process(person);
    }

    private Xml.TaxSalaries TaxSalaries(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug("Building TaxSalaries Section..");
      return new TaxSalaryBuilder(DataProvider)
        .UseMitarbeiter(mitarbeiter)
        .UseSalaryData(_salaryData)
        .Build();
    }

    private List<Xml.StatisticSalary> StatisticSalaries(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug("Building StatisticSalary Section..");
      return new StatisticSalaryBuilder(DataProvider)
        .UseMitarbeiter(mitarbeiter)
        .UseSalaryData(_salaryData)
        .Build();
    }

    private Xml.Particulars Particulars(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug($"Building Particulars Section for {mitarbeiter}..");

      var sex = TypeConverters.ConvertGender(mitarbeiter);

      var nationality = TypeConverters.ConvertIsoCode(mitarbeiter.FK_Nationalitaet);

      // With a null address, or one without a postal place, only a validation error is recorded;
      // every address field below then stays null through the null-conditional chains.
      var adresse = DataProvider.Adresse(mitarbeiter, Commons.AdressTyp.Wohnort);

      if (adresse?.fk_plzort == null)
        DataProvider.AddValidationError(new XmlErrorData("Particulars", Resources.PersonBuilder_HeimadresseAdressePLZfehlt, mitarbeiter.Name + "," + mitarbeiter.Vorname, null));

      var land = DataProvider.LandBezeichnung(adresse?.fk_plzort?.key_plzortnr);

      // The employee's own language short code wins; without one, the language from the input
      // parameters is used.
      var languageCode = mitarbeiter.FK_Sprache != null ? TypeConverters.ConvertLanguage(mitarbeiter.FK_Sprache.kuerzel.SecureTrim()) : TypeConverters.ConvertLanguage(DataProvider.InputParams.Language);

      var civilStatus = TypeConverters.ConvertCivilStatus(mitarbeiter.FK_Zivilstand);
      // The civil-status date defaults to the birth date. It is replaced by ZivilStandGueltigAb
      // only for non-single employees who have that date, so a single employee always reports the
      // birth date.
      DateTime? civilStateDate = mitarbeiter.GebDatum;
      if (civilStatus != CivilStatus.Single && mitarbeiter.ZivilStandGueltigAb != null)
        civilStateDate = mitarbeiter.ZivilStandGueltigAb;

      var kanton = DataProvider.GetKanton(adresse?.fk_plzort?.fk_kanton ?? 0);
      var cantonAndEx = TypeConverters.ConvertCantonAndEx(kanton);
      // A canton that cannot be converted is reported against the company name and the employee,
      // but the particulars are still built with a null ResidenceCanton.
      if (cantonAndEx == null)
      {
        var msg = string.Format(Resources.PersonBuilder_Particulars_Kanton_mit_kürzel__0__und_id__1___wurde_nicht_gefunden_, kanton?.Kanton_kurz, adresse?.fk_plzort?.fk_kanton);
        DataProvider.AddValidationError(new XmlErrorData("Particulars", msg, DataProvider.Company().bezeichnung.SecureTrim(), mitarbeiter.Name.SecureTrim() + ", " + mitarbeiter.Vorname.SecureTrim()));
      }
      return new Xml.Particulars
      {
        Address = new Xml.Address
        {
          Country = land,
          Street = adresse?.strasse.SecureTrim(),
          ComplementaryLine = adresse?.zusatzbezeichnung.SecureTrim(),
          ZIP_Code = adresse?.fk_plzort?.plz.SecureTrim(),
          City = adresse?.fk_plzort?.ort.SecureTrim()
        },
        DateOfBirth = $"{mitarbeiter.GebDatum:yyyy-MM-dd}",
        LanguageCode = languageCode,
        EmailAddress = mitarbeiter.persinfo5.SecureTrim(),
        MunicipalityID = adresse?.fk_plzort?.GDENr ?? null,
        CivilStatus = new Xml.CivilStatusAndDate
        {
          Status = TypeConverters.ConvertCivilStatus(mitarbeiter.FK_Zivilstand),
          ValidAsOf = $"{civilStateDate:yyyy-MM-dd}"
        },
        EmployeeNumber = mitarbeiter.PersNr,
        Firstname = mitarbeiter.Vorname,
        Lastname = mitarbeiter.Name,
        SingleParent = mitarbeiter.Alleinerziehend ? new Xml.SingleParent() : null,
        Nationality = nationality,
        ResidenceCanton = cantonAndEx,
        ResidenceCategory = ResidenceCategory(mitarbeiter, nationality),
        Sex = sex,
        SocialInsuranceIdentification = SocialInsuranceIdentification(mitarbeiter)
      };
    }

    /// <summary>
    /// No category is sent when the employee has no FK_Ausweis or the converted nationality is CH;
    /// in every other case TypeConverters.ResidenceCategory decides.
    /// </summary>
    private static string ResidenceCategory(sal_mitarbeiter mitarbeiter, string nationality)
    {
      Logger.Debug("Building ResidenceCategory..");
      if (mitarbeiter.FK_Ausweis == null || nationality == "CH")
      {
        return null;
      }
      return TypeConverters.ResidenceCategory(mitarbeiter);
    }

    /// <summary>
    /// Militaereinteilung is sent as SVASNumber only when, trimmed, it is exactly 16 characters
    /// long and contains no run of three underscores. Null, empty or any other value sends the
    /// Unknown marker instead.
    /// </summary>
    private static Xml.SocialInsuranceIdentification SocialInsuranceIdentification(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug("Building SocialInsuranceIdentification..");
      if (string.IsNullOrEmpty(mitarbeiter.Militaereinteilung) ||
          mitarbeiter.Militaereinteilung.SecureTrim().Length != 16 ||
          mitarbeiter.Militaereinteilung.Contains("___"))
        return new Xml.SocialInsuranceIdentification
        {
          unknown = new Xml.Unknown()
        };

      return new Xml.SocialInsuranceIdentification
      {
        SVASNumber = mitarbeiter.Militaereinteilung.SecureTrim()
      };
    }

    private Xml.Work Work(sal_mitarbeiter mitarbeiter)
    {
      Logger.Debug("Building Work Section..");
      // The latest job up to the input period is required; without one the run stops with a
      // ManagedException that names the employee and the start year of the period.
      var stelle = DataProvider.GetLetzteStelle(mitarbeiter.key_mitarbeiter, DataProvider.InputParams.Date);
      if (stelle == null)
        throw new ManagedException($"Keine Stelle für Mitarbeiter {mitarbeiter} und Jahr {DataProvider.InputParams.Date.Start.Year} gefunden");

      var salaer = DataProvider.GetSalaer(stelle.Key_MaStelle);
      string strWIthdrawalDate = null;
      var withdrawalDate = stelle.Stelle_Austritt;
      // A leaving date is reported only when it is on or before the end of the input period; a
      // later leaving date is left out.
      if (withdrawalDate != null && withdrawalDate.Value <= DataProvider.InputParams.Date.End)
        strWIthdrawalDate = $"{withdrawalDate.Value:yyyy-MM-dd}";

      var pensum = Convert.ToInt32(stelle.Stelle_Pensum);
      // When StellenpensumUnterdrücken is set, every employee reports an activity rate of 100,
      // whatever Pensum is stored.
      if (DataProvider.InputParams.StellenpensumUnterdrücken) pensum = 100;

      // Without a salary record salaer is null, and Convert.ToInt32 of null gives a
      // LeaveEntitlement of 0.
      return new Xml.Work
      {
        ActivityRate = pensum,
        EntryDate = $"{stelle.Stelle_Eintritt:yyyy-MM-dd}",
        LeaveEntitlement = Convert.ToInt32(salaer?.Wert),
        WithdrawalDate = strWIthdrawalDate,
        WorkingTime = WorkingTime(stelle)
      };
    }

    /// <summary>
    /// Maps the wage status to weekly hours or weekly lessons; a null return leaves WorkingTime out
    /// of the work section.
    /// </summary>
    private Xml.WorkingTime WorkingTime(sal_xxmitarbeiterstelle stelle)
    {
      Logger.Debug("Building WorkingTime..");

      if (stelle.FK_Lohnstatus == null)
      {
        DataProvider.AddValidationError(new XmlErrorData("Work", PayrollAdminBIZ.Properties.Resources.PersonBuilder_WorkingTime_Kein_lohnstatus_vorhanden,
          "[" + stelle.fk_mitarbeiter.PersNr.SecureTrim() + "] " + stelle.fk_mitarbeiter.Name.SecureTrim() + " " + stelle.fk_mitarbeiter.Vorname.SecureTrim(), string.Empty));
        return null;
      }

      switch ((Lohnstatus)stelle.FK_Lohnstatus.Value)
      {
        case Lohnstatus.Monatslohn:
          // A monthly wage needs at least one of lessons or weekly hours; if neither is entered, a
          // validation error is recorded.
          if (stelle.AnzahlLektionen == null && stelle.Wochenstunden == null)
          {
            DataProvider.AddValidationError(new XmlErrorData("WorkingTime",
              PayrollAdminBIZ.Properties.Resources.PersonBuilder_WorkingTime_Keine_Lektionen_und_keine_Wochenstunden_erfasst,
              "[" + stelle.fk_mitarbeiter.PersNr.SecureTrim() + "] " + stelle.fk_mitarbeiter.Name.SecureTrim() +
              " " + stelle.fk_mitarbeiter.Vorname.SecureTrim(), string.Empty));
            return null;
          }

          // Hours take precedence over lessons. For example, 42.5 hours is written as 42.50 with a
          // decimal point under the invariant culture. If both values are zero or negative, the
          // code falls through the break to the final null without an error.
          if (stelle.Wochenstunden != null && stelle.Wochenstunden > 0)
            return new Xml.WorkingTime
            {
              WeeklyHours =
                  $"{stelle.Wochenstunden.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture)}"
            };

          if (stelle.AnzahlLektionen != null && stelle.AnzahlLektionen > 0)
            return new Xml.WorkingTime
            {
              WeeklyLessons = Convert.ToInt32(stelle.AnzahlLektionen)
            };
          break;

        case Lohnstatus.Tages_Stundenlohn:
        case Lohnstatus.Tages_Stundenlohn_ohne_Spesen:
          // Daily and hourly-with-day wages follow the same preference as monthly wages, but they
          // never record an error when both values are missing.
          if (stelle.Wochenstunden != null && stelle.Wochenstunden > 0)
            return new Xml.WorkingTime
            {
              WeeklyHours = $"{stelle.Wochenstunden.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture)}"
            };

          if (stelle.AnzahlLektionen != null && stelle.AnzahlLektionen > 0)
            return new Xml.WorkingTime
            {
              WeeklyLessons = Convert.ToInt32(stelle.AnzahlLektionen)
            };

          return null;

        case Lohnstatus.Stundenlohn:
          // Pure hourly wages report no working time.
          return null;

        default:
          // Any other wage status throws, and since nothing here catches it, the whole Build is
          // aborted.
          throw new ArgumentOutOfRangeException();
      }

      return null;
    }

    private Func<sal_xxmitarbeiterstelle, bool> IsMonatslohn => p => p.FK_Lohnstatus.HasValue											
                                                                      && Enum.IsDefined(typeof(Lohnstatus), p.FK_Lohnstatus.Value)
                                                                      && p.FK_Lohnstatus.Value == (int)Lohnstatus.Monatslohn;

    private Func<sal_xxmitarbeiterstelle, bool> IsStundenlohn => p => p.FK_Lohnstatus.HasValue
                                                                      && Enum.IsDefined(typeof(Lohnstatus), p.FK_Lohnstatus.Value)
                                                                      && p.FK_Lohnstatus.Value == (int)Lohnstatus.Stundenlohn;
  }
}

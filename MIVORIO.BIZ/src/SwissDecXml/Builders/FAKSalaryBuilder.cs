/*
 * Builds one family-allowance salary record for a salary group, scoped to the canton and date
 * range of a mapping. The caller must pass that mapping through UseMapping before it calls Build.
 * Build returns no record when a canton filter is set in the input parameters and differs from the
 * mapped canton. Otherwise it takes the contributory salary for the mapping's period. It adds a
 * family income supplement only when the group's supplement entries sum to more than zero.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.Validation;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using BIZResources = MIVORIO.BIZ.Properties.Resources;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
	internal class FAKSalaryBuilder : SalaryBuilderBase<FAK_CAF_Salary>
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Set only through UseMapping. Build reads it on its first use, so calling Build without
		/// UseMapping throws a NullReferenceException.
		/// </summary>
		private BurstelleMapping _mapping;

		public FAKSalaryBuilder(ISwissdecDataProvider parameters, IEnumerable<Models.SalaryExtended> allSalaries) : base(parameters, allSalaries)
		{
		}

		/// <summary>
		/// Fluent setter that returns the same builder, so it can be chained directly before Build.
		/// </summary>
		public FAKSalaryBuilder UseMapping(BurstelleMapping mapping)
		{
			_mapping = mapping;

			return this;
		}

		//Allgemeine Infos
		//https://www.ahv-iv.ch/de/Formulare/Arbeitnehmende/Timercap/137.1-d#siebter
		//Anleitungen
		//https://www.ahv-iv.ch/p/8.07.f
		//Wegleitung
		//https://www.ahv-iv.ch/de/Merkbl%C3%A4tter-Formulare/Merkbl%C3%A4tter-Wegleitungen-Tabellen/Wegleitungen-f%C3%BCr-die-AHV-IV-EO/Lohnabrechnung-MAWE/1-Massgebender-Lohn
		public override FAK_CAF_Salary Build()
		{
			Logger.Debug($"Creating FAK_CAF_Salary..for MitarbeiterKey:{SalaryGroup.First.MitarbeiterKey}, stelle:{SalaryGroup.First.StelleKey}");
			var kanton = DataProvider.GetKanton(_mapping.KantonKey);
			// An empty filter means every canton is accepted. Otherwise a group whose trimmed
			// canton short code differs gets null: a filter of "GE" with a mapped "VD" yields no
			// record.
			if (!string.IsNullOrEmpty(DataProvider.InputParams.Kanton) && DataProvider.InputParams.Kanton != kanton.Kanton_kurz.SecureTrim())
			{
				return null;
			}
			
			var accountingTime = new AccountingTimeBuilder(DataProvider)
				.UseSalary(SalaryGroup)
				.Build();

			// The contributory salary is bounded by the mapping's Von–Bis period, not by the
			// accounting time built above.
			var value = GetValueByTypJahresAuswertung(SalaryGroup, MitarbeiterSalaries, TypJahresAuswertung.FAK, new AccountingPeriod(_mapping.Von, _mapping.Bis), true);
			// Only a positive total counts. Entries that sum to zero or less leave out the
			// supplement element entirely, even when such entries exist.
			var income = SalaryGroup.Salaries.Where(x => x.TypJahresAuswertung == TypJahresAuswertung.FAKEK).Sum(x => x.Betrag) > 0.0d;
			var incomeValue = GetValue(SalaryGroup, x => x.TypJahresAuswertung == TypJahresAuswertung.FAKEK, true);
			var canton = TypeConverters.ConvertCantonAndEx(kanton);
			// A canton that cannot be converted is reported as a validation error naming the
			// employee and the institution. The record is still built, with an empty workplace
			// canton.
			if (!canton.HasValue)
			{
				var mitarbeiter = DataProvider.GetMitarbeiter(SalaryGroup.First.MitarbeiterKey);
				var stelle = DataProvider.GetStelleBezeichnung(SalaryGroup.First.StelleKey);
				var message = string.Format(BIZResources.FAKSalaryBuilder_Build_Kanton_mit_kürzel__0__und_id__1__bei_stelle__2__wurde_nicht_gefunden_, kanton.Kanton_kurz, kanton.Id, stelle);
				DataProvider.AddValidationError(new XmlErrorData("FAK_CAF_Salary", message, mitarbeiter.Name.SecureTrim() + ", " + mitarbeiter.Vorname.SecureTrim(), DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey)));
			}
			var rc = new FAK_CAF_Salary
			{
				InstitutionIDRef = DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey),
				FAK_CAF_Period = accountingTime.GetTimePeriod(),
				FAK_CAF_WorkplaceCanton = canton,
				FAK_CAF_ContributorySalary = value,
			};
			if (income)
			{
				rc.FAK_CAF_FamilyIncomeSupplement = new FAK_CAF_FamilyIncomeSupplement()
				{
					FAK_CAF_FamilyIncomeSupplementPerPerson = incomeValue,
				};
			}

			return rc;
		}
	}
}

/*
 * Builds one sickness-insurance salary record for a salary group. The group's accounting time sets
 * the period, and the group's first salary supplies the institution and the code. Two amounts are
 * derived from the group's salary entries.
 */
using System.Collections.Generic;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using BIZResources = MIVORIO.BIZ.Properties.Resources;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
	internal class KTGSalaryBuilder : SalaryBuilderBase<KTG_AMC_Salary>
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		internal KTGSalaryBuilder(ISwissdecDataProvider parameters, IEnumerable<Models.SalaryExtended> allSalaries) : base(parameters, allSalaries)
		{
		}

		public override KTG_AMC_Salary Build()
		{
			Logger.Debug($"Creating KTG_AMC_Salary..for MitarbeiterKey:{SalaryGroup.First.MitarbeiterKey}, stelle:{SalaryGroup.First.StelleKey}");
			
			var accountingTime = new AccountingTimeBuilder(DataProvider)
				.UseSalary(SalaryGroup)
				.Build();

			// This amount is bounded by the group's own accounting time and is stored as the
			// reference salary. The value computed below becomes the contributory salary.
			var value = GetExtValueByTypJahresAuswertung(SalaryGroup, MitarbeiterSalaries, TypJahresAuswertung.KTG, accountingTime, true);
			// Entries of either type add to the contributory salary, so a group with only one of
			// the two types still gets a value.
			var income = GetValue(SalaryGroup, x => x.TypJahresAuswertung == TypJahresAuswertung.KTGUVG || x.TypJahresAuswertung == TypJahresAuswertung.UVG, true);

			return new KTG_AMC_Salary
			{
				InstitutionIDRef = DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey),
				AccountingTime = accountingTime.GetTimePeriod(),
				KTG_AMC_Code = SalaryGroup.First.Lohncode,
				KTG_AMC_ContributorySalary = income,
				Reference_AHV_AVS_Salary = value
			};
		}
	}
}

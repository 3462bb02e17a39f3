/*
 * Produces an extra salary-certificate remark for source-taxed employees whose source-tax
 * residence canton is Geneva. It returns null as soon as a check fails: the employee is not
 * relevant for the input period, lives in another canton, has no insurance in that canton, or has
 * no Geneva source-tax salaries. When every check passes, it groups the Geneva salaries by
 * position to get one clipped tax period per position. It then sums the taxable income and reads
 * the rate from the latest calculation date. Finally it joins these with the tax number and the
 * latest tariff code into a French or German sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using BIZResources = MIVORIO.BIZ.Properties.Resources;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
	public class LohnausweisBemerkungSpecialHandler
	{
		//https://www.emploi.ge.ch/sites/default/files/2021-05/contribuable_detache_exploitation_432410-sans-bm.pdf
		private readonly ISwissdecDataProvider _dataProvider;
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		private const string GENEVA = "GE";

		public LohnausweisBemerkungSpecialHandler(ISwissdecDataProvider dataProvider)
		{
			_dataProvider = dataProvider;
		}


		public string GetAdditionalTextForGeneva(Language language, sal_mitarbeiter mitarbeiter)
		{
			Logger.Debug("Checking for special Geneva remark...");
			// Relevance is matched by employee key against all source-tax relevant employees for
			// the input date range.
			if (!_dataProvider.GetQstRelevantMitarbeiter(_dataProvider.InputParams.Date).Select(x => x.key_mitarbeiter).ToList().Contains(mitarbeiter.key_mitarbeiter))
			{
				Logger.Debug("Nicht QST relevant, skipping");
				return null;
			}

			// A missing residence canton yields null, which never equals GENEVA, so such employees
			// are skipped.
			var qstCanton = mitarbeiter.QSTWohnsitzKanton.HasValue ? _dataProvider.GetKantonen(mitarbeiter.QSTWohnsitzKanton.Value.AsList()).FirstOrDefault()?.Kanton_kurz.SecureTrim() : null;

			if (GENEVA != qstCanton)
			{
				Logger.Debug("Nicht canton GE , skipping");
				return null;
			}

			Logger.Debug("Mitarbeiter is QST-Relevant for GE, add special remark");

			var qstData = _dataProvider.GetQstData(mitarbeiter.key_mitarbeiter);
			var latestHistory = GetLatestHistory(qstData);
			// The first insurance registered for the residence canton supplies the tax number, and
			// any further matches are ignored.
			var versicherung = _dataProvider.GetVersicherungen().FirstOrDefault(x => x.fk_kanton == mitarbeiter.QSTWohnsitzKanton);

			if (versicherung == null)
			{
				Logger.Debug("Keine Versicherung  in QST Wohnsitz gefunden, skipping");
				return null;
			}
			var genevaData = qstData.GetQstKantonData().FirstOrDefault(x => x.Canton.Kanton_kurz.SecureTrim() == GENEVA);

			if (genevaData == null || genevaData.Salaries.IsNullOrEmpty())
			{
				Logger.Debug("Keine QST Daten in Kanton GE, skipping");
				return null;
			}

			Logger.Debug("Nach Stellen gruppieren ");

			// StelleComparer groups positions by Id, so separate instances of the same position
			// fall into one group.
			var stelleQstSalaries = genevaData.Salaries
				.GroupBy(x => x.Stelle, new StelleComparer())
				.ToDictionary(x => x.Key, y => y.ToList());

			Logger.Debug($"found {stelleQstSalaries.Keys.Count} Stellen ");

			var accountingPeriodRanges = new List<AccountingPeriod>();
			foreach (var stelle in stelleQstSalaries.Keys)
			{
				// Each period is clipped to the input range. An entry date before the start is
				// raised to the start, and a missing exit or one after the end becomes the end.
				// For a range of 01.01–31.12, an entry on 15.03 with no exit gives 15.03–31.12.
				var ap = new AccountingPeriod
				{
					From = stelle.Eintritt < _dataProvider.InputParams.Date.Start ? _dataProvider.InputParams.Date.Start : stelle.Eintritt,
					To = (stelle.Austritt.HasValue && !(stelle.Austritt > _dataProvider.InputParams.Date.End) ? stelle.Austritt : _dataProvider.InputParams.Date.End),
				};

				accountingPeriodRanges.Add(ap);
				Logger.Debug($"Abrechnungsperiode {ap.From:dd.MM.yyyy} : {ap.To:dd.MM.yyyy}");
			}
			var sslNr = versicherung.versNr1.SecureTrim();
			var qstCode = latestHistory.QstCode.SecureTrim();
			var period = String.Join(" ", accountingPeriodRanges.Select(x => $"{x.From:dd.MM.yyyy} - {x.To:dd.MM.yyyy}"));
			// Entries that QstSalaryComparer treats as duplicates are counted once. Only the two
			// listed wage-type ids make up the taxable income.
			var qstData100300 = genevaData.Salaries.Distinct(new QstSalaryComparer()).Where(x=> x.Lohnart.Id == 100300 || x.Lohnart.Id == 100400).Sum(x => x.Betrag);

			var lastCalcDate = genevaData.Salaries.Max(x => x.Abrechnungsdatum);
			Logger.Debug($"Hole QST-Satz 100730 und mitarbeiter {mitarbeiter.PersNr.SecureTrim()} für Periode:{lastCalcDate:dd.MM.yyyy}");

			// The rate comes from the first entry of that wage type on the latest calculation day.
			// If there is none, it is 0 and prints as 0.00%.
			var qstRate100730 = genevaData.Salaries?.Where(x => x.Abrechnungsdatum.SameDayMonthAndYear(lastCalcDate) && x.Lohnart.Id == 100730)?.FirstOrDefault()?.Betrag ?? 0;
			var famAk = mitarbeiter.FK_FAK?.fk_versicherung?.policenr.SecureTrim();
		
			// French gets the French wording, and every other language falls back to German. C2
			// and N2 use the current culture's currency and number format.
			return language switch
			{
				Language.French => $"No.Dpi:{sslNr}, dernier barème IS: {qstCode}, période d'imposition: {period}, revenu imposable: {qstData100300:C2}, taux appliqué: {qstRate100730:N2}% " +
								   $"Le taux d’imposition tient compte des éventuelles allocations familiales versées par la caisse: {famAk}",
				_ => $"SSL-Nr:{sslNr}, letzter angewendete Tarifcode: {qstCode}, Steuerperiode: {period}, kumulierter QST-Lohn: {qstData100300:C2}, letzer angewendeter Steuersatz: {qstRate100730:N2}% " +
					 $"Der Steuersatz berücksichtigt eventuelle Familienzulagen, die von der Kasse gezahlt werden: {famAk}"
			};


		}

		/// <summary>
		/// Picks the code-history entry from the latest run in the reporting month of the input
		/// range, ordered by calculation date and then sort key. When no entry falls in that month,
		/// it falls back to the whole history in the same descending order.
		/// </summary>
		private sal_mitarbQstCodeHist GetLatestHistory(QstData qstData)
		{
			var latestHistory = qstData.CodeHistory.Where(x => _dataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)).OrderByDescending(x=> x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x=> x.fk_lohnlauf.sortkey).FirstOrDefault();

			latestHistory ??= qstData.CodeHistory.OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x => x.fk_lohnlauf.sortkey).FirstOrDefault();

			return latestHistory;
		}

		private class StelleComparer : IEqualityComparer<Models.Stelle>
		{
			/// <summary>
			/// Two nulls compare equal, and the fixed hash of -1 for null keeps GetHashCode
			/// consistent with that.
			/// </summary>
			public bool Equals(Models.Stelle x, Models.Stelle y) => x?.Id == y?.Id;

			public int GetHashCode(Models.Stelle obj)
			{
				if (obj == null)
				{
					return -1;
				}

				return obj.Id.GetHashCode();
			}
		}

		private class QstSalaryPeriod
		{
			public AccountingPeriod Period { get; set; }
			public List<QstSalaryExtended> Salaries { get; set; }
		}
	}
}

/*
 * Builds one employee's withholding-tax data. The constructor loads the employee's salaries
 * through the data provider right away and sets the prior-year flag, which may swap in last year's
 * salaries. The caller assigns the relocation, code-history and correction lists afterwards, and
 * must do so before calling GetQstKantonData. That method merges the canton keys from these lists,
 * loads the cantons and builds one QstKantonData per canton. Any list left null or empty adds no
 * cantons.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.SwissDecXml
{
    public class QstData
	{
		private readonly ISwissdecDataProvider _dataprovider;
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		public QstData(ISwissdecDataProvider dataprovider, sal_mitarbeiter mitarbeiter)
		{
			Logger.Debug($"Initializing QstData for {mitarbeiter}");
			_dataprovider = dataprovider;
			Mitarbeiter = mitarbeiter;
			// Runs during construction, so Salaries and IsNachzahlungNachAustrittImVorJahr are
			// fixed before a caller can set the history lists.
			Salaries = GetMitarbeiterSalaries();
			Logger.Debug($"QstData initialized for {Mitarbeiter}");
		}

		public List<QstSalaryExtended> Salaries { get; }
		public sal_mitarbeiter Mitarbeiter { get; }
		public List<sal_mitarbeiterkinder> Children { get; set; }
		public List<sal_mitarbQstELM> Mutationen { get; set; }
		public List<sal_mitarbQstCodeHist> CodeHistory { get; set; }
		public List<sal_mitarbQstKorr> Corrections { get; set; }
		public List<sal_mitarbeiter_h> MitarbeiterHistory { get; set; }
		public List<sal_xxmitarbeiterstelle_h> MitarbeiterStelleHistory { get; set; }

		public bool IsNachzahlungNachAustrittImVorJahr { get; private set; }

		public List<QstKantonData> GetQstKantonData()
		{
			Logger.Debug($"Getting QstCantonData for {Mitarbeiter}");
			var result = new List<QstKantonData>();
			foreach (var kanton in ExtractCantons())
			{
				// Each canton object receives this whole QstData, so all of them share the same
				// salaries and lists.
				result.Add(new QstKantonData(_dataprovider, this, Mitarbeiter, kanton));
			}

			return result;
		}

		private List<sal_kantone> ExtractCantons()
		{
			var result = new List<sal_kantone>();
			// The HashSet removes canton keys repeated across the three sources. Entries without a
			// canton are skipped, as are entries whose payroll run date fails InYearMonthRange
			// against the input date.
			var kantoneIds = GetOrtschaften(Mutationen)
				.Where(x => x.fk_kanton != null)
				.Select(x => x.fk_kanton.Value).ToHashSet();

			if (!CodeHistory.IsNullOrEmpty())
			{
				kantoneIds.UnionWith(CodeHistory
					.Where(x => x.fk_kanton != null && Extensions.InYearMonthRange(_dataprovider.InputParams.Date, x.fk_lohnlauf.abrechnungsdatum))
					.Select(x => x.fk_kanton.Value).ToHashSet());
			}

			if (!Corrections.IsNullOrEmpty())
			{
				kantoneIds.UnionWith(Corrections
					.Where(x => x.fk_kanton != null && Extensions.InYearMonthRange(_dataprovider.InputParams.Date, x.fk_lohnlauf.abrechnungsdatum))
					.Select(x => x.fk_kanton.Value).ToHashSet());
			}

			result.AddRange(_dataprovider.GetKantonen(kantoneIds));
			return result;
		}

		private List<QstSalaryExtended> GetMitarbeiterSalaries()
		{
			Logger.Debug("Getting Salaries..");
			var salaries = _dataprovider.GetQstSalaries(Mitarbeiter.key_mitarbeiter, _dataprovider.InputParams.Date)
				// remark: this line below is a hack for services that incorrectly return mitarbeiters (=we need to filter specific mitarbeiters)
				.Where(x => x.MitarbeiterKey == Mitarbeiter.key_mitarbeiter)
				.ToList();
			IsNachzahlungNachAustrittImVorJahr = HasNachzahlungNachAustrittImVorjahr(salaries);
			if (!IsNachzahlungNachAustrittImVorJahr)
			{
				return salaries;
			}

			// When the flag is set, the filtered current list is dropped and last year's salaries
			// are returned as the provider supplies them.
			return _dataprovider.GetQstSalariesFromLastYear(Mitarbeiter.key_mitarbeiter, _dataprovider.InputParams.Date);
		}

		private bool HasNachzahlungNachAustrittImVorjahr(List<QstSalaryExtended> salaries)
		{
			if (salaries.IsNullOrEmpty()) return false;
			var austritts = salaries
				.Where(x => x.StellenAustritt.HasValue)
				.Select(x => x.StellenAustritt.Value)
				.OrderByDescending(x => x)
				.Distinct()
				.ToList();
			// Only the most recent exit date counts. With one exit in the previous year and a
			// later one in the current year, First() returns the current-year date, so the result
			// is false.
			return !austritts.IsNullOrEmpty() && Extensions.InYearRange(_dataprovider.InputParams.VorJahrDate, austritts.First());
		}

		private List<sal_ortschaften> GetOrtschaften(IReadOnlyCollection<sal_mitarbQstELM> mutationen)
		{
			if (mutationen.IsNullOrEmpty())
			{
				return Enumerable.Empty<sal_ortschaften>().ToList();
			}

			// Keys are deduplicated before the lookup, so each place is fetched only once.
			var ortschaftsKeys = mutationen.Where(x => x.fk_qstort.HasValue && Extensions.InYearMonthRange(_dataprovider.InputParams.Date, x.fk_lohnlauf.abrechnungsdatum))
				.Select(x => x.fk_qstort.Value).Distinct().ToList();
			var ortschaften = _dataprovider.GetOrtschaften(ortschaftsKeys);
			Logger.Debug("Ortschaften aus mutationen " + string.Join(",", ortschaften));
			return ortschaften;
		}

		public override string ToString()
		{
			return $"{nameof(QstData)}[{nameof(Mitarbeiter)}:{Mitarbeiter}]";
		}
	}
}

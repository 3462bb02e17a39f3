/*
 * Builds a model for a person whose latest position lies in the year before the payroll date.
 * First it adds one entry per month of that year, from January up to the exit month, using stored
 * history and calculations. Then it adds entries for the payroll year from January up to the
 * payroll month. Earlier months use stored calculations; the payroll month prefers the in-memory
 * current-month data. Problems go into the caller's error list. A month without code history ends
 * the pass it occurs in, and entries already added stay in the model.
 */
#region USING
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

#endregion

namespace MIVORIO.BIZ.Qst2021
{
	internal class NachzahlungsModelBuilder : QstModelBuilder
	{
		/// <summary>
		/// Set once from the payroll run's settlement date; every year and month bound in this
		/// builder derives from it.
		/// </summary>
		readonly System.DateTime _llDate;

		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


		internal NachzahlungsModelBuilder(PersStruct person, SortedList<double, LoaStruct> currentMonthData) : 
			base(person.Key_mitarbeiter, currentMonthData)
		{
			_llDate = Lohnlauf.GetAbrechnungsDatum();
		}

		public override IQstModel Build(out List<Commons.IErrorLog> errors)
		{
			errors = new List<Commons.IErrorLog>();
			// A payroll date in year Y makes the model cover year Y-1.
			var prevYear = _llDate.Year - 1;

			var model = new QstModel(Lohnarten.ToList(), prevYear) {Person = Person};

			// Both passes need this position to exist and to carry an exit date;
			// Stelle_Austritt.Value throws when the exit date is null.
			var letzteStelle = StelleHistoryDao.GetLatestByEmployeeInYear(model.Person.Key_mitarbeiter, prevYear);
			CreateMonthlyDataPrevYear(model, letzteStelle, prevYear, errors);
			CreateNachzahlungen(model, letzteStelle, errors);

			return model;
		}


		void CreateMonthlyDataPrevYear(IQstModel model, sal_xxmitarbeiterstelle_h letzteStelle, int year, ICollection<IErrorLog> errors)
		{
			Logger.Debug($"Creating Monthly Data for Year  {year}");
			// Alle Monatlichen QST Codes und Auenderungsdaten für das Startjahr
			var mitarbeiterQstCodeHistory = GetMitarbeiterQstHistory(year);
			var stellen                   = GetMitarbeiterStelleHistory(year);
			var berechnungen              = GetGroupedBerechnungen(year);
			var corrections               = GetGroupedCorrections(year);

			var austrittdatum = letzteStelle.Stelle_Austritt.Value;
			double cumQstCH   = 0;
			// Runs from month 1 to the exit month inclusive; an exit in April gives four entries.
			for (var i = 1; i <= austrittdatum.Month; i++)
			{
				var entry = CreateEntry(model, i, letzteStelle, mitarbeiterQstCodeHistory, berechnungen, corrections, stellen, errors);
				// CreateEntry has already logged and recorded the missing history, so this stops
				// the remaining months without adding more.
				if (entry == null)
				{
					return;
				}
				// Running total of QstTageCH, with null counted as 0: monthly values 20, null and
				// 22 give 20, 20 and 42.
				cumQstCH           += entry.QstTageCH.GetValueOrDefault(0);
				entry.QstCHTageKumuliert = cumQstCH;
				model.Add(entry);
			}
		}

		/// <summary>
		/// Returns null, after logging and adding an error, when the month has no code history.
		/// Missing corrections, calculations or positions are passed on as null.
		/// </summary>
		IQstModelEntry CreateEntry(IQstModel model, 
		                           int month, 
		                           sal_xxmitarbeiterstelle_h letzteStelle, 
		                           IReadOnlyDictionary<int, sal_mitarbQstCodeHist> mitarbeiterQstCodeHistory, 
		                           IReadOnlyDictionary<int, List<sal_jahr>> berechnungen, 
		                           IReadOnlyDictionary<int, List<sal_mitarbQstKorr>> corrections, 
		                           IReadOnlyDictionary<int, sal_xxmitarbeiterstelle_h> stellen, 
		                           ICollection<IErrorLog> errors)
		{
			Logger.Debug(
			             $"Start creating Entries for person {Person} and Year {letzteStelle.Stelle_Austritt.Value:yyyy}, Month:{month} ");

			// hole Qst Code für Monat
			mitarbeiterQstCodeHistory.TryGetValue(month, out var qstHistory);
			if (qstHistory == null)
			{
				Logger.Error($"QSTModelEntry: No QST Code History found for person {Person}, Year {letzteStelle.Stelle_Austritt.Value:yyyy}, Month:{month}");
				errors.Add(new Commons.ErrorLog
				           {
					           Error  = string.Format(Properties.Resources.QstModelBuilder_CreateMonthlyData_Kein_QST_Code_History_gefunden_für_Person__0__im_Monat__1_, Person, month), 
					           Source = $"QST-Model =>Person: {model.Person}"
				           });
				return null;
			}

			corrections.TryGetValue(month, out var korrekturen);
			berechnungen.TryGetValue(month, out var monatsberechnungen);
			stellen.TryGetValue(month, out var stelle);
			var adDate = letzteStelle.Stelle_Austritt.Value;

			// A month without calculation rows counts 0 QstTageCH days instead of calling
			// GetQstTageCH.
			var qstCH = monatsberechnungen.IsNullOrEmpty() ? 0 : GetQstTageCH(qstHistory, monatsberechnungen);

			int svTage = Utils.GetSVTage(letzteStelle.Stelle_Eintritt, adDate, month, adDate.Year);
			var arbeitsTageEff = GetArbeitsTageEffektiv(monatsberechnungen);


			// CreateMonthlyDataPrevYear only passes months up to the exit month, so from there the
			// result is always Final.
			var datatype = month <= adDate.Month
				               ? DataType.Final
				               : DataType.Transient;

			var date  = new System.DateTime(adDate.Year, month, 1);
			return DbModelEntryFactory.Create(datatype, GetModelType(adDate.Year, qstHistory), date, svTage, qstCH, arbeitsTageEff, qstHistory, monatsberechnungen, korrekturen);
		}


		/// <summary>
		/// Stored calculations are used for months before the payroll month only when rows exist.
		/// For the payroll month itself, CurrentMonthData takes priority and stored rows are the
		/// fallback. A month without code history aborts all later months.
		/// </summary>
		void CreateNachzahlungen(IQstModel model, sal_xxmitarbeiterstelle_h letzteStelle, ICollection<IErrorLog> errors)
		{
			Logger.Debug($"Creating Nachzahlungen from 01.01.{_llDate.Year} -> {_llDate.LastDayOfMonth(): dd.MM.yyyy}");
			var mitarbeiterQstCodeHistory = GetMitarbeiterQstHistory(_llDate.Year);
			var berechnungen              = GetGroupedBerechnungen(_llDate.Year);
			var corrections               = GetGroupedCorrections(_llDate.Year);

			for (var i = 1; i <= _llDate.Month; i++)
			{
				mitarbeiterQstCodeHistory.TryGetValue(i, out var currentQstHistory);
				if (currentQstHistory == null)
				{
					Logger.Error($"QSTModelEntry: No QST Code History found for person {Person}, Year {_llDate:yyyy}, Month:{i}");
					errors.Add(new Commons.ErrorLog
					           {
						           Error  = string.Format(Properties.Resources.QstModelBuilder_CreateMonthlyData_Kein_QST_Code_History_gefunden_für_Person__0__im_Monat__1_, Person, i), 
						           Source = $"QST-Model =>Person: {model.Person}"
					           });
					return;
				}

				berechnungen.TryGetValue(i, out var currentBerechungen);
				corrections.TryGetValue(i, out var currentCorrections);
				var date  = new System.DateTime(_llDate.Year, i, 1);
				if (i < _llDate.Month)
				{
					if (currentBerechungen.IsNotNullOrEmpty())
					{
						Logger.Debug($"Creating Nachzahlung for month {i} Year {_llDate.Year} from database entries");
						CreateNachzahlung(model, date, letzteStelle, currentQstHistory, currentBerechungen, currentCorrections);
					}
				}
				else if (i == _llDate.Month)
				{
					if (CurrentMonthData.IsNotNullOrEmpty())
					{
						Logger.Debug($"Creating Nachzahlung for month {i} Year {_llDate.Year} from current data");
						CreateCurrentNachzahlung(model, date, letzteStelle, currentQstHistory, CurrentMonthData, currentCorrections);
					}
					else
					{
						if (currentBerechungen.IsNotNullOrEmpty())
						{
							Logger.Debug($"Creating Nachzahlung for month {i} Year {_llDate.Year} from database entries");
							CreateNachzahlung(model, date, letzteStelle, currentQstHistory, currentBerechungen, currentCorrections);
						}
					}
				}


			}
		}

		/// <summary>
		/// Converts every current-month item into a sal_jahr row through ConvertLohnarten, using
		/// the loaded employee, position, company, payroll run and period. The entry is tied to the
		/// current run's Id and is added without checking for an existing entry in that month.
		/// </summary>
		void CreateCurrentNachzahlung(IQstModel model, System.DateTime llDate, sal_xxmitarbeiterstelle_h letzteStelle, sal_mitarbQstCodeHist currentQstHistory, SortedList<double, LoaStruct> currentMonthData, List<sal_mitarbQstKorr> currentCorrections)
		{
			var mitarbeiter = MitarbeiterDao.ByPK(Person.Key_mitarbeiter);
			var stelle      = StelleDao.ByPk(letzteStelle.FK_MaStelle);
			var firma       = Firma.StandardFirmaData();
			var ll          = Lohnlauf.DataClass();
			var llPeriode   = LohnPeriode.GetLohnperiodeFromLL(ll.key_Lohnlauf);
			var lohnartenList =
				new List<sal_jahr>(currentMonthData.Values.ToList().ConvertAll(x => ConvertLohnarten(x, mitarbeiter, stelle, firma, _llDate, ll, llPeriode, currentQstHistory)));
			var entry = CreateNachzahlungNachAustritt(model, llDate, lohnartenList, currentQstHistory, currentCorrections, ll.Id, letzteStelle);
			model.Add(entry);
		}

		void CreateNachzahlung(IQstModel model, System.DateTime date, sal_xxmitarbeiterstelle_h letzteStelle, sal_mitarbQstCodeHist currentQstHistory, List<sal_jahr> currentBerechungen, List<sal_mitarbQstKorr> currentCorrections)
		{
			Logger.Debug($"Start creating Entries for person {Person} and Year {date:yyyy}, Month:{date.Month} ");

			
			
			// Stored rows are tied to the payroll run recorded on the latest position, not to the
			// current run.
			var entry = CreateNachzahlungNachAustritt(model, date, currentBerechungen, currentQstHistory, currentCorrections, letzteStelle.fk_lohnlauf.Id, letzteStelle);
			// Only an entry in the same month and year blocks the add, so previous-year entries
			// for that month do not prevent it.
			var added = model.Data.FirstOrDefault(x => x.Date.SameMonthAndYear(entry.Date));
			if (added == null)
			{
				model.Add(entry);
			}
		}
	}
}

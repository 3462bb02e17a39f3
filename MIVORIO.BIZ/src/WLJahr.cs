/*
 * Imports the monthly year totals for the employees marked in the WinlohnPersJahr staging table.
 * The year comes from the client's date, and a payroll-run year is found or created for it. For
 * each checked person with a matching source year record, earlier imported data is deleted. Then,
 * for every month with a nonzero value, a month-end run is fetched or created and one value per
 * known wage type is stored. After all rows, the runs for the client date are activated.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.CSharp.RuntimeBinder;
using MIVORIO.BIZ.Properties;
using StructureMap;
using WL32;

namespace MIVORIO.BIZ
{
	[AlwaysUnique]
	public class WLJahr
	{
		private readonly MitarbeiterStelle _mitarbeiterStelleDao;
		private readonly Lohnart _lohnartDao;
		private readonly Lohnlauf _lohnlaufDao;
		private readonly LohnLaufJahr _lohnlaufJahrDao;
		private readonly Jahr _jahrDao;

		public WLJahr(MitarbeiterStelle mitarbeiterStelleDao, Lohnart lohnartDao, Lohnlauf lohnlaufDao, LohnLaufJahr lohnlaufJahrDao, Jahr jahrDao)
		{

			_mitarbeiterStelleDao = mitarbeiterStelleDao;
			_lohnartDao = lohnartDao;
			_lohnlaufDao = lohnlaufDao;
			_lohnlaufJahrDao = lohnlaufJahrDao;
			_jahrDao = jahrDao;
		}
		public delegate void ProgressValue(int iMax, int iAkt);

		public event ProgressValue ProgressVal;

		/// <summary>
		/// Gives every staging row the same Check value and saves the whole collection in one call.
		/// </summary>
		public void MarkiereAlle(bool wert)
		{
			XPCollection collect = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPersJahr)));
			foreach (WinlohnPersJahr it in collect)
			{
				it.Check = wert;
				collect.Add(it);
			}
			XpoDefault.Session.Save(collect);
		}

		public void ErfasseLohnlauefeUndJahresDaten()
		{
			XPCollection collect = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPersJahr))) { Criteria = new BinaryOperator("Check", true) };

			IOlePers pers = (IOlePers)WinLohn.log.GetObject(mWinLohnLogin.OlePers);
			IOleJahr jahr = (IOleJahr)WinLohn.log.GetObject(mWinLohnLogin.OleJahr);
			OleMandant firma = (OleMandant)WinLohn.log.GetObject(mWinLohnLogin.OleMandant);
			// All month-end dates and the run year are derived from this one date.
			DateTime date = firma.GetDatum(1);
			int iYear = date.Year;
			int iLLJAKey = LohnLaufJahr.GetKeyFromJahr(iYear.ToString());
			// The value -1 means no year exists, so NeuesJahr is tried once, and a second -1
			// aborts before any employee is touched.
			if (iLLJAKey == -1)
			{
				iLLJAKey = _lohnlaufJahrDao.NeuesJahr(iYear);
			}
			if (iLLJAKey == -1)
			{
				throw new Exception(Resources.KeinLohnlaufJahr);
			}

			int iCount = 0;
			// The wage-type dictionary is loaded once, and its keys drive the lookups for every
			// person and month.
			Dictionary<int, string> dictLoa = _lohnartDao.DictData();
			var fehler = new List<Exception>();
			foreach (WinlohnPersJahr it in collect)
			{
				// Progress is raised before the row is processed, so skipped rows still count.
				ProgressVal?.Invoke(collect.Count, ++iCount);
				int iLL = -1;
				string sPersNr = it.PersNr;
				try
				{
					// Rows whose person or year record cannot be found in the source are skipped
					// without any change.
					if (!pers.FindRecord(sPersNr, 0)) continue;
					if (!jahr.FindRecord(pers, 80000)) continue;

					// wenn gefunden, zuerst verarbeitete daten vom mitarbeiter löschen.
					Jahr.Delete(sPersNr);

					// Lohnlauf, an Monatsende anhangen
					for (short monn = 1; monn <= 12; monn++)
					{
						// A zero month value means no run is created and nothing is stored for
						// that month.
						if (jahr.GetNFeld(monn) == 0) continue;
						try
						{
							bool blnErfasst = false;
							// The day is the last of the month, so month 2 gives day 29 in a leap
							// year and day 28 otherwise.
							DateTime lldate = new DateTime(date.Year, monn, DateTime.DaysInMonth(date.Year, monn));
							iLL = _lohnlaufDao.GetOrWriteLL(lldate, ref blnErfasst);
						}
						catch (Exception)
						{ continue; }
						// jahr
						Mitarbeiter.PersStruct per = Mitarbeiter.Data(it.PersNr);
						if (per.Key_mitarbeiter == -1) throw new Exception(string.Format(Resources.WLJahr_ErfasseLohnlauefeUndJahresDaten_PersNr_nicht_gefunden___0_, it.PersNr));

						// Values are stored against the employee's first position.
						int iStelle = _mitarbeiterStelleDao.GetFirstStelle(per.Key_mitarbeiter);
						if (iStelle == -1) throw new Exception(string.Format(Resources.WLJahr_ErfasseLohnlauefeUndJahresDaten_Stelle_nicht_gefunden___0_, it.PersNr));

						foreach (KeyValuePair<int, string> s in dictLoa)
						{
							// Only wage types for which the source has a year record for this
							// person are written, and both trailing values receive the same month
							// figure.
							if (!jahr.FindRecord(pers, s.Key)) continue;

							_jahrDao.Speichern(
								iStelle,
								per.Key_mitarbeiter,
								s.Key,
								iLL,
								1,
								Convert.ToDouble(jahr.GetNFeld(monn)),
								Convert.ToDouble(jahr.GetNFeld(monn))
								);
						}
						jahr.FindRecord(pers, 80000);
					}
				}
				catch (Exception ex)
				{
					fehler.Add(ex);
				}
			}
			// wenn gespeichert, ist zugleich jahr und lldaten so akzeptiert, von nun an in ruhe wegschrei-
			// ben lassen
			_lohnlaufDao.AktiviereLL(date);
			if (fehler.Count > 0)
				throw new AggregateException(fehler);
		}
	}
}

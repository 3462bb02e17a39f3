/*
 * Computes the pay of one employee for one position in a payroll run, and records any failure as a
 * run error. Berechnen resets the per-position state, loads entry and exit dates, reads options
 * and repeats BerechnePersStelle, either once or in a loop that adjusts a compensating wage type
 * until the computed net reaches a target. BerechnePersStelle first merges pre-entered items into
 * the sorted wage-type list, then walks it in ascending key order. Each valid wage type is
 * evaluated, rounded and signed, and its amount is added to accumulator wage types and running
 * gross and net sums. Lohnlauf.Abrechnungsdatum is shared state that is shifted temporarily and
 * always restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using Commons;
using System.Globalization;
using Commons.Exceptions;
using Commons.Service;
using NLog;
using MIVORIO.BIZ.Parser;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Qst2021.API;
using StructureMap;
using MIVORIO.BIZ.Qst2021;
using Commons.OperationResult;


namespace MIVORIO.BIZ
{
	public partial class Loer
	{
		private bool Berechnen(
			Lohnlauf.LohnlaufTyp lohnlaufTyp,
			int stellenKey,
			int persKey,
			Func<int, int, int, Maybe<bool, BerechnungErrors>> validateData,
			int lohnlaufKey = -1
		)
		{
			// Every date field is reset to DateTime.MinValue so that nothing from the previously
			// calculated position leaks in; MinValue means "not set" throughout this class.
			StellenKey = stellenKey;
			PersKey = persKey;
			_zulagenProvider = null;
			_fakProvider = null;
			_mDtTechEintritt = DateTime.MinValue;
			_mDtFirmaEintritt = DateTime.MinValue;
			_mDtTechAustritt = DateTime.MinValue;
			_mDtFirmaAustritt = DateTime.MinValue;
			_mDtEintritt = DateTime.MinValue;
			_mDtAustritt = DateTime.MinValue;
			_mDtGeburtsDatum = DateTime.MinValue;
			_mDtConstTechEintritt = DateTime.MinValue;

			// Loaded before the try block so that both catch handlers can use ll.Id when recording
			// the error.
			var ll = _lohnlaufDao.GetModel((lohnlaufKey > 0) ? lohnlaufKey : Lohnlauf.AktuellerKey);

			try
			{
				// Caches are cleared before validation so that Mann() and the validator read data
				// for this person, not the last one.
				LoerCache.DeleteAllCache();
				LoerCache.SalaerCacheAktiv = true;
				LoerCache.LohnlaufTyp = lohnlaufTyp;
				_qstDataCache.Clear();
				_mBThisIsAMansWorld = Mann();

				var validationResult = validateData(stellenKey, persKey, lohnlaufKey);
				if (validationResult.IsError)
				{
					// A deactivated employee is skipped quietly, with no run error; any other
					// validation error is recorded and the position is not calculated.
					if (validationResult.Error == BerechnungErrors.PERSONAL_DEAKTIVIERT)
					{
						return false;
					}

					_lohnLaufErrorDao.AddLohnlaufError(validationResult.Error, null, PersKey, StellenKey, ll.Id);
					return false;
				}

				var DTSQL = "SELECT sal_xxmitarbeiterstelle.Stelle_Eintritt, sal_xxmitarbeiterstelle.Stelle_Austritt, sal_mitarbeiter.GebDatum, sal_mitarbeiter.key_mitarbeiter,";
				DTSQL += "sal_xxmitarbeiterstelle.nettoberechnung, sal_xxmitarbeiterstelle.nettoschluessel, sal_xxmitarbeiterstelle.nettobetrag, ";
				DTSQL += "sal_mitarbeitereinaustritt.Eintritt, sal_mitarbeitereinaustritt.Austritt,sal_mitarbeiter.techeintritt,sal_mitarbeiter.beschaustritt ";
				DTSQL += "FROM sal_mitarbeitereinaustritt INNER JOIN ";
				DTSQL += "sal_xxmitarbeiterstelle ON sal_mitarbeitereinaustritt.Key_Eintritt = sal_xxmitarbeiterstelle.FK_EinAustritt LEFT OUTER JOIN ";
				DTSQL += "sal_mitarbeiter ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter ";
				DTSQL += "WHERE sal_xxmitarbeiterstelle.Key_MaStelle=";
				DTSQL += stellenKey.ToString();

				SelectedData selectedDataDT = XpoDefault.Session.ExecuteQuery(DTSQL);
				// Columns are read by position in the SELECT list: 7 is Eintritt, 9 is
				// techeintritt and 10 is beschaustritt. If several rows come back, the last
				// non-null value wins.
				if (selectedDataDT?.ResultSet != null && selectedDataDT.ResultSet[0].Rows.Any())
				{

					for (int i = 0; i < selectedDataDT.ResultSet[0].Rows.Count(); i++)
					{
						var value = selectedDataDT.ResultSet[0].Rows[i].Values[7];
						if (value != null)
							_mDtFirmaEintritt = _mDtTechEintritt = Convert.ToDateTime(value);

						value = selectedDataDT.ResultSet[0].Rows[i].Values[9];
						if (value != null)
							_mDtConstTechEintritt = Convert.ToDateTime(value);

						value = selectedDataDT.ResultSet[0].Rows[i].Values[10];
						if (value != null)
							_mDtTechAustritt = _mDtFirmaAustritt = Convert.ToDateTime(value);
					}
				}

				_optionen = ReadOptionenKonstanten();

				// A missing pass count becomes 0 here, and the net block later raises any count
				// below 10 to 100.
				int nettoDurchlaufe = _optionen.nettodurchlaeufe ?? 0;
				_dNettoGenauigkeit = _optionen.nettoabweichung ?? 0.001;

				// When set, the net loop stops as soon as the target is met and does not run one
				// more full calculation.
				_mBQstAufrechnen = (LohnCode(5010, true) >= 5);

				_dNettoEffBetrag = 0;
				_dNettoAufrBetrag = 0;
				_dNettoLohnSave = 0;

				List<int> leistDritt = null;
				int leistDrittAusgleichsLoa = 0;
				char[] delimiterChars = { ',', ':', '.', ';' };

				// The option list is split on comma, colon, period or semicolon, and parts that
				// are not integers are dropped; for example "1000,1010;x" gives [1000, 1010].
				if (_optionen.NettoLohnausgleichAktiv && LohnCode(7001, false) != 1)
				{
					leistDritt = new List<int>();
					foreach (var segment in _optionen.LeistDrittLohnarten.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries))
					{
						int loa;
						if (int.TryParse(segment, out loa))
						{
							leistDritt.Add(loa);
						}
					}

					// Die Lohnart für den Nettolohn-Ausgleich
					leistDrittAusgleichsLoa = _optionen.LeistDrittAusgleichsLoa;
				}

				// Init the list of available lohnarten, based on the type of the lohnlauf.
				_memLoa = GetLohnarten(ll);

				// First pass in gross mode. If it meets pre-entered third-party wage types, the
				// net it produced becomes the target and the calculation switches to net mode,
				// with the compensation wage type from the options.
				if (!_bPersNetto)
				{
					if (!BerechnePersStelle(leistDritt))
						return false;

					if (_bHatLeistDritter)
					{
						_bHatLeistDritter = false;
						_mSkNettoLoa = leistDrittAusgleichsLoa;
						_dNettoZielbetrag = _dNettoLohnSave;
						_bPersNetto = true;

						var dr = Lohnart.Data(_mSkNettoLoa);
						// The compensation wage type must exist, be active and be non-zero, and it
						// may not be a deduction, because the net loop can only raise pay through
						// it.
						if (dr == null || Convert.ToInt32(dr.loastatus) == 0 || _mSkNettoLoa == 0)
						{
							throw new BerechnungErrorException(BerechnungErrors.LOA_LEIST_DRITT_NICHT_GEFUNDEN, $"{_mSkNettoLoa}");
						}
						if (Convert.ToBoolean(dr.b_abzug))
						{
							throw new BerechnungErrorException(BerechnungErrors.LOA_LEIST_DRITT_ABZUG, $"{_mSkNettoLoa}");
						}
					}
				}

				//
				// Netto-Berechnung
				//
				if (_bPersNetto)
				{
					// A precision of 0 would make the loop stop only on an exact match, so it is
					// replaced by 0.001.
					if (_dNettoGenauigkeit == 0)
					{
						_dNettoGenauigkeit = 0.001;
					}
					if (nettoDurchlaufe < 10)
					{
						nettoDurchlaufe = 100;
					}

					// Each pass rebuilds the wage types and clears the calculation caches, so
					// formulas run fresh with the new _dNettoAufrBetrag. If no pass meets the
					// precision, the results of the last pass remain and no error is raised.
					for (int i = 0; i < nettoDurchlaufe; i++)
					{
						_memLoa = GetLohnarten(ll);
						_qstDataCache.Clear();
						LoerCache.DeleteCalcCache();
						if (!BerechnePersStelle())
							return false;

						Logger.Debug("Check Nettolohn Berechnungslohnart");
						// When the position names its own net wage type, that type's computed
						// amount replaces the target on every pass; a value of zero or less is an
						// error.
						int? nettolhoa = LoerCache.StelleStruct(StellenKey).nettolohnart;
						var lohnart = nettolhoa.HasValue ? MemLoa(nettolhoa.Value)?.dbetrag ?? 0 : 0;
						if (nettolhoa.HasValue)
						{
							if (lohnart <= 0)
								throw new BerechnungErrorException(BerechnungErrors.LOB_NL_CALC_FALSCHE_LOHNART, $"{nettolhoa}");

							Logger.Debug("Netto Berechnung auf Lohnartbasis berechnet " + nettolhoa + ":" + lohnart);
							_dNettoZielbetrag = lohnart;
						}

						double nettoAbweichung = _dNettoZielbetrag - _dNettoEffBetrag;

						// Within the precision the loop ends. Without _mBQstAufrechnen it first
						// runs one more full calculation with the caches cleared before breaking.
						if (Math.Abs(_dNettoEffBetrag - _dNettoZielbetrag) <= _dNettoGenauigkeit)
						{
							if (!_bPersNetto || _mBQstAufrechnen)
							{
								break;
							}
							_memLoa = GetLohnarten(ll);
							_qstDataCache.Clear();
							LoerCache.DeleteCalcCache();
							if (!BerechnePersStelle())
							{
								return false;
							}
							break;
						}

						// The difference accumulates into the rate of the compensation wage type;
						// for example, a target of 5000 against an effective 4800 adds 200, so the
						// next pass pays 200 more through that type, subject to its rounding.
						_dNettoAufrBetrag += nettoAbweichung;

					}
				}

				// Only regular runs check the gross: a gross of zero or less records
				// NULLBERECHNUNG but still counts as a completed calculation.
				if (!IsSpecialLL(ll))
				{
					if (_memLoa.TryGetValue(_bruttoLohn, out var bruttoLoa))
					{
						if (bruttoLoa.dbetrag <= 0)
						{
							_lohnLaufErrorDao.AddLohnlaufError(BerechnungErrors.NULLBERECHNUNG, null, PersKey, StellenKey, ll.Id);
							return true;
						}
					}
				}
			}
			catch (BerechnungErrorException bex)
			{
				// LoaKey still holds the wage type that was being calculated when the exception
				// was thrown, so the recorded error names it.
				Logger.Error(bex, "Berechnungsfehler: " + bex.Message + Environment.NewLine + bex.InnerException?.Message);
				_lohnLaufErrorDao.AddLohnlaufError(bex.BerechnungError, String.Format(Properties.Resources.Loer_Berechnen2_Lohnart__0___1_, LoaKey, bex.Details), PersKey, StellenKey, ll.Id);
				return false;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Unbekannter Fehler: " + ex.Message + Environment.NewLine + ex.InnerException?.Message);
				_lohnLaufErrorDao.AddLohnlaufError(BerechnungErrors.UNBEKANTER_FEHLER, String.Format(Properties.Resources.Loer_Berechnen2_Lohnart__0___1_, LoaKey, Properties.Resources.Loer_Berechnen_Unbekannter_Fehler), PersKey, StellenKey, ll.Id);
				return false;
			}

			return true;
		}

		/// <summary>
		/// A run built from a template counts as special; such runs use the template's wage-type
		/// list and skip the zero-gross check.
		/// </summary>
		private bool IsSpecialLL(LohnLaufStruct ll)
		{
			return ll.fk_template != null;
		}

		#region Loer.cs
		/// <summary>
		/// A missing FK_Lohnstatus counts as 0, so only an explicit status 3 marks the position as
		/// yearly-paid.
		/// </summary>
		private bool Jahresloehner()
		{
			return LoerCache.StelleStruct(StellenKey).FK_Lohnstatus.GetValueOrDefault() == (int) Lohnstatus.JAHR;
		}

		/// <summary>
		/// Must run before BerechnePersStelle enumerates _memLoa, because it adds entries to that
		/// SortedList, and adding during enumeration would throw.
		/// </summary>
		private void InsertFromVorerfassung()
		{
			Logger.Debug(" =>InsertFromVorerfassung");
			//
			foreach (sal_vorerfassung vor in _vorerfassungDao.DataFromStelle(StellenKey))
			{
				bool bIsEinheitNull, bIsAnsatzNull;
				double ansatz, einheit;

				// The validity window is applied only when both bounds are set; an item with one
				// bound or none always applies.
				if (vor.gueltig_von != null && vor.gueltig_bis != null)
				{
					if (Lohnlauf.Abrechnungsdatum < Convert.ToDateTime(vor.gueltig_von) || Lohnlauf.Abrechnungsdatum > Convert.ToDateTime(vor.gueltig_bis))
					{
						Logger.Debug($" =>Vorerfassung {vor.key_vorerfassung} nicht im Datumsbereich, ignorieren");
						continue;
					}
				}

				bIsAnsatzNull = bIsEinheitNull = false;

				einheit = ansatz = 0;
				if (vor.einheit == null)
				{
					bIsEinheitNull = true;
				}
				else
					einheit = (double)vor.einheit;

				if (vor.ansatz == null)
					bIsAnsatzNull = true;
				else
					ansatz = (double)vor.ansatz;

				LoaStruct loa = _lohnartDao.DataStru(vor.fk_lohnart);
				var key_vorerfassung = vor.key_vorerfassung;
				var bez = vor.Bezeichnung.SecureTrim();
				double new_key;

				// An item whose wage type is not in this run's list is ignored.
				LoaStruct cached = MemLoa(loa.Key_Lohnart);
				if (cached == null)
				{
					Logger.Debug($" =>Keine Lohnart {loa.Key_Lohnart} gefunden,ignorieren");
					continue;
				}

				new_key = loa.Key_Lohnart;
				Logger.Info($"====> key:{new_key}");
				// When the wage type's slot already carries a pre-entry, a new key is found by
				// stepping 0.1 until it is free, e.g. 1000 becomes 1000.1 and then 1000.2. The
				// extra entry therefore sorts right after the original. Rounding to four places
				// keeps repeated additions from drifting.
				if (cached.vorerfkey != -1)
				{
					do
					{
						new_key = Math.Round(new_key + 0.1, 4);
						Logger.Info($"====> new key:{new_key}");

					} while (_memLoa.ContainsKey(new_key));

					Logger.Info($"====> final key:{new_key}");

					_memLoa.Add(new_key, _lohnartDao.DataStru(vor.fk_lohnart));
					cached = MemLoa(new_key);
				}

				if (cached.vorerfkey == -1)
				{
					// Values are stored as invariant-culture strings because ansatz and einheit
					// are formulas that the parser evaluates later.
					if (!bIsAnsatzNull)
						cached.ansatz = Convert.ToString(ansatz, CultureInfo.InvariantCulture);
					if (!bIsEinheitNull)
						cached.einheit = Convert.ToString(einheit, CultureInfo.InvariantCulture);
					// A zero value in a field the wage type does not allow to be edited falls back
					// to the wage type's own formula.
					if (vor.ansatz == 0 && !Convert.ToBoolean(cached.b_ansatzenable))
						cached.ansatz = loa.ansatz;
					if (vor.einheit == 0 && !Convert.ToBoolean(cached.b_einheitenable))
						cached.einheit = loa.einheit;
					cached.vorerfkey = key_vorerfassung;
					if (!string.IsNullOrWhiteSpace(bez))
					{
						cached.Bezeichnung0 = bez;
						cached.Bezeichnung1 = bez;
						cached.Bezeichnung2 = bez;
						cached.Bezeichnung3 = bez;
					}

					//
					// Den Wert-Cache der Lohnart löschen, damit der gemän Vorerfassung erhöhte Lohn bei der Berechnung
					// berücksichtigt wird.
					//
					cached.IsValid = false;

					// These flags record which values the item left empty, separately from the
					// zero that was stored in their place.
					cached.bIsEinheitNULL = bIsEinheitNull;
					cached.bIsAnsatzNULL = bIsAnsatzNull;
				}
			}
		}

		/// <summary>
		/// Testet, ob eine Lohnart in Vorerfassung gefunden wird
		/// </summary>
		/// <param name="loa"></param>
		/// <returns></returns>
		private bool IstVorerfasst(int loa)
		{
			var cached = MemLoa(loa);
			// True only when the wage type is in the list and its slot has a pre-entry key other
			// than -1.
			var vorerfasst = !(cached == null || cached.vorerfkey == -1);
			if (vorerfasst)
			{
				Logger.Debug($"Lohnart {loa} ist vorerfasst");
				return vorerfasst;
			}
			Logger.Debug($"Lohnart {loa} ist nicht vorerfasst");
			return vorerfasst;
		}

		private SortedList<double, LoaStruct> GetLohnarten(LohnLaufStruct lohnlauf)
		{            
			Logger.Debug("Getting Lohnarten..");

			Lohnlauf.LohnlaufTyp lohnlaufType = lohnlauf.lohnlauftyp;            

			// Other run types get null, and the later enumeration of _memLoa depends on a non-null
			// list.
			switch (lohnlaufType)
			{
				case Lohnlauf.LohnlaufTyp.DEFAULT:
					if (lohnlauf.fk_template != null)
					{
						Logger.Debug(string.Format("Spez LL found mit id : {0}", lohnlauf.fk_template.Value));
						using (Session uow = new Session())
						{
							var lohnlaufLohnartenMappingList = _lohnlaufLohnartMappingDao.GetLohnartenMappings(uow, lohnlauf.fk_template.Value);
							return _lohnartDao.BerechDataSpezLL(lohnlaufLohnartenMappingList);
						} 
					}

                    Logger.Debug("Default LL found");
                    return _lohnartDao.BerechData(null);

				case Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS:
					Logger.Debug("JAHRESABSCHLUSS LL found");
					return _lohnartDao.BerechData(_isSalaerBezogenOrFAK);
			}
			return null;
		}

		private bool BerechnePersStelle(List<int> leistDritt = null)
		{
			Logger.Debug($" => Berechnen: pers {PersKey}, Stelle {StellenKey}");
            DateTime tempSavedABDatum = Lohnlauf.Abrechnungsdatum;
			// A person counts as subject to QST when Fk_qst is greater than 0; this decides
			// whether a QST model is built during the loop.
			bool bPersIstQst = Convert.ToInt32(LoerCache.MitarbeiterStruct(PersKey).Fk_qst) > 0;

            try
			{
				// The billing date is moved to the exit date only when that exit falls in the
				// billing month; the finally block restores it.
				if (_mBAustrittaufheben)
				{
					if (_mDtTechAustritt != DateTime.MinValue && _mDtTechAustritt.SameMonthAndYear(Lohnlauf.GetAbrechnungsDatum()))
					{
						Lohnlauf.Abrechnungsdatum = _mDtTechAustritt;
					}
				}

				
				//
				// Z.B. bei Jahreslöhner ist der frühest-mögliche Arbeitsbeginn jener des 1. Januar!
				//
				if (_mDtTechEintritt.Year < Lohnlauf.Abrechnungsdatum.Year)
				{
					_mDtTechEintritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);
				}

				if (_mDtTechAustritt == DateTime.MinValue || _mDtTechAustritt.Year > Lohnlauf.Abrechnungsdatum.Year)
				{
					_mDtTechAustritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 12, 31);
				}
				// Yearly-paid positions bill at 31 December of the saved billing year, or at
				// _mDtAustritt when the technical exit lies in an earlier year and _mDtAustritt is
				// set.
				if (Jahresloehner())
				{
					Logger.Debug(" => Jahreslöhner");
					Lohnlauf.Abrechnungsdatum = new DateTime(tempSavedABDatum.Year, 12, 31);
					if (_mDtTechAustritt == DateTime.MinValue || _mDtTechAustritt.Year < Lohnlauf.Abrechnungsdatum.Year)
					{
						if (_mDtAustritt != DateTime.MinValue)
						{
							Lohnlauf.Abrechnungsdatum = _mDtAustritt;
						}
					}
				}

				Logger.Debug($" => Abrechnungsdatum: {Lohnlauf.Abrechnungsdatum:dd-MM-yyyy}");
				Logger.Debug($" => TechEintritt: {_mDtTechEintritt:dd-MM-yyyy}");
				Logger.Debug($" => TechAustritt: {_mDtTechAustritt:dd-MM-yyyy}");
				// Wage-code history is read at the possibly shifted billing date, before any
				// formula runs.
				_histLc = LohncodeHistory.GetActualData(PersKey, Lohnlauf.Abrechnungsdatum, null);

				LoerCache.SetLcMappingCache(_lohncodeMaHistMappingDao.Load(XpoDefault.Session, _histLc?.Id));

				double _dBruttoAnsatz = 0;
				double dBruttoBetrag = 0;
				double _dBruttoVarianteBetrag = 0;

				double _dFAKSumme = 0; // FAK-Basen-Summe

				//
				// Schleife Lohnarten nach Lohnart sortiert
				//
				InsertFromVorerfassung();

                int iProgressStep = 0;
                bool beforeBruttoLohn = false;

				// Entries are visited in ascending key order, so an accumulator or sum holds only
				// the contributions of lower keys when a later wage type reads it.
				foreach (LoaStruct loa in _memLoa.Values)
				{
					Logger.Debug($"Lohnart {loa.Key_Lohnart}: wird berechnet");
                    // Progress is reported on every tenth wage type and on the last one.
                    if(ProgressChanged != null)
                    {
                        if(++iProgressStep % 10 == 0 || iProgressStep >= _memLoa.Count)
                        {
                            ProgressChanged(_memLoa.Count, iProgressStep);
                        } 
                    }

					// The QST model is built once per person, on the first wage type after the
					// gross type, so it sees the gross already computed; any service errors abort
					// the calculation.
					if (beforeBruttoLohn && bPersIstQst && _qstDataCache.TryGetValue(PersKey, out var cacheEntry) == false)
					{
						Logger.Debug("QST Model will be created");
						var qstModel = _qstModelService.Get(LoerCache.MitarbeiterStruct(PersKey), _memLoa);
                        _qstDataCache.Add(PersKey, qstModel);

                        if(_qstModelService.Errors.IsNotNullOrEmpty())
                        {
							throw new BerechnungErrorException(BerechnungErrors.QST_BERECHNUNG, string.Join(Environment.NewLine, _qstModelService.Errors.Select(x => x.Message)));
                        }
					}

					LoaKey = loa.Key_Lohnart;
					var gueltig = Gueltig(StellenKey, PersKey, loa, false);

					Logger.Debug($"Lohnart {loa.Key_Lohnart} ist gültig: {gueltig}");

					if (gueltig)
					{
						if (loa.vorerfkey == -1) // not a Vorerfassung
						{
							gueltig = !IstVorerfasst(LoaKey);
						}
					}

					// Pre-entered wage types listed for third-party workers are zeroed, and the
					// flag tells Berechnen to switch to net mode.
					if (leistDritt != null && leistDritt.Count > 0
						&& leistDritt.Contains(LoaKey)
						&& IstVorerfasst(LoaKey)
					   )
					{
						// Wir überspringen alle vorerfassten Lohnarten, die für Leih-Dritt-Arbeitnehmer gelten!
						gueltig = false;
						_bHatLeistDritter = true;
					}

					// A once-per-month wage type is skipped when a stored result for this person
					// and month exists, unless it came from a pre-entry.
					if (loa.OncePerMonth && loa.vorerfkey == -1 && AlreadyCalculated(loa, Lohnlauf.Abrechnungsdatum))
					{
						Logger.Debug(
							$"Lohnart OncePerMonth activated ,not in Vorerfassung and already calculated in {Lohnlauf.Abrechnungsdatum:MM.yyyy}-> don't calculate again"
						);
						gueltig = false;
					}

					if (!gueltig)
					{
						loa.deinheit = loa.dansatz = loa.dbetrag = 0;
						Logger.Debug("Lohnart ist NOK und wird nicht berechnet");
					}

					if (gueltig)
					{
						//
						// Nettoberechnung
						//
						if (LoaKey == _mSkNettoLoa)
						{
							loa.deinheit = 1;
							loa.dansatz = _dNettoAufrBetrag;
							loa.IsValid = true; // Do not recalc
						}
						//
						// Berechnung der Menge
						//
						double dBTEinheit = 0;

						if (!loa.IsValid)
						{
							string einheitWert = loa.einheit;
							Logger.Debug("Lohnart einheit formula:" + einheitWert);
							FormulaError error;
							// The unit formula is evaluated first and the rate formula only if
							// that worked. A parser error from either becomes a calculation
							// exception, and IsValid then caches the results for later references.
							dBTEinheit = Convert.ToDouble(_parser.TryGetValue(einheitWert, this, out error), CultureInfo.InvariantCulture);
							if (error == null)
							{
								string ansatzWert = loa.ansatz;
								Logger.Debug("Lohnart ansatz formula:" + ansatzWert);
								_dBruttoAnsatz = Convert.ToDouble(_parser.TryGetValue(ansatzWert, this, out error), CultureInfo.InvariantCulture);

								loa.dLoblaEinheit = dBTEinheit;
								loa.dLoblaAnsatz = _dBruttoAnsatz;
							}
							if (error != null)
							{
								throw new BerechnungErrorException(error.Message);
							}

							loa.IsValid = true;
						}
						else
						{
							dBTEinheit = loa.deinheit;
							_dBruttoAnsatz = loa.dansatz;
						}
						Logger.Debug($"Lohnart {loa.Key_Lohnart} ansatz:{_dBruttoAnsatz}");
						Logger.Debug($"Lohnart {loa.Key_Lohnart} einheit:{dBTEinheit}");
						//
						// Berechnung des Betrags
						//                        

						double dBetrag = dBTEinheit * _dBruttoAnsatz;

						// Products and factors below 0.00001 in absolute value are snapped to 0,
						// so rounding noise does not produce tiny postings or base contributions.
						if (Math.Abs(dBetrag) < 0.00001)
						{
							dBetrag = 0;
						}
						if (Math.Abs(dBTEinheit) < 0.00001)
						{
							dBTEinheit = 0;
						}
						if (Math.Abs(_dBruttoAnsatz) < 0.00001)
						{
							_dBruttoAnsatz = 0;
						}
						if (dBetrag != 0.0)
						{
							// Rounding applies only when a rounding mode or delta is set, and it
							// runs before the sign flip, so deductions are rounded on their
							// positive value.
							if (Convert.ToBoolean(loa.aufabrundungsdelta) || Convert.ToBoolean(loa.rundung))
							{
								dBetrag = RoundingService.Round(dBetrag, Convert.ToInt32(loa.rundung), Convert.ToDouble(loa.aufabrundungsdelta, CultureInfo.InvariantCulture)) ?? 0;
							}
						}
						//
						// Abzüge müssen wieder in negative Zahlen umgewandelt werden
						//
						if (Convert.ToBoolean(loa.b_abzug))
						{
							dBetrag = -dBetrag;
							//
							// Person darf keinen Abzug erhalten! Kann erst hier geprüft 
							// werden.
							//
							if (_mSkNettoLoa == loa.Key_Lohnart)
							{
								throw new BerechnungErrorException(
									BerechnungErrors.LOA_LEIST_DRITT_ABZUG,
									$"{loa.Key_Lohnart}"
								);
							}

						}
						loa.deinheit = dBTEinheit;
						loa.dansatz = _dBruttoAnsatz;
						loa.dbetrag = dBetrag;

						LoaStruct cachedLoa = null;
						// With b_pflichtahv set, the amount always goes to 91000. Only for a
						// non-adult and a non-deduction is it also added to 93000 and 93100.
						if (dBetrag != 0.00)
						{
							if (Convert.ToBoolean(loa.b_pflichtahv) && Erwachsen())
							{
								UpdateMemLoa(91000, dBetrag);
							}
							else
							{
								//
								// Bei Jugendlichen gibt es keinen Beitrag an den AHV-Ausgleich!
								//
								if (Convert.ToBoolean(loa.b_abzug) == false && Convert.ToBoolean(loa.b_pflichtahv) == true)
								{
									UpdateMemLoa(93000, dBetrag);
									UpdateMemLoa(93100, dBetrag);
								}
								if (Convert.ToBoolean(loa.b_pflichtahv))
								{
									UpdateMemLoa(91000, dBetrag);
								}
							}
						}

						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtalv))
							{
								UpdateMemLoa(91100, dBetrag);
							}
						}
						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtpk))
							{
								UpdateMemLoa(91200, dBetrag);
							}
						}
						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtkk))
							{
								UpdateMemLoa(91300, dBetrag);
							}
						}
						if (dBetrag != 0)
						{
							if (loa.IsBvgPflichtig)
							{
								UpdateMemLoa(91400, dBetrag);
							}
						}
						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtsuva))
							{
								UpdateMemLoa(91500, dBetrag);
							}
						}

						if (dBetrag != 0)
						{
                            if (Convert.ToBoolean(loa.b_pflichtuvgz)) 
							{ 
								UpdateMemLoa(91550, dBetrag);
                            }
						}
						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtktg))
							{
								UpdateMemLoa(91600, dBetrag);
							}
						}
						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtsteuer))
							{
								UpdateMemLoa(91950, dBetrag);
							}
						}

						// The amount is added to 92000's units and amount together with
						// _dFAKSumme, which is then reset to 0.
						if (_dFAKSumme != 0 || dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtsteuer))
							{
								cachedLoa = MemLoa(92000);
								if (cachedLoa != null)
								{
									double menge = cachedLoa.deinheit;
									menge += _dFAKSumme;
									menge += dBetrag;
									cachedLoa.deinheit = menge;
									cachedLoa.dbetrag = menge;
									_dFAKSumme = 0;
								}
							}
						}

						if (dBetrag != 0)
						{
							if (Convert.ToBoolean(loa.b_pflichtahv))
							{
								// When wage code 5001 is 0, an adult's amount goes to 93700;
								// otherwise to 93000. Non-adults add nothing here.
								if (LohnCode(5001, true) == 0)
								{
									if (Erwachsen())
									{
										UpdateMemLoa(93700, dBetrag);
									}
								}
								else
								{
									if (Erwachsen())
									{
										UpdateMemLoa(93000, dBetrag);
										cachedLoa = MemLoa(93000);
									}
								}
							}
						}

						// The entry for 93100 is overwritten with 91100 minus 93800 minus 93811,
						// each taken at its current value and counted as 0 when missing.
						if (loa.Key_Lohnart == 93100)
						{
							double dAHVAusg = MemLoa(93800)?.dbetrag ?? 0;
							double dJugendbonus = MemLoa(93811)?.dbetrag ?? 0;
							double dAHVBasis = MemLoa(91100)?.dbetrag ?? 0;
							cachedLoa = MemLoa(93100);
							if (cachedLoa != null)
							{
								cachedLoa.deinheit = dAHVBasis - dAHVAusg - dJugendbonus;
								cachedLoa.dbetrag = cachedLoa.deinheit;
							}
						}
						if (dBetrag != 0)
						{
							BildeBasen(loa.Key_Lohnart, dBetrag);
						}


						// The payout wage type takes the rounded running total of all counted
						// amounts up to its key, unless it is the net wage type itself.
						if (loa.Key_Lohnart == GetAuszahlungsLohnart() && GetAuszahlungsLohnart() != GetNettoLohn())
						{
							loa.deinheit = dBTEinheit = loa.dbetrag = RoundingService.Round(dBruttoBetrag, loa.rundung, loa.aufabrundungsdelta) ?? 0;
							loa.dLoblaEinheit = dBTEinheit;
							loa.dLoblaAnsatz = loa.dansatz = 1;
						}
						else if (loa.Key_Lohnart == GetNettoLohn())
						{
							// The net wage type takes the rounded running total of the amounts
							// before it; for example, 5000 in pay followed by a deduction of 300
							// gives 4700. That value becomes _dNettoEffBetrag, which the net loop
							// compares with the target.
							loa.dLoblaEinheit = loa.deinheit = loa.dbetrag = RoundingService.Round(_dBruttoVarianteBetrag, loa.rundung, loa.aufabrundungsdelta) ?? 0;
							_dNettoEffBetrag = loa.dLoblaEinheit;
							loa.dLoblaAnsatz = loa.dansatz = 1;

							_dNettoLohnSave = _dBruttoVarianteBetrag;
							if (!_mFirstTime && _mNettoLohn == 0)
							{
								_mNettoLohn = _dBruttoVarianteBetrag;
							}

							if (!_bPersNetto && Convert.ToBoolean(_mSkNettoLoa) && _dNettoZielbetrag == 0 && !_mFirstTime)
							{
								_dLoaBetrag = 0;
								_dLoaBetrag = -_dNettoEffBetrag;
								_dNettoZielbetrag = _dLoaBetrag + _dBruttoVarianteBetrag;
							}
						}
						else if (!Convert.ToBoolean(loa.b_nichtrechnen))
						{
							_dBruttoVarianteBetrag += dBetrag;
						}

						//
						// Steht das Programm auf der Brutto-Lohnart, dann den Betrag in die Brutto-Lohnart stellen
						if (loa.Key_Lohnart == GetBruttoLohn())
						{
							loa.dbetrag = loa.deinheit = dBruttoBetrag;
							loa.dLoblaEinheit = dBruttoBetrag;
							loa.dLoblaAnsatz = loa.dansatz = 1;

							if (Rentner())
							{
								BerechneRentner();
							}
							else
							{
								if (!Erwachsen())
								{
									//
									// Jugendlichenabzug (Begrenzung des erhaltenen AHV-Beitrages)
									//
									BerechneJugendlicher();
								}
							}
						}
						else if (!Convert.ToBoolean(loa.b_nichtrechnen))
						{
							dBruttoBetrag += dBetrag;
						}
					}


					// Set whether or not the gross type was valid, so the QST model is built on
					// the next wage type.
					if (loa.Key_Lohnart == GetBruttoLohn())
					{
						beforeBruttoLohn = true;
					}
				}

				var staff = LoerCache.StellenData(StellenKey);
				if (staff != null)
				{
					// The months of employment are recomputed and saved on every pass, including
					// each pass of the net loop.
					staff.Beschaeftigungsmonate = GetMonthsBetween(staff.Stelle_Eintritt, staff.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);
					staff.Save();
				}
			}
			finally
			{
				// Restored even on an exception, so the shifts for an exit or a yearly-paid
				// position never outlive this pass.
				Lohnlauf.Abrechnungsdatum = tempSavedABDatum;
			}
			return true;
		}

		private bool AlreadyCalculated(LoaStruct lohnart, DateTime abrechnungsdatum)
		{
			using (Session uow = new Session())
			{
				return _jahrDao.HasLohnartBeenAlreadyCalculated(uow, PersKey, abrechnungsdatum, lohnart.Key_Lohnart);
			}
		}

		private void UpdateMemLoa(int key, double betrag)
		{
			// A key not in the list is ignored. The amount follows the units, e.g. units 3000 plus
			// 500 set both to 3500.
			if (_memLoa.TryGetValue(key, out var lohnartResult))
			{
				lohnartResult.deinheit += betrag;
				lohnartResult.dbetrag = lohnartResult.deinheit;
			}
		}

		private void BerechneJugendlicher()
		{
			double dEinheiten91000 = Einheit(91000, true, false);
			double dEinheiten93000 = Einheit(93000, true, false);
			double dEinheiten93100 = Einheit(93100, true, false);
			// When the 93000 units exceed those of 91000, both 93000 and 93100 are capped at the
			// 91000 units, never below 0. Only entries that are currently non-zero are written;
			// for example, 91000 = 800 and 93000 = 1200 set both to 800.
			if (dEinheiten93000 > dEinheiten91000)
			{
				dEinheiten93000 = dEinheiten93100 = Math.Max(dEinheiten91000, 0);
				if (Einheit(93000, true, false) != 0)
				{
					LoaStruct cachedLoa = MemLoa(93000);
					if (cachedLoa != null)
					{
						cachedLoa.deinheit = cachedLoa.dbetrag = dEinheiten93000;
					}
				}
				if (Einheit(93100, true, false) != 0)
				{
					LoaStruct cachedLoa = MemLoa(93100);
					if (cachedLoa != null)
					{
						cachedLoa.deinheit = cachedLoa.dbetrag = dEinheiten93100;
					}
				}
			}
		}
		#endregion

        public bool Mann()
        {
            sal_mitarbeiter tmp = LoerCache.MitarbeiterData(PersKey);
            if (tmp != null && "M" == (tmp.FK_Anrede?.geschlecht.SecureTrim()))
                return (true);
            else
                return (false);
        }

    /// <summary>
    /// Returns the month of the newest non-zero gross-pay row of this position with Fixiert 49 for
    /// the cached run type. Rows are ordered by key, newest first. If none is found it returns 1.
    /// </summary>
    public int LetztBerechMonat()
    {
      var lohnlaufTyp = LoerCache.LohnlaufTyp;
      foreach (sal_jahr sal_jahr in Queryable.OrderByDescending<sal_jahr, int>(Queryable.Where<sal_jahr>(new XPQuery<sal_jahr>(XpoDefault.Session), t => t.FK_PersStelle.Key_MaStelle == this.StellenKey && t.Fixiert == 49 && t.FK_Lohnart == this.GetBruttoLohn() && t.FK_LohnLauf.lohnlauftyp == (int) lohnlaufTyp), t => t.Key_Jahr))
      {
        if (sal_jahr.Betrag != 0.0)
        {
          return sal_jahr.datum.Month;
        }
      }
      return 1;
    }
	}
}

/*
 * Decides whether each wage type applies to a position and a person, then writes the computed wage
 * entries as sal_jahr rows. Gueltig combines three checks: the person condition from
 * GueltigPerson, the position condition from GueltigStelle, and an optional free formula. Each
 * check is evaluated by _parser with this instance as context, so StellenKey and PersKey are set
 * before evaluation. Berechne, BerechneLohnLaufUI and BerechneJahresLohnlauf run Berechnen with
 * ValidateData or ValidateJahresAbschlussData; on success, Speichern persists the entries in
 * _memLoa. Condition results and lookups are shared through LoerCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.OperationResult;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Parser;

namespace MIVORIO.BIZ {
	public partial class Loer {
		/// <summary>
		///  Prüft ob die Lohnart bei der Berechnung mitberücksichtigt wird.
		/// </summary>
		/// <param name="stellenKey">Key-Parameter für die Maßgebende Stelle</param>
		/// <param name="ls">Stat-Field des Lohns</param>
		/// <returns>True=wird mitberücksichtigt</returns>
		private bool GueltigStelle(int stellenKey, LoaStruct ls) {
			// StellenKey is set before building the formula because this instance is passed to the
			// parser as evaluation context.
			StellenKey = stellenKey;

			var boolResult = true;
			string formel;
			object cachedResult;
			// A wage type without a first position field (lc_feld3 not positive) has no position
			// condition and always counts.
			if (ls.lc_feld3 > 0) {
				formel = string.Format("IF(LC_S({0})", ls.lc_feld3);
				string bedingung = formel;

				// Operator codes map as 0 to "==", 1 to ">=", 2 to "<=" and any other value to
				// "!=".
				if (ls.lc_operator3 != 0) {
					if (ls.lc_operator3 == 1) {
						formel = (bedingung + ">=");
					} else {
						if (ls.lc_operator3 == 2) {
							formel = (bedingung + "<=");
						} else {
							formel = (bedingung + "!=");
						}
					}
				} else {
					formel = (bedingung + "==");
				}

				bedingung = formel;
				formel = (bedingung + ls.lc_sollwert3);
				// The second field is appended only if it is set, a link type is set, and both its
				// operator and target value have values. Otherwise the condition tests only the
				// first field.
				if (ls.lc_feld4.GetValueOrDefault() != 0) {
					if (ls.lcverknuepfung3u4.GetValueOrDefault() != 0) {
						if (ls.lc_operator4.HasValue) {
							if (ls.lc_sollwert4.HasValue) {
								// Link type 1 joins with AND; any other nonzero value joins with
								// OR.
								if (ls.lcverknuepfung3u4 == 1) {
									formel += " && ";
								} else {
									formel += " || ";
								}

								formel = (formel + string.Format("LC_S({0})", ls.lc_feld4));
								string bedingung2 = formel;
								if (ls.lc_operator4 != 0) {
									if (ls.lc_operator4 == 1) {
										formel = (bedingung2 + ">=");
									} else {
										if (ls.lc_operator4 == 2) {
											formel = (bedingung2 + "<=");
										} else {
											formel = (bedingung2 + "!=");
										}
									}
								} else {
									formel = (bedingung2 + "==");
								}

								bedingung2 = formel;
								formel = (bedingung2 + ls.lc_sollwert4);
							}
						}
					}
				}

				// Example: lc_feld3=5, operator 1, target 10, then lc_feld4=7, link 1, operator 0,
				// target 3 give "IF(LC_S(5)>=10 && LC_S(7)==3,1,0)", which evaluates to 1 or 0.
				formel += ",1,0)";
				// The cache key is the formula text followed by the position key, so the same
				// condition is cached separately for each position.
				cachedResult = LoerCache.GetCache(formel + StellenKey);

				if (cachedResult != null) {
					boolResult = Convert.ToBoolean(cachedResult);
				} else {
					FormulaError errorCode;
					boolResult = Convert.ToBoolean(_parser.TryGetValue(formel, this, out errorCode));
					// The result is stored with a lifetime argument of 180, so later wage types
					// with an identical condition skip the parser.
					LoerCache.SetCache(formel + StellenKey, boolResult, 180);
				}
				Logger.Debug($"Stelle {stellenKey} ist  gültig: {boolResult}");
			} else {
				return true;
			}

			return boolResult;
		}

		/// <summary>
		/// 	Prüft ob die Lohnart bei der Berechnung mitberücksichtigt wird.
		/// </summary>
		/// <param name="lMitarbeiter">Personalkey-Parameter für den maßgebenden Person</param>
		/// <param name="ls">Stat-Field des Lohns</param>
		/// <returns>True=wird mitberücksichtigt</returns>
		private bool GueltigPerson(int lMitarbeiter, LoaStruct ls) {
			var boolResult = true;
			PersKey = lMitarbeiter;
			// Without a first person field (lc_feld1 not positive), the person condition is
			// treated as met.
			if (ls.lc_feld1 > 0) {
				string formel = string.Format("IF(LC_P({0})", ls.lc_feld1);
				string bedingung = formel;

				if (ls.lc_operator1 != 0) {
					if (ls.lc_operator1 == 1) {
						formel = (bedingung + ">=");
					} else {
						if (ls.lc_operator1 == 2) {
							formel = (bedingung + "<=");
						} else {
							formel = (bedingung + "!=");
						}
					}
				} else {
					formel = (bedingung + "==");
				}

				bedingung = formel;
				formel = (bedingung + ls.lc_sollwert1);
				// Unlike the position variant, only the second field and the link type are checked
				// here before appending. The operator and target are used even when they are
				// missing.
				if (ls.lc_feld2.GetValueOrDefault() != 0) {
					if (ls.lcverknuepfung1u2.GetValueOrDefault() != 0) {
						if (ls.lcverknuepfung1u2 == 1) {
							formel += " && ";
						} else {
							formel += " || ";
						}

						// The appended text has a leading space. Example: fields 2 and 4,
						// operators 0 and 3, targets 1 and 0, link 2 give "IF(LC_P(2)==1 ||
						// LC_P(4)!=0,1,0)".
						formel += " LC_P(";
						formel = (formel + ls.lc_feld2);
						formel += ")";
						string bedingung2 = formel;

						if (ls.lc_operator2 != 0) {
							if (ls.lc_operator2 == 1) {
								formel = (bedingung2 + ">=");
							} else {
								if (ls.lc_operator2 == 2) {
									formel = (bedingung2 + "<=");
								} else {
									formel = (bedingung2 + "!=");
								}
							}
						} else {
							formel = (bedingung2 + "==");
						}

						bedingung2 = formel;
						formel = (bedingung2 + ls.lc_sollwert2);
					}
				}

				formel += ",1,0)";

				// The cache key is the formula text plus the person key, keeping results separate
				// per person.
				var cachedResult = LoerCache.GetCache(formel + lMitarbeiter);

				if (cachedResult != null) {
					boolResult = Convert.ToBoolean(cachedResult);
				} else {
					FormulaError errorCode;
					boolResult = Convert.ToBoolean(_parser.TryGetValue(formel, this, out errorCode));
					LoerCache.SetCache(formel + lMitarbeiter, boolResult, 180);
				}
				Logger.Debug($"Person {lMitarbeiter} ist  gültig: {boolResult}");
			} else {
				return true;
			}

			return boolResult;
		}

		/// <summary>
		/// 	Prüft ob die Lohnart bei der Berechnung mitberücksichtigt wird.
		/// </summary>
		/// <param name="stellenKey">Stellenkey</param>
		/// <param name="lMitarbeiter">Personalkey-Parameter für den maßgebenden Person.</param>
		/// <param name="ls">Stat-Field des Lohns</param>
		/// <param name="LoaAuswahl">Boolean. Wenn die Lohnart explizit ausgewählt wurde, so muss diese Abfrage durchgeführt werden.</param>
		/// <returns>True=wird mitberücksichtigt.</returns>
		public bool Gueltig(int stellenKey, int lMitarbeiter, int loaKey, bool LoaAuswahl = false) => Gueltig(stellenKey, lMitarbeiter, _lohnartDao.DataStru(loaKey), LoaAuswahl);

		private bool Gueltig(int stellenKey, int lMitarbeiter, LoaStruct ls, bool LoaAuswahl = false) {
			StellenKey = stellenKey;
			PersKey = lMitarbeiter;
			// The code history and its mapping cache are loaded only when _histLc is null, so
			// later calls on this instance reuse the first person's history.
			if (_histLc is null) { 
				_histLc = LohncodeHistory.GetActualData(PersKey, Lohnlauf.Abrechnungsdatum);
				LoerCache.SetLcMappingCache(_lohncodeMaHistMappingDao.Load(XpoDefault.Session, _histLc?.Id));
			}

			var gueltig = true;
			var stelleGueltig = true;
			var personGueltig = true;
			var formelValid = true;

			// Status 0 always excludes the wage type, even when it was explicitly selected.
			if (ls.loastatus == 0) {
				Logger.Debug($"Lohnart {ls.Key_Lohnart} ist inaktiv");
				return false;
			}
			// Status 1 without a pre-entry (vorerfkey -1) is excluded unless the wage type was
			// explicitly selected via LoaAuswahl.
			if (!LoaAuswahl) {
				if (ls.loastatus == 1 && ls.vorerfkey == -1) {
					Logger.Debug($"Lohnart {ls.Key_Lohnart} ist inaktiv");
					return false;
				}
			}
			if (ls.lc_feld1 > 0) {
				personGueltig = GueltigPerson(PersKey, ls);
			}

			if (ls.lc_feld3 > 0) {
				stelleGueltig = GueltigStelle(StellenKey, ls);
			}

			// The free formula is evaluated only if it is longer than three characters. A shorter
			// non-blank formula leaves formelValid true for the combination below.
			if (ls.lc_individuell != null && !string.IsNullOrWhiteSpace(ls.lc_individuell) && ls.lc_individuell.Length > 3) {
				string formel = ls.lc_individuell;

				FormulaError errorCode;
				formelValid = Convert.ToBoolean(_parser.TryGetValue(formel, this, out errorCode));
			}
			// Link 1 requires both the position and person conditions; any other positive value
			// requires either. With no link, the person result wins when both fields are set,
			// because it is assigned last.
			if (ls.lcverknuepfungstelle > 0) {
				if (ls.lcverknuepfungstelle == 1) {
					gueltig = stelleGueltig & personGueltig;
				} else {
					gueltig = stelleGueltig | personGueltig;
				}
			} else {
				if (ls.lc_feld3 > 0) {
					gueltig = stelleGueltig;
				}
				if (ls.lc_feld1 > 0) {
					gueltig = personGueltig;
				}
			}

			// Example: person false, formula true, lcverknuepfungindividuell 2 gives true. With no
			// link and no person or position field, the formula alone decides.
			if (!string.IsNullOrWhiteSpace(ls.lc_individuell)) {
				if (ls.lcverknuepfungindividuell > 0) {
					if (ls.lcverknuepfungindividuell == 1) {
						gueltig = formelValid & gueltig;
					} else {
						gueltig = formelValid | gueltig;
					}
				} else if (ls.lc_feld3.GetValueOrDefault() <= 0 && ls.lc_feld1.GetValueOrDefault() <= 0) {
					gueltig = formelValid;
				}
			}

			return gueltig;
		}

		/// <summary>
		/// Reads the stored entries for a position in a payroll run. A run key of -1 selects the
		/// current run, and each entry is turned into the wage type structure with its amounts.
		/// </summary>
		public List<LoaStruct> GetData(int stellenKey, int lohnlaufKey = -1) {
			var returnList = new List<LoaStruct>();

			// Descriptions of pre-entries are read in the same session as the rows and disposed
			// with it.
			using (var jahresSession = new Session()) {
				var lohnLaufKey = Lohnlauf.AktuellerKey;
				if (lohnlaufKey != -1) {
					lohnLaufKey = lohnlaufKey;
				}

				var berechnungen = new XPCollection<sal_jahr>(jahresSession) {
					Criteria = CriteriaOperator.Parse("FK_PersStelle == " + stellenKey + " && FK_LohnLauf == " + lohnLaufKey)
				};
				foreach (var jahr in berechnungen) {
					var lohnlaufStruktur = _lohnartDao.DataStru(jahr.FK_Lohnart);
					lohnlaufStruktur.Key_Lohnart = jahr.FK_Lohnart;
					// A non-blank pre-entry description replaces the wage type's own description.
					if (jahr.fk_vorerfassung != -1) {
						var vorErfassung = Vorerfassung.Bezeichnung(jahr.fk_vorerfassung, true, jahresSession).SecureTrim();
						if (!string.IsNullOrWhiteSpace(vorErfassung)) {
							lohnlaufStruktur.SetBezeichnung(vorErfassung);
						}

					}
					// Unit, rate and amount are rounded to four decimals, e.g. 12.345678 becomes
					// 12.3457.
					lohnlaufStruktur.deinheit = Math.Round(jahr.Einheit, 4);
					lohnlaufStruktur.dansatz = Math.Round(jahr.Ansatz, 4);
					lohnlaufStruktur.dbetrag = Math.Round(jahr.Betrag, 4);
					returnList.Add(lohnlaufStruktur);
				}
				return returnList;
			}
		}

		/// <summary>
		/// 	Prüft ob zu diese Stelle fixierte Datensätze habe
		/// </summary>
		/// <param name="stellenKey"> Stelle-Key wird nur berücksichtigt wenn PersKey = -1 ist.</param>
		/// <param name="persKey"> PersKey überschreibt Stellen-Key</param>
		/// <returns> True : Fixierte Datensätze versrchiedenster art gefunden</returns>
		public bool IstFixiert(int stellenKey = -1, int persKey = -1) {
			var fixierte = new XPCollection<sal_jahr>(XpoDefault.Session);

			// A person key other than -1 filters by person and ignores the position key; both
			// filters are limited to the current run and to locked rows (Fixiert == 1).
			fixierte.Criteria = persKey == -1 ? CriteriaOperator.Parse(string.Format("FK_PersStelle == {0} && FK_LohnLauf == {1} && Fixiert == 1", stellenKey, Lohnlauf.AktuellerKey)) : CriteriaOperator.Parse(string.Format("FK_Pers == {0} && FK_LohnLauf == {1} && Fixiert == 1", persKey, Lohnlauf.AktuellerKey));

			return fixierte.Count != 0;
		}

		/// <summary>
		/// 	Prüft ob es nicht fixierte Datensätzte gibt
		/// </summary>
		/// <param name="StellenKey"></param>
		/// <returns> True : wenn irgendwo mindestens ein Kernpunkt nicht fixiert ist</returns>
		public bool HatNichtFixierteDaten(int StellenKey) {
			// Counts unlocked rows (Fixiert == 0) of the position in the current run; any such row
			// yields true.
			var nichtFixierte = new XPCollection<sal_jahr>(XpoDefault.Session) {
				Criteria = CriteriaOperator.Parse("FK_PersStelle == " + StellenKey + " && FK_LohnLauf == " + Lohnlauf.AktuellerKey
					                                 + " && Fixiert == 0")
			};
			return nichtFixierte.Count != 0;
		}

		/// <summary>
		/// 	Liest die für dieses Programm relevanten Konstanten aus der optionen ein.
		/// </summary>
		/// <returns></returns>
		private sal_optionen ReadOptionenKonstanten() {
			// The options record is fetched with key -1.
			return Optionen.Data(-1);
		}

		/// <summary>
		///  Schreiben des berechneten Wertes in die Tabelle sal_jahr
		/// </summary>
		/// <returns>Der geschehrieben Key-Index</returns>
		private int Speichern(int stellenKey, int persKey) {
			// Nothing is written when no wage entries are held in memory.
			if (_memLoa.IsNullOrEmpty()) {
				return 0;
			}
			var lohnArtMitBetragGefunden = false;
			StellenKey = stellenKey;
			PersKey = persKey;
			var lohnlaufKey = Lohnlauf.AktuellerKey;

			var dataTypJahresAuswertung = (List<int>)LoerCache.GetCache("JahrDataTypJahresAuswertung");
			if (dataTypJahresAuswertung == null) {
				dataTypJahresAuswertung = Lohnart.DataTypJa();
				LoerCache.SetCache("JahrDataTypJahresAuswertung", dataTypJahresAuswertung, 180);
			}

			// All new rows, lookups and the coordination records are handled in one session that
			// is disposed on return.
			using (var nestedUnitOfWork = new Session()) {
				var berechnungen = new List<sal_jahr>();
				// Keys are handed out consecutively from the next free key, e.g. 500, 501, 502 for
				// three entries.
				var yearKey = _jahrDao.GetNextKey(null);

				var firma = Firma.StandardFirmaData(nestedUnitOfWork);
				var mitarbeiter = nestedUnitOfWork.GetObjectByKey<sal_mitarbeiter>(persKey);
				var stelle = nestedUnitOfWork.GetObjectByKey<sal_xxmitarbeiterstelle>(stellenKey);
				var lLauf = nestedUnitOfWork.GetObjectByKey<sal_firmaLohnlaeufe>(Lohnlauf.AktuellerKey);
				var lperiode = LohnPeriode.GetLohnperiodeFromLL(Lohnlauf.AktuellerKey, nestedUnitOfWork);
				foreach (var objLaData in _memLoa.Values) {
					// An entry not marked always-visible is kept only in two cases. If b_betrag is
					// 1, it needs a nonzero amount. If b_betrag is 0, it needs a nonzero rate or
					// unit. Invalid entries are always skipped.
					if (!objLaData.IsValid
					    || (objLaData.b_immersichtbar != 1 && (objLaData.b_betrag != 1 || objLaData.dbetrag == 0) && (objLaData.b_betrag != 0 || (objLaData.dansatz == 0 && objLaData.deinheit == 0)))
					   ) {
						continue;
					}

					var berechnung = new sal_jahr(nestedUnitOfWork) {
						Key_Jahr = yearKey++,
						FK_Firma = firma,
						FK_Pers = mitarbeiter,
						FK_PersStelle = stelle,
					};
					int lohnArtKey;
					berechnung.FK_Lohnart = lohnArtKey = objLaData.Key_Lohnart;
					// Rows are saved only if at least one entry belongs to a wage type other than
					// gross or net wage. Rows holding only those two are discarded.
					if (!lohnArtMitBetragGefunden && lohnArtKey != GetBruttoLohn() && lohnArtKey != GetNettoLohn()) {
						lohnArtMitBetragGefunden = true;
					}

					berechnung.datum = lLauf.abrechnungsdatum;
					berechnung.Einheit = objLaData.deinheit;
					berechnung.Ansatz = objLaData.dansatz;
					// The amount is rounded with the wage type's rounding setting and rounding
					// delta before it is stored.
					berechnung.Betrag = Convert.ToDouble(RoundingService.Round(objLaData.dbetrag, objLaData.rundung, objLaData.aufabrundungsdelta), System.Globalization.CultureInfo.InvariantCulture);
					// New rows start unlocked ('0'), so IstFixiert does not count them.
					berechnung.Fixiert = '0';
					berechnung.FK_LohnLauf = lLauf;
					berechnung.FK_LohnPeriode = lperiode;
					berechnung.berechnetamEff = DateTime.Now;
					berechnung.fk_vorerfassung = objLaData.vorerfkey;
					berechnung.loblaeinheit = objLaData.deinheit != objLaData.dLoblaEinheit ? objLaData.deinheit : objLaData.dLoblaEinheit;
					berechnung.loblaansatz = objLaData.dLoblaAnsatz != objLaData.dansatz ? objLaData.dansatz : objLaData.dLoblaAnsatz;
					if (!string.IsNullOrWhiteSpace(objLaData.loblaeinheitbezeichnung0)) {
						// Unit and rate texts are trimmed and cut to at most ten characters.
						berechnung.loblaeinheittext = objLaData.loblaeinheitbezeichnung0.SecureTrim().Left(10);
					}
					if (!string.IsNullOrWhiteSpace(objLaData.loblaansatzbezeichnung0)) {
						berechnung.loblaansatztext = objLaData.loblaansatzbezeichnung0.SecureTrim().Left(10);
					}
					berechnung.fk_qst = LoerCache.MitarbeiterStruct(persKey).Fk_qst ?? 0;
					if (objLaData.b_abzug != null) {
						// Deductions (b_abzug 1) get factor -1; a missing deduction flag counts as
						// 1.
						berechnung.faktor = objLaData.b_abzug == 1 ? -1 : 1;
					} else {
						berechnung.faktor = 1;
					}

					berechnungen.Add(berechnung);
				}
				// Coordination records are created from the saved rows, the person's current code
				// history, the year-evaluation wage types and the wage type mappings.
				if (lohnArtMitBetragGefunden) {
					SaveBerechnungen(nestedUnitOfWork, lohnlaufKey, berechnungen);
					var lcHist = LohncodeHistory.GetActualData(persKey, Lohnlauf.Abrechnungsdatum, nestedUnitOfWork);
					var jahresauswertungs = Lohnart.DataTypJahresAuswertung(nestedUnitOfWork).ToList();
					var lohnartenMappings = Lohnart.GetLohnartenMappings(nestedUnitOfWork);
					_jahrBerKoordDao.Create(nestedUnitOfWork, lohnartenMappings, jahresauswertungs, lcHist.Id, berechnungen);
				}
				// The posting to the personnel master runs whether or not any rows were saved, and
				// the method always returns 0.
				VerbuchungimPersonalstamm(stellenKey, true);
				return 0;
			}
		}

		private void SaveBerechnungen(Session session, int lLoaKey, List<sal_jahr> berechnungen) {
			var firma = Firma.StandardFirmaData(session);
			var berechnungenInDB = session.Query<sal_jahr>().Where(t => t.Fixiert == '0' && t.FK_LohnLauf.key_Lohnlauf == lLoaKey && t.FK_Firma.key_firma == firma.key_firma).OrderBy(t => t.FK_Lohnart).ToList();
			var mappingsInDB = GetMappings(berechnungenInDB);
			var neueMappings = GetMappings(berechnungen);
			foreach (var cpn in neueMappings.Where(t => mappingsInDB.ContainsKey(t.Key))) {
				mappingsInDB.TryGetValue(cpn.Key, out var correspondingMatch);
				correspondingMatch?.Delete();
			}

			// The new rows are saved in the caller's session, together with any deletions made
			// above.
			session.Save(berechnungen);
		}

		/// <summary>
		/// Keys rows by person, position and wage type. ToDictionary throws if two rows share such
		/// a key.
		/// </summary>
		Dictionary<JahrBerechnungsKey, sal_jahr> GetMappings(List<sal_jahr> berechnungen) => berechnungen.ToDictionary(sal_jahr => new JahrBerechnungsKey(sal_jahr.FK_Pers.key_mitarbeiter, sal_jahr.FK_Lohnart, sal_jahr.FK_PersStelle.Key_MaStelle));

		/// <summary>
		/// 	Einstiegspunkt für Berechnungen.
		/// </summary>
		/// <param name="stellenKey">Die Anstellung die berchnet wird.</param>
		public void Berechne(int stellenKey, int persKey) {
			// Errors stored for this position are removed first, so only this calculation's errors
			// remain.
			_lohnLaufErrorDao.Delete(stellenKey);
			// Entries are written only when Berechnen reports success.
			if (Berechnen(Lohnlauf.LohnlaufTyp.DEFAULT, stellenKey, persKey, ValidateData, -1)) {
				Speichern(stellenKey, persKey);
			}
		}

		public void Stop() {
			// The flag is checked by BerechneLohnLaufUI after each person, so the current person
			// is always finished.
			_stop = true;
		}

		/// <summary>
		/// 	Zugriff auf das Jahreswerte Objekt mit von Jahreswerten.
		/// 	Führt erst die Drei pflicht Berechnungen aus.
		/// </summary>
		/// <returns></returns>
		// ReSharper disable once ReturnTypeCanBeNotNullable
		private Func<int, int, int, Maybe<bool, BerechnungErrors>> ValidateJahresAbschlussData => (stellenKey, persKey, lohnlaufKey) => {
			// Runs the checks in year-end mode with the flag set to true. An empty error list
			// yields a true result; otherwise the first error is returned as the error branch.
			var errorList = BerechneData(Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS, stellenKey, persKey, true, lohnlaufKey);
			return !errorList.Any() ? Maybe<bool, BerechnungErrors>.CreateWithResult(true) : Maybe<bool, BerechnungErrors>.CreateWithError(errorList[0]);
		};

		/// <summary>
		///  Berechnung der Löhne anhand der Dauerbezüge, Schnittstellenobjekten, Zahlungsrückständen, Steuerelementen, Vorschüssen und Lohnlaufrückständen
		///  Berechnungen der Auszahlungen
		/// </summary>
		/// <returns>Liste aller Fehler in der Berechnung</returns>
		public List<LohnLaufErrorDao.LohnlaufError> BerechneJahresLohnlauf(sal_firmaLohnlaeufe ll, List<StellPersKey> mitarbeiterStellen) {
			var stellAktuell = 0;

			// Clears all stored errors of this run before processing the positions.
			_lohnLaufErrorDao.DeleteAll(ll.key_Lohnlauf);
			var errors = new List<LohnLaufErrorDao.LohnlaufError>();
			foreach (var skr in mitarbeiterStellen) {
				// Reports the total count and the 1-based index of the current position, e.g. 3 of
				// 10.
				ProgressChangedAll?.Invoke(mitarbeiterStellen.Count, ++stellAktuell);
				var tmp = Mitarbeiter.Data(skr.PersKey);
				ProgressPersonChanged?.Invoke(tmp);
				if (Berechnen(Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS, skr.StellKey, skr.PersKey, ValidateJahresAbschlussData, ll.key_Lohnlauf)) {
					Speichern(skr.StellKey, skr.PersKey);
				} else {
					errors.Add(new LohnLaufErrorDao.LohnlaufError {FkLohnlauf = _lohnlaufDao.ByPk(ll.key_Lohnlauf), FkPers = Mitarbeiter.DataClass(skr.PersKey), FkPersStelle = MitarbeiterStelle.DataClass(skr.StellKey)});
				}
			}

			// Errors stored during the run are appended as well, so the result combines both
			// sources.
			errors.AddRange(_lohnLaufErrorDao.DataAll(ll.key_Lohnlauf).ToList().ConvertAll(s => new LohnLaufErrorDao.LohnlaufError {FkLohnlauf = s.FkLohnLaeufe, FkPers = s.FkMitarbeiter, FkPersStelle = s.FkMaStelle}));

			return errors;
		}

		/// <summary>
		/// Die mitarbeiter Qst Code History, gibt nur dann True zurück,
		/// wenn der Abrechnungsmodus Korrektur ist
		/// und NachzahlungAlsKorr im MitarbeiterQstCodes auch true ist.
		/// Wird für Abklärung der im VST auszuweisenden Brutto-Rückstellungen benötigt.<br/>
		/// Nur für der Jahresmodus benötigt.
		/// </summary>
		/// <returns>true, wen in der Jahres-Qst.</returns>
		public bool IstNachzahlungNachAustrittAlsKorrektur() {
			// Uses PersKey and StellenKey from the last calculation on this instance, so it must
			// be called after a person has been processed.
			var qstCode = _mitarbQstCodeHistDao.GetCurrentOrLastKnown(PersKey);
			if (qstCode == null || qstCode.FK_qst == 0) {
				return false;
			}
			var stelle = LoerCache.StelleStruct(StellenKey);
			var isJahresModell = _qstModelService.IsJahresModell(_cantonService.GetCantonShortName(qstCode.fk_kanton));
			var austrittaufhebenInStelle = Convert.ToBoolean(stelle.austrittaufheben);
			var nachzahlungAlsKorrekturInQstHistory = qstCode?.NachzahlungAlsKorr ?? false;

			// True only when all three hold: the position lifts the exit, the QST history marks
			// back payments as corrections, and the canton does not use the yearly model. A
			// missing QST code or FK_qst 0 returns false earlier.
			return austrittaufhebenInStelle && nachzahlungAlsKorrekturInQstHistory && !isJahresModell;
		}

		/// <summary>
		///  Berechnung der Löhne anhand der Dauerbezüge, Schnittstellenobjekten, Zahlungsrückstände, Steuerelementen, Vorschüssen und Lohnlaufrückständ
		/// </summary>
		/// <returns>True wenn keine Fehler auftraten während der Berechnungen.</returns>
		public bool BerechneLohnLaufUI(List<PersBrowserStruct> mitarbeiterList, int lohnlaufKey = -1) {
			var stellAktuell = 0;
			// The stop flag is reset so a previous Stop does not end this batch.
			_stop = false;
			_lohnLaufErrorDao.DeleteAll(-1);

			var success = true;
			foreach (var persStr in mitarbeiterList) {
				// Progress is reported before processing, with the 0-based count of persons
				// already done.
				ProgressChangedAll?.Invoke(mitarbeiterList.Count, stellAktuell);
				ProgressPersBrowserStartCalc?.Invoke(persStr);
				// Each person is calculated for their current position using the run key from
				// LoerCache.
				var stellstr = _mitarbeiterStelleDao.GetAktuelleStelle(persStr.key_mitarbeiter);
				var lohnLaufKey = LoerCache.LohnlaufKey;
				var currentSuccess = Berechnen(Lohnlauf.LohnlaufTyp.DEFAULT, stellstr.Key_MaStelle, persStr.key_mitarbeiter, ValidateData, lohnlaufKey);
				if (currentSuccess) {
					Speichern(stellstr.Key_MaStelle, persStr.key_mitarbeiter);
				}
				// One failed person makes the whole batch return false, but the following persons
				// are still calculated.
				success &= currentSuccess;
				ProgressPersBrowserEndCalc?.Invoke(persStr);
				stellAktuell++;
				// A Stop request ends the loop only after the current person has been saved and
				// reported.
				if (_stop) {
					break;
				}
			}
			return success;
		}

		/// <summary>
		/// 	Zugriff auf das Löhn pflicht Objekt.
		/// 	Führt erst die Drei pflicht Berechnungen aus.
		/// </summary>
		/// <returns></returns>
		// ReSharper disable once ReturnTypeCanBeNotNullable
		private Func<int, int, int, Maybe<bool, BerechnungErrors>> ValidateData => (stellenKey, persKey, lohnlaufKey) => {
			// Same as the year-end check, but in default mode with the flag false.
			var errorList = BerechneData(Lohnlauf.LohnlaufTyp.DEFAULT, stellenKey, persKey, false, lohnlaufKey);
			return !errorList.Any() ? Maybe<bool, BerechnungErrors>.CreateWithResult(true) : Maybe<bool, BerechnungErrors>.CreateWithError(errorList[0]);
		};

    public virtual double GetLohnartBetrag(sal_mitarbeiter mitarbeiter, sal_firma firma, int lLoaKey)
    {
      // The key uses LoaKey, not lLoaKey, so calls for other salary types of one employee can
      // share a cached total.
      var cacheKey = $"loaBetrag_{mitarbeiter.key_mitarbeiter}_{LoaKey}_{LoerCache.LohnlaufTyp}";

      if (LoerCache.TryGetValue(cacheKey, out double cachedResult))
      {
        return cachedResult;
      }

      // Only released amounts of the same payroll-run type and company count toward the total.
      var gesLohnQuery = new XPQuery<sal_jahr>(XpoDefault.Session)
        .Where(t => t.FK_Pers.key_mitarbeiter == mitarbeiter.key_mitarbeiter
                         && t.Fixiert == (int)AmountState.Released
                         && t.FK_Lohnart == lLoaKey
                         && t.FK_Firma.key_firma == firma.key_firma
                         && t.FK_LohnLauf.lohnlauftyp == (int)LoerCache.LohnlaufTyp)
                         
        .OrderBy(t => t.FK_Lohnart);

      var dGesLohn = gesLohnQuery.Sum(x => x.Betrag);

      LoerCache.SetCache(cacheKey, dGesLohn);

      return dGesLohn;
    }

    public static double GetGespeicherterLoaBetrag(int lMaKey, int lLoaKey)
    {
      var cacheKey = $"loaBetragSaved_{lMaKey}_{lLoaKey}_{LoerCache.LohnlaufTyp}";

      if (LoerCache.TryGetValue(cacheKey, out double cachedResult))
      {
        return cachedResult;
      }

      // Same total as GetLohnartBetrag, but always for the default company.
      var gesLohnQuery = new XPQuery<sal_jahr>(XpoDefault.Session)
                  .Where(t => t.FK_Pers.key_mitarbeiter == lMaKey
                              && t.Fixiert == (int)AmountState.Released
                              && t.FK_Lohnart == lLoaKey
                              && t.FK_Firma.key_firma == Firma.StandardFirmaData().key_firma
                              && t.FK_LohnLauf.lohnlauftyp == (int)LoerCache.LohnlaufTyp)
                  .OrderBy(t => t.FK_Lohnart);

      var dGesLohn = gesLohnQuery.Sum(x => x.Betrag);

      LoerCache.SetCache(cacheKey, dGesLohn);

      return dGesLohn;
    }
	}
}

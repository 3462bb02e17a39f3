/*
 * Builds and maintains posting entries in sal_jahrfibu for one payroll run under a fibu
 * configuration, together with the configuration and reference data they depend on, by composing
 * SQL text and running it through XpoDefault.Session. StartLaufUI is the main path: it reads the
 * configuration, walks each not yet posted Stelle of the run, resolves Soll and Haben accounts and
 * cost centres for every posted wage row, writes entries through Schreibe, spreads entries that
 * lack a cost centre, and then runs the rounding passes and the free-text update. The check
 * methods (IsKontierungPossible, HatDaten, IsKontierungKopierenPossible and the two balance
 * checks) read state before a posting run or a copy, while the delete, copy and fix methods
 * remove, carry over or lock data per configuration or per run. Shared state is the static stop
 * flag and the net wage and payment wage type numbers resolved in the constructor, and several
 * queries filter by the current firm from SessionManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using Commons;
using Commons.Service;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Fibu.API;
using MIVORIO.BIZ.Fibu;
using MIVORIO.BIZ.Model;

using StructureMap;

namespace MIVORIO.BIZ {
	/// <summary>
	/// Apart from the injected data objects and the fibu service chosen at construction there are
	/// no instance fields that change; the working values of a posting run live in locals of
	/// StartLaufUI, and only the static stop flag is shared across calls.
	/// </summary>
	[Singleton]
	public class RWManager {
		public delegate void ProgressValue(int max, int pos, string progressText);
		/// <summary>
		/// Static, so it is shared by every instance. StartLaufUI sets it to false before the
		/// Stelle loop and checks it at the top of each pass; once it is true the loop breaks, yet
		/// the rounding passes and the free-text update after the loop still run over what was
		/// written so far.
		/// </summary>
		static bool _stop;  // StartLaufUI...used for progress exit!
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		#region Private Product Members
		/// <summary>
		/// Wage type numbers for the net wage and for the payment, resolved once in the constructor
		/// through SwissdecDef for LohnartenDef.österreich; the checks and StartLaufUI compare wage
		/// type keys against them to find net wage rows and the payment configuration.
		/// </summary>
		private readonly int NETTOLOHN;
		private readonly int AUSZAHLUNGSLOHNART;
		private readonly Optionen _optionenDao;
		private readonly Lohnlauf _lohnlaufDao;
		private readonly FibuConfigBasis _fibuConfigBasis;
		private readonly IFibuService _fibuService;
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Stores the injected data objects and picks the fibu service from the option structure
		/// returned by optionenDao.DataStru(); DeleteBelegTopal and VerbucheInTopal hand their work
		/// to that service, while every other method sends SQL straight to XpoDefault.Session.
		/// </summary>
		public RWManager(Lohnlauf lohnlaufDao, FibuConfigBasis fibuConfigBasis, Optionen optionenDao) {

			NETTOLOHN = SwissdecDef.GetLohnart(LohnartenDef.österreich, SwissdecDef.LohnartTyp.NETTO);
			AUSZAHLUNGSLOHNART = SwissdecDef.GetLohnart(LohnartenDef.österreich, SwissdecDef.LohnartTyp.AUSZAHLUNGSART);
			_lohnlaufDao = lohnlaufDao;
			_fibuConfigBasis = fibuConfigBasis;
			_optionenDao = optionenDao;
			_fibuService = FibuServiceProvider.GetFibuService(_optionenDao.DataStru());
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Answers whether configuration lConfigKey already holds wage type rows. The UNION ALL
		/// yields one value per table (config-keyed tables, run-keyed tables, cost views 3 and 4,
		/// and posted entries), each the highest matching key or 0. Only the value in the first
		/// result row is converted and returned, so a nonzero key there reads as true, and 0, a
		/// null result or an empty result read as false.
		/// </summary>
		public bool IsKontierungKopierenPossible(int lConfigKey, int lLohnlaufKey) {
			// gibt es Daten im Zielsystem
			// ansonsten mît sal_fibuconfigloa beginnen(ist immer vorhanden)
			string bstrSQL = $"select isnull(max(sal_fibuconfigloa.fk_config),0) AS Vorhanden from sal_fibuconfigloa where fk_config = {lConfigKey} ";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_fibuconfigorganisation.fk_config),0) AS Vorhanden from " +
				$"sal_fibuconfigorganisation where fk_config = {lConfigKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_fibuconfigstelle.fk_config),0) AS Vorhanden from " +
				$"sal_fibuconfigstelle where fk_config = {lConfigKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_kostenstellen.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_kostenstellen where fk_lohnlauf = {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_fibukonto.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_fibukonto where fk_lohnlauf =  {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_kstsichtweisen.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_kstsichtweisen where sichtweise = 3 and fk_lohnlauf =  {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_kstsichtweisen.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_kstsichtweisen where sichtweise = 4 and fk_lohnlauf =  {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_organisationscodes.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_organisationscodes where fk_lohnlauf =  {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_kstverteilung.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_kstverteilung where fk_lohnlauf =  {lLohnlaufKey}";
			bstrSQL += $" \n UNION ALL select isnull(max(sal_mitarbeiterorgcodes.fk_lohnlauf),0) AS Vorhanden from " +
				$"sal_mitarbeiterorgcodes where fk_lohnlauf = {lLohnlaufKey} ";
			// TOPAL: Wenn schon kontiert wurde, dann darf die Konfiguration nicht kopiert werden.
			bstrSQL += $" \n UNION ALL select isnull(max(sal_jahrfibu.fk_konfigfibu),0) AS Vorhanden from " +
				$"sal_jahrfibu where fk_konfigfibu = {lConfigKey}";

			// ResultSet[0] holds the whole UNION; the null and empty checks return false before
			// any conversion is attempted.
			SelectedData vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			return vtResult?.ResultSet != null &&
			       vtResult.ResultSet[0].Rows.Any() &&
			       Convert.ToBoolean(vtResult.ResultSet[0].Rows[0].Values[0]);
		}

		/// <summary>
		/// Returns the open balance on the pass-through account for a run: the sum of Soll-side
		/// amounts ('S') and the sum of Haben-side amounts ('H') from the view sal_vrACC01500,
		/// subtracted and made absolute. Example: S totals 5000.00 and H totals 4980.00 give 20.00.
		/// A side with no rows has a null sum, which leaves that side at 0. Being static, it reads
		/// through the default session and needs no instance.
		/// </summary>
		public static double IstDurchlaufKontoAusgelichen(int lLohnlaufKey, int durchlaufKonto) {
			//Diese Methode wird verwendet um zu prüfen ob noch ein offener Betrag auf dem Durchlaufkonto steht.
			// Summe aller S-Seite
			double dHaben = 0;
			double dSoll = 0;
			string bstrSQL = $"SELECT SUM(Amount) FROM sal_vrACC01500 WHERE (sal_vrACC01500.ParRunKey = {lLohnlaufKey} AND FibuKey = {durchlaufKonto} AND SHTyp ='S')";
			SelectedData vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			// A missing first result returns -1, a value no absolute difference can take, so
			// callers can tell it apart from a true balance of 0.
			if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()) {
				return -1;
			}
			object value = vtResult.ResultSet[0].Rows[0].Values[0];
			if (value != null) {
				dSoll = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			bstrSQL = $"SELECT SUM(Amount) FROM sal_vrACC01500 WHERE (sal_vrACC01500.ParRunKey = {lLohnlaufKey} AND FibuKey = {durchlaufKonto} AND SHTyp ='H')";
			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()) {
				// When the Haben query gives no result, the Soll total alone is returned, since
				// the Haben side is still 0.
				return Math.Abs(dSoll - dHaben);
			}
			value = vtResult.ResultSet[0].Rows[0].Values[0];
			if (value != null) {
				dHaben = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			return Math.Abs(dSoll - dHaben);
		}

		/// <summary>
		/// Compares a given balance difference with the Soll-side total booked on the pass-through
		/// account for the payment wage type. difference receives saldodifferenz minus that total,
		/// and the result is true when it exceeds 0.1. Example: saldodifferenz 250.00 and a payment
		/// total of 249.95 give 0.05 and false; a payment total of 200.00 gives 50.00 and true.
		/// </summary>
		public static bool IsDifferenceGreaterAsPayementAccount(int llkey, int durchlaufKonto, double saldodifferenz, out double difference) {
			int loa = SwissdecDef.GetLohnart(LohnartenDef.österreich, SwissdecDef.LohnartTyp.AUSZAHLUNGSART);
			Logger.Debug($"Checking saldo payment account {loa}");
			string bstrSQL = "SELECT SUM(Amount) FROM sal_vrACC01500 WHERE (" +
				$"sal_vrACC01500.ParRunKey = {llkey} AND FibuKey = {durchlaufKonto} AND SHTyp ='S' AND SalCodeKey = {loa})";
			SelectedData vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			double dSaldo = 0;
			if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Any()) {
				object value = vtResult.ResultSet[0].Rows[0].Values[0];
				// The sum is taken only when the provider returns it as a double; any other type
				// or a null sum leaves dSaldo at 0, so the whole saldodifferenz then counts as the
				// difference.
				if (value is double) {
					double tmp = (double)value;
					Logger.Debug($"Saldo Payment account {loa}:{tmp}");
					dSaldo = tmp;
				}
			}
			difference = saldodifferenz - dSaldo;
			Logger.Debug($"Delta:{difference}");
			return difference > 0.1;
		}


		/// <summary>
		/// Runs one precondition check of the posting wizard, chosen by art. Bewegungsdaten,
		/// Kontierungsloa and Loakonto fail (false) when their query finds no row; Ausstehend fails
		/// only when it does find rows, namely employees whose net wage has no payment.
		/// TopalZwingend and any value not listed end in true.
		/// </summary>
		public bool IsKontierungPossible(int lConfigKey, int lLohnlaufKey, RWWizardPruefung art) {
			string bstrSQL = string.Empty;
			SelectedData vtResult = null;
			switch (art) {
				case RWWizardPruefung.Bewegungsdaten:
					// prüfen ob ein sinnvoller LL vorhanden ist
					bstrSQL = $"SELECT DISTINCT sal_jahr.key_jahr FROM sal_jahr WHERE sal_jahr.fk_lohnlauf = {lLohnlaufKey} ";
					vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()){
						return false;
					}
					break;
				case RWWizardPruefung.Kontierungsloa:
					//prüfen ob Lohnarten vorhanden sind die kontiert werden
					bstrSQL = "SELECT sal_fibuconfigloa.fk_loa FROM sal_fibuconfigloa " +
						$"WHERE (sal_fibuconfigloa.fk_config = {lConfigKey}  AND sal_fibuconfigloa.kontierung = 1)";

					vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()){
						return false;
					}

					break;
				case RWWizardPruefung.Ausstehend:
					// prüfen ob es für alle MA wo Auszahlungen vorhanden sind, auch Zahlungen vorliegen
					bstrSQL = $"SELECT za_zwingend FROM sal_optionen WHERE fk_firma = {SessionManager.Current.Firma}";
					// The za_zwingend option of the current firm gates this check: no option row,
					// a null value or 0 all pass at once without looking at the run.
					vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()){
						return true;
					}

					Object obj = vtResult.ResultSet[0].Rows[0].Values[0];
					if (obj == null){
						return true;
					}
					if (Convert.ToInt32(obj) == 0){
						return true;
					}

					//checke ob es MAs gibt wo eine Nettozahlungen nicht abgelegt wurde
					bstrSQL = "SELECT DISTINCT sal_jahr.Key_Jahr FROM sal_jahr " +
						$"WHERE sal_jahr.FK_Firma = {SessionManager.Current.Firma}" +
						$" AND sal_jahr.Fixiert = '0' AND sal_jahr.FK_Lohnart = {NETTOLOHN} AND sal_jahr.fk_lohnlauf = {lLohnlaufKey} " +
						" AND sal_jahr.FK_Pers NOT IN (" +
						"  SELECT sal_jahrauszahlung.fk_mitarbeiter FROM sal_jahrauszahlung " +
						$"  WHERE sal_jahrauszahlung.fk_firma = {SessionManager.Current.Firma} " +
						$"  AND sal_jahrauszahlung.fk_lohnlauf = {lLohnlaufKey} )";
					// Any row here is an unfixed net wage row of the run for an employee with no
					// payment row in the same run and firm, so a single hit makes the check fail.
					vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Any()){
						return false;
					}

					break;
				case RWWizardPruefung.Loakonto:
					// prüfen ob überall ein Haben konto eingegeben ist
					bstrSQL = "SELECT sal_fibuconfigloa.fk_fibuhaben FROM sal_fibuconfigloa " +
						$"WHERE (sal_fibuconfigloa.fk_config = {lConfigKey}" +
						$" AND sal_fibuconfigloa.fk_loa = {AUSZAHLUNGSLOHNART} " +
						"  AND sal_fibuconfigloa.fk_fibuhaben IS NOT NULL)";

					// Only the payment wage type is checked: the configuration passes when its
					// sal_fibuconfigloa row for AUSZAHLUNGSLOHNART has a non-null fk_fibuhaben.
					vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()){
						return false;
					}
					break;
				// Returns true at once without any query.
				case RWWizardPruefung.TopalZwingend:
					return true;
			}
			return true;
		}

		/// <summary>
		/// Tells whether one kind of posting data exists: config-keyed kinds look up lConfigKey,
		/// run-keyed kinds look up lLohnlaufKey. Each query yields the highest matching key or 0
		/// through isnull(max(...)), so the boolean conversion of that key is the answer; a stored
		/// key of 0 would read as no data.
		/// </summary>
		public bool HatDaten(int lConfigKey, int lLohnlaufKey, RWKontierungsArten art) {
			string bstrSQL = string.Empty;
			switch (art) {
				case RWKontierungsArten.lohnarten:
					// Lohnarten KTO
					bstrSQL = $"select isnull(max(sal_fibuconfigloa.fk_config),0) AS Vorhanden from sal_fibuconfigloa where fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.buchungskreiseloa:
					// LOHNKREIS Lohncodeorg
					bstrSQL = $"select isnull(max(sal_fibuconfigorganisation.fk_config),0) AS Vorhanden from sal_fibuconfigorganisation where fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.buchungskreisestelle:
					// Stelle
					bstrSQL = $"select isnull(max(sal_fibuconfigstelle.fk_config),0) AS Vorhanden from sal_fibuconfigstelle where fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.kostenstelle:
					//Kostenstellen
					bstrSQL = $"select isnull(max(sal_kostenstellen.fk_lohnlauf),0) AS Vorhanden from sal_kostenstellen where fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.fibukonto:
					//Fibukonten
					bstrSQL = $"select isnull(max(sal_fibukonto.fk_lohnlauf),0) AS Vorhanden from sal_fibukonto where fk_lohnlauf =  {lLohnlaufKey}";
					break;
				case RWKontierungsArten.fibukontoSicht3:
					// Sicht 3
					bstrSQL = $"select isnull(max(sal_kstsichtweisen.fk_lohnlauf),0) AS Vorhanden from sal_kstsichtweisen where sichtweise = 3 and fk_lohnlauf =  {lLohnlaufKey}";
					break;
				case RWKontierungsArten.fibukontoSicht4:
					// Sicht 4
					bstrSQL = $"select isnull(max(sal_kstsichtweisen.fk_lohnlauf),0) AS Vorhanden from sal_kstsichtweisen where sichtweise = 4 and fk_lohnlauf =  {lLohnlaufKey}";
					break;
				case RWKontierungsArten.buchungskreisBasis:
					//OrgDefinition
					bstrSQL = $"select isnull(max(sal_organisationscodes.fk_lohnlauf),0) AS Vorhanden from sal_organisationscodes where fk_lohnlauf =  {lLohnlaufKey}";
					break;
				case RWKontierungsArten.kostenstellenverteilung:
					//Stellendefinition
					bstrSQL = $"select isnull(max(sal_kstverteilung.fk_lohnlauf),0) AS Vorhanden from sal_kstverteilung where fk_lohnlauf =  {lLohnlaufKey}";
					break;
				case RWKontierungsArten.buchungskreise:
					// OrgCode zu Stelle
					bstrSQL = $"select isnull(max(sal_mitarbeiterorgcodes.fk_lohnlauf),0) AS Vorhanden from sal_mitarbeiterorgcodes where fk_lohnlauf =  {lLohnlaufKey}";
					break;
			}
			SelectedData vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any()){
				return false;
			}

			return Convert.ToBoolean(vtResult.ResultSet[0].Rows[0].Values[0]);
		}

		/// <summary>
		/// Deletes one kind of posting data for a configuration or a run, using the same table and
		/// key pairing as HatDaten, and reports progress at 10 and at 100 around the single
		/// statement. It returns 0 once the statement has run, whatever the number of deleted rows.
		/// </summary>
		public int DeleteKontierungsDaten(int lConfigKey, int lLohnlaufKey, RWKontierungsArten art,
			Action<int, int, string> progressAction) {

			if (progressAction != null) {
				progressAction(10, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}
			string bstrSQL = string.Empty;

			switch (art) {
				case RWKontierungsArten.lohnarten:
					// Lohnarten KTO
					bstrSQL += $"DELETE FROM sal_fibuconfigloa WHERE fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.buchungskreiseloa:
					// LOHNKREIS Lohncodeorg
					bstrSQL += $"DELETE FROM sal_fibuconfigorganisation WHERE fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.buchungskreisestelle:
					// Stelle
					bstrSQL += $"DELETE FROM sal_fibuconfigstelle WHERE fk_config = {lConfigKey}";
					break;
				case RWKontierungsArten.kostenstelle:
					//Kostenstellen
					bstrSQL += $"DELETE FROM sal_kostenstellen WHERE fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.fibukonto:
					//Fibukonten
					bstrSQL += $"DELETE FROM sal_fibukonto WHERE fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.fibukontoSicht3:
					// Sicht 3
					bstrSQL += $"DELETE FROM sal_kstsichtweisen WHERE sichtweise = 3 and fk_lohnlauf = {lLohnlaufKey} ";
					break;
				case RWKontierungsArten.fibukontoSicht4:
					// Sicht 4
					bstrSQL += $"DELETE FROM sal_kstsichtweisen WHERE sichtweise = 4 and fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.buchungskreisBasis:
					//OrgDefinition
					bstrSQL += $"DELETE FROM sal_organisationscodes WHERE fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.kostenstellenverteilung:
					//Stellendefinition
					bstrSQL += $"DELETE FROM sal_kstverteilung WHERE fk_lohnlauf = {lLohnlaufKey}";
					break;
				case RWKontierungsArten.buchungskreise:
					// OrgCode zu Stelle
					bstrSQL += $"DELETE FROM sal_mitarbeiterorgcodes WHERE fk_lohnlauf = {lLohnlaufKey}";
					break;
			}

			// ExecuteQuery is used for the DELETE, so no affected row count is read here and the
			// caller receives 0.
			XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (progressAction != null) {
				progressAction(100, 100, Properties.Resources.RWManager_DeleteKontierungsDaten_Verarbeitung_beendet___);
			}

			return 0;
		}

		/// <summary>
		/// Removes posted entries from sal_jahrfibu. A configuration key takes precedence over a
		/// run key: with lConfigKey set, all entries of that configuration go; otherwise, with
		/// lLohnlaufKey set, entries are found through the run of their sal_jahr row. Returns the
		/// affected row count reported by ExecuteNonQuery.
		/// </summary>
		public int DeleteKontierungslauf(Action<int, int, string> progressAction, int lConfigKey = -1, int lLohnlaufKey = -1) {
			if (progressAction != null){
				progressAction(10, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}
			string bstrSQL = string.Empty;

			if (lConfigKey != -1){
				// Delete Kontierung
				bstrSQL = $"DELETE FROM sal_jahrfibu WHERE sal_jahrfibu.FK_KonfigFibu = {lConfigKey}";
			}
			else if (lLohnlaufKey != -1){
				// löschen der Daten aller lLohnlaufKey
				bstrSQL = "DELETE sal_jahrfibu FROM sal_jahrfibu " +
					"INNER JOIN sal_jahr ON sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr " +
					$"WHERE sal_jahr.fk_lohnlauf = {lLohnlaufKey}";
			}
			// The final progress call sits in finally, so the UI receives the end message even
			// when the statement throws; the exception still propagates to the caller.
			try {
				return XpoDefault.Session.ExecuteNonQuery(bstrSQL);
			}
			finally {
				if (progressAction != null){
					progressAction(100, 100, Properties.Resources.RWManager_DeleteKontierungsDaten_Verarbeitung_beendet___);
				}
			}
		}

		/// <summary>
		/// Sets the fixiert flag of posted entries and of their configuration to lFixieren (1 by
		/// default; 0 clears it). As in DeleteKontierungslauf, a configuration key takes precedence
		/// over a run key. Both UPDATE statements go in one batch, and the return value is the
		/// count ExecuteNonQuery reports for that batch.
		/// </summary>
		public int FixiereKontierungslauf(Action<int, int, string> progressAction, int lConfigKey = -1, int lLohnlaufKey = -1,
			int lFixieren = 1) {
			if (progressAction != null){
				progressAction(10, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}
			string bstrSQL = string.Empty;

			if (lConfigKey != -1){
				// Kontierung fixieren
				bstrSQL = $"UPDATE sal_jahrfibu SET sal_jahrfibu.fixiert ={lFixieren} " +
					$" WHERE sal_jahrfibu.FK_KonfigFibu = {lConfigKey}";
				// The newline separates the two UPDATE statements so that both run in one round
				// trip.
				bstrSQL += Environment.NewLine;
				bstrSQL += $"UPDATE sal_fibuconfigbasis SET sal_fibuconfigbasis.fixiert = {lFixieren}" +
					$" WHERE sal_fibuconfigbasis.key_config = {lConfigKey}";
			}
			else if (lLohnlaufKey != -1){
				// fixieren der Daten aller lLohnlaufKey
				bstrSQL = $"UPDATE sal_jahrfibu SET sal_jahrfibu.fixiert = {lFixieren}";
				bstrSQL += " FROM sal_jahrfibu INNER JOIN sal_jahr ON sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr ";
				bstrSQL += $" WHERE sal_jahr.fk_lohnlauf = {lLohnlaufKey}";
				bstrSQL += Environment.NewLine;
				// In the run branch the configuration update matches the configurations of the
				// run.
				bstrSQL += $"UPDATE sal_fibuconfigbasis SET sal_fibuconfigbasis.fixiert = {lFixieren}";
				bstrSQL += $" WHERE sal_fibuconfigbasis.fk_lohnlauf = {lLohnlaufKey}";
			}
			try {
				return XpoDefault.Session.ExecuteNonQuery(bstrSQL);
			}
			finally {
				if (progressAction != null){
					progressAction(100, 100, Properties.Resources.RWManager_DeleteKontierungsDaten_Verarbeitung_beendet___);
				}
			}
		}

		/// <summary>
		/// Deletes the voucher of the run only when the TopalAktiv option is set; the run object
		/// comes from Lohnlauf.GetAktuellerLohnlauf and the work is done by the fibu service picked
		/// in the constructor. -1 is returned when the option is off.
		/// </summary>
		public int DeleteBelegTopal(int LLKey){
			if (_optionenDao.DataStru().TopalAktiv){
				return _fibuService.DeleteBelegTopal(Lohnlauf.GetAktuellerLohnlauf(LLKey));
			}
			return -1;
		}

		/// <summary>
		/// Posts the run through the fibu service under the same option check as DeleteBelegTopal,
		/// passing NumKreisID, beleggruppe and progressAction straight through; -1 is returned when
		/// the option is off.
		/// </summary>
		public int VerbucheInTopal(int LLKey, int NumKreisID, string beleggruppe, Action<int, int, string> progressAction){
			if (_optionenDao.DataStru().TopalAktiv) {
				return _fibuService.VerbucheInTopal(Lohnlauf.GetAktuellerLohnlauf(LLKey), NumKreisID, beleggruppe, progressAction);
			}
			return -1;
		}
		/// <summary>
		/// Copies one kind of posting data from a source configuration or run into a target. With
		/// bEinstellungen the target's sal_fibuconfigbasis row first takes fifteen setting columns
		/// from the source row. Table kinds are copied with INSERT ... SELECT in which the target
		/// key replaces the source key; rows already in the target stay, and the copies are added
		/// beside them. The settings update and any INSERT are sent together at the end.
		/// </summary>
		public int KopiereKontierungsDaten(int lCopyConfigKey, int lConfigKey, int lCopyLohnlaufKey, int lLohnlaufKey,
			bool bEinstellungen, RWKontierungsArten art, Action<int, int, string> progressAction) {

			string bstrSQL = string.Empty;

			// Each setting is read by its own subquery on key_config = lCopyConfigKey; if that
			// source row does not exist, every copied column becomes NULL in the target row.
			if (bEinstellungen) {
				bstrSQL = "UPDATE sal_fibuconfigbasis set lohncode_org = (select lohncode_org from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), organisationdef_visible = (select organisationdef_visible from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), stellendef_visible = (select stellendef_visible from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), fk_lohndurchlaufkto = (select fk_lohndurchlaufkto from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), fk_minusnettokto = (select fk_minusnettokto from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), stammkst_zwingend = (select stammkst_zwingend from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), techverteilschluessel = (select techverteilschluessel from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht3_aktiv = (select sicht3_aktiv from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht3_wahl = (select sicht3_wahl from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht3_formel = (select sicht3_formel from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht4_aktiv = (select sicht4_aktiv from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht4_wahl = (select sicht4_wahl from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), sicht4_formel = (select sicht4_formel from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), kstverteilung_100 = (select kstverteilung_100 from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += "), rundunggenauigkeit = (select rundunggenauigkeit from sal_fibuconfigbasis where key_config = ";
				bstrSQL += lCopyConfigKey.ToString();
				bstrSQL += ") WHERE key_config = ";
				bstrSQL += lConfigKey.ToString();
			}

			// Config-keyed tables use lConfigKey and lCopyConfigKey, run-keyed tables use
			// lLohnlaufKey and lCopyLohnlaufKey. Each INSERT is appended after the optional
			// settings update, which is why it begins with a newline.
			switch (art) {
				case RWKontierungsArten.lohnarten:
					// Lohnarten KTO
					bstrSQL += " \n INSERT INTO sal_fibuconfigloa (fk_config,fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma) SELECT ";
					bstrSQL += lConfigKey.ToString();
					bstrSQL += ",fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma FROM sal_fibuconfigloa WHERE fk_config = ";
					bstrSQL += lCopyConfigKey.ToString();
					break;
				case RWKontierungsArten.buchungskreiseloa:
					// LOHNKREIS Lohncodeorg
					bstrSQL += " \n INSERT INTO sal_fibuconfigorganisation (fk_config,fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma) SELECT ";
					bstrSQL += lConfigKey.ToString();
					bstrSQL += ",fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma FROM sal_fibuconfigorganisation WHERE fk_config = ";
					bstrSQL += lCopyConfigKey.ToString();
					break;
				case RWKontierungsArten.buchungskreisestelle:
					// Stelle
					bstrSQL += " \n INSERT INTO sal_fibuconfigstelle (fk_config,fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma) SELECT ";
					bstrSQL += lConfigKey.ToString();
					bstrSQL += ",fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma FROM sal_fibuconfigstelle WHERE fk_config = ";
					bstrSQL += lCopyConfigKey.ToString();
					break;
				case RWKontierungsArten.kostenstelle:
					//Kostenstellen
					bstrSQL += " \n INSERT INTO sal_kostenstellen (fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen) SELECT ";
					bstrSQL += lLohnlaufKey.ToString();
					bstrSQL += ",key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen FROM sal_kostenstellen WHERE fk_lohnlauf = ";
					bstrSQL += lCopyLohnlaufKey.ToString();
					break;
				case RWKontierungsArten.fibukonto:
					//Fibukonten
					bstrSQL += " \n INSERT INTO sal_fibukonto (fk_lohnlauf,key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv) SELECT ";
					bstrSQL += lLohnlaufKey.ToString();
					bstrSQL += ",key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv FROM sal_fibukonto WHERE fk_lohnlauf = ";
					bstrSQL += lCopyLohnlaufKey.ToString();
					break;
				case RWKontierungsArten.fibukontoSicht3:
					// Sicht 3
					bstrSQL += " \n INSERT INTO sal_kstsichtweisen (fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise) SELECT ";
					bstrSQL += lLohnlaufKey.ToString();
					bstrSQL += ",key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise FROM sal_kstsichtweisen WHERE sichtweise = 3 and fk_lohnlauf = ";
					bstrSQL += lCopyLohnlaufKey.ToString();

					break;
				case RWKontierungsArten.fibukontoSicht4:
					// Sicht 4
					bstrSQL += " \n INSERT INTO sal_kstsichtweisen (fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise) SELECT ";
					bstrSQL += lLohnlaufKey.ToString();
					bstrSQL += ",key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise FROM sal_kstsichtweisen WHERE sichtweise = 4 and fk_lohnlauf = ";
					bstrSQL += lCopyLohnlaufKey.ToString();
					break;
				case RWKontierungsArten.buchungskreisBasis:
					//OrgDefinition
					VortragenBuchungskreis(lCopyLohnlaufKey, lLohnlaufKey, 1);
					break;
				case RWKontierungsArten.kostenstellenverteilung:
					//Stellendefinition
					VortragenKstVerteilung(lCopyLohnlaufKey, lLohnlaufKey, false, progressAction);
					break;
				case RWKontierungsArten.buchungskreise:
					// OrgCode zu Stelle
					VortragenBuchungskreis(lCopyLohnlaufKey, lLohnlaufKey, 2);
					break;
			}
			// bstrSQL stays empty when bEinstellungen is false and the kind was delegated, so
			// nothing is sent in that case.
			if (!string.IsNullOrEmpty(bstrSQL)){
				XpoDefault.Session.ExecuteNonQuery(bstrSQL);
			}

			return 0;
		}

		// Von einem Lauf in die tbs...kstverteilung einfügen
		int VortragenKstVerteilung(int lQuellLohnlauf, int lZielLohnlauf, bool bMitRWManager,
			Action<int, int, string> progressAction) {
			// Carries the Stelle cost distribution of one run into another. A target of -1 is
			// replaced by the run that _lohnlaufDao.NextLL gives for the source. When the target
			// already has any distribution row, the method returns 0 at once without copying and
			// without the end progress message, so a second call adds no duplicate rows. With
			// bMitRWManager the configuration and reference tables follow through
			// VortragenRWManager.
			string bstrSQL = string.Empty;

			if (progressAction != null) {
				progressAction(1, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}

			//Zielllkey bestimmen wenn nicht vorgegeben
			if (lZielLohnlauf == -1){
				lZielLohnlauf = _lohnlaufDao.NextLL(lQuellLohnlauf);
			}

			bstrSQL = "SELECT fk_lohnlauf FROM sal_kstverteilung WHERE fk_lohnlauf = ";
			bstrSQL += lZielLohnlauf.ToString();
			SelectedData vtResult = null;
			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			// The existence test looks only at the target run; the content of the source run is
			// not compared.
			if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Count() > 0) {
				return 0;
			}

			// The target run key is written as a literal column in the SELECT, so each copied row
			// is re-keyed to lZielLohnlauf while fk_stelle, fk_kst, stammkst, prozent and the view
			// keys keep their values.
			bstrSQL = "INSERT INTO sal_kstverteilung (fk_lohnlauf,fk_stelle,fk_kst,stammkst,prozent,fk_sicht3,fk_sicht4) ";
			bstrSQL += "SELECT ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += " AS LohnlaufKey, ";
			bstrSQL += "fk_stelle,fk_kst,stammkst,prozent,fk_sicht3,fk_sicht4 ";
			bstrSQL += "FROM sal_kstverteilung WHERE (fk_lohnlauf = ";
			bstrSQL += lQuellLohnlauf.ToString();
			bstrSQL += ") \n ";

			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);

			//RW Manager in diese Zielrun vortragen...
			if (bMitRWManager) {
				// The already resolved target is passed on, so VortragenRWManager does not call
				// NextLL a second time.
				VortragenRWManager(lQuellLohnlauf, lZielLohnlauf, progressAction);
			}

			if (progressAction != null) {
				progressAction(100, 100, Properties.Resources.RWManager_DeleteKontierungsDaten_Verarbeitung_beendet___);
			}
			return 0;
		}

		// Von einem Lauf in die tbs...RW Manager einfügen
		int VortragenRWManager(int lQuellLohnlauf, int lZielLohnlauf, Action<int, int, string> progressAction) {
			// Carries the fibu configuration and its reference data from one run into another. If
			// the target run already has a configuration for the current firm, its key is read and
			// no configuration rows are copied; otherwise a new key from
			// _fibuConfigBasis.GetUniqueKey receives a copy of the source basis row and its wage
			// type, organisation and Stelle rows. Cost centres, accounts and cost views follow,
			// each only when the target run has none of that table yet. Progress is reported at
			// 10, 20, 30 and 80.
			string bstrSQL = string.Empty;
			int lNewFibuConfigKey = 0;

			if (progressAction != null) {
				progressAction(10, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}

			//Zielllkey bestimmen wenn nicht vorgegeben
			if (lZielLohnlauf == -1) {
				// Same fallback as in VortragenKstVerteilung: -1 stands for the run after the
				// source.
				lZielLohnlauf = _lohnlaufDao.NextLL(lQuellLohnlauf);
			}

			//Existiert schon eine Konfiguration im Ziellauf, dann diese verwenden
			bstrSQL = "SELECT sal_fibuconfigbasis.key_config FROM sal_fibuconfigbasis WHERE (sal_fibuconfigbasis.fk_firma = ";
			bstrSQL += SessionManager.Current.Firma.ToString();
			bstrSQL += " AND sal_fibuconfigbasis.fk_lohnlauf = ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += ")";
			SelectedData vtResult = null;
			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			// A row found means the target already holds a configuration for this firm; its key is
			// kept and the copy block below is skipped.
			if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Count() > 0) {
				object value = vtResult.ResultSet[0].Rows[0].Values[0];
				if (value != null) {
					lNewFibuConfigKey = (int)value;
				}
			}
			else {
				// The new key is taken before the INSERT so that the child rows built in the same
				// batch can reference it.
				lNewFibuConfigKey = _fibuConfigBasis.GetUniqueKey();

				bstrSQL = "INSERT INTO sal_fibuconfigbasis (key_config,fk_lohnlauf,fk_firma,bezeichnung,lohncode_org,von,";
				bstrSQL += "bis,organisationdef_visible,stellendef_visible,fk_lohndurchlaufkto,fk_minusnettokto,stammkst_zwingend,kstverteilung_100,";
				bstrSQL += "techverteilschluessel,sicht3_aktiv,sicht3_wahl,sicht3_formel,sicht4_aktiv,sicht4_wahl,sicht4_formel,fixiert,exportiert,rundunggenauigkeit) ";
				bstrSQL += "SELECT ";
				bstrSQL += lNewFibuConfigKey.ToString();
				bstrSQL += "AS ConfigKey, ";  //NEW FIBUCONFIGKEY
				bstrSQL += lZielLohnlauf.ToString();
				bstrSQL += " AS fk_lohnlauf, ";
				bstrSQL += "fk_firma,bezeichnung,lohncode_org,von,bis,organisationdef_visible,stellendef_visible,fk_lohndurchlaufkto,";
				bstrSQL += "fk_minusnettokto,stammkst_zwingend,kstverteilung_100,techverteilschluessel,sicht3_aktiv,sicht3_wahl,sicht3_formel,";
				bstrSQL += "sicht4_aktiv,sicht4_wahl,sicht4_formel,";
				// fixiert and exportiert start as NULL in the copy, whatever the source row holds,
				// so the carried configuration begins neither locked nor exported.
				bstrSQL += "NULL, ";
				bstrSQL += "NULL, ";
				bstrSQL += "rundunggenauigkeit ";
				bstrSQL += "FROM sal_fibuconfigbasis WHERE (fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
				bstrSQL += ")\n ";

				// Child rows are matched to the source through a join on sal_fibuconfigbasis by
				// run, so rows belonging to the source run's configuration are re-keyed to
				// lNewFibuConfigKey.
				bstrSQL += "INSERT INTO sal_fibuconfigloa(fk_config,fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma,FibuSoll,FibuHaben,Kostenstelle) ";
				bstrSQL += "SELECT ";
				bstrSQL += lNewFibuConfigKey.ToString();
				bstrSQL += "AS fk_config, ";
				bstrSQL += "fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma,FibuSoll,FibuHaben,Kostenstelle ";
				bstrSQL += "FROM sal_fibuconfigloa LEFT JOIN ";
				bstrSQL += "sal_fibuconfigbasis ON sal_fibuconfigloa.fk_config = sal_fibuconfigbasis.key_config ";
				bstrSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
				bstrSQL += ")\n ";

				bstrSQL += "INSERT INTO sal_fibuconfigorganisation(fk_config,fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ) ";
				bstrSQL += "SELECT ";
				bstrSQL += lNewFibuConfigKey.ToString();
				bstrSQL += "AS fk_config, ";
				bstrSQL += "fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ";
				bstrSQL += "FROM sal_fibuconfigorganisation LEFT JOIN ";
				bstrSQL += "sal_fibuconfigbasis ON sal_fibuconfigorganisation.fk_config = sal_fibuconfigbasis.key_config ";
				bstrSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
				bstrSQL += ")\n ";

				bstrSQL += "INSERT INTO sal_fibuconfigstelle(fk_config,fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma) ";
				bstrSQL += "SELECT ";
				bstrSQL += lNewFibuConfigKey.ToString();
				bstrSQL += "AS fk_config, ";
				bstrSQL += "fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ";
				bstrSQL += "FROM sal_fibuconfigstelle LEFT JOIN ";
				bstrSQL += "sal_fibuconfigbasis ON sal_fibuconfigstelle.fk_config = sal_fibuconfigbasis.key_config ";
				bstrSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
				bstrSQL += ")\n ";
			}

			if (progressAction != null) {
				progressAction(20, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}
			// IF NOT EXISTS guards each reference table on its own: a target run that already has
			// cost centres keeps them, while its accounts or views are still copied if they are
			// missing.
			bstrSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_kostenstellen WHERE fk_lohnlauf = ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += ") ";
			bstrSQL += "INSERT INTO sal_kostenstellen(fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen) ";
			bstrSQL += "SELECT ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += " AS fk_lohnlauf, ";
			bstrSQL += "key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen ";
			bstrSQL += "FROM sal_kostenstellen ";
			bstrSQL += "WHERE (fk_lohnlauf = ";
			bstrSQL += lQuellLohnlauf.ToString();
			bstrSQL += ")\n ";

			bstrSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_fibukonto WHERE fk_lohnlauf = ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += ") ";
			bstrSQL += "INSERT INTO sal_fibukonto(fk_lohnlauf,key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv,bemerkungen) ";
			bstrSQL += "SELECT ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += " AS fk_lohnlauf, ";
			bstrSQL += "key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv,bemerkungen ";
			bstrSQL += "FROM sal_fibukonto ";
			bstrSQL += "WHERE (fk_lohnlauf = ";
			bstrSQL += lQuellLohnlauf.ToString();
			bstrSQL += ")\n ";

			// This guard tests sal_kstsichtweisen for the run as a whole, so views 3 and 4 are
			// copied together and only when the target has no view rows at all.
			bstrSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_kstsichtweisen WHERE fk_lohnlauf = ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += ") ";
			bstrSQL += "INSERT INTO sal_kstsichtweisen(fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise) ";
			bstrSQL += "SELECT ";
			bstrSQL += lZielLohnlauf.ToString();
			bstrSQL += " AS fk_lohnlauf, ";
			bstrSQL += "key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise ";
			bstrSQL += "FROM sal_kstsichtweisen ";
			bstrSQL += "WHERE (fk_lohnlauf = ";
			bstrSQL += lQuellLohnlauf.ToString();
			bstrSQL += ")\n ";

			// The whole batch, including the configuration copy when it was built, runs here as
			// one ExecuteQuery call.
			XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (progressAction != null) {
				progressAction(30, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}

			// The counter row named 'sal_fibuconfigbasis' is set to the highest key_config in the
			// table, or -1 when the table is empty, so it reflects any key inserted above.
			bstrSQL = "UPDATE sal_xxcounters SET counter = ";
			bstrSQL += "(SELECT ISNULL(MAX(key_config),-1) FROM sal_fibuconfigbasis) ";
			bstrSQL += "WHERE key_counter = 'sal_fibuconfigbasis' \n ";

			XpoDefault.Session.ExecuteQuery(bstrSQL);

			if (progressAction != null) {
				progressAction(80, 100, Properties.Resources.RWManager_Verarbeitungluft);
			}

			return 0;
		}

		// Von einem Lauf in die tbs...Buchungskreise einfügen
		int VortragenBuchungskreis(int lQuellLohnlauf, int lZielLohnlauf, int lArt) {
			// Copies organisation data between runs by lArt: 1 copies the organisation codes, 2
			// the links between Stelle and code, 3 both. Rows are re-keyed to lZielLohnlauf and
			// added to whatever the target already holds. Returns 0.
			string bstrSQL = string.Empty;

			// organisationscodes vortragen
			if (lArt == 1 || lArt == 3) {
				bstrSQL += " \n INSERT INTO sal_organisationscodes (fk_lohnlauf,key_orgcode,fk_firma,kuerzel,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3) SELECT ";
				bstrSQL += lZielLohnlauf.ToString();
				bstrSQL += ",key_orgcode,fk_firma,kuerzel,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3 FROM sal_organisationscodes WHERE fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
			}

			// mitarbeiterorgcode vortragen
			if (lArt == 2 || lArt == 3) {
				bstrSQL += " \n INSERT INTO sal_mitarbeiterorgcodes (fk_lohnlauf,fk_mastelle,fk_orgcode) SELECT ";
				bstrSQL += lZielLohnlauf.ToString();
				bstrSQL += ",fk_mastelle,fk_orgcode FROM sal_mitarbeiterorgcodes WHERE fk_lohnlauf = ";
				bstrSQL += lQuellLohnlauf.ToString();
			}
			XpoDefault.Session.ExecuteQuery(bstrSQL);
			return 0;
		}

		/// <summary>
		/// Returns the total of pre-entered split amounts (sal_fibuvorerfassung) for one Stelle,
		/// run and configuration, limited to the current firm and to wage types whose verteil_typ
		/// is at least 2. The grouped rows come back through vtResult, which StartLaufUI keeps as a
		/// possible distribution source with the cost centre in column 0 and the summed amount in
		/// column 1. Example: groups of 120 and 80 give 200.
		/// </summary>
		double GetTV(int lConfig, int lStelle, int lLohnlauf, ref SelectedData vtResult) {
			Logger.Debug($"Getting Totalwert (sum betrag) aus stelle {lStelle} und LL {lLohnlauf} aus fibu_vorerfassung");

			double dTV = 0;

			string bstrSQL = string.Empty;
			bstrSQL = "SELECT sal_fibuvorerfassung.fk_kst, SUM(sal_fibuvorerfassung.betrag) AS Expr1, ";
			bstrSQL += "sal_vorerfassung.fk_lohnart, sal_vorerfassung.fk_mastelle, sal_vorerfassung.FK_LohnLauf, sal_vorerfassung.FK_Firma, sal_fibuconfigloa.fk_config ";
			bstrSQL += "FROM sal_fibuvorerfassung ";
			bstrSQL += "INNER JOIN sal_vorerfassung ON sal_fibuvorerfassung.fk_vorerfassung = sal_vorerfassung.key_vorerfassung ";
			bstrSQL += "LEFT OUTER JOIN sal_fibuconfigloa ON sal_vorerfassung.fk_lohnart = sal_fibuconfigloa.fk_loa ";
			bstrSQL += "GROUP BY sal_fibuvorerfassung.fk_kst, sal_fibuvorerfassung.verteiltyp, sal_vorerfassung.fk_lohnart, sal_vorerfassung.fk_mastelle, sal_vorerfassung.FK_LohnLauf, sal_vorerfassung.FK_Firma, sal_fibuconfigloa.verteil_typ, sal_fibuconfigloa.fk_config ";
			// The filters sit in HAVING after the GROUP BY, so each filtered column is also a
			// grouping column and each group is one cost centre and wage type combination.
			bstrSQL += "HAVING (sal_fibuconfigloa.verteil_typ >= 2) AND (FK_Firma =";
			bstrSQL += SessionManager.Current.Firma.ToString();
			bstrSQL += ") AND (fk_mastelle = ";
			bstrSQL += lStelle.ToString();
			bstrSQL += ") AND (FK_LohnLauf = ";
			bstrSQL += lLohnlauf.ToString();
			bstrSQL += ") AND (fk_config = ";
			bstrSQL += lConfig.ToString();
			bstrSQL += ")";
			vtResult = null;

			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Any()) {
				int[] position = new int[2];
				position[0] = 1;
				for (int iNr = 0; iNr < vtResult.ResultSet[0].Rows.Count(); iNr++) {
					// Column 1 is the per-group sum (Expr1); a null sum is skipped rather than
					// counted as 0.
					object value = vtResult.ResultSet[0].Rows[iNr].Values[position[0]];
					if (value != null) {
						Logger.Debug($"Betrag sal_fibuvorerfassung: {Convert.ToDouble(value, CultureInfo.InvariantCulture)}");
						dTV += Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
				}
			}
			Logger.Debug($"Total Betrag sal_fibuvorerfassung: {dTV}");
			return dTV;
		}

		/// <summary>
		/// Posts the unposted Stellen of the configuration's run and returns the problems found; an
		/// empty list also comes back when nothing is left to post. Per Stelle it picks a
		/// distribution source, resolves accounts for every posted wage row and writes entries
		/// through Schreibe, then spreads entries that lack a cost centre over the Stelle's cost
		/// centres. After the Stelle loop it rounds by the configured precision, corrects
		/// remainders and copies free text. Only runs of the given lohnlaufTyp are considered.
		/// </summary>
		public List<RwError> StartLaufUI(int lConfigKey, DateTime dtBuchungsDatum, string bstrBuchungstext,
			Action<int, int, string> progressAction, Lohnlauf.LohnlaufTyp lohnlaufTyp = Lohnlauf.LohnlaufTyp.DEFAULT) {

			var errorList = new List<RwError>();
			Logger.Debug($"Start Kontierung für config {lConfigKey}->{dtBuchungsDatum:dd.MM.yyyy}");
			if (progressAction != null){
				progressAction(0, 0, Properties.Resources.RWManager_StartLaufUI_Kontierung_läuft___);
			}
			_stop = false;

			int[] position = new int[2];
			SelectedData vtResSitu = null, vtResult = null;
			SelectedData vtResSituTV = null;
			int lLLKey = 0;
			int iAnzahlAuszahlungen = 0;
			int lSicht3Wahl = -1;
			int lSicht4Wahl = -1;
			string bsSicht3Wert = string.Empty;
			string bsSicht4Wert = string.Empty;
			double dConstSUBVS = 0;
			double dBetrag = 0;
			double dAuszahlBetrag = 0;

			// The configuration supplies the rounding precision, the technical distribution key
			// (null counts as 0), the pass-through account and the view settings. A view's Wahl
			// stays -1 when the view is inactive; Schreibe treats -1 like any value other than 0
			// or 1 and stores neither key nor text for that view.
			FibuconfigbasisStruct fibuConfig = _fibuConfigBasis.Data(lConfigKey);
			double dRundungGenauigkeit = fibuConfig.RundungGenauigkeit;
			int lTechVerteilschluessel = fibuConfig.techverteilschluessel.GetValueOrDefault();
			bool bSicht3Aktiv = Convert.ToBoolean(fibuConfig.sicht3_aktiv);
			bool bSicht4Aktiv = Convert.ToBoolean(fibuConfig.sicht4_aktiv);
			int lDurchlaufKonto = Convert.ToInt32(fibuConfig.fk_lohndurchlaufkto);
			if (bSicht3Aktiv){
				lSicht3Wahl = fibuConfig.sicht3_wahl.GetValueOrDefault();
			}
			if (bSicht4Aktiv){
				lSicht4Wahl = fibuConfig.sicht4_wahl.GetValueOrDefault();
			}

			// Selects distinct pairs of run and Stelle that have payroll rows in the
			// configuration's run; the NOT IN on sal_jahrfibu skips Stellen that already have
			// entries under this configuration, so a repeated call posts only new Stellen.
			string bstrSQL = "SELECT DISTINCT sal_firmaLohnlaeufe.key_Lohnlauf, sal_jahr.FK_PersStelle ";

			bstrSQL += "FROM sal_jahr INNER JOIN ";
			bstrSQL += "sal_firmaLohnlaeufe ON sal_jahr.FK_LohnLauf = sal_firmaLohnlaeufe.key_Lohnlauf INNER JOIN ";
			bstrSQL += "sal_fibuconfigbasis ON sal_firmaLohnlaeufe.key_Lohnlauf = sal_fibuconfigbasis.fk_lohnlauf ";
			bstrSQL += $"WHERE sal_fibuconfigbasis.key_config = {lConfigKey} ";
			bstrSQL += $"AND sal_firmaLohnlaeufe.lohnlauftyp = {(int)lohnlaufTyp} ";

			//Nur alle neuen kontieren!
			bstrSQL += "AND sal_jahr.FK_PersStelle NOT IN ";
			bstrSQL += "(SELECT DISTINCT sal_jahrfibu.fk_persstelle FROM sal_jahrfibu ";
			bstrSQL += $"WHERE sal_jahrfibu.FK_KonfigFibu = {lConfigKey}";
			bstrSQL += ")";

			SelectedData vtResLL = XpoDefault.Session.ExecuteQuery(bstrSQL);
			// The run key comes from the first row; when the query returns nothing the method ends
			// here, and neither rounding nor free text runs.
			if (vtResLL?.ResultSet != null && vtResLL.ResultSet[0].Rows.Any())
			{
				object value = vtResLL.ResultSet[0].Rows[0].Values[0];
				if (value != null){
					lLLKey = Convert.ToInt32(value);
				}
			}
			else
			{
				// Keine Daten vorhanden für die Kontierung!!!!!!
				return errorList;
			}
			Logger.Debug($"Kontierung für LL:{lLLKey}");
			// Each pass handles one Stelle; progress gets the row count as first argument and the
			// current index as second.
			for (int iZ = 0; iZ < vtResLL.ResultSet[0].Rows.Count(); iZ++)
			{
				Logger.Debug($"sal_jahr {iZ}/{vtResLL.ResultSet[0].Rows.Count()} wird gelesen");
				if (progressAction != null)
				{
					progressAction(vtResLL.ResultSet[0].Rows.Count(), iZ, Properties.Resources.RWManager_StartLaufUI_Kontierung_läuft___);
				}
				if (_stop){
					break;
				}
				position[0] = 0;
				object value = vtResLL.ResultSet[0].Rows[iZ].Values[position[0]];
				if (value == null){
					throw new Exception("Unerwarteter Fehler: Key nicht gefunden!");
				}
				int ll = Convert.ToInt32(value);
				// Rows of any other run are passed over, so only lLLKey is posted in this call.
				if (Convert.ToInt32(ll) == lLLKey)
				{
					position[0] = 1;
					value = vtResLL.ResultSet[0].Rows[iZ].Values[position[0]];
					if (value == null){
						throw new Exception("Unerwarteter Fehler: Key nicht gefunden!");
					}
					int stelle = Convert.ToInt32(value);
					StelleStruct mastelle;
					RwError re;

					if (progressAction != null)
					{
						mastelle = MitarbeiterStelle.DataStruct(stelle);
						// The progress text is the personnel number and the name, cut to 25
						// characters by Helper.Left; the Stelle data is loaded here only when a
						// callback exists.
						string sMASerial = mastelle.PersNr.SecureTrim() + ", " + mastelle.Name.SecureTrim() + " " + mastelle.Vorname.SecureTrim();
						sMASerial = Helper.Left(sMASerial, 25);
						progressAction(vtResLL.ResultSet[0].Rows.Count(), iZ, sMASerial);
					}

					Logger.Debug("Getting % verteilung aus Stelle");

					// dPV is the sum of all distribution percentages for the Stelle in this run,
					// e.g. 60 + 40 = 100; 0 means no distribution is set up for it.
					bstrSQL = "SELECT SUM(prozent) AS totalprozent FROM sal_kstverteilung ";
					bstrSQL += "WHERE fk_lohnlauf=";
					bstrSQL += lLLKey.ToString();
					bstrSQL += " AND fk_stelle=";
					bstrSQL += stelle.ToString();
					SelectedData vtResSelect = XpoDefault.Session.ExecuteQuery(bstrSQL);
					position[1] = 0;
					position[0] = 0;

					double dPV = 0;

					if (vtResSelect?.ResultSet != null && vtResSelect.ResultSet[0].Rows.Any())
					{
						value = vtResSelect.ResultSet[0].Rows[position[1]].Values[position[0]];
						if (value != null)
						{
							dPV = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							Logger.Debug($"% verteilung aus Stelle:{dPV}");
						}
					}
					Logger.Debug("% verteilung aus kostenstelle verteilung");
					int lSelectedKostenstelle = 0;
					// lSelectedKostenstelle is the Stelle's base cost centre (stammkst = '1'); the
					// first row wins if there are several, and 0 remains when there is none. It is
					// used later for wage types whose fix_auf_kst is -1.
					bstrSQL = "SELECT fk_kst FROM sal_kstverteilung ";
					bstrSQL += "WHERE stammkst='1' AND fk_lohnlauf=";
					bstrSQL += lLLKey.ToString();
					bstrSQL += " AND fk_stelle=";
					bstrSQL += stelle.ToString();
					vtResSelect = XpoDefault.Session.ExecuteQuery(bstrSQL);
					if (vtResSelect?.ResultSet != null && vtResSelect.ResultSet[0].Rows.Any())
					{
						value = vtResSelect.ResultSet[0].Rows[0].Values[position[0]];
						if (value != null)
						{
							lSelectedKostenstelle = Convert.ToInt32(value);
							Logger.Debug($"kostenstelle {lSelectedKostenstelle} gefunden");
						}
					}

					// Distribution rows (cost centre, percentage sum, view 3 key, view 4 key per
					// group) are loaded only when percentages exist; the distribution loops read
					// columns 0 to 3 in exactly this order.
					if (dPV > 0)
					{
						Logger.Debug($"Getting sal_verteilungkst aus stelle {stelle} und LL {lLLKey}");
						bstrSQL = "SELECT sal_verteilungkst.key_kst, SUM(sal_kstverteilung.prozent),sal_kstverteilung.fk_sicht3,sal_kstverteilung.fk_sicht4";
						bstrSQL += " FROM sal_kstverteilung LEFT OUTER JOIN";
						bstrSQL += " sal_kostenstellen sal_verteilungkst ON sal_kstverteilung.fk_kst = sal_verteilungkst.key_kst AND ";
						bstrSQL += " sal_kstverteilung.fk_lohnlauf = sal_verteilungkst.fk_lohnlauf";
						bstrSQL += " WHERE sal_kstverteilung.fk_lohnlauf = ";
						bstrSQL += lLLKey.ToString();
						bstrSQL += " AND fk_stelle=";
						bstrSQL += stelle.ToString();
						bstrSQL += " GROUP BY sal_verteilungkst.key_kst, sal_kstverteilung.fk_sicht3, sal_kstverteilung.fk_sicht4";

						vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
					}

					// Check ob das Total verteilswert gibt für die Stelle
					double dTV = 0;
					// dTV totals the pre-entered split amounts for the Stelle, and vtResSituTV
					// receives their grouped rows for use as an alternative source.
					dTV = GetTV(lConfigKey, stelle, lLLKey, ref vtResSituTV);

					//Nur die Verteilung der Stelle
					if (lTechVerteilschluessel == 0){
						if (dTV > 0)
						{
							mastelle = MitarbeiterStelle.DataStruct(stelle);
							re = new RwError
							{
								Mitarbeiter = mastelle.PersNr + " " + mastelle.Name + ", " + mastelle.Vorname,
								Error = Properties.Resources.RWManager_StartLaufUI_
							};
							errorList.Add(re);
						}
						vtResSitu = vtResult;
						dConstSUBVS = dPV;
					}
					// Key 1 prefers the pre-entered amounts and falls back to the Stelle
					// distribution. Example: dTV 200 selects vtResSituTV with base 200; dTV 0
					// selects the percentage rows with base dPV.
					if (lTechVerteilschluessel == 1)
					{
						if (dTV > 0)
						{
							//Summen aus der Stelle aus vorerfassung
							vtResSitu = vtResSituTV;
							dConstSUBVS = dTV;
						}
						else
						{
							//Summen aus der Verteilung der Stelle
							vtResSitu = vtResult;
							dConstSUBVS = dPV;
						}
					}
					// Key 2 checks in the reverse order: percentages first, pre-entered amounts
					// only when dPV is 0.
					if (lTechVerteilschluessel == 2)
					{
						//Erst TotalVerteilung dann vorerfassung!
						if (dPV > 0)
						{
							vtResSitu = vtResult;
							dConstSUBVS = dPV;
						}
						else
						{
							vtResSitu = vtResSituTV;
							dConstSUBVS = dTV;
						}
					}

					Logger.Debug("Checking for lohnarten in sal_fibuconfigloa die kontiert sind");
					// Finds the Stelle's payroll rows of this run and firm whose wage type is
					// posted (kontierung = 1) under the configuration; amounts of 0.01 or less in
					// absolute value are left out.
					bstrSQL = "SELECT sal_jahr.FK_Lohnart, sal_jahr.Key_Jahr FROM sal_jahr LEFT OUTER JOIN ";
					bstrSQL += "sal_fibuconfigloa ON sal_jahr.FK_Lohnart = sal_fibuconfigloa.fk_loa ";
					bstrSQL += "WHERE (ABS(sal_jahr.betrag)>0.01) AND (sal_fibuconfigloa.fk_config =";
					bstrSQL += lConfigKey.ToString();
					bstrSQL += ") AND (sal_jahr.FK_PersStelle=";
					bstrSQL += stelle.ToString();
					bstrSQL += ") AND (sal_jahr.FK_LohnLauf=";
					bstrSQL += lLLKey.ToString();
					bstrSQL += ") AND (sal_jahr.FK_Firma=";
					bstrSQL += SessionManager.Current.Firma.ToString();
					bstrSQL += ") AND (sal_fibuconfigloa.kontierung = 1)";

					SelectedData vtRVor = XpoDefault.Session.ExecuteQuery(bstrSQL);

					// Each payroll row found is handled on its own, and its Key_Jahr selects the
					// detailed row set built below.
					if (vtRVor?.ResultSet != null && vtRVor.ResultSet[0].Rows.Any())
					{
						int iCountVor = vtRVor.ResultSet[0].Rows.Count();
						int lVorLohnart = 0;
						int lVorJahrkey = 0;
						int lUUBuchungskreis = -1;
						for (int iCV = 0; iCV < iCountVor; iCV++)
						{
							position[1] = iCV;
							position[0] = 0;
							value = vtRVor.ResultSet[0].Rows[position[1]].Values[position[0]];
							if (value != null)
							{
								lVorLohnart = Convert.ToInt32(value);
							}
							position[0] = 1;
							value = vtRVor.ResultSet[0].Rows[position[1]].Values[position[0]];
							if (value != null)
							{
								lVorJahrkey = Convert.ToInt32(value);
							}

							// Allenfalls sind die Stelle hier organisationscode abhängig.
							string bstrOrgAbhängig = string.Empty;
							bstrOrgAbhängig = "SELECT lohncode_org_value FROM sal_fibuconfigorganisation WHERE ";
							bstrOrgAbhängig += "fk_config=";
							bstrOrgAbhängig += lConfigKey.ToString();
							bstrOrgAbhängig += " AND fk_loa=";
							bstrOrgAbhängig += lVorLohnart.ToString();
							SelectedData vtLohnCodeOrg = XpoDefault.Session.ExecuteQuery(bstrOrgAbhängig);
							int lOrgAbhängig;
							if (vtLohnCodeOrg?.ResultSet != null && vtLohnCodeOrg.ResultSet[0].Rows.Any())
							{
								value = vtLohnCodeOrg.ResultSet[0].Rows[0].Values[0];
								if (value != null)
								{
									lOrgAbhängig = Convert.ToInt32(value);
								}
							}
							else
							{
								lOrgAbhängig = -2;
							}

							//Buchungskreis finden
							string bstrOrgCode = string.Empty;
							// The organisation code linked to the Stelle in this run (first row)
							// becomes lUUBuchungskreis and decides which
							// sal_fibuconfigorganisation row the detailed query joins through
							// lohncode_org_value; -1 stays when no code is linked.
							bstrOrgCode = "SELECT fk_orgcode FROM sal_mitarbeiterorgcodes ";
							bstrOrgCode += "WHERE (fk_Mastelle=";
							bstrOrgCode += stelle.ToString();
							bstrOrgCode += ") AND (FK_LohnLauf=";
							bstrOrgCode += lLLKey.ToString();
							bstrOrgCode += ")";
							SelectedData vtBK = XpoDefault.Session.ExecuteQuery(bstrOrgCode);
							position[1] = 0;
							position[0] = 0;
							if (vtBK?.ResultSet != null && vtBK.ResultSet[0].Rows.Any())
							{
								value = vtBK.ResultSet[0].Rows[0].Values[position[0]];
								if (value != null)
								{
									lUUBuchungskreis = Convert.ToInt32(value);
								}
							}
							// Builds detailed rows for one payroll row: pre-entry, Stelle,
							// organisation and wage type accounts with their kstaktiv flags,
							// distribution settings, pre-entry split data and payment data. The
							// reads below go by position, so the select list order must stay: 1-8
							// accounts, 9-16 kstaktiv flags, 17 verteil_typ, 18 fix_auf_kst, 19
							// cost centre, 20 Key_Jahr, 21 betrag, 22 org value, 23 pre-entry key,
							// 26 its verteiltyp, 27 payment account, 28 payment amount, 29 payment
							// count, 30 Faktor, 31-32 view keys.
							bstrSQL = "SELECT DISTINCT sal_jahr.FK_Lohnart, sal_fibuvorerfassung.fk_fibusoll AS vor_soll, sal_fibuvorerfassung.fk_fibuhaben AS vor_haben, sal_fibuconfigstelle.fk_fibusoll AS stelle_soll, sal_fibuconfigstelle.fk_fibuhaben AS stelle_haben, sal_fibuconfigorganisation.fk_fibusoll AS org_soll, sal_fibuconfigorganisation.fk_fibuhaben AS org_haben, sal_fibuconfigloa.fk_fibusoll AS loa_soll, sal_fibuconfigloa.fk_fibuhaben AS loa_haben, sal_vorfibusoll.kstaktiv AS vor_soll_kstaktiv, sal_vorfibuhaben.kstaktiv AS vor_haben_kstaktiv, sal_fiburwstellesoll.kstaktiv AS stelle_soll_kstaktiv, sal_fiburwstellehaben.kstaktiv AS stelle_haben_kstaktiv, sal_fiburworgsoll.kstaktiv AS org_soll_kstaktiv, sal_fiburworghaben.kstaktiv AS org_haben_kstaktiv, sal_fiburwloasoll.kstaktiv AS loa_soll_kstaktiv, sal_fiburwloahaben.kstaktiv AS loa_haben_kstaktiv, sal_fibuconfigloa.verteil_typ, sal_fibuconfigloa.fix_auf_kst, sal_fibukst.key_kst, sal_jahr.Key_Jahr, sal_jahr.betrag, sal_fibuconfigorganisation.lohncode_org_value, sal_fibuvorerfassung.fk_vorerfassung, sal_fibuvorerfassung.einheit, sal_fibuvorerfassung.ansatz, sal_fibuvorerfassung.verteiltyp, sal_jahrauszahlung.firma_fibukonto, sal_jahrauszahlung.betrag AS BetragAuszahlung, Count(sal_anzahlauszahlungen.key_zahlung) AS AnzAuszahlungen, sal_jahr.Faktor, sal_fibuvorerfassung.fk_sicht3,sal_fibuvorerfassung.fk_sicht4 FROM sal_jahr LEFT OUTER JOIN sal_jahrauszahlung ON sal_jahr.fk_pers = sal_jahrauszahlung.fk_mitarbeiter ";
							// The payment joins carry FK_Lohnart = NETTOLOHN in their ON clause,
							// so other wage types keep their row with null payment columns, while
							// a net wage with several non-zero payments yields one row per
							// distinct payment amount and account.
							bstrSQL += $"AND sal_jahr.fk_lohnlauf = sal_jahrauszahlung.fk_lohnlauf AND sal_jahr.FK_Lohnart={NETTOLOHN} ";
							bstrSQL += "AND sal_jahrauszahlung.betrag <> 0 LEFT OUTER JOIN sal_jahrauszahlung sal_anzahlauszahlungen ON sal_jahr.fk_pers = sal_anzahlauszahlungen.fk_mitarbeiter AND ";
							bstrSQL += $"sal_jahr.fk_lohnlauf = sal_anzahlauszahlungen.fk_lohnlauf AND sal_jahr.FK_Lohnart={NETTOLOHN} ";
							bstrSQL += "AND sal_anzahlauszahlungen.betrag <> 0 LEFT OUTER JOIN sal_vorerfassung ON sal_jahr.fk_vorerfassung = sal_vorerfassung.key_vorerfassung LEFT OUTER JOIN sal_fibuconfigstelle ON sal_jahr.FK_Lohnart = sal_fibuconfigstelle.fk_loa AND sal_fibuconfigstelle.fk_config = ";
							bstrSQL += lConfigKey.ToString();
							bstrSQL += " AND sal_jahr.FK_PersStelle = sal_fibuconfigstelle.fk_stelle ";
							bstrSQL += " LEFT OUTER JOIN sal_fibuconfigloa ON sal_jahr.FK_Lohnart = sal_fibuconfigloa.fk_loa AND sal_fibuconfigloa.fk_config = ";
							bstrSQL += lConfigKey.ToString();
							bstrSQL += " LEFT OUTER JOIN sal_fibuconfigorganisation ON sal_fibuconfigorganisation.fk_loa = sal_jahr.FK_Lohnart AND sal_fibuconfigorganisation.fk_config = ";
							bstrSQL += lConfigKey.ToString();
							bstrSQL += " AND sal_fibuconfigorganisation.lohncode_org_value = ";
							bstrSQL += lUUBuchungskreis.ToString();
							bstrSQL += " LEFT OUTER JOIN sal_fibuvorerfassung ON sal_vorerfassung.key_vorerfassung = sal_fibuvorerfassung.fk_vorerfassung";
							bstrSQL += " LEFT OUTER JOIN sal_kostenstellen sal_fibukst ON sal_fibukst.key_kst = sal_fibuvorerfassung.fk_kst AND";
							bstrSQL += " sal_fibukst.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_vorfibusoll ON ";
							bstrSQL += " sal_fibuvorerfassung.fk_fibusoll = sal_vorfibusoll.key_konto AND";
							bstrSQL += " sal_vorfibusoll.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_vorfibuhaben ON";
							bstrSQL += " sal_fibuvorerfassung.fk_fibuhaben = sal_vorfibuhaben.key_konto AND";
							bstrSQL += " sal_vorfibuhaben.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburwstellesoll ON";
							bstrSQL += " sal_fibuconfigstelle.fk_fibusoll = sal_fiburwstellesoll.key_konto AND";
							bstrSQL += " sal_fiburwstellesoll.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburwstellehaben ON";
							bstrSQL += " sal_fibuconfigstelle.fk_fibuhaben = sal_fiburwstellehaben.key_konto AND";
							bstrSQL += " sal_fiburwstellehaben.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburworgsoll ON ";
							bstrSQL += " sal_fibuconfigorganisation.fk_fibusoll = sal_fiburworgsoll.key_konto ";
							bstrSQL += " AND sal_fiburworgsoll.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburworghaben ON ";
							bstrSQL += " sal_fibuconfigorganisation.fk_fibuhaben = sal_fiburworghaben.key_konto ";
							bstrSQL += " AND sal_fiburworghaben.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburwloasoll ON";
							bstrSQL += " sal_fibuconfigloa.fk_fibusoll = sal_fiburwloasoll.key_konto AND";
							bstrSQL += " sal_fiburwloasoll.fk_lohnlauf = sal_jahr.fk_lohnlauf LEFT OUTER JOIN sal_fibukonto sal_fiburwloahaben ON";
							bstrSQL += " sal_fibuconfigloa.fk_fibuhaben = sal_fiburwloahaben.key_konto AND";
							bstrSQL += " sal_fiburwloahaben.fk_lohnlauf = sal_jahr.fk_lohnlauf WHERE (sal_jahr.Key_Jahr = ";
							bstrSQL += lVorJahrkey.ToString();
							bstrSQL +=
								") " +
								"GROUP BY sal_jahr.FK_Lohnart, sal_fibuvorerfassung.fk_fibusoll,sal_fibuvorerfassung.fk_fibuhaben,sal_fibuconfigstelle.fk_fibusoll,sal_fibuconfigstelle.fk_fibuhaben,sal_fibuconfigorganisation.fk_fibusoll,sal_fibuconfigorganisation.fk_fibuhaben,sal_fibuconfigloa.fk_fibusoll,sal_fibuconfigloa.fk_fibuhaben,sal_vorfibusoll.kstaktiv,sal_vorfibuhaben.kstaktiv,sal_fiburwstellesoll.kstaktiv,sal_fiburwstellehaben.kstaktiv,sal_fiburworgsoll.kstaktiv,sal_fiburworghaben.kstaktiv,sal_fiburwloasoll.kstaktiv,sal_fiburwloahaben.kstaktiv,sal_fibuconfigloa.verteil_typ, sal_fibuconfigloa.fix_auf_kst,sal_fibukst.key_kst, sal_jahr.Key_Jahr, sal_jahr.betrag, sal_fibuconfigorganisation.lohncode_org_value,sal_fibuvorerfassung.fk_vorerfassung, sal_fibuvorerfassung.einheit, sal_fibuvorerfassung.ansatz, sal_fibuvorerfassung.verteiltyp, sal_jahrauszahlung.firma_fibukonto, sal_jahrauszahlung.betrag, sal_jahr.Faktor, sal_fibuvorerfassung.fk_sicht3,sal_fibuvorerfassung.fk_sicht4 ";

							SelectedData vtJahrDaten = XpoDefault.Session.ExecuteQuery(bstrSQL);

							int lFibuHaben;
							int lFibuSoll = lFibuHaben = 0;
							Logger.Debug("Getting data aus sal_jahr");
							if (vtJahrDaten?.ResultSet != null && vtJahrDaten.ResultSet[0].Rows.Any())
							{
								int iCount2 = vtJahrDaten.ResultSet[0].Rows.Count();
								int lVorErfassung = 0;
								int lVerteiltyp = 0;
								// The pre-entry key and its distribution type are read from the
								// first detailed row only, as they belong to the payroll row as a
								// whole.
								position[0] = 23;
								value = vtJahrDaten.ResultSet[0].Rows[0].Values[position[0]];
								if (value != null)
								{
									lVorErfassung = Convert.ToInt32(value);
									Logger.Debug($"Vorerfassung gefunden {lVorErfassung}");
								}
								// Verteiltyp der Vorerfassung
								position[0] = 26;
								value = vtJahrDaten.ResultSet[0].Rows[0].Values[position[0]];
								if (value != null)
								{
									lVerteiltyp = Convert.ToInt32(value);
									Logger.Debug($"Verteiltyp gefunden {lVerteiltyp}");
								}
								double dSumVorerf = 0;
								SelectedData vtSelectSUM = null;
								// More than one detailed row together with a pre-entry key means
								// the pre-entry is split over several sal_fibuvorerfassung rows.
								// dSumVorerf receives their total, and vtSelectSUM is then
								// replaced by the split rows themselves (betrag, accounts, cost
								// centre, view keys, verteiltyp, stamm).
								if (iCount2 > 1 && lVorErfassung > 0)
								{
									//Bereits Splittungen vorhanden
									// Fibudaten aus vorerfassung holen
									Logger.Debug("Vorerfassung gesplittet");
									vtSelectSUM = XpoDefault.Session.ExecuteQuery(
										$"SELECT SUM(betrag) FROM sal_fibuvorerfassung WHERE fk_vorerfassung = {lVorErfassung}");
									if (vtSelectSUM?.ResultSet != null && vtSelectSUM.ResultSet[0].Rows.Any())
									{
										position[1] = 0;
										position[0] = 0;
										value = vtSelectSUM.ResultSet[0].Rows[0].Values[position[0]];
										if (value != null)
										{
											dSumVorerf = Convert.ToDouble(value, CultureInfo.InvariantCulture);
											Logger.Debug($"Summe Betrag  sal_fibuvorerfassung mit vorerfassung {lVorErfassung}->{Convert.ToInt32(value)}");
										}
									}
									bstrSQL = "SELECT betrag,fk_fibusoll,fk_fibuhaben,fk_kst,fk_sicht3,fk_sicht4,verteiltyp,stamm FROM sal_fibuvorerfassung ";
									bstrSQL += $"WHERE fk_vorerfassung = {lVorErfassung}";
									vtSelectSUM = XpoDefault.Session.ExecuteQuery(bstrSQL);
									Logger.Debug($"Betrag  aus fibu_vorerfassung mit vorerf. {lVorErfassung}");
								}//>1
								// Account, flag and key variables are declared inside the loop, so
								// each detailed row starts from 0 and no resolved account carries
								// over to the next row.
								for (int iCD = 0; iCD < iCount2; iCD++)
								{
									int lFibuSID = 0, lFibuHID = 0, llStelleSoll = 0, llStelleHaben = 0, llOrgSoll = 0, llOrgHaben = 0, llLoaSoll = 0, llLoaHaben = 0;
									int llSollKstAktiv = 0, llHabenKstAktiv = 0, llStelleSollKstAktiv = 0, llStelleHabenKstAktiv = 0, llOrgSollKstAktiv = 0,
										llOrgHabenKstAktiv = 0, llLoaSollKstAktiv = 0, llLoaHabenKstAktiv = 0;
									int llTyp = 0, llFixedTyp = 0, llKstNr = 0, lJahrKey = 0, llSicht3 = 0, llSicht4 = 0;
									int iHabenKstAktiv;
									int iSollKstAktiv = iHabenKstAktiv = 0;
									int lFibukonto = 0;
									int iFaktor = 1;
									lFibuHaben = 0;
									lFibuSoll = 0;

									// Vorerfassung
									position[0] = 1;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										lFibuSID = Convert.ToInt32(value);
									}
									position[0] = 2;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										lFibuHID = Convert.ToInt32(value);
									}
									// Stelle
									position[0] = 3;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llStelleSoll = Convert.ToInt32(value);
									}
									position[0] = 4;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llStelleHaben = Convert.ToInt32(value);
									}
									//OrgCode
									position[0] = 5;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llOrgSoll = Convert.ToInt32(value);
									}
									position[0] = 6;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llOrgHaben = Convert.ToInt32(value);
									}
									// Lohnkonto
									position[0] = 7;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llLoaSoll = Convert.ToInt32(value);
									}
									position[0] = 8;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llLoaHaben = Convert.ToInt32(value);
									}
									// Ist im Lohnkonto nur eine Seite angegeben, so wird die andere Seite auf das Durchlaufkonto gebucht
									if (llLoaSoll == 0 && llLoaHaben != 0)
									{
										// Example: the wage type row has Soll account 4000 and no
										// Haben account, so the Haben side becomes the
										// pass-through account from the configuration; the reverse
										// case fills the Soll side the same way.
										llLoaSoll = lDurchlaufKonto;
									}
									if (llLoaHaben == 0 && llLoaSoll != 0)
									{
										llLoaHaben = lDurchlaufKonto;
									}
									// Kst aktiv Vorerfassung
									position[0] = 9;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llSollKstAktiv = Convert.ToInt32(value);
									}
									position[0] = 10;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llHabenKstAktiv = Convert.ToInt32(value);
									}
									// Stelle
									position[0] = 11;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llStelleSollKstAktiv = Convert.ToInt32(value);
									}
									position[0] = 12;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llStelleHabenKstAktiv = Convert.ToInt32(value);
									}
									//OrgCode
									position[0] = 13;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llOrgSollKstAktiv = Convert.ToInt32(value);
									}
									position[0] = 14;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llOrgHabenKstAktiv = Convert.ToInt32(value);
									}
									// Lohnkonto
									position[0] = 15;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llLoaSollKstAktiv = Convert.ToInt32(value);
									}
									position[0] = 16;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llLoaHabenKstAktiv = Convert.ToInt32(value);
									}
									position[0] = 17;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llTyp = Convert.ToInt32(value);
									}

									// Kostenstelle Kontierung!
									position[0] = 18;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llFixedTyp = Convert.ToInt32(value);
									}

									position[0] = 19;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llKstNr = Convert.ToInt32(value);
									}

									position[0] = 20;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										lJahrKey = Convert.ToInt32(value);
									}

									position[0] = 21;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										dBetrag = Convert.ToDouble(value, CultureInfo.InvariantCulture);
									}
									lOrgAbhängig = -1;
									position[0] = 22;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										lOrgAbhängig = Convert.ToInt32(value);
									}
									position[0] = 27;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										lFibukonto = Convert.ToInt32(value);
									}
									position[0] = 28;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										dAuszahlBetrag = Convert.ToDouble(value, CultureInfo.InvariantCulture);
									}
									position[0] = 29;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										iAnzahlAuszahlungen = Convert.ToInt32(value, CultureInfo.InvariantCulture);
									}

									iFaktor = 1;
									position[0] = 30;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										iFaktor = Convert.ToInt32(value);
									}

									llSicht3 = 0;
									position[0] = 31;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llSicht3 = Convert.ToInt32(value);
									}
									llSicht4 = 0;
									position[0] = 32;
									value = vtJahrDaten.ResultSet[0].Rows[iCD].Values[position[0]];
									if (value != null)
									{
										llSicht4 = Convert.ToInt32(value);
									}

									// ohne Organisationscode keine Organisationskonten
									if (lOrgAbhängig == -1)
									{
										// A detailed row without an org value (column 22 null)
										// leaves lOrgAbhängig at -1, so the organisation accounts
										// drop out of the priority order below.
										llOrgSoll = llOrgHaben = 0;
									}

									// Bei gesplitteter Vorerfassung werden deren Konten pro Split gesetzt
									if (dSumVorerf > 0)
									{
										// With a split pre-entry the row-level pre-entry accounts
										// are ignored; each split row brings its own accounts in
										// the split loop.
										lFibuSID = lFibuHID = 0;
									}

									// Setze Soll Seite: Vorerfassung, Stelle, Organisation, Lohnart
									if (lFibuSID > 0)
									{
										// Priority per side is pre-entry, then Stelle, then
										// organisation, then wage type; the first positive key
										// wins, and its kstaktiv flag goes with it. Example:
										// Stelle Soll 6000 and wage type Soll 5000 give 6000 with
										// the Stelle's flag.
										lFibuSoll = lFibuSID;
										iSollKstAktiv = llSollKstAktiv;
									}
									else if (llStelleSoll > 0)
									{
										lFibuSoll = llStelleSoll;
										iSollKstAktiv = llStelleSollKstAktiv;
									}
									else if (llOrgSoll > 0)
									{
										lFibuSoll = llOrgSoll;
										iSollKstAktiv = llOrgSollKstAktiv;
									}
									else if (llLoaSoll > 0)
									{
										lFibuSoll = llLoaSoll;
										iSollKstAktiv = llLoaSollKstAktiv;
									}

									// Setze Haben Seite: Vorerfassung, Stelle, Organisation, Lohnart
									if (lFibuHID > 0)
									{
										lFibuHaben = lFibuHID;
										iHabenKstAktiv = llHabenKstAktiv;
									}
									else if (llStelleHaben > 0)
									{
										lFibuHaben = llStelleHaben;
										iHabenKstAktiv = llStelleHabenKstAktiv;
									}
									else if (llOrgHaben > 0)
									{
										lFibuHaben = llOrgHaben;
										iHabenKstAktiv = llOrgHabenKstAktiv;
									}
									else if (llLoaHaben > 0)
									{
										lFibuHaben = llLoaHaben;
										iHabenKstAktiv = llLoaHabenKstAktiv;
									}

									// A missing Soll account is recorded as an error, but
									// processing goes on and the entry is still written with
									// account 0.
									if (!Convert.ToBoolean(lFibuSoll))
									{
										mastelle = MitarbeiterStelle.DataStruct(stelle);
										re = new RwError
										{
											Mitarbeiter = mastelle.PersNr + " " + mastelle.Name + ", " + mastelle.Vorname,
											Error = Properties.Resources.RWManager_StartLaufUI__keinSollkonto,
											Lohnart = lVorLohnart
										};
										errorList.Add(re);
									}

									// Bei mehreren Auszahlungen den Auszahlungsbetrag verwenden
									if (lVorLohnart == NETTOLOHN && iAnzahlAuszahlungen > 1)
									{
										// With more than one payment the net wage is booked per
										// payment: each detailed row carries one payment amount,
										// so 3000 paid as 2000 and 1000 gives entries of 2000 and
										// 1000 rather than two of 3000.
										dBetrag = dAuszahlBetrag;
									}
									// Nettolohn ohne Haben-Konto: Konto der Auszahlung verwenden
									if (lVorLohnart == NETTOLOHN && !Convert.ToBoolean(lFibuHaben))
									{
										// The net wage falls back to the payment's firm account
										// when no Haben account was resolved; only if that is 0 as
										// well is the error below recorded.
										lFibuHaben = lFibukonto;
									}

									if (!Convert.ToBoolean(lFibuHaben))
									{
										mastelle = MitarbeiterStelle.DataStruct(stelle);
										re = new RwError
										{
											Mitarbeiter = mastelle.PersNr + " " + mastelle.Name + ", " + mastelle.Vorname,
											Error = Properties.Resources.RWManager_StartLaufUI_KeinHabenKonto,
											Lohnart = lVorLohnart
										};
										errorList.Add(re);
									}

									// Cost centre handling runs only when either side's account is
									// cost-centre active or the pre-entry is split; otherwise the
									// whole amount is written without cost centre in the else
									// branch below.
									if (Convert.ToBoolean(iSollKstAktiv) || Convert.ToBoolean(iHabenKstAktiv) || Convert.ToBoolean(dSumVorerf))
									{
										if (vtSelectSUM?.ResultSet != null && vtSelectSUM.ResultSet[0].Rows.Any() &&
										    Convert.ToBoolean(dSumVorerf))
										{
											Logger.Debug("Vorerfassung split vorhanden ");

											// Fibudaten aus vorerfassung holen
											// split....beträge aus vorerfassung
											double dBetragSplit = 0.0;
											// Each split row may replace the resolved Soll, Haben
											// and cost centre with its own positive keys; view
											// keys are taken from it only when that view's Wahl is
											// 0.
											int iCountSplit = vtSelectSUM.ResultSet[0].Rows.Count();
											for (int iCount3 = 0; iCount3 < iCountSplit; iCount3++)
											{
												int iSollKey = lFibuSoll;
												int iHabenKey = lFibuHaben;
												int iKst = llKstNr;

												position[1] = iCount3;
												position[0] = 0;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												if (value != null)
												{
													dBetragSplit = Convert.ToDouble(value);
												}
												position[0] = 1;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												if (value != null && Convert.ToInt32(value) > 0)
												{
													iSollKey = Convert.ToInt32(value);
												}
												position[0] = 2;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												if (value != null && Convert.ToInt32(value) > 0)
												{
													iHabenKey = Convert.ToInt32(value);
												}
												// ev. Kostenstelle aus der Vorerfassung
												position[0] = 3;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												if (value != null && Convert.ToInt32(value) > 0)
												{
													iKst = Convert.ToInt32(value);
												}
												// sicht 3
												position[0] = 4;
												int iSicht3Key = 0;
												if (lSicht3Wahl == 0)
												{
													value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
													if (value != null && Convert.ToInt32(value) > 0)
													{
														iSicht3Key = Convert.ToInt32(value);
													}
												}
												// sicht 4
												position[0] = 5;
												int iSicht4Key = 0;
												if (lSicht4Wahl == 0)
												{
													value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
													if (value != null && Convert.ToInt32(value) > 0)
													{
														iSicht4Key = Convert.ToInt32(value);
													}
												}
												//Verteiltyp = !!!Vorerfassungsverteiltyp
												position[0] = 6;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												// The distribution type starts as EINHEIT, is
												// replaced by the pre-entry's verteiltyp when
												// DataClass returns one, and finally by the split
												// row's own column when that is not null.
												VorerfassVerteiltyp verteiltyp = VorerfassVerteiltyp.EINHEIT;
												int? vorerfassVerteiltyp = Vorerfassung.DataClass(lVorErfassung)?.verteiltyp;
												if (vorerfassVerteiltyp.HasValue)
												{
													verteiltyp = (VorerfassVerteiltyp)vorerfassVerteiltyp.Value;
												}
												if (value != null)
												{
													verteiltyp = (VorerfassVerteiltyp)Convert.ToInt32(value);
												}

												position[0] = 7;
												value = vtSelectSUM.ResultSet[0].Rows[iCount3].Values[position[0]];
												// The stamm row serves as the reference for EINHEIT
												// and is not written itself; every other split row
												// gets its own entry.
												if (!Convert.ToBoolean(value))// kein Stammeintrag
												{
													double dBetrag2 = 0;

													if (verteiltyp == VorerfassVerteiltyp.EINHEIT)
													{
														string bstrSQL2 = $"select betrag from sal_fibuvorerfassung where fk_vorerfassung = {lVorErfassung} and stamm = 1";
														object val = XpoDefault.Session.ExecuteScalar(bstrSQL2);
														if (val != null)
														{
															double dSumme = Convert.ToDouble(val);
															// EINHEIT divides the payroll amount by the stamm
															// row's betrag and multiplies by the split row's
															// betrag. Example: dBetrag 1000, stamm 40 and split
															// 10 give 250. A null stamm amount leaves dBetrag2
															// at 0 and logs an error.
															dBetrag2 = dBetrag / dSumme * dBetragSplit;
															Logger.Debug($"Einheit: Summe:{dSumme}, Betrag:{dBetrag}, Menge:{dBetragSplit} =>split:{dBetrag2}");
														}
														else
														{
															Logger.Error("Summe Einheit in stammeintrag is null!!");
														}
													}
													else if (VorerfassVerteiltyp.ANSATZ == verteiltyp)
													{
														// ANSATZ multiplies the payroll amount by the split
														// row's value, e.g. 25 × 8 = 200; any other type
														// leaves dBetrag2 at 0, and an entry of 0 is
														// written.
														dBetrag2 = dBetrag * dBetragSplit;
														Logger.Debug($"Ansatz: Betrag:{dBetrag}, Menge:{dBetragSplit} =>split:{dBetrag2}");
													}

													Logger.Debug($"Schreibe split in sal_fibujahr: Betrag:{dBetrag2}, verteiltyp:{verteiltyp}, Loa:{lVorLohnart} ");
													Schreibe(iSollKey, iHabenKey, iKst, iSicht3Key, iSicht4Key, lSicht3Wahl, lSicht4Wahl, bsSicht3Wert,
														bsSicht4Wert, lLLKey, lConfigKey, stelle, lVorLohnart, lJahrKey, dtBuchungsDatum, dBetrag2,
														bstrBuchungstext, iFaktor);
												}
											}
											//mit der Splittung wurden alle Zeilen der Vorerfassung abgehandelt
											break;
										}

										// Keine Kostenstelle aus der Vorerfassung: fixe Kostenstelle oder Stammkostenstelle
										if (!Convert.ToBoolean(llKstNr))
										{
											// Without a cost centre from the pre-entry,
											// fix_auf_kst decides: a positive value is a fixed
											// cost centre, -1 selects the Stelle's base cost
											// centre, 0 leaves none.
											if (llFixedTyp > 0)
											{
												llKstNr = llFixedTyp;
											}
											if (llFixedTyp == -1)
											{
												llKstNr = lSelectedKostenstelle;
											}
										}

										// A known cost centre produces one entry for the full
										// amount, carrying the row's own view keys.
										if (Convert.ToBoolean(llKstNr))
										{
											Logger.Debug($"Kostenstelle gefunden {llKstNr}");
											Schreibe(lFibuSoll, lFibuHaben, llKstNr, llSicht3, llSicht4, lSicht3Wahl, lSicht4Wahl, bsSicht3Wert,
												bsSicht4Wert, lLLKey, lConfigKey, stelle, lVorLohnart, lJahrKey, dtBuchungsDatum, dBetrag,
												bstrBuchungstext, iFaktor);
										}
										else
										{
											// Any verteil_typ other than 1 is treated as 0, giving
											// one entry without cost centre; such entries can
											// still be spread by the redistribution step after the
											// row loop.
											if (llTyp != 1)
											{
												llTyp = 0;
											}

											if (llTyp == 0)
											{
												Logger.Debug("VS-Kandidat:0");
												Schreibe(lFibuSoll, lFibuHaben, 0, 0, 0, lSicht3Wahl, lSicht4Wahl, bsSicht3Wert,
													bsSicht4Wert, lLLKey, lConfigKey, stelle, lVorLohnart, lJahrKey, dtBuchungsDatum, dBetrag,
													bstrBuchungstext, iFaktor);
											}

											if (llTyp == 1)
											{
												//Anteile basierend auf der Verteilung der Stelle
												Logger.Debug("VS-Kandidat:1");
												double dMengeTmp = 0;
												// dConstSUBVS is the base of the chosen distribution
												// source (percentage sum or pre-entered total); 0
												// means no source exists, so the whole amount is
												// written without cost centre.
												if (dConstSUBVS == 0)
												{
													Logger.Debug("dConstSUBVS:0");
													Schreibe(lFibuSoll, lFibuHaben, 0, 0, 0, lSicht3Wahl, lSicht4Wahl, bsSicht3Wert,
														bsSicht4Wert, lLLKey, lConfigKey, stelle, lVorLohnart, lJahrKey, dtBuchungsDatum, dBetrag,
														bstrBuchungstext, iFaktor);
												}
												else
												{
													Logger.Debug("dConstSUBVS != 0");
													// One entry per distribution row, with amount =
													// dBetrag / dConstSUBVS × share. Example: 3000 with
													// base 100 and shares 60 and 40 gives 1800 and 1200.
													for (int iCount5 = 0; iCount5 < vtResSitu.ResultSet[0].Rows.Count(); iCount5++)
													{
														position[1] = iCount5;
														position[0] = 0;
														value = vtResSitu.ResultSet[0].Rows[iCount5].Values[position[0]];
														if (value != null)
														{
															llKstNr = Convert.ToInt32(value);
														}
														position[0] = 1;
														value = vtResSitu.ResultSet[0].Rows[iCount5].Values[position[0]];
														if (value != null)
														{
															dMengeTmp = Convert.ToDouble(value, CultureInfo.InvariantCulture);
														}
														position[0] = 2;
														value = vtResSitu.ResultSet[0].Rows[iCount5].Values[position[0]];
														if (value != null)
														{
															llSicht3 = Convert.ToInt32(value);
														}
														position[0] = 3;
														value = vtResSitu.ResultSet[0].Rows[iCount5].Values[position[0]];
														if (value != null)
														{
															llSicht4 = Convert.ToInt32(value);
														}

														Logger.Debug($"->schreibe: Betrag:{dBetrag}, dConstSUBVS:{dConstSUBVS}, dMengeTmp:{dMengeTmp}-> {dBetrag / dConstSUBVS * dMengeTmp}");
														Schreibe(lFibuSoll, lFibuHaben, llKstNr, llSicht3, llSicht4, lSicht3Wahl,
															lSicht4Wahl, bsSicht3Wert, bsSicht4Wert, lLLKey, lConfigKey, stelle, lVorLohnart, lJahrKey,
															dtBuchungsDatum, dBetrag / dConstSUBVS * dMengeTmp, bstrBuchungstext, iFaktor);
													}
												}
											}
										}
									}
									else
									{
										Logger.Debug($"->Kst nicht aktiv: schreibe: Betrag:{dBetrag}");
										// No cost-centre-active account and no split: one entry
										// for the full amount, without cost centre or view keys.
										Schreibe(lFibuSoll, lFibuHaben, 0, 0, 0, lSicht3Wahl, lSicht4Wahl, bsSicht3Wert, bsSicht4Wert, lLLKey,
											lConfigKey, stelle, lVorLohnart, lJahrKey, dtBuchungsDatum, dBetrag, bstrBuchungstext, iFaktor);
									}
								} //For schluss
							}
						}
					}

					// Bilde KstVerteilschlüssel aus sal_jahr_fibu
					Logger.Debug("Bilde  KstVerteilschlüssel aus sal_jahr_fibu");
					// Redistribution step for the Stelle. This query groups the entries already
					// written with a cost centre on either side (wage types with verteil_typ of at
					// least 1) and sums Betrag × SHFaktor per cost centre and view combination;
					// the sums act as weights and dSumme1 as their total.
					bstrSQL = "SELECT sal_jahrfibu.FK_KstNrSoll,sal_jahrfibu.FK_KstNrHaben, SUM(sal_jahrfibu.Betrag*sal_jahrfibu.SHFaktor) AS TotalKst, ";
					bstrSQL += "sal_jahrfibu.fk_sicht3soll,sal_jahrfibu.fk_sicht3haben,sal_jahrfibu.fk_sicht4soll,sal_jahrfibu.fk_sicht4haben ";
					bstrSQL += "FROM sal_jahrfibu INNER JOIN ";
					bstrSQL += "sal_fibuconfigloa ON sal_jahrfibu.FK_Lohnart = sal_fibuconfigloa.fk_loa INNER JOIN ";
					bstrSQL += "sal_jahr ON sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr ";
					bstrSQL += "WHERE (sal_fibuconfigloa.verteil_typ >= 1) ";
					bstrSQL += "AND ((sal_jahrfibu.FK_KstNrSoll <> 0 AND NOT sal_jahrfibu.FK_KstNrSoll  IS NULL) ";
					bstrSQL += "  OR sal_jahrfibu.FK_KstNrHaben <> 0 AND NOT sal_jahrfibu.FK_KstNrHaben IS NULL) ";
					bstrSQL += "AND (sal_jahr.FK_LohnLauf=";
					bstrSQL += lLLKey.ToString();
					bstrSQL += ") AND (sal_fibuconfigloa.fk_config=";
					bstrSQL += lConfigKey.ToString();
					bstrSQL += ") AND (sal_jahr.FK_PersStelle=";
					bstrSQL += stelle.ToString();
					bstrSQL += ") AND (sal_jahr.FK_Firma=";
					bstrSQL += SessionManager.Current.Firma.ToString();
					bstrSQL +=
						") GROUP BY sal_jahrfibu.FK_KstNrSoll,sal_jahrfibu.FK_KstNrHaben, sal_jahrfibu.FK_PersStelle, sal_jahrfibu.FK_KonfigFibu, sal_jahr.FK_LohnLauf, " +
						"sal_jahrfibu.fk_sicht3soll,sal_jahrfibu.fk_sicht3haben,sal_jahrfibu.fk_sicht4soll,sal_jahrfibu.fk_sicht4haben ";

					SelectedData vtResult3 = XpoDefault.Session.ExecuteQuery(bstrSQL);

					int iCount4 = vtResult3.ResultSet[0].Rows.Count();
					double dSumme1 = 0;

					// Total für kst verteilung holen
					if (vtResult3?.ResultSet != null && vtResult3.ResultSet[0].Rows.Count() > 0)
					{
						for (int lCounter = 0; lCounter < vtResult3.ResultSet[0].Rows.Count(); lCounter++)
						{
							position[0] = 2;
							value = vtResult3.ResultSet[0].Rows[lCounter].Values[position[0]];
							if (value != null)
							{
								dSumme1 += Convert.ToDouble(value, CultureInfo.InvariantCulture);
							}
						}
					}

					// Selects entries of the Stelle with no cost centre on either side although
					// their Soll or Haben account is cost-centre active; these are the entries to
					// spread.
					bstrSQL = "SELECT sal_jahrfibu.Key_Jahrfibu, sal_jahrfibu.Betrag, ";
					bstrSQL += "sal_jahrfibu.FK_Lohnart,sal_jahrfibu.FK_Jahr,sal_jahrfibu.FK_FibuSoll,";
					bstrSQL += "sal_jahrfibu.FK_FibuHaben,sal_jahrfibu.datum, sal_jahr.Faktor,sal_jahrfibu.fk_sicht3soll,sal_jahrfibu.fk_sicht3haben,sal_jahrfibu.fk_sicht4soll,sal_jahrfibu.fk_sicht4haben ";
					bstrSQL += "FROM sal_jahrfibu INNER JOIN ";

					bstrSQL += "sal_fibuconfigloa ON sal_jahrfibu.FK_Lohnart = sal_fibuconfigloa.fk_loa INNER JOIN ";

					bstrSQL += "sal_jahr ON sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr LEFT OUTER JOIN ";

					bstrSQL += "sal_fibukonto sal_fibujahrhaben ON sal_jahrfibu.FK_FibuHaben = sal_fibujahrhaben.key_konto AND sal_fibujahrhaben.fk_lohnlauf = sal_jahr.fk_Lohnlauf LEFT OUTER JOIN ";

					bstrSQL += "sal_fibukonto sal_fibujahrsoll ON sal_jahrfibu.FK_FibuSoll = sal_fibujahrsoll.key_konto AND sal_fibujahrsoll.fk_lohnlauf = sal_jahr.fk_Lohnlauf ";

					bstrSQL += "WHERE ((sal_jahrfibu.FK_KstNrSoll=0 OR sal_jahrfibu.FK_KstNrSoll IS NULL) AND (sal_jahrfibu.FK_KstNrHaben=0 OR sal_jahrfibu.FK_KstNrHaben IS NULL)) ";
					bstrSQL += "AND (sal_fibujahrhaben.kstaktiv = 1 OR sal_fibujahrsoll.kstaktiv = 1) ";


					bstrSQL += "AND (sal_jahr.FK_LohnLauf=";

					bstrSQL += lLLKey.ToString();
					bstrSQL += ") AND (sal_fibuconfigloa.fk_config=";

					bstrSQL += lConfigKey.ToString();
					bstrSQL += ") AND (sal_jahr.FK_PersStelle=";

					bstrSQL += stelle.ToString();
					bstrSQL += ") AND (sal_jahr.FK_Firma=";

					bstrSQL += SessionManager.Current.Firma.ToString();
					bstrSQL += ")";

					SelectedData vtResult4 = XpoDefault.Session.ExecuteQuery(bstrSQL);

					int lKey = 0, lLohnart = 0, lJahr = 0, lFibuSollKey = 0, lFibuHabenKey = 0, lKstSoll = 0, lKstHaben = 0, lFaktor = 0;
					int lSicht3Soll = 0, lSicht3Haben = 0, lSicht4Soll = 0, lSicht4Haben = 0;
					DateTime dtDatum = DateTime.Today;
					double dBetragFibu = 0;
					double dSplitBetrag = 0;
					double dAnteil = 0;

					int lResult = 0;
					if (vtResult4?.ResultSet != null && vtResult4.ResultSet[0].Rows.Count() > 0)
					{
						lResult = vtResult4.ResultSet[0].Rows.Count();
					}
					bool bVerteilungAusStelle = false;
					// When no entry carries a cost centre yet but the Stelle has a distribution
					// source, that source and its base dConstSUBVS serve as the weights instead.
					if (dSumme1 == 0 && lResult > 0)
					{
						//keine verteilschlüssel passend z.B. Cashlohn
						if (vtResSitu?.ResultSet != null && vtResSitu.ResultSet[0].Rows.Count() > 0)
						{
							bVerteilungAusStelle = true;
							dSumme1 = dConstSUBVS;
						}
					}

					// The loop does not run while dSumme1 is 0, so without any weights the entries
					// stay as they are.
					for (int i = 0; dSumme1 != 0 && i < lResult; i++)
					{
						lFibuSollKey = lFibuHabenKey = 0;

						position[1] = i;
						position[0] = 0;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lKey = Convert.ToInt32(value);
						}
						position[0] = 1;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							dBetragFibu = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						}
						position[0] = 2;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lLohnart = Convert.ToInt32(value);
						}
						position[0] = 3;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lJahr = Convert.ToInt32(value);
						}
						position[0] = 4;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lFibuSollKey = Convert.ToInt32(value);
						}
						position[0] = 5;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lFibuHabenKey = Convert.ToInt32(value);
						}
						position[0] = 6;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							dtDatum = Convert.ToDateTime(value);
						}
						lFaktor = 1;
						position[0] = 7;
						value = vtResult4.ResultSet[0].Rows[i].Values[position[0]];
						if (value != null)
						{
							lFaktor = Convert.ToInt32(value);
						}

						if (bVerteilungAusStelle)
						{
							if (vtResSitu?.ResultSet != null && vtResSitu.ResultSet[0].Rows.Count() > 0)
							{
								// With weights from the Stelle, iCount4 becomes the number of
								// distribution rows; otherwise it stays the number of grouped
								// cost-centre rows from vtResult3.
								iCount4 = vtResSitu.ResultSet[0].Rows.Count();
							}
						}

						for (int lVerteilung = 0; lVerteilung < iCount4; lVerteilung++)
						{
							lKstSoll = lKstHaben = lSicht4Haben = lSicht3Haben = lSicht4Soll = lSicht3Soll = 0;
							if (bVerteilungAusStelle)
							{
								// Verteilung aus der Stelle
								position[1] = lVerteilung;
								// Stelle source columns are cost centre, share, view 3 and view 4;
								// this source has no Haben cost centre or views, so only the Soll
								// fields are filled.
								position[0] = 0;
								value = vtResSitu.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lKstSoll = Convert.ToInt32(value);
								}
								position[0] = 1;
								value = vtResSitu.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									dAnteil = Convert.ToDouble(value, CultureInfo.InvariantCulture);
								}
								position[0] = 2;
								value = vtResSitu.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht3Soll = Convert.ToInt32(value);
								}
								position[0] = 3;
								value = vtResSitu.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht4Soll = Convert.ToInt32(value);
								}
							}
							else
							{
								// Verteilung aus den bereits kontierten Beträgen
								position[1] = lVerteilung;
								// Grouped entry columns are Soll cost centre, Haben cost centre,
								// weighted sum, then views 3 and 4 for Soll and Haben.
								position[0] = 0;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lKstSoll = Convert.ToInt32(value);
								}
								position[0] = 1;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lKstHaben = Convert.ToInt32(value);
								}
								position[0] = 2;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									dAnteil = Convert.ToDouble(value, CultureInfo.InvariantCulture);
								}
								position[0] = 3;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht3Soll = Convert.ToInt32(value);
								}
								position[0] = 4;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht3Haben = Convert.ToInt32(value);
								}
								position[0] = 5;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht4Soll = Convert.ToInt32(value);
								}
								position[0] = 6;
								value = vtResult3.ResultSet[0].Rows[lVerteilung].Values[position[0]];
								if (value != null)
								{
									lSicht4Haben = Convert.ToInt32(value);
								}
							}

							dSplitBetrag = 0;
							// Share of this entry is dBetragFibu / dSumme1 × weight. Example: an
							// entry of 500 with weights 300 and 200 (total 500) yields 300 and
							// 200; a weight of 0 gives a share of 0.
							if (dSumme1 * dAnteil != 0)
							{
								dSplitBetrag = dBetragFibu / dSumme1 * dAnteil;
							}

							if (lVerteilung == 0)
							{
								// Der erste Anteil aktualisiert den bestehenden Eintrag
								int lKst = lKstSoll != 0 ? lKstSoll : lKstHaben;
								// The first weight rewrites the existing entry in place; a cost
								// centre or view key is set only on the sides whose account allows
								// it, which the lookups below check per account.
								int lKst3 = lSicht3Soll != 0 ? lSicht3Soll : lSicht3Haben;
								int lKst4 = lSicht4Soll != 0 ? lSicht4Soll : lSicht4Haben;
								lKstSoll = lKstHaben = lSicht4Haben = lSicht4Soll = lSicht3Haben = lSicht3Soll = 0;

								if (Convert.ToBoolean(lKst))
								{
									string bstrKSTAktive = string.Empty;
									bstrKSTAktive = "SELECT kstaktiv FROM sal_fibukonto WHERE kstaktiv=1 AND key_konto=";
									bstrKSTAktive += lFibuSollKey.ToString();
									bstrKSTAktive += " AND fk_lohnlauf=";
									bstrKSTAktive += lLLKey.ToString();
									// An account qualifies when sal_fibukonto has kstaktiv = 1 for
									// it in this run; the same test follows for the Haben account
									// and then for s3aktiv and s4aktiv.
									SelectedData KSTAktive = XpoDefault.Session.ExecuteQuery(bstrKSTAktive);
									if (KSTAktive?.ResultSet != null && KSTAktive.ResultSet[0].Rows.Count() > 0)
									{
										// Nur diese muss man kst
										lKstSoll = lKst;
									}

									bstrKSTAktive = "SELECT kstaktiv FROM sal_fibukonto WHERE kstaktiv=1 AND key_konto=";
									bstrKSTAktive += lFibuHabenKey.ToString();
									bstrKSTAktive += " AND fk_lohnlauf=";
									bstrKSTAktive += lLLKey.ToString();
									KSTAktive = XpoDefault.Session.ExecuteQuery(bstrKSTAktive);
									if (KSTAktive?.ResultSet != null && KSTAktive.ResultSet[0].Rows.Count() > 0)
									{
										// Nur diese muss man kst
										lKstHaben = lKst;
									}
								}

								if (Convert.ToBoolean(lKst3))
								{
									string bstrNur3Aktiven = string.Empty;
									bstrNur3Aktiven = "SELECT s3aktiv FROM sal_fibukonto WHERE s3aktiv=1 AND key_konto=";
									bstrNur3Aktiven += lFibuSollKey.ToString();
									bstrNur3Aktiven += " AND fk_lohnlauf=";
									bstrNur3Aktiven += lLLKey.ToString();
									SelectedData s3Aktiv = XpoDefault.Session.ExecuteQuery(bstrNur3Aktiven);
									if (s3Aktiv?.ResultSet != null && s3Aktiv.ResultSet[0].Rows.Count() > 0)
									{
										// nur dann darf das gefüllt werden
										lSicht3Soll = lKst3;
									}

									bstrNur3Aktiven = "SELECT s3aktiv FROM sal_fibukonto WHERE s3aktiv=1 AND key_konto=";
									bstrNur3Aktiven += lFibuHabenKey.ToString();
									bstrNur3Aktiven += " AND fk_lohnlauf=";
									bstrNur3Aktiven += lLLKey.ToString();
									s3Aktiv = XpoDefault.Session.ExecuteQuery(bstrNur3Aktiven);
									if (s3Aktiv?.ResultSet != null && s3Aktiv.ResultSet[0].Rows.Count() > 0)
									{
										// nur dann darf das gefüllt werden
										lSicht3Haben = lKst3;
									}
								}

								if (Convert.ToBoolean(lKst4))
								{
									string bstrNur4Aktiven = string.Empty;
									bstrNur4Aktiven = "SELECT s4aktiv FROM sal_fibukonto WHERE s4aktiv=1 AND key_konto=";
									bstrNur4Aktiven += lFibuSollKey.ToString();
									bstrNur4Aktiven += " AND fk_lohnlauf=";
									bstrNur4Aktiven += lLLKey.ToString();
									SelectedData s4Aktiv = XpoDefault.Session.ExecuteQuery(bstrNur4Aktiven);
									if (s4Aktiv?.ResultSet != null && s4Aktiv.ResultSet[0].Rows.Count() > 0)
									{
										// nur dann darf das gefüllt werden
										lSicht4Soll = lKst4;
									}
									bstrNur4Aktiven = "SELECT s4aktiv FROM sal_fibukonto WHERE s4aktiv=1 AND key_konto=";
									bstrNur4Aktiven += lFibuHabenKey.ToString();
									bstrNur4Aktiven += " AND fk_lohnlauf=";
									bstrNur4Aktiven += lLLKey.ToString();
									s4Aktiv = XpoDefault.Session.ExecuteQuery(bstrNur4Aktiven);
									if (s4Aktiv?.ResultSet != null && s4Aktiv.ResultSet[0].Rows.Count() > 0)
									{
										// nur dann darf das gefüllt werden
										lSicht4Haben = lKst4;
									}
								}

								int swapint1 = lFibuSollKey;
								int swapint2 = lFibuHabenKey;
								int swapint3 = lKstSoll;
								int swapint4 = lKstHaben;
								int swapint5 = lSicht3Soll;
								int swapint6 = lSicht3Haben;
								int swapint7 = lSicht4Soll;
								int swapint8 = lSicht4Haben;

								// A negative share is stored as a positive amount with accounts,
								// cost centres and views exchanged between the sides. Example:
								// -120 on Soll 1000 / Haben 2000 becomes 120 on Soll 2000 / Haben
								// 1000.
								if (dSplitBetrag < 0)
								{
									//Wenn betrag negativ wird er positiv gesetzt und Soll und Haben werden gedreht.
									swapint2 = lFibuSollKey;
									swapint1 = lFibuHabenKey;
									swapint4 = lKstSoll;
									swapint3 = lKstHaben;
									swapint5 = lSicht3Haben;
									swapint6 = lSicht3Soll;
									swapint7 = lSicht4Haben;
									swapint8 = lSicht4Soll;
									dSplitBetrag *= -1;
								}

								Logger.Debug($"Updating   sal_jahrfibu {lKey}: Betrag {dSplitBetrag}");
								// Keys of 0 are written as NULL, and the amount is formatted with
								// the invariant culture so the decimal point does not depend on
								// the UI culture.
								string bstrUPDATE = "UPDATE sal_jahrfibu SET sal_jahrfibu.Betrag=";
								bstrUPDATE += dSplitBetrag.ToString(CultureInfo.InvariantCulture);
								bstrUPDATE += ",sal_jahrfibu.FK_KstNrSoll=";
								bstrUPDATE += swapint3 == 0 ? "NULL" : swapint3.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_KstNrHaben=";
								bstrUPDATE += swapint4 == 0 ? "NULL" : swapint4.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_FibuSoll=";
								bstrUPDATE += swapint1.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_FibuHaben=";
								bstrUPDATE += swapint2.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_Sicht3Soll=";
								bstrUPDATE += swapint5 == 0 ? "NULL" : swapint5.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_Sicht3Haben=";
								bstrUPDATE += swapint6 == 0 ? "NULL" : swapint6.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_Sicht4Soll=";
								bstrUPDATE += swapint7 == 0 ? "NULL" : swapint7.ToString();
								bstrUPDATE += ",sal_jahrfibu.FK_Sicht4Haben=";
								bstrUPDATE += swapint8 == 0 ? "NULL" : swapint8.ToString();
								bstrUPDATE += " WHERE sal_jahrfibu.Key_Jahrfibu=";
								bstrUPDATE += lKey.ToString();
								XpoDefault.Session.ExecuteNonQuery(bstrUPDATE);
							}
							else
							{
								// weitere Anteile werden als neue Einträge geschrieben
								Schreibe(lFibuSollKey, lFibuHabenKey, lKstSoll == 0 ? lKstHaben : lKstSoll,
									lSicht3Soll == 0 ? lSicht3Haben : lSicht3Soll, lSicht4Soll == 0 ? lSicht4Haben : lSicht4Soll,
									lSicht3Wahl, lSicht4Wahl, bsSicht3Wert, bsSicht4Wert, lLLKey, lConfigKey, stelle, lLohnart, lJahr,
									dtDatum, dSplitBetrag, bstrBuchungstext, lFaktor, 0, false);
							}
						}
					}
				}
			}

			// The precision pass, when a precision is set, runs before the remainder pass, so the
			// remainder pass compares totals that are already rounded.
			if (dRundungGenauigkeit != 0)
			{
				RWRunden(lConfigKey, dRundungGenauigkeit);
			}
			RWRunden(lConfigKey);

			//Freetext schreiben--> einmal am Schluss für alle.
			WriteFreeText(lLLKey);

			if (progressAction != null) {
				progressAction(0, 0, "Ende Kontierung...");
			}

			return errorList;
		}

		/// <summary>
		/// Copies the non-empty fibuFreeText of each payroll row's pre-entry onto all entries of
		/// that payroll row in the run. Entries whose payroll row has no pre-entry text receive
		/// NULL, since the subquery then returns no row.
		/// </summary>
		private static void WriteFreeText(int lLohnLauf) {
			Logger.Debug("Writing fibu free text from vorerfassung");
			string updateFreeText = "UPDATE sal_jahrfibu SET fibuFreeText = ("+
									  "    SELECT "+
									  "        sal_vorerfassung.fibuFreeText as VorerfassungFibuFreeText"+
									  "    FROM sal_jahr"+
									  "    INNER JOIN sal_vorerfassung"+
									  "        ON sal_vorerfassung.key_vorerfassung = sal_jahr.fk_vorerfassung"+
									  "    WHERE LEN(sal_vorerfassung.fibuFreeText) > 0 "+      
                                  $"   AND sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr " +
                                  $"   AND sal_jahr.FK_LohnLauf = {lLohnLauf} " +
									  $") WHERE sal_jahrfibu.FK_Jahr IN (SELECT sal_jahr.Key_Jahr FROM sal_jahr WHERE sal_jahr.FK_LohnLauf = {lLohnLauf})";

			XpoDefault.Session.ExecuteNonQuery(updateFreeText);
		}

		// Restcent-Differenzen zwischen Lohnart und Kontierung auf den grössten Eintrag übertragen
		void RWRunden(int configKey) {
			// Corrects small differences per Stelle and wage type between the configuration's
			// unfixed entries and the payroll rows: dBetrag2 is the absolute entry total minus the
			// absolute payroll total, and a qualifying difference is subtracted from the entry
			// with the largest Betrag.
			string bstrSQL = "SELECT FK_PersStelle, FK_Lohnart FROM sal_jahrfibu ";
			bstrSQL += $"WHERE FK_KonfigFibu = {configKey} AND fixiert = 0 ";
			bstrSQL += "GROUP BY FK_PersStelle,FK_Lohnart ";
			bstrSQL += "ORDER BY FK_PersStelle,FK_Lohnart ";
			SelectedData vtResult = null;
			vtResult = XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (vtResult?.ResultSet != null && vtResult.ResultSet[0].Rows.Count() > 0){
				for (int ZE = 0; ZE < vtResult.ResultSet[0].Rows.Count(); ZE++){
					int sn = Convert.ToInt32(vtResult.ResultSet[0].Rows[ZE].Values[0]);
					int loa = Convert.ToInt32(vtResult.ResultSet[0].Rows[ZE].Values[1]);
					// The run key depends only on configKey, so it is the same for each Stelle and
					// wage type pair.
					int llkey = FibuConfigBasis.GetLLfromConfig(configKey);

					double dBetrag = new XPQuery<sal_jahr>(XpoDefault.Session).Where(p => p.FK_PersStelle.Key_MaStelle == sn && p.FK_Lohnart == loa && p.FK_LohnLauf.key_Lohnlauf == llkey).Sum(t => t.Betrag);
					// Example: payroll total 100.00 and entries 33.34, 33.34 and 33.33 give 100.01
					// − 100.00 = 0.01, and the first 33.34 after sorting becomes 33.33. Absolute
					// values let the test work for negative wage types as well.
					double dBetrag2 = Math.Abs(new XPQuery<sal_jahrfibu>(XpoDefault.Session).Where(p => p.FK_PersStelle.Key_MaStelle == sn && p.FK_Lohnart == loa && p.FK_KonfigFibu.key_config == configKey).Sum(t => t.Betrag)) - Math.Abs(dBetrag);
					// Only a difference below 0.2 in either direction is treated as a rounding
					// remainder. Larger differences are left as they are.
					if (dBetrag2 != 0 && Math.Abs(dBetrag2) < 0.2){
						XPCollection linQuery = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_jahrfibu)));
						linQuery.Criteria = CriteriaOperator.Parse(
							$"FK_PersStelle.Key_MaStelle == {sn} AND FK_Lohnart == {loa} AND FK_KonfigFibu == {configKey}");
						linQuery.Sorting.Add(new SortProperty("Betrag", DevExpress.Xpo.DB.SortingDirection.Descending));
						// Only the first entry of the descending sort is changed and saved; the
						// loop ends right after it.
						foreach (sal_jahrfibu jf in linQuery){
							jf.Betrag = jf.Betrag - dBetrag2;
							jf.Save();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Rounds each unfixed entry of the configuration to the given precision and then brings
		/// each payroll row's entries back to their unrounded total. ungerundet first receives the
		/// current amounts, so the second step can compare rounded and unrounded sums per FK_Jahr.
		/// </summary>
		void RWRunden(int lConfigKey, double dRundungGenauigkeit) {
			if (dRundungGenauigkeit == 0){
				return;
			}

			string bstrSQL = string.Empty;
			SelectedData vTempData = null;

			// sichergehen, dass die ungerundeten Beträge vorhanden sind
			bstrSQL = "UPDATE sal_jahrfibu SET ungerundet=betrag WHERE fixiert = 0 ";
			bstrSQL += "AND sal_jahrfibu.FK_KonfigFibu = ";
			bstrSQL += lConfigKey.ToString();
			XpoDefault.Session.ExecuteNonQuery(bstrSQL);

			bstrSQL = "SELECT Key_Jahrfibu,Betrag FROM sal_jahrfibu WHERE fixiert = 0 ";
			bstrSQL += "AND sal_jahrfibu.FK_KonfigFibu = ";
			bstrSQL += lConfigKey.ToString();
			vTempData = null;
			vTempData = XpoDefault.Session.ExecuteQuery(bstrSQL);
			if (vTempData?.ResultSet != null && vTempData.ResultSet[0].Rows.Count() > 0){
				int lfibuKey = 0;
				double dBetrag = 0, dRunden = 0;

				for (int i = 0; i < vTempData.ResultSet[0].Rows.Count(); i++){
					object value = vTempData.ResultSet[0].Rows[i].Values[0];
					if (value != null){
						lfibuKey = Convert.ToInt32(value);
					}
					value = vTempData.ResultSet[0].Rows[i].Values[1];
					if (value != null){
						dBetrag = Convert.ToDouble(value);
					}
					// RoundingService.Round is called with 2 and the precision, and the entry is
					// updated only when the rounded value differs from the stored one.
					dRunden = Convert.ToDouble(RoundingService.Round(dBetrag, 2, dRundungGenauigkeit));
					if (dBetrag != dRunden){
						bstrSQL = $"UPDATE sal_jahrfibu SET betrag={dRunden.ToString(CultureInfo.InvariantCulture)}";
						bstrSQL += " WHERE Key_Jahrfibu = ";
						bstrSQL += lfibuKey.ToString();
						XpoDefault.Session.ExecuteNonQuery(bstrSQL);
					}
				}

				// Wenn ungerundet und gerundet nicht stimmen, dann Unterschied auf höchsten Betrag rechnen
				bstrSQL = "SELECT FK_Jahr, SUM(Betrag) AS sumbetrag, SUM(ungerundet) AS sumungerundet, COUNT(FK_Jahr) AS anzahl,max(Betrag),";
				// ersetzbetrag is the value the largest entry needs for the group to sum to its
				// unrounded total: SUM(ungerundet) − (SUM(Betrag) − MAX(Betrag)). Example:
				// unrounded 10.02 + 10.02 = 20.04, rounded to 10.00 + 10.00, gives 20.04 − 10.00 =
				// 10.04. COUNT > 1 leaves groups with a single entry out.
				bstrSQL += "SUM(ungerundet) - (SUM(Betrag)-Max(Betrag)) AS ersetzbetrag,ABS(SUM(Betrag) - SUM(ungerundet)) AS checkdiff ";
				bstrSQL += "FROM sal_jahrfibu ";
				bstrSQL += "GROUP BY FK_Jahr,fixiert,FK_KonfigFibu ";
				bstrSQL += "HAVING ((SUM(Betrag) <> SUM(ungerundet) AND COUNT(FK_Jahr) > 1) AND fixiert=0 AND FK_KonfigFibu=";
				bstrSQL += lConfigKey.ToString();
				bstrSQL += ") ";

				vTempData = null;
				vTempData = XpoDefault.Session.ExecuteQuery(bstrSQL);
				if (vTempData?.ResultSet != null && vTempData.ResultSet[0].Rows.Count() > 0){
					double dRundenBetrag = 0, dBetrag2 = 0;
					long lJahrKey = 0;

					for (int i1 = 0; i1 < vTempData.ResultSet[0].Rows.Count(); i1++){
						object value = vTempData.ResultSet[0].Rows[i1].Values[0];
						if (value != null){
							lJahrKey = Convert.ToInt32(value);
						}

						value = vTempData.ResultSet[0].Rows[i1].Values[5];
						if (value != null){
							dRundenBetrag = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						}
						value = vTempData.ResultSet[0].Rows[i1].Values[6];
						if (value != null){
							dBetrag2 = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						}

						// The correction applies only when the difference reaches half the
						// precision, e.g. 0.04 ≥ 0.025 for a precision of 0.05.
						if (Math.Abs(dBetrag2) >= dRundungGenauigkeit/2){
							bstrSQL = $"UPDATE sal_jahrfibu SET Betrag={dRundenBetrag.ToString(CultureInfo.InvariantCulture)}";
							bstrSQL += " WHERE Key_Jahrfibu=";
							// The largest booking of the wage item takes the correction. The
							// subquery is limited to this configuration and to unfixed rows.
							bstrSQL += "(SELECT TOP 1 Key_Jahrfibu FROM sal_jahrfibu WHERE fk_jahr=";
							bstrSQL += lJahrKey.ToString(); 
							bstrSQL += " AND fixiert = 0 AND FK_KonfigFibu = ";
							bstrSQL += lConfigKey.ToString();
							bstrSQL += " ORDER BY Betrag DESC)";
							XpoDefault.Session.ExecuteNonQuery(bstrSQL);
						}
					} //for
				}
			}
		}


		/// <summary>
		/// Inserts one entry into sal_jahrfibu with a new key from JahrFibu. The amount is stored
		/// as a positive number, and its sign together with lFaktor decides whether Soll and Haben
		/// accounts are kept or exchanged. Cost centre and view keys are stored only on the side
		/// whose account has the matching flag in sal_fibukonto for the run, and the view Wahl then
		/// picks key or text. The redistribution step passes bKontoKehrung false, so accounts stay
		/// as given.
		/// </summary>
		void Schreibe(int lFibuSoll, int lFibuHaben, int lKst, int lSicht3, int lSicht4, int lSicht3Wahl, int lSicht4Wahl,
			string bsSicht3Wert, string bsSicht4Wert, int lLohnLauf, int lConfig, int lStelle, int lLoa, int lJahr,
			DateTime datum, double betrag, string bstrBuchungstext, int lFaktor, int lErrorCode = 0, bool bKontoKehrung = true)
		{
			Logger.Debug($"Save data to sal_jahrfibu: Betrag {betrag},Loa:{lLoa}, Kst:{lKst}");

			string bstrSQL = string.Empty;
			SelectedData vtTempData = null;

			// Kostenstelle und Sichten je Seite, sofern das Konto diese zulässt
			int lkeyconfigloakst = 0;
			int lkeyconfigloak = 0;
			int lSHFaktor = 1;
			int lkeyconfigloas3 = 0;
			int lkeyconfigloas3Haben = 0;
			int lkeyconfigloas4 = 0;
			int lkeyconfigloas4Haben = 0;
			string bsSicht3WertSoll = string.Empty;
			string bsSicht3WertHaben = string.Empty;
			string bsSicht4WertSoll = string.Empty;
			string bsSicht4WertHaben = string.Empty;

			// wenn kostenstelle, sicht3 oder sicht4 angegeben, dann soll bestimmt werden
			// ob der sal_fibukonto die eingetragen darf! Dann NUR diese setzen
			// sonst NULL setzen!
			if (Convert.ToBoolean(lKst) || Convert.ToBoolean(lSicht3Wahl) || Convert.ToBoolean(lSicht4Wahl))
			{
				// The account lookups run when a cost centre is given or a view Wahl is nonzero,
				// which includes -1 for an inactive view; otherwise all cost centre and view
				// fields stay 0 and empty.
				int[] position = new int[2];
				int lKstAktiv = 0;
				int lSicht3Aktiv = 0;
				int lSicht4Aktiv = 0;

				// Soll
				bstrSQL = "SELECT kstaktiv,s3aktiv,s4aktiv FROM sal_fibukonto WHERE key_konto=";
				// Soll account flags: a cost centre or view reaches the Soll side only when that
				// flag is set; an account unknown in this run leaves all three flags at 0.
				bstrSQL += lFibuSoll.ToString();
				bstrSQL += " AND fk_lohnlauf=";
				bstrSQL += lLohnLauf.ToString();
				vtTempData = XpoDefault.Session.ExecuteQuery(bstrSQL);

				object value = null;
				if (vtTempData?.ResultSet != null && vtTempData.ResultSet[0].Rows.Count() > 0)
				{
					position[0] = 0;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lKstAktiv = Convert.ToInt32(value);
					}

					position[0] = 1;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lSicht3Aktiv = Convert.ToInt32(value);
					}

					position[0] = 2;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lSicht4Aktiv = Convert.ToInt32(value);
					}

					// Anhand Wert die Konfig wählen
					if (Convert.ToBoolean(lKstAktiv))
					{
						lkeyconfigloakst = lKst;
					}
					if (Convert.ToBoolean(lSicht3Aktiv))
					{
						lkeyconfigloas3 = lSicht3;
						bsSicht3WertSoll = bsSicht3Wert;
					}
					if (Convert.ToBoolean(lSicht4Aktiv))
					{
						lkeyconfigloas4 = lSicht4;
						bsSicht4WertSoll = bsSicht4Wert;
					}
				}

				// Haben
				lKstAktiv = lSicht3Aktiv = lSicht4Aktiv = 0;
				// Haben account flags are read the same way; the flags were reset first so the
				// Soll result cannot spill over to the Haben side.
				bstrSQL = "SELECT kstaktiv,s3aktiv,s4aktiv FROM sal_fibukonto WHERE key_konto=";
				bstrSQL += lFibuHaben.ToString();
				bstrSQL += " AND fk_lohnlauf=";
				bstrSQL += lLohnLauf.ToString();
				vtTempData = XpoDefault.Session.ExecuteQuery(bstrSQL);
				if (vtTempData?.ResultSet != null && vtTempData.ResultSet[0].Rows.Count() > 0)
				{
					position[0] = 0;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lKstAktiv = Convert.ToInt32(value);
					}

					position[0] = 1;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lSicht3Aktiv = Convert.ToInt32(value);
					}
					position[0] = 2;
					value = vtTempData.ResultSet[0].Rows[0].Values[position[0]];
					if (value != null){
						lSicht4Aktiv = Convert.ToInt32(value);
					}

					// Anhand Wert die Konfig wählen
					if (Convert.ToBoolean(lKstAktiv))
					{
						lkeyconfigloak = lKst;
					}

					if (Convert.ToBoolean(lSicht3Aktiv))
					{
						bsSicht3WertHaben = bsSicht3Wert;
						lkeyconfigloas3Haben = lSicht3;
					}

					if (Convert.ToBoolean(lSicht4Aktiv))
					{
						bsSicht4WertHaben = bsSicht4Wert;
						lkeyconfigloas4Haben = lSicht4;
					}
				}
			}


			// Insert Statement bauen
			int newKEY = new JahrFibu().GetUniqueKey();
			// The date comes from SQLDateHelper, and the batch begins with SET DATEFORMAT ymd so
			// the server reads it in year-month-day order.
			string sqldatum = SQLDateHelper.SQLDate(datum, true);
			// iFibuSoll and iFibuHaben hold the accounts crosswise; the branches below assign from
			// them to keep or exchange the sides.
			int iFibuSoll = lFibuHaben;
			int iFibuHaben = lFibuSoll;

			// Wenn bKontoKehrung gesetzt ist, dann müssen die Konti Sicht3,...auch gedreht werden
			int iKeyKst = 0;
			int iKeyKstHaben = 0;
			int iSicht3Soll = 0;
			int iSicht3Haben = 0;
			int iSicht4Soll = 0;
			int iSicht4Haben = 0;
			string bsSicht3Haben = string.Empty;
			string bsSicht3Soll = string.Empty;
			string bsSicht4Haben = string.Empty;
			string bsSicht4Soll = string.Empty;

			double tempBetrag = 0;
			tempBetrag = betrag;

			// Wenn der Betrag negativ ist muss der nachher positiv gemacht werden...
			// somit muss dann Soll bezw. Haben Konto gedreht werden!
			if (betrag < 0){
				// tempBetrag keeps the sign for the side decision, while betrag becomes the
				// absolute value that gets stored.
				betrag = betrag * (-1);
			}

			if (bKontoKehrung)
			{
				// Normale Kehrung; Stornoläufe machen die Kehrung rückgängig
				if (tempBetrag > 0 && lFaktor == 1 || tempBetrag < 0 && lFaktor == -1)
				{
					// Positive amount with factor 1, or negative amount with factor -1: accounts
					// stay as passed and cost centres and views keep their sides. Example: 500
					// with factor 1 on Soll 5000 / Haben 1000 is stored as 500 on Soll 5000 /
					// Haben 1000.
					lFibuSoll = iFibuHaben;
					lFibuHaben = iFibuSoll;
					iKeyKst = lkeyconfigloakst;
					iKeyKstHaben = lkeyconfigloak;
					iSicht3Soll = lkeyconfigloas3;
					iSicht3Haben = lkeyconfigloas3Haben;
					iSicht4Soll = lkeyconfigloas4;
					iSicht4Haben = lkeyconfigloas4Haben;
					bsSicht3Soll = bsSicht3WertSoll;
					bsSicht3Haben = bsSicht3WertHaben;
					bsSicht4Soll = bsSicht4WertSoll;
					bsSicht4Haben = bsSicht4WertHaben;
				}
				else
				{
					// All other combinations, such as -500 with factor 1, exchange the accounts
					// and move each cost centre and view to the opposite side, e.g. stored as 500
					// on Soll 1000 / Haben 5000.
					lFibuSoll = iFibuSoll;
					lFibuHaben = iFibuHaben;
					iKeyKst = lkeyconfigloak;
					iKeyKstHaben = lkeyconfigloakst;
					iSicht3Soll = lkeyconfigloas3Haben;
					iSicht3Haben = lkeyconfigloas3;
					iSicht4Soll = lkeyconfigloas4Haben;
					iSicht4Haben = lkeyconfigloas4;
					bsSicht3Soll = bsSicht3WertHaben;
					bsSicht3Haben = bsSicht3WertSoll;
					bsSicht4Soll = bsSicht4WertHaben;
					bsSicht4Haben = bsSicht4WertSoll;
					// Wenn Stornolauf, dann den Faktor ändern
					if (tempBetrag < 0 && lFaktor == 1){
						// Only a negative amount with factor 1 marks the entry with SHFaktor -1;
						// the redistribution query multiplies Betrag by this factor when it builds
						// its weights.
						lSHFaktor = -1;
					}
				}
			}
			else
			{
				// keine Kontendrehung, dann ist das kst gemäss sal_fibuconfigstelle_gesetzt!
				iKeyKst = lkeyconfigloakst;
				// Without the exchange, accounts stay as passed and each side keeps the cost
				// centre and views its own account allows.
				iKeyKstHaben = lkeyconfigloak;
				iSicht3Soll = lkeyconfigloas3;
				iSicht3Haben = lkeyconfigloas3Haben;
				iSicht4Soll = lkeyconfigloas4;
				iSicht4Haben = lkeyconfigloas4Haben;
			}

			// Wahl 0 stores the view key and drops the text, 1 stores the text and drops the key,
			// and any other value, including -1 for an inactive view, drops both; view 4 follows
			// the same rule.
			switch (lSicht3Wahl)
			{
				case 0:
					bsSicht3Soll = bsSicht3Haben = string.Empty;
					break;
				case 1:
					iSicht3Soll = iSicht3Haben = 0;
					break;
				default:
					iSicht3Soll = iSicht3Haben = 0;
					bsSicht3Soll = bsSicht3Haben = string.Empty;
					break;
			}

			// Das gleiche mit Sicht 4
			switch (lSicht4Wahl)
			{
				case 0:
					bsSicht4Soll = bsSicht4Haben = string.Empty;
					break;
				case 1:
					iSicht4Soll = iSicht4Haben = 0;
					break;
				default:
					iSicht4Soll = iSicht4Haben = 0;
					bsSicht4Soll = bsSicht4Haben = string.Empty;
					break;
			}

			// Insert Statement bauen
			bstrSQL = "SET DATEFORMAT ymd \n INSERT INTO sal_jahrfibu (";
			bstrSQL += "Key_Jahrfibu,";
			bstrSQL += "FK_KonfigFibu,";
			bstrSQL += "FK_PersStelle,";
			bstrSQL += "FK_Firma,";
			bstrSQL += "FK_Lohnart,";
			bstrSQL += "FK_Jahr,";
			bstrSQL += "FK_FibuSoll,";
			bstrSQL += "FK_FibuHaben,";
			bstrSQL += "Betrag,";
			bstrSQL += "datum,";
			bstrSQL += "Fixiert,";
			bstrSQL += "Exportiert,";
			bstrSQL += "Buchungstext,";
			bstrSQL += "errorcode,";
			bstrSQL += "FK_KstNrSoll,";
			bstrSQL += "FK_KstNrHaben,";
			bstrSQL += "SHFaktor,";
			bstrSQL += "FK_Sicht3Soll,";
			bstrSQL += "FK_Sicht3Haben,";
			bstrSQL += "FK_Sicht4Soll,";
			bstrSQL += "FK_Sicht4Haben,";
			bstrSQL += "Sicht3WertSoll,";
			bstrSQL += "Sicht3WertHaben,";
			bstrSQL += "Sicht4WertSoll,";
			bstrSQL += "Sicht4WertHaben";
			bstrSQL += ") VALUES(";
			bstrSQL += newKEY.ToString();//1
			bstrSQL += ",";
			bstrSQL += lConfig.ToString();//2
			bstrSQL += ",";
			bstrSQL += lStelle.ToString();//3
			bstrSQL += ",";
			bstrSQL += SessionManager.Current.Firma.ToString();//4
			bstrSQL += ",";
			bstrSQL += lLoa.ToString();//5 
			bstrSQL += ",";
			bstrSQL += lJahr.ToString();//6
			bstrSQL += ",";
			bstrSQL += lFibuSoll.ToString();//7
			bstrSQL += ",";
			bstrSQL += lFibuHaben.ToString();//8
			bstrSQL += ",";
			bstrSQL += betrag.ToString(CultureInfo.InvariantCulture);//9
			bstrSQL += ",";
			bstrSQL += sqldatum;//10
			bstrSQL += ",";
			// Fixiert and Exportiert start at 0, so the rounding passes still treat the new entry
			// as unfixed.
			bstrSQL += "0";//11
			bstrSQL += ",";
			bstrSQL += "0";//12
			bstrSQL += ",'";
			// Single quotes in the posting text are doubled so they stay inside the SQL literal; a
			// null text gives an empty literal.
			bstrSQL += bstrBuchungstext?.Replace("'", "''");//13
			bstrSQL += "',";
			bstrSQL += lErrorCode.ToString();//14
			bstrSQL += ",";
			// Each cost centre and view key of 0 is stored as NULL, which the redistribution
			// queries match with their "= 0 OR IS NULL" tests.
			bstrSQL += iKeyKst == 0 ? "NULL" : iKeyKst.ToString();
			bstrSQL += ",";
			bstrSQL += iKeyKstHaben == 0 ? "NULL" : iKeyKstHaben.ToString();
			bstrSQL += ",";
			bstrSQL += lSHFaktor.ToString();
			bstrSQL += ",";
			bstrSQL += iSicht3Soll == 0 ? "NULL" : iSicht3Soll.ToString();
			bstrSQL += ",";
			bstrSQL += iSicht3Haben == 0 ? "NULL" : iSicht3Haben.ToString();
			bstrSQL += ",";
			bstrSQL += iSicht4Soll == 0 ? "NULL" : iSicht4Soll.ToString();
			bstrSQL += ",";
			bstrSQL += iSicht4Haben == 0 ? "NULL" : iSicht4Haben.ToString();
			bstrSQL += ",";
			bstrSQL += string.IsNullOrEmpty(bsSicht3Soll) ? "NULL" : "'" + bsSicht3Soll.Replace("'", "''") + "'";
			bstrSQL += ",";
			bstrSQL += string.IsNullOrEmpty(bsSicht3Haben) ? "NULL" : "'" + bsSicht3Haben.Replace("'", "''") + "'";
			bstrSQL += ",";
			bstrSQL += string.IsNullOrEmpty(bsSicht4Soll) ? "NULL" : "'" + bsSicht4Soll.Replace("'", "''") + "'";
			bstrSQL += ",";
			bstrSQL += string.IsNullOrEmpty(bsSicht4Haben) ? "NULL" : "'" + bsSicht4Haben.Replace("'", "''") + "'";
			bstrSQL += ")";
			XpoDefault.Session.ExecuteNonQuery( bstrSQL);

		}
		#endregion
	}
}

/*
 * Updates employees in bulk and lists them for reports. SetStelleLohncodes runs in one separate
 * transaction: it writes the yearly payout count onto each employee who has a tariff, and adds one
 * tariff value row per reserve wage code. Skipped employees are only logged. The two Get methods
 * open a unit of work on the data layer of the given organisational unit and pass it to the
 * report-data DAO. They map the returned rows into models by column name and materialise the list
 * before the unit of work is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Dao
{
    // The members of another version of this DAO (wage tariffs on the employee, one database per
    // organisational unit, a report-data DAO) that were moved out of the built pieces
    // GlobalMutationenDao.ExecuteAndUpdate.cs and GlobalMutationenDao.SaveMutationen.cs.
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// notifyProgress and maxCountHandler may be null and are then skipped. selectedMitarbeiter
        /// must not be null, because its Count and items are read without a check.
        /// </summary>
        public void SetStelleLohncodes(List<PersBrowserStruct> selectedMitarbeiter, int? lohnauszahlungenProJahr, List<ReserveLohncode> lohncodes, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug("Start setting Stelle Lohncodes");
            if (maxCountHandler != null)
            {
                // Reports the full number of selected employees, including those that are skipped
                // later for having no tariff.
                maxCountHandler(selectedMitarbeiter.Count);
            }
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // i is the progress index. Because it is incremented only at the end of the loop
                // body, skipped employees do not advance it.
                int i = 0;
                foreach (PersBrowserStruct mitarbeiter in selectedMitarbeiter)
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, "[" + mitarbeiter.PersNr + "] " + mitarbeiter.Name + ", " + mitarbeiter.Vorname);
                    }

                    // Looks up the employee by PkInt in the transaction's session. Reading
                    // FK_TARIFNR on the next line assumes a row with that key exists.
                    sal_mitarbeiter mitarbeiterObject = session.GetObjectByKey<sal_mitarbeiter>(mitarbeiter.PkInt);

                    // The wage codes go onto the employee's tariff, so an employee without one
                    // gets neither the payout count nor any tariff values.
                    if (mitarbeiterObject.FK_TARIFNR == null)
                    {
                        Logger.Info("Mitarbeiter {0} (Id: {1}) has no tariff, but the option to assign lohncodes via tariff was activated. Therefore, it was not processed.", mitarbeiterObject.Name, mitarbeiterObject.Oid);
                        continue;
                    }
                
                    // The payout count is stored on the employee before the tariff values are
                    // added, and it may be null.
                    mitarbeiterObject.FK_LOHNAUSZAHLUNGEN = lohnauszahlungenProJahr;
                    mitarbeiterObject.Save();

                    // Each code adds a new row for the tariff with no check for an existing one.
                    // Two selected employees who share a tariff therefore add two rows per code to
                    // it.
                    foreach (ReserveLohncode reserveLohncode in lohncodes)
                    {
                        // ZUSATZWERT is the payout count times the code's Wert. For example, 13
                        // payouts and a Wert of 2 give 26. If the count is null, the lifted
                        // multiplication yields null.
                        lohntarifatevalue atevalue = new lohntarifatevalue
                        {
                            FK_LOHNTARIF = mitarbeiterObject.FK_TARIFNR,
                            FK_LOHNCODE = session.GetObjectByKey<lohncodes>(reserveLohncode.PkInt),
                            ZUSATZWERT = lohnauszahlungenProJahr * reserveLohncode.Wert
                        };
                        ((XPBaseObject)atevalue).Save();
                    }
                    i++;
                }
            }, e =>
            {
                // The exception is logged, and the next line throws it again so that it reaches
                // the caller of SetStelleLohncodes.
                Logger.ErrorException("Error during setting Stelle Lohncodes!", e);
                throw e;
            }, true);
        }

		/// <summary>
		/// Lists the selected employees together with their reserve wage codes, insurance, pension
		/// fund and deduction data. The trainee flag is derived from the organisational unit, which
		/// also selects the connection string. The rows are mapped into a list before the unit of
		/// work and its connection are released.
		/// </summary>
		public IEnumerable<MitarbeiterMitLc> GetMitarbeiterWithReserveLohncodes(List<PersBrowserStruct> selectedMitarbeiter, OrganisationsEinheitEnum organisationseinheitEnum)
		{
			// Get data
			var dataLayer = XpoDefault.GetDataLayer(DbConnectionProvider.DEFAULT_CONNECTION_STRINGS_BY_CONTEXT[(int)organisationseinheitEnum], AutoCreateOption.None);
			using var uow = new UnitOfWork(dataLayer, dataLayer);
			// The unit of work disposes its data layer, and with it the connection, when the method
			// ends; the rows are mapped into a list before that.
			var rows = _reportDataDao.GetGlobaleMutationen(selectedMitarbeiter, organisationseinheitEnum == OrganisationsEinheitEnum.TRAINEE, uow);
			// Values are read by column name through this map rather than by position, so a
			// reordering of columns in the result does not shift the fields. A missing column name
			// fails with a lookup error while the rows are mapped.
			var columnNames = GetColumnNames(rows);

			// KeyMitarbeiter is cast to int and must not be null. The history key and the dates
			// are cast to nullable types and accept null. A value of a different type fails the
			// cast while the list is built.
			return (from row in rows
				   let keyMitarbeiter = (int)row.Values[columnNames["KeyMitarbeiter"]]
				   let persNr = (string)row.Values[columnNames["PersNr"]]
				   let name = (string)row.Values[columnNames["Name"]]
				   let vorname = (string)row.Values[columnNames["Vorname"]]
				   let gebdatum = (DateTime?)row.Values[columnNames["Gebdatum"]]
				   let kuerzel = (string)row.Values[columnNames["Kuerzel"]]
				   let geschlecht = (string)row.Values[columnNames["Geschlecht"]]
				   let abteilungDE = (string)row.Values[columnNames["AbteilungDE"]]
				   let abteilungFR = (string)row.Values[columnNames["AbteilungFR"]]
				   let abteilungEN = (string)row.Values[columnNames["AbteilungEN"]]
				   let abteilungIT = (string)row.Values[columnNames["AbteilungIT"]]
				   let ort = (string)row.Values[columnNames["Ort"]]
				   let plz = (string)row.Values[columnNames["Plz"]]
				   let lohncodeDE = (string)row.Values[columnNames["LohncodeDE"]]
				   let lohncodeFR = (string)row.Values[columnNames["LohncodeFR"]]
				   let lohncodeEN = (string)row.Values[columnNames["LohncodeEN"]]
				   let lohncodeIT = (string)row.Values[columnNames["LohncodeIT"]]
				   let versicherungDE = (string)row.Values[columnNames["VersicherungDE"]]
				   let versicherungFR = (string)row.Values[columnNames["VersicherungFR"]]
				   let versicherungEN = (string)row.Values[columnNames["VersicherungEN"]]
				   let versicherungIT = (string)row.Values[columnNames["VersicherungIT"]]
				   let lohncodeHistKey = (int?)row.Values[columnNames["Key_LohncodeHist"]]
				   let lohncodeHistVon = (DateTime?)row.Values[columnNames["LHVon"]]
				   let lohncodeHistBis = (DateTime?)row.Values[columnNames["LHBis"]]
				   let bvgPKBezeichnungDE = (string)row.Values[columnNames["BvgPKBezeichnungDE"]]
				   let bvgPKBezeichnungFR = (string)row.Values[columnNames["BvgPKBezeichnungFR"]]
				   let bvgPKBezeichnungEN = (string)row.Values[columnNames["BvgPKBezeichnungEN"]]
				   let bvgPKBezeichnungIT = (string)row.Values[columnNames["BvgPKBezeichnungIT"]]
				   let bvgPKCode = (string)row.Values[columnNames["BvgPKCode"]]
				   let abzugsartDE = (string)row.Values[columnNames["AbzugsartDE"]]
				   let abzugsartFR = (string)row.Values[columnNames["AbzugsartFR"]]
				   let abzugsartEN = (string)row.Values[columnNames["AbzugsartEN"]]
				   let abzugsartIT = (string)row.Values[columnNames["AbzugsartIT"]]
				   let versCode = (string)row.Values[columnNames["VersCode"]]
				   select new MitarbeiterMitLc
				   {
					   // Each text column passes through Extensions.SecureTrim. The employee key,
					   // birth date and history key and dates are copied as read.
					   KeyMitarbeiter = keyMitarbeiter,
					   PersNr = Extensions.SecureTrim(persNr),
					   Name = Extensions.SecureTrim(name),
					   Vorname = Extensions.SecureTrim(vorname),
					   Gebdatum = gebdatum,
					   Kuerzel = Extensions.SecureTrim(kuerzel),
					   Geschlecht = Extensions.SecureTrim(geschlecht),
					   AbteilungDE = Extensions.SecureTrim(abteilungDE),
					   AbteilungFR = Extensions.SecureTrim(abteilungFR),
					   AbteilungEN = Extensions.SecureTrim(abteilungEN),
					   AbteilungIT = Extensions.SecureTrim(abteilungIT),
					   Ort = Extensions.SecureTrim(ort),
					   Plz = Extensions.SecureTrim(plz),
					   LohncodeDE = Extensions.SecureTrim(lohncodeDE),
					   LohncodeFR = Extensions.SecureTrim(lohncodeFR),
					   LohncodeEN = Extensions.SecureTrim(lohncodeEN),
					   LohncodeIT = Extensions.SecureTrim(lohncodeIT),
					   VersicherungDE = Extensions.SecureTrim(versicherungDE),
					   VersicherungFR = Extensions.SecureTrim(versicherungFR),
					   VersicherungIT = Extensions.SecureTrim(versicherungIT),
					   VersicherungEN = Extensions.SecureTrim(versicherungEN),
					   LohncodeHistoryKey = lohncodeHistKey,
					   LohncodeHistoryVon = lohncodeHistVon,
					   LohncodeHistoryBis = lohncodeHistBis,
					   BvgPKBezeichnungDE = Extensions.SecureTrim(bvgPKBezeichnungDE),
					   BvgPKBezeichnungFR = Extensions.SecureTrim(bvgPKBezeichnungFR),
					   BvgPKBezeichnungIT = Extensions.SecureTrim(bvgPKBezeichnungIT),
					   BvgPKBezeichnungEN = Extensions.SecureTrim(bvgPKBezeichnungEN),
					   BvgPKCode = Extensions.SecureTrim(bvgPKCode),
					   AbzugsartDE = Extensions.SecureTrim(abzugsartDE),
					   AbzugsartFR = Extensions.SecureTrim(abzugsartFR),
					   AbzugsartEN = Extensions.SecureTrim(abzugsartEN),
					   AbzugsartIT = Extensions.SecureTrim(abzugsartIT),
					   VersicherungCode = Extensions.SecureTrim(versCode)
				   }).ToList();
		}

		/// <summary>
		/// Returns the selected employees with their reserve wage codes and family allowance data,
		/// namely the canton and the Key_FakArt key. It follows the same steps as
		/// GetMitarbeiterWithReserveLohncodes, but reads from GetFakGlobaleMutationen.
		/// </summary>
		public IEnumerable<MitarbeiterFak> GetMitarbeiterWithFakAndReserveLohncodes(List<PersBrowserStruct> selectedMitarbeiter, OrganisationsEinheitEnum organisationseinheitEnum)
		{
			// Get data
			var dataLayer = XpoDefault.GetDataLayer(DbConnectionProvider.DEFAULT_CONNECTION_STRINGS_BY_CONTEXT[(int)organisationseinheitEnum], AutoCreateOption.None);
			// The using declaration disposes the unit of work when the method returns, so every
			// database read must finish before then.
			using var uow = new UnitOfWork(dataLayer, dataLayer);
			// The trainee flag is true only for OrganisationsEinheitEnum.TRAINEE. The same enum
			// value also indexes the connection string used two lines above.
			var rows = _reportDataDao.GetFakGlobaleMutationen(selectedMitarbeiter, organisationseinheitEnum == OrganisationsEinheitEnum.TRAINEE, uow);
			// The columns are looked up by name as in the method above, so a column missing from
			// the FAK result fails during mapping.
			var columnNames = GetColumnNames(rows);
			// The ToList call at the end runs the query while the unit of work is still open. A
			// deferred query would only be read after disposal.
			return (from row in rows
				   let keyMitarbeiter = (int)row.Values[columnNames["KeyMitarbeiter"]]
				   let persNr = (string)row.Values[columnNames["PersNr"]]
				   let name = (string)row.Values[columnNames["Name"]]
				   let vorname = (string)row.Values[columnNames["Vorname"]]
				   let gebdatum = (DateTime?)row.Values[columnNames["Gebdatum"]]
				   let kuerzel = (string)row.Values[columnNames["Kuerzel"]]
				   let geschlecht = (string)row.Values[columnNames["Geschlecht"]]
				   let abteilungDE = (string)row.Values[columnNames["AbteilungDE"]]
				   let abteilungFR = (string)row.Values[columnNames["AbteilungFR"]]
				   let abteilungEN = (string)row.Values[columnNames["AbteilungEN"]]
				   let abteilungIT = (string)row.Values[columnNames["AbteilungIT"]]
				   let ort = (string)row.Values[columnNames["Ort"]]
				   let plz = (string)row.Values[columnNames["Plz"]]
				   let lohncodeDE = (string)row.Values[columnNames["LohncodeDE"]]
				   let lohncodeFR = (string)row.Values[columnNames["LohncodeFR"]]
				   let lohncodeEN = (string)row.Values[columnNames["LohncodeEN"]]
				   let lohncodeIT = (string)row.Values[columnNames["LohncodeIT"]]
				   let FAKCanton = (string)row.Values[columnNames["FAKCanton"]]
				   let FAKId = (int?)row.Values[columnNames["Key_FakArt"]]
				   select new MitarbeiterFak
				   {
					   // FAKId stays nullable, so an employee without a family allowance type
					   // keeps a null key instead of failing the cast.
					   KeyMitarbeiter = keyMitarbeiter,
					   PersNr = Extensions.SecureTrim(persNr),
					   Name = Extensions.SecureTrim(name),
					   Vorname = Extensions.SecureTrim(vorname),
					   Gebdatum = gebdatum,
					   Kuerzel = Extensions.SecureTrim(kuerzel),
					   Geschlecht = Extensions.SecureTrim(geschlecht),
					   AbteilungDE = Extensions.SecureTrim(abteilungDE),
					   AbteilungFR = Extensions.SecureTrim(abteilungFR),
					   AbteilungEN = Extensions.SecureTrim(abteilungEN),
					   AbteilungIT = Extensions.SecureTrim(abteilungIT),
					   Ort = Extensions.SecureTrim(ort),
					   Plz = Extensions.SecureTrim(plz),
					   LohncodeDE = Extensions.SecureTrim(lohncodeDE),
					   LohncodeFR = Extensions.SecureTrim(lohncodeFR),
					   LohncodeEN = Extensions.SecureTrim(lohncodeEN),
					   LohncodeIT = Extensions.SecureTrim(lohncodeIT),
					   FAKCanton = Extensions.SecureTrim(FAKCanton),
					   FAKId = FAKId
				   }).ToList();
		}
    }
}

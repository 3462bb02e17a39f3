/*
 * Turns lines of delimited text into ImportStruct rows, checks each row against employees, wage
 * types and positions, and stores the valid ones as sal_vorerfassung records. ReadData picks one
 * of two readers: a fixed four-column form split on tab, semicolon or colon, or a form whose first
 * non-blank line names the columns. Both readers set error_nr and status_text on every row and
 * report whether any row failed. The caller then passes the same list to Save with the same
 * mitHeader flag. Saving creates one record per matching position and fills an empty rate or unit
 * count from the wage type's formulas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Parser;
using StructureMap;

namespace MIVORIO.BIZ
{

    [AlwaysUnique]
    public class VorerfassungImport
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region import struct

        /// <summary>
        /// One parsed input row, filled by both readers and read by both savers. key_import numbers
        /// the kept rows from 0 in file order. error_nr is 0 for a valid row, 1 for an unknown
        /// employee, 2 for an unknown wage type, 3 for a wage type not valid for the position and 4
        /// when no position is found. The date fields hold DateTime.MinValue when no value was
        /// given.
        /// </summary>
        public class ImportStruct : BasisStruct
        {
            public int key_import { get; set; }
            public string PersNr { get; set; }
            public int fk_Stelle { get; set; }
            public int fk_loa { get; set; }
            public double einheit { get; set; }
            public double ansatz { get; set; }
            public string Fibu_S { get; set; }
            public string Fibu_H { get; set; }
            public string KSTNr { get; set; }
            public string Sicht_3 { get; set; }
            public string Sicht_4 { get; set; }

            public string Bezeichnung { get; set; }
            public DateTime gueltig_von { get; set; }
            public DateTime gueltig_bis { get; set; }
            public DateTime vortragen_bis { get; set; }
            public bool ansatznull { get; set; }
            public bool einheitnull { get; set; }

            /// <summary>
            /// Only filled by the header reader. In the header saver, -1 selects the main position;
            /// any other value, including the default 0 when the column is missing, selects
            /// positions with that sort order.
            /// </summary>
            public int StelleSortierung { get; set; }
            public string status_text { get; set; }
            public int error_nr { get; set; }
            /// <summary>
            /// Never set by the readers. The header saver stores only rows where the caller has set
            /// it to true, while the saver without header ignores it.
            /// </summary>
            public bool Check { get; set; }
            public string Zusatzzeile { get; set; }
            public bool zusatzzeilenull { get; set; }
        }

        #endregion

        /// <summary>
        /// Supplies a new key_vorerfassung for every record created.
        /// </summary>
        private readonly Vorerfassung _vorerfassungDao;
        /// <summary>
        /// Formula context: UpdateAnsatzEinheitFromFormula sets person and position keys on it
        /// before each evaluation, so between calls it holds the keys of the last record processed.
        /// </summary>
        private readonly Loer _loer;
        private readonly IParser _parser;

        public VorerfassungImport(Vorerfassung vorerfassungDao, Loer loer, IParser parser)
        {
            _vorerfassungDao = vorerfassungDao;
            _loer = loer;
            _parser = parser;
        }

        #region save



        /// <summary>
        /// Must get the same mitHeader value as ReadData, because the two savers choose rows and
        /// positions differently. Returns the number of records created. This can differ from the
        /// row count, since a row makes one record per matching position and a row with errors
        /// makes none.
        /// </summary>
        public int Save(List<ImportStruct> list, bool mitHeader)
        {
            Logger.Debug("Saving imported data to database");
            if (!mitHeader)
                return SaveToVorerfassungOhneHeader(list);
            return SaveToVorerfassungMitHeader(list);
        }

        #endregion

        #region read

        /// <summary>
        /// progressAction receives (total lines, lines done so far) once per input line, skipped
        /// blank lines included. hatFehler is true when at least one returned row has a non-zero
        /// error_nr. Such rows are still returned, so they can be shown with their status text.
        /// </summary>
        public List<ImportStruct> ReadData(string[] data, bool mitHeader, Action<int, int> progressAction,
            out bool hatFehler)
        {
            List<ImportStruct> vorerfassung = null;



            if (mitHeader)
            {
                Logger.Debug("Importing data with header");
                bool bHatFehler;
                vorerfassung = ReadDataMitHeader(data, progressAction, out bHatFehler);
                hatFehler = bHatFehler;
                if (bHatFehler)
                    Logger.Warn("Importing data error");
            }
            else
            {
                Logger.Debug("Importing data without header");
                bool bHatFehler;
                vorerfassung = ReadDataOhneHeader(data, progressAction, out bHatFehler);
                hatFehler = bHatFehler;
                if (bHatFehler)
                    Logger.Warn("Importing data error");
            }

            return vorerfassung;
        }

        /// <summary>
        /// Each non-blank line must split into exactly four fields: employee number, wage type
        /// number, units and rate. Any other count throws and ends the whole read, so a colon
        /// inside a value adds a field and makes the line fail.
        /// </summary>
        private List<ImportStruct> ReadDataOhneHeader(string[] input, Action<int, int> progressAction,
            out bool bHatFehler)
        {
            var ret = new List<ImportStruct>();
            // A null or empty array gives an empty list and no error.
            if (input.IsNullOrEmpty())
            {
                bHatFehler = false;
                return ret;
            }

            int key_import = 0;
            var count = 0;
            bHatFehler = false;
            var separators = new[] { "\t", ";", ":" };
            var separatorChars = new[] { '\t', ';', ':' };

            foreach (string zeile in input)
            {
                progressAction?.Invoke(input.Count(), ++count);

                if (IsEmptyOrContainsOnlySeparators(zeile, separators))
                    continue;

                var zeile1 = zeile.Split(separatorChars);

                // For example, "1001;200;8;25.5" gives four fields, while a trailing separator as
                // in "1001;200;8;25.5;" gives five and throws.
                if (zeile1.Length != 4)
                    throw new Exception(Properties.Resources.FalschesFormat);

                // A wage type that is not an integer makes Convert.ToInt32 throw and stops the
                // read, whereas unparsable units and rate fall back to 0.
                var vStruct = new ImportStruct
                {
                    key_import = key_import++,
                    PersNr = zeile1[0],
                    fk_loa = Convert.ToInt32(zeile1[1]),
                };

                // Units and rate start at 0 and keep that value when the text does not parse. With
                // the invariant culture the decimal mark must be a dot, so "12.5" gives 12.5.
                vStruct.ansatz = vStruct.einheit = 0;
                if (double.TryParse(zeile1[2], NumberStyles.Any, CultureInfo.InvariantCulture, out double dtmp))
                    vStruct.einheit = dtmp;

                if (double.TryParse(zeile1[3], NumberStyles.Any, CultureInfo.InvariantCulture, out dtmp))
                    vStruct.ansatz = dtmp;

                vStruct.error_nr = 0;
                vStruct.status_text = Properties.Resources.VorerfassungImport_OK;
                if (!Mitarbeiter.FindPersNr(vStruct.PersNr))
                {
                    vStruct.status_text = Properties.Resources.VorerfassungImport_PersNrnichtgefunden;
                    vStruct.error_nr = 1;
                }

                // Runs after the employee check and overwrites its result, so a row with both an
                // unknown employee and an unknown wage type is reported with error_nr 2.
                if (!Lohnart.FindLoaNr(vStruct.fk_loa))
                {
                    vStruct.status_text = Properties.Resources.VorerfassungImport_Lohnartnichtgefunden;
                    vStruct.error_nr = 2;
                }

                if (!bHatFehler && vStruct.error_nr != 0)
                    bHatFehler = true;
                ret.Add(vStruct);
            }

            return ret;
        }

        /// <summary>
        /// Removes every separator from the line and tests what remains. A line of only tabs and
        /// semicolons counts as empty and is skipped, while a line holding a space is not.
        /// </summary>
        private bool IsEmptyOrContainsOnlySeparators(string s, string[] separators)
        {
            var s1 = separators.Aggregate(s, (current, separator) => current.Replace(separator, string.Empty));
            return s1.IsNullOrEmpty();
        }

        /// <summary>
        /// The first non-blank line is the header. Its names are matched case-sensitively against
        /// the known columns, and unknown columns are ignored. Only tab and semicolon separate
        /// fields here, so values may contain colons. Each data row must have at least as many
        /// fields as the header, otherwise fields[i] throws.
        /// </summary>
        private List<ImportStruct> ReadDataMitHeader(string[] input, Action<int, int> progressAction,
            out bool bHatFehler)
        {
            var ret = new List<ImportStruct>();
            bHatFehler = false;
            if (input.IsNullOrEmpty())
                return ret;

            var separators = new[] { "\t", ";" };
            var separatorChars = new[] { '\t', ';' };

            string[] header = null;
            int key_import = 0;
            var count = 0;

            foreach (string line in input)
            {
                progressAction?.Invoke(input.Count(), ++count);
                if (IsEmptyOrContainsOnlySeparators(line, separators))
                    continue;
                if (header == null)
                {
                    header = line.Split(separatorChars);
                    continue;
                }

                var fields = line.Split(separatorChars);

                var vStruct = new ImportStruct { key_import = key_import++ };
                // DateTime.MinValue marks a date column that is missing or unparsable. The header
                // saver copies only dates that differ from it.
                vStruct.gueltig_bis = vStruct.gueltig_von = vStruct.vortragen_bis = DateTime.MinValue;
                for (int i = 0; i < header.Count(); i++)
                {
                    switch (header[i])
                    {
                        case "Mitarbeiter":
                        case "PersNr":

                            #region "Persnr"

                            vStruct.PersNr = fields[i];

                            #endregion

                            break;
                        case "Loa":
                        case "Lohnart":

                            #region "Loa"

                            // A wage type that is not an integer throws here and stops the whole
                            // read.
                            vStruct.fk_loa = Convert.ToInt32(fields[i]);

                            #endregion

                            break;
                        case "Bezeichnung":

                            #region "Bezeichnung"

                            vStruct.Bezeichnung = fields[i];

                            #endregion

                            break;
                        case "Einheit":

                            #region "Einheit"

                            // dtmp is declared here, but all switch sections share one scope, so
                            // the Ansatz case reuses it through out.
                            double dtmp = 0;
                            if (double.TryParse(fields[i], NumberStyles.Any, CultureInfo.InvariantCulture, out dtmp))
                                vStruct.einheit = dtmp;

                            #endregion

                            break;
                        case "Ansatz":

                            #region "Ansatz"

                            if (double.TryParse(fields[i], NumberStyles.Any, CultureInfo.InvariantCulture, out dtmp))
                                vStruct.ansatz = dtmp;

                            #endregion

                            break;

                        case "gueltig_von":

                            #region "gueltig_von"

                            // DateTime.TryParse without a provider uses the current culture, so
                            // the accepted date format follows the machine's regional settings.
                            if (DateTime.TryParse(fields[i], out DateTime ttmp))
                                vStruct.gueltig_von = ttmp;

                            #endregion

                            break;

                        case "gueltig_bis":

                            #region "gueltig_bis"

                            if (DateTime.TryParse(fields[i], out ttmp))
                                vStruct.gueltig_bis = ttmp;

                            #endregion

                            break;
                        case "vortragen_bis":

                            #region "vortragen bis"

                            if (DateTime.TryParse(fields[i], out ttmp))
                                vStruct.vortragen_bis = ttmp;

                            #endregion

                            break;

                        case "ansatznull":

                            #region "ansatznull"

                            // bool.TryParse accepts only true or false, in any case; any other
                            // text leaves the flag false.
                            if (bool.TryParse(fields[i], out bool btmp))
                                vStruct.ansatznull = btmp;

                            #endregion

                            break;

                        case "einheitnull":

                            #region "einheitnull

                            if (bool.TryParse(fields[i], out btmp))
                                vStruct.einheitnull = btmp;

                            #endregion

                            break;
                        case "StelleSortierung":

                            #region "StelleSortierung"

                            // When the column is absent or not an integer this stays 0, not -1,
                            // and the saver treats 0 as a concrete sort order.
                            if (int.TryParse(fields[i], out int itmp))
                                vStruct.StelleSortierung = itmp;

                            #endregion

                            break;
                        case "Zusatzzeile":
                            vStruct.Zusatzzeile = fields[i];
                            break;
                        case "zusatzzeilenull":

                            #region "zusatzzeilenull

                            if (bool.TryParse(fields[i], out btmp))
                                vStruct.zusatzzeilenull = btmp;

                            #endregion

                            break;
                    }
                }

                vStruct.error_nr = 0;
                vStruct.status_text = Properties.Resources.VorerfassungImport_OK;
                if (!Mitarbeiter.FindPersNr(vStruct.PersNr))
                {
                    vStruct.status_text = Properties.Resources.VorerfassungImport_PersNrnichtgefunden;
                    vStruct.error_nr = 1;
                }

                // The position check in the else branch runs only when both employee and wage type
                // are known. This also keeps Mitarbeiter.Data from being called for an unknown
                // employee number.
                if (!Lohnart.FindLoaNr(vStruct.fk_loa))
                {
                    vStruct.status_text = Properties.Resources.VorerfassungImport_Lohnartnichtgefunden;
                    vStruct.error_nr = 2;
                }
                else if (vStruct.error_nr == 0)
                {
                    #region mitarbeiterStelle

                    var mst = MitarbeiterStelle.GetHauptstelle(Mitarbeiter.Data(vStruct.PersNr).Key_mitarbeiter);
                    if (mst == null)
                    {
                        vStruct.status_text = Properties.Resources.VorerfassungImport_Stellenichtgefunden;
                        vStruct.error_nr = 4;
                    }
                    else
                    {
                        vStruct.fk_Stelle = mst.Key_MaStelle;

                        // Resolved from the container for each row rather than taken from the
                        // injected _loer.
                        var loer = ioc.Bootstrapper.GetInstance<Loer>();
                        var mitarbeiterKeyFromStellenKey = MitarbeiterStelle.StellenKeyToPersKey(vStruct.fk_Stelle);

                        // When StellenKeyToPersKey returns -1, the validity check is skipped and
                        // the row stays valid.
                        if (mitarbeiterKeyFromStellenKey != -1 &&
                            !loer.Gueltig(vStruct.fk_Stelle, mitarbeiterKeyFromStellenKey, vStruct.fk_loa, true))
                        {
                            vStruct.status_text =
                                Properties.Resources.VorerfassungImport_ReadDataMitHeader_Ungültige_Lohnart_für_diese_Stelle_Person;
                            vStruct.error_nr = 3;
                        }
                    }

                    #endregion
                }

                // Also catches a main position whose key is 0, which would otherwise pass as
                // valid.
                if (vStruct.error_nr == 0 && vStruct.fk_Stelle == 0)
                {
                    vStruct.status_text = Properties.Resources.VorerfassungImport_Stellenichtgefunden;
                    vStruct.error_nr = 4;
                }

                // Once set, bHatFehler stays true for all remaining rows.
                bHatFehler |= vStruct.error_nr != 0;
                ret.Add(vStruct);
            }

            return ret;
        }

        #endregion

        #region private

        /// <summary>
        /// Uses only rows with error_nr 0 and ignores Check. Each row creates one record for every
        /// position of the employee flagged as main position (hauptstelle == 1). All records are
        /// saved in one Save call after the loop, so an exception on a later row stores none of
        /// them.
        /// </summary>
        private int SaveToVorerfassungOhneHeader(List<ImportStruct> list)
        {
            var nSaved = 0;
            var vorerfassungen = new List<sal_vorerfassung>();
            foreach (var i in list)
            {
                if (i.error_nr != 0)
                    continue;

                // Hier Daten aus Vorerfassung speichern
                var stellen = from t in new XPQuery<sal_xxmitarbeiterstelle>(XpoDefault.Session)
                              where (t.fk_mitarbeiter.PersNr == i.PersNr) && (t.hauptstelle != null) && (t.hauptstelle == 1)
                              select t;

                var person = Mitarbeiter.FindByPersNr(i.PersNr);
                sal_xxmitarbeiterstelle mitarbeiterstelle = null;
                if (person != null)
                    mitarbeiterstelle = MitarbeiterStelle.GetHauptstelle(person.key_mitarbeiter);

                sal_vorerfassung vorerfassung;

                // Supplies the code, the correction flags and the description for every record
                // made from this row.
                sal_lohnarten loa = Lohnart.Data(i.fk_loa);
                foreach (var stelle in stellen)
                {
                    vorerfassung = new sal_vorerfassung
                    {
                        key_vorerfassung = _vorerfassungDao.GetUniqueKey(null),
                        FK_Firma = Firma.StandardFirmaData(),
                        fk_lohnart = i.fk_loa,
                        kuerzel = loa.Loa_Nr,
                        einheit_korr = Convert.ToChar(loa.b_einheitenable),
                        ansatz_korr = Convert.ToChar(loa.b_ansatzenable),
                        fk_mastelle = stelle,
                        FK_LohnLauf = Lohnlauf.DataClass(),
                        ansatz = i.ansatz,
                        einheit = i.einheit,
                        Bezeichnung = loa.bezeichnung0
                    };

                    // The formula context is always the employee's main position from
                    // GetHauptstelle, whichever position the current record belongs to.
                    UpdateAnsatzEinheitFromFormula(vorerfassung, loa, person?.key_mitarbeiter, mitarbeiterstelle?.Key_MaStelle);
                    vorerfassungen.Add(vorerfassung);
                    nSaved++;
                }
            }
            XpoDefault.Session.Save(vorerfassungen);
            return nSaved;
        }

        /// <summary>
        /// Takes only rows with Check set and error_nr 0. StelleSortierung -1 selects the main
        /// position; any other value selects every position of the employee with that sort order,
        /// so one row can yield several records or none.
        /// </summary>
        private int SaveToVorerfassungMitHeader(List<ImportStruct> list)
        {
            var nSaved = 0;
            var vorerfassungen = new List<sal_vorerfassung>();
            foreach (var i in list)
            {
                if (!i.Check || i.error_nr != 0)
                    continue;

                var stellen = from t in new XPQuery<sal_xxmitarbeiterstelle>(XpoDefault.Session)
                              where (t.fk_mitarbeiter.PersNr == i.PersNr) && (i.StelleSortierung != -1 ? t.StelleSortierung == i.StelleSortierung : t.hauptstelle == 1)
                              select t;

                var person = Mitarbeiter.FindByPersNr(i.PersNr);

                sal_lohnarten loa = Lohnart.Data(i.fk_loa);
                foreach (var stelle in stellen)
                {
                    // A non-blank description from the file replaces the wage type's description.
                    var vorerfassung = new sal_vorerfassung
                    {
                        key_vorerfassung = _vorerfassungDao.GetUniqueKey(null),
                        FK_Firma = Firma.StandardFirmaData(),
                        fk_lohnart = i.fk_loa,
                        kuerzel = loa.Loa_Nr,
                        einheit_korr = Convert.ToChar(loa.b_einheitenable),
                        ansatz_korr = Convert.ToChar(loa.b_ansatzenable),
                        fk_mastelle = stelle,
                        FK_LohnLauf = Lohnlauf.DataClass(),
                        ansatz = i.ansatz,
                        einheit = i.einheit,
                        Bezeichnung = string.IsNullOrWhiteSpace(i.Bezeichnung) ? loa.bezeichnung0 : i.Bezeichnung
                    };

                    // Values still at their defaults, meaning MinValue dates and false flags, are
                    // not copied, so the record keeps its own defaults for them.
                    if (i.vortragen_bis != DateTime.MinValue)
                        vorerfassung.vortragen_bis = i.vortragen_bis;
                    if (i.gueltig_von != DateTime.MinValue)
                        vorerfassung.gueltig_von = i.gueltig_von;
                    if (i.gueltig_bis != DateTime.MinValue)
                        vorerfassung.gueltig_bis = i.gueltig_bis;
                    if (i.ansatznull)
                        vorerfassung.ansatznull = 1;
                    if (i.einheitnull)
                        vorerfassung.einheitnull = 1;
                    vorerfassung.Zusatzzeile = i.Zusatzzeile;
                    vorerfassung.Zusatzzeilenull = i.zusatzzeilenull;
                    // Runs after the imported values are set, so a formula fills only a rate or
                    // unit count that the file left at 0 or empty.
                    UpdateAnsatzEinheitFromFormula(vorerfassung, loa, person?.key_mitarbeiter, stelle?.Key_MaStelle);

                    vorerfassungen.Add(vorerfassung);
                    nSaved++;
                }
            }

            XpoDefault.Session.Save(vorerfassungen);
            return nSaved;
        }

        /// <summary>
        /// Hack for Spital: Set ansatz and einheit according to formula. Formula could reference person and stelle, so create and use a clone.
        /// </summary>
        private void UpdateAnsatzEinheitFromFormula(sal_vorerfassung vorerfassung, sal_lohnarten loa, int? personKey, int? stelleKey)
        {
            // When the person, position or wage type is missing, the record keeps its imported
            // values and only a warning is logged.
            if (!personKey.HasValue)
            {
                Logger.Warn($"No person found for vorerfassung {vorerfassung}");
                return;
            }
            if (!stelleKey.HasValue)
            {
                Logger.Warn($"No Stelle found for vorerfassung {vorerfassung}");
                return;
            }
            if (loa == null)
            {
                Logger.Warn($"No Lohnart found for vorerfassung {vorerfassung}");
                return;
            }

            // The keys must be set on the shared _loer before the two TryGetValue calls, because
            // both formulas are evaluated against it.
            _loer.SetPersStellenKey(personKey.Value, stelleKey.Value);
            // Both formulas are evaluated even when the record already has values, and the error
            // outputs are not checked.
            var ansatz = _parser.TryGetValue(loa.ansatz, _loer, out var ansatzError);
            var einheit = _parser.TryGetValue(loa.einheit, _loer, out var einheitError);
            // Replaces only empty or zero values. For example, an imported rate of 0 with a
            // formula result of 25 becomes 25, while an imported rate of 12 stays 12.
            if (vorerfassung.ansatz.IsNumericNullOrZero())
                vorerfassung.ansatz = (double)ansatz;
            if (vorerfassung.einheit.IsNumericNullOrZero())
                vorerfassung.einheit = (double)einheit;
        }

        #endregion
    }
}

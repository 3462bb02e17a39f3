/*
 * Builds an export table of personnel records. PersonalExport asks the exportModelData helper for
 * query parameters and a SELECT statement for the given list, and runs that statement through a
 * SqlDataAdapter on the unit-of-work connection into a DataTable. It then builds a
 * column-name-to-index map, extends it with salary columns from the application settings, and
 * loads a name mapping. Each result row goes through FillExportPersonal, which reads every field
 * by name via GetColumIndex and appends one string per output position. The order of the Add calls
 * in FillExportPersonal fixes the position of each value in the exported row, so inserting,
 * removing or reordering a step shifts every later value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using Payroll.Model;
using PayrollAdminBIZ;
using MIVORIO.BIZ.Bo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// The class carries the Singleton attribute, so the one exportModelData instance it holds
    /// serves every call for query building, column maps, name mapping and value conversion.
    /// </summary>
    [Singleton]
    public class PersonalExportData
    {
        /// <summary>
        /// Created once in the constructor and never reassigned here; both PersonalExport and
        /// FillExportPersonal depend on it being non-null.
        /// </summary>
        public ExportModelData exportModelData;

        /// <summary>
        /// No other setup is done, so the helper is ready as soon as the instance exists.
        /// </summary>
        public PersonalExportData()
        {
            this.exportModelData = new ExportModelData();
        }


        /// <summary>
        /// Runs the personnel query for the given list and turns each returned row into a list of
        /// strings. If the query returns no rows, the result still carries the column map and name
        /// mapping, but no rows are added. Rows are added to ExportTableRows without creating that
        /// list here, so the method relies on ExportTable supplying it.
        /// </summary>
        public ExportTable PersonalExport(List<Personal> personalList)
        {
            // Filled step by step below and returned to the caller; nothing is cached between
            // calls.
            ExportTable exportTable = new ExportTable();

            #region CommandExecute

            // The parameters derived from the personnel list feed straight into the statement text
            // on the next line, so this must run first.
            var queryParam = this.exportModelData.ParameterForPersonalExport(personalList);

            // The result is plain SQL text. It is not attached to the command as parameters, so
            // the selection comes entirely from what SelectStatementPersonal puts into the string.
            var selectStatement = this.exportModelData.SelectStatementPersonal(queryParam);

            // The command is taken from the shared unit-of-work connection. Only its CommandText
            // is used later; the adapter creates its own select command from that text.
            var selectStatementCommand = DaoFactory
                .UnitOfWork
                .Connection
                .CreateCommand();

            // Setting the text here is what lets the adapter constructor below read it back from
            // selectStatementCommand.CommandText.
            selectStatementCommand.CommandText = selectStatement;

            #endregion

            // Receives the query result; its column positions are what the index map built later
            // has to match.
            DataTable dataTable = new DataTable();

            // The connection is cast to SqlConnection, so this only works when the unit of work
            // sits on a SQL Server connection; any other connection type makes the cast throw.
            var sqlDataAdapter = new SqlDataAdapter(selectStatementCommand.CommandText,
                (SqlConnection)DaoFactory.UnitOfWork.Connection);

            // The stacked using blocks dispose the adapter's select command, the adapter and the
            // unused command in reverse order, even if Fill throws.
            using (selectStatementCommand)
            using (sqlDataAdapter)
            using (sqlDataAdapter.SelectCommand)
            {
                // Fill opens the connection if it is closed and closes it again afterwards; if it
                // is already open, it stays open for the unit of work.
                sqlDataAdapter.Fill(dataTable);
            }

            // Base name-to-index map for the personnel columns. It must come before the salary
            // step, which takes this map as input.
            exportTable.ExportTableColumnNames = this.exportModelData.FillPesonalIndexedColumnNames();

            // Replaces the map with one that also holds the salary columns, built from the two
            // salary code settings. The SalaerFeld lookups in FillExportPersonal depend on those
            // names being in the map.
            exportTable.ExportTableColumnNames = DaoHelper.AddSalaerColumnNames(exportTable.ExportTableColumnNames,
                SettingApp.NummerSalaerCodeMasks, SettingApp.NummerSalaerCode);

            // The mapping is chosen by the export language setting and the given structure key.
            // FillExportPersonal reads its row header from it.
            exportTable.NameMapping =
                exportModelData.FillNameMapping(SettingApp.NGPExportLanguage, "NGPExportXMLStructureISO");

            // One output row per data row, in the order the query returned them.
            foreach (DataRow row in dataTable.Rows)
            {
                exportTable.ExportTableRows.Add(this.FillExportPersonal(row, exportTable.NameMapping,
                    exportTable.ExportTableColumnNames));
            }

            return exportTable;
        }

        /// <summary>
        /// Builds one export row of 91 strings; every branch below adds exactly one entry, so the
        /// count does not depend on the data. Missing dates or numbers become null, flags become
        /// "1" or "0", and other fields mostly become their text. Any column name absent from
        /// columnNames stops the row, and with it PersonalExport, with a KeyNotFoundException.
        /// </summary>
        public List<string> FillExportPersonal(DataRow row, Dictionary<string, string> nameMap,
            Dictionary<string, int> columnNames)
        {
            List<string> ExportRowData = new List<string>();

            // Position 1 is not taken from the row: it is the label stored in nameMap under the
            // Mitarbeiter key and is the same for every row.
            ExportRowData.Add(nameMap[ExportModelData.NameMapKeys.Mitarbeiter.ToString()]); // HEADER

            // Dates are written as day, month and four-digit year separated by dots. A DBNull or
            // any value that is not a DateTime gives null rather than an empty string.
            if (row[this.GetColumIndex(columnNames, "GültigAb")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames, "GültigAb")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }    

            // Same date rule as the previous field: DateTime is formatted, anything else gives
            // null.
            if (row[this.GetColumIndex(columnNames, "GültigBis")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames, "GültigBis")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // ConvertSex gets the raw cell object, not its text, so DBNull reaches it unchanged.
            ExportRowData.Add(exportModelData.ConvertSex(row[this.GetColumIndex(columnNames, "Geschlecht")]));
            //Geschlecht

            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "BuchhNr")]));

            // The comparison is exact and case-sensitive. "Angestellter" gives A0, "Saisonnier"
            // gives S0, and every other value, including DBNull (whose text is empty), falls
            // through to H0.
            if (row[this.GetColumIndex(columnNames, "Personalgeschl")].ToString() == "Angestellter")
            {
                ExportRowData.Add("A0");
            }
            else if (row[this.GetColumIndex(columnNames, "Personalgeschl")].ToString() == "Saisonnier")
            {
                ExportRowData.Add("S0");
            }
            else
            {
                ExportRowData.Add("H0");
            }

            // The value is passed as text; DBNull becomes an empty string through ToString.
            ExportRowData.Add(exportModelData.ConvertNationality(
                row[this.GetColumIndex(columnNames, "Nationalitaet")].ToString()));

            // When the text equals the row empty marker, null is written. Otherwise a double is
            // formatted with the invariant culture, so the output does not depend on the thread
            // culture, and any other type is written as its text.
            if (row[this.GetColumIndex(columnNames, "TelefonPrivat")].ToString() == DaoHelper.GetRowEmptyType())
            {
                ExportRowData.Add(null);
            }
            else
            {
                ExportRowData.Add(row[this.GetColumIndex(columnNames, "TelefonPrivat")] is double
                    ? ((double)row[this.GetColumIndex(columnNames, "TelefonPrivat")])
                    .ToString(CultureInfo.InvariantCulture)
                    : row[this.GetColumIndex(columnNames, "TelefonPrivat")].ToString());
            }

            // Telefon, Mobile and Email all go through ConvertNull instead of a plain ToString.
            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "Telefon")]));

            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "Mobile")]));

            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "Email")]));

            // Entry and exit dates follow the same DateTime-or-null rule as the validity dates.
            if (row[this.GetColumIndex(columnNames, "Eintrittsdatum")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames, "Eintrittsdatum")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "Austrittsdatum")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames, "Austrittsdatum")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Wohnort and AHVNr are passed raw to ConvertNull, like the phone fields.
            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "Wohnort")]));

            ExportRowData.Add(DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "AHVNr")]));

            // The birth date uses the same DateTime-or-null rule.
            if (row[this.GetColumIndex(columnNames, "Gebdatum")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames, "Gebdatum")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // The three conversions below take the cell text, so DBNull arrives as an empty
            // string.
            ExportRowData.Add(exportModelData.ConvertNationalityCode(
                row[this.GetColumIndex(columnNames, "QuellensteuerCode")].ToString()
            ));

            ExportRowData.Add(exportModelData.ConvertPermit(
                row[this.GetColumIndex(columnNames, "BewilligungssCode")].ToString()
            ));

            ExportRowData.Add(exportModelData.ConvertKantonQst(
                row[this.GetColumIndex(columnNames, "Qst Kanton")].ToString()
            ));

            // Flag pattern used for the four Mark columns: the cell text goes through ConvertNull,
            // and only an exact "X" gives "1". Any other value, including lowercase x or empty,
            // gives "0".
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "MarkAlleTarife")].ToString()).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "MarkMarkAGJahr")].ToString()).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }
            
            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "MarkMarkVersichTag")].ToString()).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "MarkMarkVersDateTag")].ToString()).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Written as plain text, so DBNull becomes an empty string here, while the next field
            // writes null for an empty cell.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Code vom Datum")].ToString());

            // Compared with the row empty marker, as for TelefonPrivat. A match gives null; any
            // other value is written as text.
            if (row[this.GetColumIndex(columnNames, "Code nach Datum")].ToString() == DaoHelper.GetRowEmptyType())
            {
                ExportRowData.Add(null);
            }
            else
            {
                ExportRowData.Add(row[this.GetColumIndex(columnNames, "Code nach Datum")].ToString());
            }

            // Same DateTime-or-null rule as the other dates.
            if (row[this.GetColumIndex(columnNames, "Gültigkeitsdatum Kirchensteuer ab")] is DateTime)
            {
                ExportRowData.Add(((DateTime)row[this.GetColumIndex(columnNames,
                        "Gültigkeitsdatum Kirchensteuer ab")])
                    .ToString("dd.MM.yyyy"));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // ConvertKirchensteuerMutation is used for this field and for the next one, which
            // reads a different column.
            ExportRowData.Add(exportModelData.ConvertKirchensteuerMutation(
                row[this.GetColumIndex(columnNames, "Mutation Kirchensteuer")].ToString()));

            ExportRowData.Add(exportModelData.ConvertKirchensteuerMutation(
                row[this.GetColumIndex(columnNames, "Kirchensteuer")].ToString()));

            // From here to Land, each field is written as the cell text with no conversion, so
            // DBNull becomes an empty string rather than null.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "MarkTotQuelBeschNachherPeriode")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "MarkTotNachhPeriode")].ToString());

            // SalaerFeld1 to SalaerFeld11 are written as text. SalaerFeld12 onward is handled
            // further down as numbers, so the two ranges behave differently on empty or
            // non-numeric cells.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld1")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld2")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld3")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld4")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld5")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld6")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld7")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld8")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld9")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld10")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "SalaerFeld11")].ToString());

            // Address and name block, all as plain text in the order shown.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "AdresseTyp")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "NameFirma")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "NameAnrede")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "NameVorname")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "NameNachname")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "NameKindNr")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Strasse")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "HausNr")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "PLZ")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Ort")].ToString());

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Land")].ToString());

            // Written as the cell's text with no conversion.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Foto")].ToString());

            // Unlike the other empty-marker checks, a match here writes an empty string instead of
            // null.
            if (row[this.GetColumIndex(columnNames, "FotoFilename")].ToString() == DaoHelper.GetRowEmptyType())
            {
                ExportRowData.Add("");
            }
            else
            {
                ExportRowData.Add(row[this.GetColumIndex(columnNames, "FotoFilename")].ToString());
            }

            // Fixed literal at this position for every row; it comes from no column.
            ExportRowData.Add("OPUS");

            ExportRowData.Add(row[this.GetColumIndex(columnNames, "Ausweisnummer")].ToString());

            // The lookup key contains spaces and a hyphen and must match the map key exactly.
            ExportRowData.Add(row[this.GetColumIndex(columnNames, "TaetigkeitN250-Bundesamt für Statistik")].ToString());

            // BarPC group of four columns: a double is formatted with the invariant culture, so a
            // value such as 7.5 is written as "7.5". Any other type, including DBNull, gives null.
            if (row[this.GetColumIndex(columnNames, "BarPC_MA")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarPC_MA")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarPC_AG")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarPC_AG")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarPC_UV")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarPC_UV")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarPC_AN")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarPC_AN")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // BarVerr group of four columns, with the same double-or-null rule.
            if (row[this.GetColumIndex(columnNames, "BarVerr_MA")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarVerr_MA")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarVerr_AG")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarVerr_AG")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarVerr_UV")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarVerr_UV")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "BarVerr_AN")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "BarVerr_AN")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // BarFabrzeug flags pass the raw cell object to ConvertNull instead of its text. As
            // with the Mark flags, only an exact "X" gives "1".
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "BarFabrzeug_MA")]).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "BarFabrzeug_AG")]).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "BarFabrzeug_UV")]).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // Same flag rule as the previous field.
            if (DaoHelper.ConvertNull(row[this.GetColumIndex(columnNames, "BarFabrzeug_AN")]).Equals("X"))
            {
                ExportRowData.Add("1");
            }
            else
            {
                ExportRowData.Add("0");
            }

            // SalaerFeld12 to SalaerFeld33 (22 columns) use the double-or-null rule. A value
            // stored as another numeric type or as text gives null here instead of its digits.
            if (row[this.GetColumIndex(columnNames, "SalaerFeld12")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld12")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "SalaerFeld13")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld13")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            // Same double-or-null rule as the previous field.
            if (row[this.GetColumIndex(columnNames, "SalaerFeld14")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld14")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld15")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld15")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld16")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld16")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld17")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld17")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld18")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld18")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld19")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld19")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld20")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld20")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld21")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld21")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld22")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld22")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld23")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld23")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld24")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld24")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld25")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld25")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld26")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld26")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld27")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld27")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld28")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld28")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld29")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld29")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld30")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld30")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld31")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld31")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld32")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld32")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }

            if (row[this.GetColumIndex(columnNames, "SalaerFeld33")] is double)
            {
                ExportRowData.Add(((double)row[this.GetColumIndex(columnNames, "SalaerFeld33")])
                    .ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                ExportRowData.Add(null);
            }
            
            // The list holds 91 entries in fixed positions. A consumer pairing them with column
            // names relies on this order matching ExportTableColumnNames.
            return ExportRowData;
        }
        
        /// <summary>
        /// This method does parse the index form the dictionary
        /// </summary>
        /// <param name="columnNames"></param>
        /// <param name="queryArrayKey"></param>
        /// <returns>Index of Parsed Key value</returns>
        private int GetColumIndex(Dictionary<string, int> columnNames, string queryArrayKey)
        {
            // The dictionary indexer has no fallback, so an unknown name throws
            // KeyNotFoundException. A returned index outside the DataRow's columns makes the row
            // indexer throw in the caller.
            return columnNames[queryArrayKey];
        }
    }
}

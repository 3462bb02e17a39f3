/*
 * Reads the employees of the current firm in one SQL statement and turns each result row into a
 * GetMitarbeiterResultRow by column position. Execute builds the text and runs it through XPO's
 * ExecuteQuery with the firm key and the current payroll-run key. It then copies column i of every
 * row into the i-th property of the row class, in metadata-token order. The query and the row
 * class therefore share one fixed order: SELECT columns and property declarations must change
 * together, or values land in the wrong properties or fail to convert. The rows are listed in
 * memory before AsQueryable, so later LINQ filters run on that list, not in the database.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports
{
    /// <summary>
    /// The employee query of the employee browser: one row per employee of the firm, templates and
    /// inactive employees included, with the position of the latest entry, its cost centre in the
    /// current payroll run, its latest BUR location and the main residence address.
    /// </summary>
    public class GetMitarbeiterCall
    {
        /// <summary>
        /// Runs the query on the session given, or on XpoDefault.Session when it is null; the rows
        /// are read at once.
        /// </summary>
        public IQueryable<GetMitarbeiterResultRow> Execute(Session session)
        {
            // Every join is a LEFT JOIN, so an employee of the firm with no position, address or
            // nationality still gives a row, with those columns null. The position is the one
            // whose Stelle_Eintritt equals the employee's latest. The cost centre comes from the
            // kstverteilung row with stammkst = 1 for run @lohnlauf. The BUR location is the
            // burstelle with the latest Von. sal_lohncodes is joined twice (qstlc on fk_qst,
            // unaliased on FK_Lohnstatus) and sal_ortschaften twice (BUR place, WohnortAdresse),
            // so the aliases keep them apart. Each salaerFeldN reads Wert of SortKey 5000+N on
            // that position.
            var sql = "SELECT "
                + "sal_mitarbeiter.key_mitarbeiter AS mitKey, "
                + "sal_mitarbeiter.template AS isTemplate, "
                + "sal_mitarbeiter.PersNr AS persNr, "
                + "sal_mitarbeiter.Militaereinteilung AS sozialVersNr, "
                + "sal_mitarbeiter.Name AS name, "
                + "sal_mitarbeiter.Vorname AS vorname, "
                + "sal_mitarbeiter.GebDatum AS gebDatum, "
                + "sal_mitarbeiter.Kuerzel AS kuerzel, "
                + "sal_anreden.geschlecht AS geschlecht, "
                + "sal_abteilungen.bezeichnung0 AS abteilungDE, "
                + "sal_abteilungen.bezeichnung1 AS abteilungFR, "
                + "sal_abteilungen.bezeichnung2 AS abteilungIT, "
                + "sal_abteilungen.bezeichnung3 AS abteilungEN, "
                + "sal_ortschaften.ort AS ort, "
                + "sal_ortschaften.plz AS plz, "
                + "sal_lohncodes.fk_lohncode AS fkLohncode, "
                + "sal_lohncodes.lohncodenr AS lohncodenr, "
                + "sal_lohncodes.bezeichnung0 AS lohncodeDE, "
                + "sal_lohncodes.bezeichnung1 AS lohncodeFR, "
                + "sal_lohncodes.bezeichnung2 AS lohncodeIT, "
                + "sal_lohncodes.bezeichnung3 AS lohncodeEN, "
                + "sal_xxmitarbeiterstelle.Key_MaStelle AS stelleKey, "
                + "sal_mitarbeiter.FK_Ausweis AS ausweis, "
                + "sal_mitarbeiter.Ausweis_von AS AusweisVon, "
                + "sal_mitarbeiter.Ausweis_bis AS AusweisBis, "
                + "sal_funktionen.bezeichnung0 AS funktionDE, "
                + "sal_funktionen.bezeichnung1 AS funktionFR, "
                + "sal_funktionen.bezeichnung2 AS funktionIT, "
                + "sal_funktionen.bezeichnung3 AS funktionEN, "
                + "sal_kostenstellen.bezeichnung0 AS kstDE, "
                + "sal_kostenstellen.bezeichnung1 AS kstFR, "
                + "sal_kostenstellen.bezeichnung2 AS kstIT, "
                + "sal_kostenstellen.bezeichnung3 AS kstEN, "
                + "qstlc.bezeichnung0 AS qstAbzugDE, "
                + "qstlc.bezeichnung1 AS qstAbzugFR, "
                + "qstlc.bezeichnung2 AS qstAbzugIT, "
                + "qstlc.bezeichnung3 AS qstAbzugEN, "
                + "sal_mitarbeiteradressen.strasse AS wohnortStrasse, "
                + "sal_mitarbeiteradressen.houseNr AS wohnortHausNr, "
                + "WohnortAdresse.plz AS wohnortPlz, "
                + "WohnortAdresse.ort AS wohnortOrt, "
                + "sal_mitarbeiter.persinfo1 AS telIntern, "
                + "sal_mitarbeiter.persinfo2 AS emailBetrieb, "
                + "sal_mitarbeiter.persinfo4 AS telMobile, "
                + "sal_mitarbeiter.persinfo5 AS emailprivat, "
                + "sal_mitarbeiter.FK_Zivilstand AS zivstand, "
                + "sal_xxmitarbeiterstelle.Stelle_Eintritt AS eintritt, "
                + "sal_xxmitarbeiterstelle.Stelle_Austritt AS austritt, "
                + "sal_xxmitarbeiterstelle.Stelle_Pensum AS pensum, "
                + "sal_fuehrungsfunktionen.bezeichnung0 AS einstufungDE, "
                + "sal_fuehrungsfunktionen.bezeichnung1 AS einstufungFR, "
                + "sal_fuehrungsfunktionen.bezeichnung2 AS einstufungIT, "
                + "sal_fuehrungsfunktionen.bezeichnung3 AS einstufungEN, "
                + "sal_xxmitarbeiterstelle.Stelle_Aktiv AS aktiv, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5001 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld1, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5004 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld4, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5005 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld5, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5011 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld11, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5012 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld12, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5013 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld13, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5014 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld14, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5015 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld15, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5016 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld16, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5017 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld17, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5018 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld18, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5019 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld19, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5020 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld20, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5039 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld39, "
                + "(SELECT ms.Wert FROM sal_mitarbeitersalaer ms WHERE ms.SortKey = 5040 AND ms.FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle) AS salaerFeld40, "
                + "sal_mitarbeiter.FK_FAK AS FK_FAK, "
                + "sal_nationalitaeten.isocode AS countryIso, "
                + "sal_nationalitaeten.bezeichnung0 AS country0, "
                + "sal_nationalitaeten.bezeichnung1 AS country1, "
                + "sal_nationalitaeten.bezeichnung2 AS country2, "
                + "sal_nationalitaeten.bezeichnung3 AS country3 "
                + "FROM sal_mitarbeiter "
                + "LEFT JOIN sal_anreden ON sal_anreden.key_anrede = sal_mitarbeiter.FK_Anrede "
                + "LEFT JOIN sal_lohncodes qstlc ON qstlc.lohncodenr = sal_mitarbeiter.fk_qst AND qstlc.fk_lohncode = 5010 "
                + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter "
                + "AND sal_xxmitarbeiterstelle.Stelle_Eintritt = (SELECT MAX(t2.Stelle_Eintritt) FROM sal_xxmitarbeiterstelle t2 WHERE t2.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter) "
                + "LEFT JOIN sal_funktionen ON sal_funktionen.Key_Funktion = sal_xxmitarbeiterstelle.FK_Funktion "
                + "LEFT JOIN sal_kstverteilung ON sal_kstverteilung.fk_stelle = sal_xxmitarbeiterstelle.Key_MaStelle AND sal_kstverteilung.stammkst = 1 AND sal_kstverteilung.fk_lohnlauf = @lohnlauf "
                + "LEFT JOIN sal_kostenstellen ON sal_kostenstellen.key_kst = sal_kstverteilung.fk_kst AND sal_kostenstellen.fk_lohnlauf = @lohnlauf "
                + "LEFT JOIN sal_abteilungen ON sal_abteilungen.key_abteilung = sal_xxmitarbeiterstelle.FK_Abteilung "
                + "LEFT JOIN sal_burstelle ON sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle "
                + "AND sal_burstelle.Von = (SELECT MAX(b2.Von) FROM sal_burstelle b2 WHERE b2.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle) "
                + "LEFT JOIN sal_bur ON sal_bur.BUR_ID = sal_burstelle.fk_bur "
                + "LEFT JOIN sal_ortschaften ON sal_ortschaften.key_plzortnr = sal_bur.PLZOrt_ID "
                + "LEFT JOIN sal_lohncodes ON sal_lohncodes.lohncodenr = sal_xxmitarbeiterstelle.FK_Lohnstatus AND sal_lohncodes.fk_lohncode = 7001 "
                + "LEFT JOIN sal_mitarbeiteradressen ON sal_mitarbeiteradressen.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter "
                + "AND sal_mitarbeiteradressen.fk_adresstyp = 1 AND sal_mitarbeiteradressen.lohnblattadresse = 1 "
                + "LEFT JOIN sal_ortschaften WohnortAdresse ON WohnortAdresse.key_plzortnr = sal_mitarbeiteradressen.fk_plzort "
                + "LEFT JOIN sal_fuehrungsfunktionen ON sal_fuehrungsfunktionen.Key_FFunktion = sal_xxmitarbeiterstelle.FK_FFunktion "
                + "LEFT JOIN sal_nationalitaeten ON sal_nationalitaeten.key_nationalitaet = sal_mitarbeiter.FK_Nationalitaet "
                + "WHERE sal_mitarbeiter.FK_Firma = @firma "
                + "ORDER BY sal_mitarbeiter.PersNr";
            // Names and values pair by position. firma takes the current session's firm, or 1 when
            // there is no current session, so such a call lists the employees whose FK_Firma is 1.
            // lohnlauf takes Lohnlauf.AktuellerKey, which both cost-centre joins use.
            var data = (session ?? XpoDefault.Session).ExecuteQuery(sql, new[] { "firma", "lohnlauf" },
                new object[] { SessionManager.Current?.Firma ?? 1, Lohnlauf.AktuellerKey });

            // The columns come in the order of the row's properties.
            var properties = typeof(GetMitarbeiterResultRow).GetProperties().OrderBy(p => p.MetadataToken).ToArray();
            // Only the first result set is read. ToList runs this mapping for every row before
            // AsQueryable wraps the list.
            return data.ResultSet[0].Rows.Select(r =>
            {
                var row = new GetMitarbeiterResultRow();
                // One index serves both r.Values and properties, so the loop relies on the query's
                // 75 columns matching the row's 75 properties. An extra property would index past
                // the end of r.Values and throw.
                for (var i = 0; i < properties.Length; i++)
                {
                    // A null column leaves the property at its default: null for strings and
                    // nullable types, 0 for mitKey and isTemplate.
                    if (r.Values[i] == null) continue;
                    // Convert.ChangeType cannot convert to Nullable<T>, so the underlying type is
                    // used: for double? pensum it converts to double, and the setter wraps that
                    // value.
                    var type = Nullable.GetUnderlyingType(properties[i].PropertyType) ?? properties[i].PropertyType;
                    // The conversion bridges the database's types and the property's: if the
                    // database hands back a decimal 2500.50 for a salaerFeld, it becomes the
                    // double 2500.5. A value that cannot convert throws out of Execute and stops
                    // the whole list.
                    properties[i].SetValue(row, Convert.ChangeType(r.Values[i], type));
                }
                return row;
            }).ToList().AsQueryable();
        }
    }
}

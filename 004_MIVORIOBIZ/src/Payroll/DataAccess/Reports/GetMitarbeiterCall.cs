using System;
using System.Linq;
using DevExpress.Xpo;

namespace Payroll.DataAccess.Reports
{
    /// <summary>
    /// One employee row of the browser query: the employee, the position of the latest entry, its department,
    /// function and grading in the four languages, the first address and the salary fields by sort key.
    /// Columns that no table of this schema holds stay null.
    /// </summary>
    public class GetMitarbeiterResultRow
    {
        public int mitKey { get; set; }
        public int isTemplate { get; set; }
        public string persNr { get; set; }
        public string sozialVersNr { get; set; }
        public string name { get; set; }
        public string vorname { get; set; }
        public DateTime? gebDatum { get; set; }
        public string kuerzel { get; set; }
        public string geschlecht { get; set; }
        public int? zivstand { get; set; }
        public int? ausweis { get; set; }
        public DateTime? AusweisVon { get; set; }
        public DateTime? AusweisBis { get; set; }
        public string telIntern { get; set; }
        public string telMobile { get; set; }
        public string emailBetrieb { get; set; }
        public string emailprivat { get; set; }
        public int? FK_FAK { get; set; }
        public int? stelleKey { get; set; }
        public DateTime? eintritt { get; set; }
        public DateTime? austritt { get; set; }
        public double? pensum { get; set; }
        public int? aktiv { get; set; }
        public string abteilungDE { get; set; }
        public string abteilungFR { get; set; }
        public string abteilungIT { get; set; }
        public string abteilungEN { get; set; }
        public string funktionDE { get; set; }
        public string funktionFR { get; set; }
        public string funktionIT { get; set; }
        public string funktionEN { get; set; }
        public string einstufungDE { get; set; }
        public string einstufungFR { get; set; }
        public string einstufungIT { get; set; }
        public string einstufungEN { get; set; }
        public string wohnortStrasse { get; set; }
        public string wohnortHausNr { get; set; }
        public string wohnortPlz { get; set; }
        public string wohnortOrt { get; set; }
        public string plz { get; set; }
        public string ort { get; set; }
        public int? fkLohncode { get; set; }
        public int? lohncodenr { get; set; }
        public string lohncodeDE { get; set; }
        public string lohncodeFR { get; set; }
        public string lohncodeIT { get; set; }
        public string lohncodeEN { get; set; }
        public string kstDE { get; set; }
        public string kstFR { get; set; }
        public string kstIT { get; set; }
        public string kstEN { get; set; }
        public string qstAbzugDE { get; set; }
        public string qstAbzugFR { get; set; }
        public string qstAbzugIT { get; set; }
        public string qstAbzugEN { get; set; }
        public string countryIso { get; set; }
        public string country0 { get; set; }
        public string country1 { get; set; }
        public string country2 { get; set; }
        public string country3 { get; set; }
        public double? salaerFeld1 { get; set; }
        public double? salaerFeld4 { get; set; }
        public double? salaerFeld5 { get; set; }
        public double? salaerFeld11 { get; set; }
        public double? salaerFeld12 { get; set; }
        public double? salaerFeld13 { get; set; }
        public double? salaerFeld14 { get; set; }
        public double? salaerFeld15 { get; set; }
        public double? salaerFeld16 { get; set; }
        public double? salaerFeld17 { get; set; }
        public double? salaerFeld18 { get; set; }
        public double? salaerFeld19 { get; set; }
        public double? salaerFeld20 { get; set; }
        public double? salaerFeld39 { get; set; }
        public double? salaerFeld40 { get; set; }
    }

    /// <summary>
    /// The browser query over every employee, templates and inactive ones included.
    /// </summary>
    public class GetMitarbeiterCall
    {
        const string Sql = "SELECT m.key_mitarbeiter, m.template, m.PersNr, m.AHVNr, m.Name, m.Vorname, m.GebDatum, m.Kuerzel, m.FK_Zivilstand, m.FK_Ausweis, m.Ausweis_von, m.Ausweis_bis, m.Natel, m.EMail, m.FK_FAK, s.Key_MaStelle, s.Stelle_Eintritt, s.Stelle_Austritt, s.Stelle_Pensum, s.Stelle_Aktiv, ab.Bezeichnung0, ab.Bezeichnung1, ab.Bezeichnung2, ab.Bezeichnung3, fu.bezeichnung0, fu.bezeichnung1, fu.bezeichnung2, fu.bezeichnung3, es.bezeichnung0, es.bezeichnung1, es.bezeichnung2, es.bezeichnung3, a.strasse, a.HouseNr, o.plz, o.ort, o.plz, o.ort, (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 1), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 4), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 5), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 11), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 12), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 13), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 14), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 15), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 16), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 17), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 18), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 19), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 20), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 39), (SELECT sa.Wert FROM sal_mitarbeitersalaer sa WHERE sa.FK_MaStelle = s.Key_MaStelle AND sa.Sortkey = 40) "
            + "FROM sal_mitarbeiter m "
            + "LEFT JOIN sal_xxmitarbeiterstelle s ON s.fk_mitarbeiter = m.key_mitarbeiter AND s.Stelle_Eintritt = (SELECT MAX(t2.Stelle_Eintritt) FROM sal_xxmitarbeiterstelle t2 WHERE t2.fk_mitarbeiter = m.key_mitarbeiter) "
            + "LEFT JOIN sal_abteilungen ab ON ab.key_abteilung = s.FK_Abteilung "
            + "LEFT JOIN sal_funktionen fu ON fu.Key_Funktion = s.FK_Funktion "
            + "LEFT JOIN sal_einstufungen es ON es.key_einstufung = s.fk_einstufung "
            + "LEFT JOIN sal_mitarbeiteradressen a ON a.fk_mitarbeiter = m.key_mitarbeiter AND a.sortorder = (SELECT MIN(a2.sortorder) FROM sal_mitarbeiteradressen a2 WHERE a2.fk_mitarbeiter = m.key_mitarbeiter) "
            + "LEFT JOIN sal_ortschaften o ON o.key_plzortnr = a.fk_plzort";

        public IQueryable<GetMitarbeiterResultRow> Execute(Session session)
        {
            var props = typeof(GetMitarbeiterResultRow).GetProperties();
            var names = new[] { "mitKey", "isTemplate", "persNr", "sozialVersNr", "name", "vorname", "gebDatum", "kuerzel", "zivstand", "ausweis", "AusweisVon", "AusweisBis", "telMobile", "emailprivat", "FK_FAK", "stelleKey", "eintritt", "austritt", "pensum", "aktiv", "abteilungDE", "abteilungFR", "abteilungIT", "abteilungEN", "funktionDE", "funktionFR", "funktionIT", "funktionEN", "einstufungDE", "einstufungFR", "einstufungIT", "einstufungEN", "wohnortStrasse", "wohnortHausNr", "wohnortPlz", "wohnortOrt", "plz", "ort", "salaerFeld1", "salaerFeld4", "salaerFeld5", "salaerFeld11", "salaerFeld12", "salaerFeld13", "salaerFeld14", "salaerFeld15", "salaerFeld16", "salaerFeld17", "salaerFeld18", "salaerFeld19", "salaerFeld20", "salaerFeld39", "salaerFeld40" };
            return (session ?? XpoDefault.Session).ExecuteQuery(Sql).ResultSet[0].Rows.Select(r =>
            {
                var row = new GetMitarbeiterResultRow();
                for (int i = 0; i < names.Length; i++)
                {
                    var p = props.First(x => x.Name == names[i]);
                    var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (r.Values[i] != null && r.Values[i] != DBNull.Value) p.SetValue(row, Convert.ChangeType(r.Values[i], type));
                }
                return row;
            }).ToList().AsQueryable();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Commons;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model;

namespace Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs
{
    /// <summary>
    /// Settings and query of the short-time work compensation (Kurzarbeitsentschädigung) builders, written from their
    /// callers: Init with the report language and the payroll run, then the filters, then Build.
    /// </summary>
    public abstract class KAEntschädigungsModelBuilderBase
    {
        protected Language _language;
        protected int _lohnlauf;
        protected List<int> _selection;
        protected int? _lohnstatus;
        protected int? _arbeitsort;
        protected int? _abteilung;

        /// <summary>Sets every filter back to none, for the given language and run.</summary>
        public virtual KAEntschädigungsModelBuilderBase Init(Language language, int lohnlauf)
        {
            _language = language;
            _lohnlauf = lohnlauf;
            _selection = new List<int>();
            _lohnstatus = _arbeitsort = _abteilung = null;
            return this;
        }

        public virtual KAEntschädigungsModelBuilderBase MitarbeiterSelection(List<int> selection)
        {
            _selection = selection;
            return this;
        }

        public virtual KAEntschädigungsModelBuilderBase Lohnstatus(int? lohnstatus)
        {
            _lohnstatus = lohnstatus;
            return this;
        }

        public virtual KAEntschädigungsModelBuilderBase Arbeitsort(int? arbeitsort)
        {
            _arbeitsort = arbeitsort;
            return this;
        }

        public virtual KAEntschädigungsModelBuilderBase Abteilung(int? abteilung)
        {
            _abteilung = abteilung;
            return this;
        }

        public abstract List<KurzarbeitEntry> Build();

        /// <summary>The settings of this build, by name, as the report shows them.</summary>
        public Dictionary<string, object> FormattedParameters => new Dictionary<string, object>
        {
            { "Language", _language }, { "Lohnlauf", _lohnlauf }, { "Lohnstatus", _lohnstatus }, { "Arbeitsort", _arbeitsort }, { "Abteilung", _abteilung }
        };

        /// <summary>
        /// One row per employee and wage type of the run for the wage types that the short-time work list reads (payroll
        /// journal, compensation, compensation without wage): the summed amount, the employee (social security number as
        /// the payroll account shows it, none: empty), the workload of the positions, the exit date when every position
        /// has one, the wage type's names, the run and the firm. The
        /// builders run the text as it is, so the filters are the integer keys written into it.
        /// </summary>
        protected string BuildQuery()
        {
            var typen = string.Join(", ", new[]
            {
                TypJahresAuswertung.Lohnjournal, TypJahresAuswertung.VwSfKurzarbeitEntschaedigung, TypJahresAuswertung.VwSfKurzarbeitEntschaedigungOhneLohn
            }.Select(t => (int)t));
            // The run's name in the report language (slot 0 German, 1 French, 2 Italian, 3 English).
            var lohnlaufBezeichnung = $"sal_firmaLohnlaeufe.Bezeichnung{System.Math.Max((int)_language - 1, 0)}";
            var query =
                "SELECT sal_mitarbeiter.key_mitarbeiter AS KeyMitarbeiter, sal_mitarbeiter.Name AS Name, sal_mitarbeiter.Vorname AS Vorname," +
                " COALESCE(CASE WHEN sal_mitarbeiter.Militaereinteilung IS NULL OR sal_mitarbeiter.Militaereinteilung = '' THEN sal_mitarbeiter.AHVNr ELSE sal_mitarbeiter.Militaereinteilung END, '') AS AHVNr," +
                " sal_mitarbeiter.GebDatum AS Geburtsdatum," +
                " CASE WHEN COUNT(*) = COUNT(sal_xxmitarbeiterstelle.Stelle_Austritt) THEN MAX(sal_xxmitarbeiterstelle.Stelle_Austritt) END AS Austritt," +
                " SUM(sal_xxmitarbeiterstelle.Stelle_Pensum) AS Pensum, sal_lohnarten.Key_Lohnart AS Lohnart," +
                " sal_lohnarten.bezeichnung0 AS LohnartBezeichnungDE, sal_lohnarten.bezeichnung1 AS LohnartBezeichnungFR," +
                " sal_lohnarten.bezeichnung2 AS LohnartBezeichnungIT, sal_lohnarten.bezeichnung3 AS LohnartBezeichnungEN," +
                " SUM(sal_jahr.Betrag) AS Betrag, MAX(sal_jahr.datum) AS Abrechnungsdatum, sal_lohnarten.TypJahresAuswertung AS TypJahresauswertung," +
                " sal_firma.bezeichnung AS ClientCaption, sal_ortschaften.ort AS ClientCity, sal_ortschaften.land AS ClientCountry," +
                " sal_firma.strasse AS ClientStreet, sal_ortschaften.plz AS ClientZIP," +
                $" {lohnlaufBezeichnung} AS LLBezeichnung" +
                " FROM sal_jahr" +
                " INNER JOIN sal_lohnarten ON sal_lohnarten.Key_Lohnart = sal_jahr.FK_Lohnart AND sal_lohnarten.FK_Firma = sal_jahr.FK_Firma" +
                " INNER JOIN sal_mitarbeiter ON sal_mitarbeiter.key_mitarbeiter = sal_jahr.FK_Pers" +
                " INNER JOIN sal_xxmitarbeiterstelle ON sal_xxmitarbeiterstelle.Key_MaStelle = sal_jahr.FK_PersStelle" +
                " INNER JOIN sal_firmaLohnlaeufe ON sal_firmaLohnlaeufe.key_Lohnlauf = sal_jahr.FK_LohnLauf" +
                " INNER JOIN sal_firma ON sal_firma.key_firma = sal_jahr.FK_Firma" +
                " LEFT JOIN sal_ortschaften ON sal_ortschaften.key_plzortnr = sal_firma.fk_plzortnr" +
                $" WHERE sal_jahr.FK_LohnLauf = {_lohnlauf} AND sal_lohnarten.TypJahresAuswertung IN ({typen})";
            if (_selection.IsNotNullOrEmpty())
            {
                query += $" AND sal_jahr.FK_Pers IN ({string.Join(", ", _selection)})";
            }
            if (_abteilung.HasValue)
            {
                query += $" AND sal_xxmitarbeiterstelle.FK_Abteilung = {_abteilung.Value}";
            }
            if (_lohnstatus.HasValue)
            {
                query += $" AND sal_xxmitarbeiterstelle.FK_Lohnstatus = {_lohnstatus.Value}";
            }
            if (_arbeitsort.HasValue)
            {
                query += " AND EXISTS (SELECT 1 FROM sal_burstelle INNER JOIN sal_bur ON sal_bur.BUR_ID = sal_burstelle.fk_bur" +
                         $" WHERE sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle AND sal_bur.PLZOrt_ID = {_arbeitsort.Value})";
            }
            return query +
                   " GROUP BY sal_mitarbeiter.key_mitarbeiter, sal_mitarbeiter.Name, sal_mitarbeiter.Vorname, sal_mitarbeiter.Militaereinteilung, sal_mitarbeiter.AHVNr," +
                   " sal_mitarbeiter.GebDatum, sal_lohnarten.Key_Lohnart, sal_lohnarten.bezeichnung0, sal_lohnarten.bezeichnung1, sal_lohnarten.bezeichnung2," +
                   " sal_lohnarten.bezeichnung3, sal_lohnarten.TypJahresAuswertung, sal_firma.bezeichnung, sal_firma.strasse, sal_ortschaften.ort," +
                   $" sal_ortschaften.land, sal_ortschaften.plz, {lohnlaufBezeichnung} ORDER BY sal_mitarbeiter.Name, sal_mitarbeiter.Vorname";
        }
    }
}

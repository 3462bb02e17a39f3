using System;
using System.Collections.Generic;
using Commons;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto
{
    /// <summary>
    /// Settings and queries of the yearly payroll account (Lohnkonto) model builders: set them with the fluent
    /// setters after Init, then Build. Year sets the date range that the queries read.
    /// </summary>
    public abstract class LohnkontoModelBuilderBase : ProgressHandler
    {
        protected int _year;
        protected List<int> _selection;
        protected bool _mitRekap;
        protected Range<DateTime> _dateRange;
        protected Language _language;
        protected bool _showZero;
        protected bool _showHilfslohnarten;
        protected int? _abteilung;
        protected int? _arbeitsort;
        protected int? _lohnstatus;

        /// <summary>
        /// Rows whose yearly evaluation type is in this list are grouped by wage type, insurance
        /// code and gender, so one wage type can yield several report lines.
        /// </summary>
        protected readonly List<TypJahresAuswertung> _beitragKtgUvgz = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.KTG_UVG_AN_KURZ,
            TypJahresAuswertung.BruttolohnAN,
            TypJahresAuswertung.BruttolohnNSAEinmalig,
        };

        /// <summary>
        /// Rows whose yearly evaluation type is in this list are grouped by wage type and insurance
        /// code only, without gender.
        /// </summary>
        protected readonly List<TypJahresAuswertung> _lohnKtgUvgz = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.AHV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.ALV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.NBUV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.BVG_ArbeitnehmerBeitrag,

        };

        /// <summary>
        /// Withholding-tax sum types; for these, months with several payroll runs keep only one
        /// row, see FilterCumulatedQstValueInMultipleLL.
        /// </summary>
        protected readonly List<TypJahresAuswertung> _qstSumAuswertungen = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.QST_SUM,
            TypJahresAuswertung.QST_KES,
            TypJahresAuswertung.QST_QS
        };

        /// <summary>
        /// Rows whose yearly evaluation type is in this list are grouped by wage type and insurance code, apart
        /// from the two lists above; the code names no type for it.
        /// </summary>
        protected readonly List<TypJahresAuswertung> _lohnUvg = new List<TypJahresAuswertung>();

        /// <summary>Sets every setting back to its default, so a reused builder starts afresh.</summary>
        public virtual LohnkontoModelBuilderBase Init()
        {
            _year = 0;
            _selection = new List<int>();
            _mitRekap = _showZero = _showHilfslohnarten = false;
            _dateRange = null;
            _language = default;
            _abteilung = _arbeitsort = _lohnstatus = null;
            return this;
        }

        public abstract LohnkontoPersonModel Build();

        public virtual LohnkontoModelBuilderBase Language(Language language)
        {
            _language = language;
            return this;
        }

        public virtual LohnkontoModelBuilderBase ShowHilfslohnarten(bool show)
        {
            _showHilfslohnarten = show;
            return this;
        }

        public virtual LohnkontoModelBuilderBase Abteilung(int? abteilung)
        {
            _abteilung = abteilung;
            return this;
        }

        public virtual LohnkontoModelBuilderBase Arbeitsort(int? arbeitsort)
        {
            _arbeitsort = arbeitsort;
            return this;
        }

        public virtual LohnkontoModelBuilderBase Lohnstatus(int? lohnstatus)
        {
            _lohnstatus = lohnstatus;
            return this;
        }

        public virtual LohnkontoModelBuilderBase ShowZero(bool showZero)
        {
            _showZero = showZero;
            return this;
        }

        public virtual LohnkontoModelBuilderBase MitRekap(bool mitRekap)
        {
            _mitRekap = mitRekap;
            return this;
        }

        public virtual LohnkontoModelBuilderBase MitarbeiterSelection(List<int> selection)
        {
            _selection = selection;
            return this;
        }

        /// <summary>Calendar year, 1 January to 31 December.</summary>
        public virtual LohnkontoModelBuilderBase Year(int year)
        {
            _year = year;
            _dateRange = new Range<DateTime>
            {
                Start = new DateTime(_year, 1, 1),
                End = new DateTime(_year, 12, 31)
            };
            return this;
        }

        /// <summary>The settings of this build, by name, as the report shows them.</summary>
        public Dictionary<string, object> FormattedParameters => new Dictionary<string, object>
        {
            { "Language", _language }, { "Jahr", _year }, { "MitRekap", _mitRekap }, { "ShowZero", _showZero },
            { "ShowHilfslohnarten", _showHilfslohnarten }, { "Abteilung", _abteilung }, { "Arbeitsort", _arbeitsort }, { "Lohnstatus", _lohnstatus }
        };

        /// <summary>
        /// Counts distinct employees for the progress maximum, with the same joins and filters as
        /// SalaryExtendedQuery, so the count and the rows agree.
        /// </summary>
        protected static string EmployeeCountQuery(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten)
        {
            return "select count ( distinct sal_jahr.FK_Pers) " + FromWhere(date, mitarbeiterPKs, abteilung, arbeitsort, lohnstatus, showHilfsLohnarten);
        }

        /// <summary>
        /// Loads the salary entries with wage type, insurance and position data; the column aliases
        /// must match the names read in GetSalaryExtendedFromQuery.
        /// </summary>
        protected static string SalaryExtendedQuery(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten)
        {
            return "select sal_jahrberkoord.VersTyp,sal_jahrberkoord.VersCtrl,sal_lohncodeHist.Von,sal_lohncodeHist.Bis,sal_xxmitarbeiterstelle.austrittaufheben as IsNachzahlungNachAustritt,sal_xxmitarbeiterstelle.FK_Abteilung as AbteilungsKey,sal_ortschaften.key_plzortnr as ArbeitsortKey,sal_xxmitarbeiterstelle.FK_Lohnstatus as LohnstatusNr,sal_jahr.Key_Jahr as KeyJahr,sal_jahr.Einheit as Einheit, sal_jahr.FK_Pers as MitarbeiterKey,sal_jahr.FK_PersStelle as StelleKey,sal_jahr.Betrag as Betrag,sal_jahr.Fixiert as Fixiert,sal_jahr.FK_LohnLauf as LohnlaufKey,sal_jahr.datum as Abrechnungsdatum,sal_jahr.fk_vorerfassung as VorerfassungsKey, sal_jahr.Ansatz, sal_xxmitarbeiterstelle.Stelle_Eintritt as Stelle_Eintritt,sal_xxmitarbeiterstelle.Stelle_Austritt as Stelle_Austritt,sal_jahrberkoord.key_jahrberkoor as KeyJahrBerKoord,sal_jahrberkoord.fk_vers as VersicherungKey,sal_jahrberkoord.IsUeberschuss as Ueberschuss,sal_jahrberkoord.Lohncode as Lohncode,sal_lohnarten.Key_Lohnart as KeyLohnart,sal_lohnarten.b_immersichtbar as IsAlwaysVisible,sal_lohnarten.b_unsichtbar as IsInvisible,sal_lohnarten.b_basislohnart as IsBase,sal_lohnarten.b_hilfslohnart as IsAuxiliary,sal_lohnarten.TypJahresAuswertung as TypJahresAuswertung,sal_lohnarten.bezeichnung0, sal_lohnarten.bezeichnung1, sal_lohnarten.bezeichnung2, sal_lohnarten.bezeichnung3 " + FromWhere(date, mitarbeiterPKs, abteilung, arbeitsort, lohnstatus, showHilfsLohnarten);
        }

        /// <summary>
        /// The joins and filters both queries share.
        /// </summary>
        private static string FromWhere(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten)
        {
            //in the interest of performance: only check start month/year and end month/year, not as precise as the range
            string query =
                @"from sal_jahr left outer join sal_jahrberkoord on sal_jahr.Key_Jahr = sal_jahrberkoord.fk_jahr inner join sal_lohnarten on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart inner join sal_xxmitarbeiterstelle on sal_jahr.FK_PersStelle = sal_xxmitarbeiterstelle.Key_MaStelle inner join sal_burstelle " +
                $" on sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key inner join sal_bur on sal_burstelle.fk_bur = sal_bur.BUR_ID inner join sal_ortschaften on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr left outer join sal_lohncodeHist on sal_jahrberkoord.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +
                $"where YEAR(sal_jahr.datum) <= {date.End.Year} " +
                $"and YEAR(sal_jahr.datum) >= {date.Start.Year} " +
                $"and MONTH(sal_jahr.datum) <= {date.End.Month} " +
                $"and MONTH(sal_jahr.datum) >= {date.Start.Month} " +
                " AND sal_burstelle.BURStell_ID =  ( \tselect top 1 BURStell_ID from sal_burstelle \tWHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle   AND sal_burstelle.Von <= sal_jahr.datum \tORDER BY sal_burstelle.Von DESC  )";

            // An empty or null selection means no employee filter at all.
            if (mitarbeiterPKs.IsNotNullOrEmpty())
            {
                query += GetInClause(" sal_jahr.FK_Pers in ", mitarbeiterPKs);
            }
            if (abteilung.HasValue)
            {
                // Filter values are int, so the interpolation can only insert digits.
                query += $" and sal_xxmitarbeiterstelle.FK_Abteilung = {abteilung.Value} ";
            }
            if (arbeitsort.HasValue)
            {
                query += $" and sal_ortschaften.key_plzortnr = {arbeitsort.Value} ";
            }
            if (lohnstatus.HasValue)
            {
                query += $" and sal_xxmitarbeiterstelle.FK_Lohnstatus = {lohnstatus.Value} ";
            }
            if (!showHilfsLohnarten)
            {
                query += $" and sal_lohnarten.b_hilfslohnart = 0";
            }
            return query;
        }

        /// <summary>
        /// Splits the ids into chunks of 500 and ORs the IN lists, keeping each list short.
        /// Example: 1200 ids give three IN lists of 500, 500 and 200, wrapped in one AND (... OR
        /// ...).
        /// </summary>
        private static string GetInClause(string clause, List<int> entries)
        {
            var listOfLists = entries.ChunkBy(500);
            var parts = new List<string>();
            foreach (var list in listOfLists)
            {
                parts.Add(clause + " (" + string.Join(", ", list) + ")");
            }
            return " AND (" + string.Join(" OR ", parts) + ")";
        }

    }
}

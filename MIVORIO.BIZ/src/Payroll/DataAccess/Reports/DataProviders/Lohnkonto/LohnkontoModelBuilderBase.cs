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
        /// Counts distinct employees for the progress maximum: the older builder's query, with the same joins and
        /// filters as SalaryExtendedQuery.
        /// </summary>
        protected static string EmployeeCountQuery(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten) =>
            MIVORIO.BIZ.Reports.Lohnkonto.LohnkontoModelBuilder.EmployeeCount(date, mitarbeiterPKs, abteilung, arbeitsort, lohnstatus, showHilfsLohnarten);

        /// <summary>
        /// Loads the salary entries with wage type, insurance and position data: the older builder's query, whose
        /// column aliases GetSalaryExtendedFromQuery reads.
        /// </summary>
        protected static string SalaryExtendedQuery(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten) =>
            MIVORIO.BIZ.Reports.Lohnkonto.LohnkontoModelBuilder.SalaryExtendedQuery(date, mitarbeiterPKs, abteilung, arbeitsort, lohnstatus, showHilfsLohnarten);
    }
}

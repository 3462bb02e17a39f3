/*
 * Computes and caches the wage and tax figures of one QST model entry for a single Date. Wage sums
 * come from the Berechnungen lines, filtered by the wage-type sets that Model supplies, then
 * scaled by day or employment-degree factors, and Overrides can replace or add to them. Cumulative
 * day and wage values are read lazily from the owning Model by Date, while the tax amount, the
 * rate and the rate-determining income are left to subclasses through the abstract Calculate
 * methods. Each result is stored in a nullable field or dictionary on first read, so inputs such
 * as Date, Berechnungen, QstTageCH and Corrections must be set before results are read, and
 * ResetCache only drops some of those stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using QstTarifService.API.Model;
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    /// <summary>
    /// Subclasses supply DataType and the four abstract Calculate methods. This base class adds
    /// caching, override handling and the day and degree factors around them.
    /// </summary>
    public abstract class QstModelEntryBase : IQstModelEntry
    {
        /// <summary>
        /// Written only through the QstTarif setter, which also derives Ansatz from it.
        /// </summary>
        private IQstTarif _qstTarif;

        // Bruttolohn QST, der massgebend ist um den QST-Betrag zu bestimmen
        private double? _qstLohnPeriodisch;
        /// <summary>
        /// For the nullable cache fields below, null means the value has not been computed yet.
        /// ResetCache sets most of them back to null.
        /// </summary>
        private double? _qstLohnAperiodisch;
        private double? _sbLohn;
        private double? _qstLohn;

        private double? QstBetrag;
        private double? QstBetragNetto;
        protected double? _arbeitsTageEffektiv;
        private int? _svTageKumuliert;
        private int? _qstTageKumuliert;
        private double? _qstCHTageKumuliert;
        private double? _arbeitsTageEffKum;
        private double? _qstSBAperiodischKum;
        private double? _qstSBPeriodischKum;
        private double? _qstLohnKum;
        /// <summary>
        /// This field is not cleared by ResetCache, so a brutto value that was computed or assigned
        /// survives a reset.
        /// </summary>
        private double? _bruttoLohn;
        protected readonly IQstModel Model;
        /// <summary>
        /// Cached result of CalculateHasCantonChanged. ResetCache does not clear it.
        /// </summary>
        private bool? _hasCantonChanged;

        public abstract DataType DataType { get; }

        /// <summary>
        /// These three dictionaries are filled on first lookup per key and are never cleared,
        /// neither by ResetCache nor when Berechnungen is replaced.
        /// </summary>
        private readonly Dictionary<QSTTyp, double> _sumByType = new Dictionary<QSTTyp, double>();
        private readonly Dictionary<string, double> QstBetragByCode = new Dictionary<string, double>();
        private readonly Dictionary<string, IQstAnsatz> QstAnsatzByCode = new Dictionary<string, IQstAnsatz>();
        /// <summary>
        /// Starts at the builder default. Assigning null to QstTageCH leaves the current value
        /// unchanged.
        /// </summary>
        private int _qstTageCH = QstModelBuilder.QST_TAGE_CH_DEFAULT;
        private readonly int _bruttoLohnLohnartId = SwissdecDef.GetLohnart(LohnartenDef.BRUTTOLOHN, SwissdecDef.LohnartTyp.BRUTTO);
        private List<sal_jahr> _berechnungen = new List<sal_jahr>();
        /// <summary>
        /// Starts at 100, so an entry whose degree is never set counts as full-time.
        /// </summary>
        private double _beschäftigungsgrad = 100.0;

        /// <summary>
        /// The tax amount, the per-code amount, the per-code rate and the rate-determining income
        /// come from these. The base class only caches them through GetQSTBetrag,
        /// GetQSTBetragByCode, GetAnsatzByCode and GetQstSBLohn.
        /// </summary>
        protected abstract double CalculateQSTBetrag();
        protected abstract double CalculateBetragByCode(string code);
        protected abstract IQstAnsatz CalculateAnsatzByCode(string code);
        protected abstract double CalculateSatzbestimmendesEinkommen();

        public SalaryPositionOverridesMappings Overrides { get; } = new SalaryPositionOverridesMappings();
        public List<IQstCorrection> Corrections { get; set; } = new List<IQstCorrection>();

        /// <summary>
        /// Model is stored without a null check. Most lazy properties and the wage-type sums
        /// dereference it on first use.
        /// </summary>
        internal QstModelEntryBase(IQstModel model)
        {
            Model = model;
        }

        public int SalaryCycleId { get; set; }
        public int EmploymentId { get; set; }
        public Lohnstatus Lohnstatus { get; set; }
        public WorkingType WorkingType { get; set; }
        public DateTime? LeaveDate { get; set; }
        public NachzahlungDataType NachzahlungDataType => NachzahlungDataType.None;

        public DateTime Date { get; set; }
        public int Year => Date.Year;
        public int Month => Date.Month;

        public sal_mitarbQstCodeHist QstCodeHist { get; set; }

        public ModelType ModelType { get; protected set; }
        public bool Transient { get; set; }

        public virtual List<sal_jahr> Berechnungen
        {
            get => _berechnungen;
            // A null or empty list is replaced by a new empty list, so the getter never returns
            // null and the LINQ sums below see an empty sequence.
            set => _berechnungen = value.IsNotNullOrEmpty() ? value : new List<sal_jahr>();
        }

        public IQstTarif QstTarif
        {
            get => _qstTarif;
            // The arguments are evaluated left to right, so _qstTarif is assigned while the call
            // is built. QstCodeHist, EmploymentId and SalaryCycleId are read at this moment, so
            // set them before QstTarif.
            set => Ansatz = QstUtils.GetAnsatz(QstCodeHist, Model.Person, EmploymentId, _qstTarif = value, SalaryCycleId);
        }

        public bool AndereBeschäftigung { get; set; }

        public int SvTage { get; set; }
        public int QstTage { get; set; }
        public string Canton { get; set; }
        public double BeschäftigungsgradAndere { get; set; }
        /// <summary>
        /// A stored degree of 0 reads as 100 only while WorkingType is Initial. For any other type,
        /// 0 is returned and CalculateQstLohnPeriodisch then yields 0.
        /// </summary>
        public double Beschäftigungsgrad { get => _beschäftigungsgrad == 0 && WorkingType == WorkingType.Initial ? 100 : _beschäftigungsgrad; set => _beschäftigungsgrad = value; }
        public double BeschäftigungsgradTotal => BeschäftigungsgradAndere + Beschäftigungsgrad;
        public int? QstTageCH { get => _qstTageCH;
            set {
                if (value.HasValue)
                {
                    _qstTageCH = value.Value;
                }
            }
        }
        /// <summary>
        /// When QstTageCH differs from the default, the default is rescaled by SvTage / QstTage.
        /// With QstTage 15 and SvTage 30, the result is twice the default. When QstTageCH equals
        /// the default, QstTageCH is used unchanged.
        /// </summary>
        public virtual double ArbeitsTageEffektiv
        {
            get
            {
                if (!_arbeitsTageEffektiv.HasValue)
                {
                    if (QstTageCH != QstModelBuilder.QST_TAGE_CH_DEFAULT)
                    {
                        if (QstTage == 0)
                        {
                            // This 0 is returned without being cached, so the calculation runs
                            // again on every read while QstTage stays 0.
                            return 0;
                        }
                        _arbeitsTageEffektiv = (Convert.ToDouble(QstModelBuilder.QST_TAGE_CH_DEFAULT) / Convert.ToDouble(QstTage)) * Convert.ToDouble(SvTage);
                    }
                    else // if arbeitsTage is the default we do not apply the svTage factor
                    {
                        _arbeitsTageEffektiv = Convert.ToDouble(QstTageCH);
                    }
                }
                return _arbeitsTageEffektiv.Value;
            }
            set => _arbeitsTageEffektiv = value;
        }
        public int SvTageKumuliert
        {
            get
            {
                if (!_svTageKumuliert.HasValue)
                {
                    _svTageKumuliert = Model.GetSVTageKumuliert(Date);
                }
                return _svTageKumuliert.Value;
            }
            protected set => _svTageKumuliert = value;
        }
        public int QstTageKumuliert
        {
            get
            {
                // The yearly model takes QstTage directly on every read and never touches the
                // cache or Model.
                if (ModelType.Jahresmodell == ModelType)
                {
                    return QstTage;
                }
                if (!_qstTageKumuliert.HasValue)
                {
                    _qstTageKumuliert = Model.GetQstTageKumuliert(Date);
                }
                return _qstTageKumuliert.Value;
            }
            protected set => _qstTageKumuliert = value;
        }

        public double QstCHTageKumuliert
        {
            get
            {
                if (!_qstCHTageKumuliert.HasValue)
                {
                    _qstCHTageKumuliert = Model.GetQstCHTageKum(Date);
                }
                return _qstCHTageKumuliert.Value;
            }
            set => _qstCHTageKumuliert = value;
        }

        public double ArbeitsTageEffKum
        {
            get
            {
                if (!_arbeitsTageEffKum.HasValue)
                {
                    _arbeitsTageEffKum = Model.GetArbeitsTageKum(Date);
                }
                return _arbeitsTageEffKum.Value;
            }
            set => _arbeitsTageEffKum = value;
        }

        public string QstCode { get; set; }
        public IQstAnsatz Ansatz { get; set; }

        public double GetQSTBetrag()
        {
            // Overrides are checked on every call, before the cache, so an override wins even over
            // an amount that was already cached. The overridden value itself is not stored.
            if (Overrides.TryGetValue(new List<double> { 50730, 50740 }, out double result))
            {
                Logger.Debug($"QST-Betrag value override 50730 or 50740:{result}");
                return result;
            }
            if (!QstBetrag.HasValue)
            {
                QstBetrag = CalculateQSTBetrag();
            }
            return QstBetrag.Value;
        }

        public double GetQSTBetragByCode(string code)
        {
            if (QstBetragByCode.TryGetValue(code, out double result))
            {
                return result;
            }
            result = CalculateBetragByCode(code);
            // The lookup and the add run separately, so a code is calculated once and every later
            // call returns the stored result. A null code makes the dictionary throw.
            QstBetragByCode.Add(code, result);
            return result;
        }

        public IQstAnsatz GetAnsatzByCode(string code)
        {
            if (QstAnsatzByCode.TryGetValue(code, out IQstAnsatz result))
            {
                return result;
            }
            // As with the per-code amounts, each rate is computed once per code and then kept for
            // the life of the entry.
            result = CalculateAnsatzByCode(code);
            QstAnsatzByCode.Add(code, result);
            return result;
        }

        /// <summary>
        /// Bruttolohn QST, der massgebend ist um den QST-Betrag zu bestimmen (periodisch)
        /// </summary>
        public double GetQSTLohnPeriodisch()
        {
            if (!_qstLohnPeriodisch.HasValue)
            {
                _qstLohnPeriodisch = CalculateQstLohnPeriodisch();
            }
            return _qstLohnPeriodisch.Value;
        }

        /// <summary>
        /// Bruttolohn QST, der massgebend ist um den QST-Betrag zu bestimmen (aperiodisch)
        /// </summary>
        public double GetQSTLohnAperiodisch()
        {
            if (!_qstLohnAperiodisch.HasValue)
            {
                _qstLohnAperiodisch = CalculateQstLohnAPeriodisch();
            }
            return _qstLohnAperiodisch.Value;
        }
        /// <summary>
        /// Bruttolohn QST, (trifft zu im Falle von passivem Erwerbseinkommen wo kein QST-Betrag abgezogen wird)
        /// </summary>
        public virtual double GetQstSBLohn()
        {
            // As in GetQSTBetrag, the override is checked before the cache and is never cached
            // itself.
            if (Overrides.TryGetValue(new List<double> { 50751, 50752 }, out double result))
            {
                Logger.Debug($"QST-SB-Lohn value override 50751 or 50752:{result}");
                return result;
            }
            if (!_sbLohn.HasValue)
            {
                _sbLohn = CalculateSatzbestimmendesEinkommen();
            }
            return _sbLohn.Value;
        }

        

        /// <summary>
        /// Bruttolohn QST, (trifft zu im Falle von passivem Erwerbseinkommen wo kein QST-Betrag abgezogen wird)
        /// </summary>
        public virtual double GetQSTLohn()
        {
            // This override replaces the whole result, so CalculateQstLohn and its day factors are
            // skipped.
            if (Overrides.TryGetValue(92000, out double result))
            {
                Logger.Debug($"QST-SB-Lohn value override 92000:{result}");
                return result;
            }
            if (!_qstLohn.HasValue)
            {
                _qstLohn = CalculateQstLohn();
            }
            return _qstLohn.Value;
        }

        public double GetQstBetragNetto()
        {
            if (!QstBetragNetto.HasValue)
            {
                // OldAbzug and NewAbzug are summed over all corrections, and an empty list gives 0
                // for both. The net amount is cached, so corrections added later are ignored until
                // ResetCache runs.
                var oldAbzug = Corrections.Sum(x => x.OldAbzug) ?? 0;	// die code korrektur bleibt bestehen.. wir können so einfach nur die alten abzüge
                var newAbzug = Corrections.Sum(x => x.NewAbzug) ?? 0;  // weg korrigieren
                // Builds on the amount from GetQSTBetrag, including any override. Old deductions
                // are removed and new ones added, while the code correction itself stays.
                QstBetragNetto = GetQSTBetrag() - oldAbzug + newAbzug;
            }
            return QstBetragNetto.Value;
        }

        /// <summary>
        /// Die kumulierte Summe aller gültigen korrektur in der Periode bis zu diesem Datum
        /// </summary>
        public double GetKorrektur()
        {
            // Not cached: it is summed again on every call, and an empty list gives 0.
            return Corrections.Sum(x => x.Betrag);
        }

        public double GetLohnKorrektur()
        {
            // Corrections without a NewLohn count as 0.
            return Corrections.Sum(x => x.NewLohn ?? 0);
        }

        public double SBPeriodischLohnKum
        {
            get
            {
                if (!_qstSBPeriodischKum.HasValue)
                {
                    _qstSBPeriodischKum = Model.GetQstPeriodischLohnKum(Date);
                }
                return _qstSBPeriodischKum.Value;
            }
            protected set => _qstSBPeriodischKum = value;
        }

        public double SBAperiodischLohnKum
        {
            get
            {
                if (!_qstSBAperiodischKum.HasValue)
                {
                    _qstSBAperiodischKum = Model.GetQstAperiodischLohnKum(Date);
                }
                return _qstSBAperiodischKum.Value;
            }
            protected set => _qstSBAperiodischKum = value;
        }

        /// <summary>
        /// Der gesamt Bruttolohn inklusive Lohnkorrekturen soll in das Modell Eintrag
        /// </summary>
        public double BruttoLohn
        {
            get
            {
                if (!_bruttoLohn.HasValue)
                {
                    _bruttoLohn = CalculateBruttoLohn();
                }
                return _bruttoLohn.Value;
            }
            set => _bruttoLohn = value;
        }

        /// <summary>
        /// Lohnkumulierung bei Nachzahlung nach code
        /// </summary>
        public double GetQSTLohnKumByCode(string code)
        {
            // A single field caches the result for whichever code is asked first. Later calls with
            // another code return that same value until ResetCache clears it.
            if (!_qstLohnKum.HasValue)
            {
                _qstLohnKum = Model.GetQstLohnKumByCode(Date, code);
            }
            return _qstLohnKum.Value;
        }

        /// <summary>
        /// Clears only the scalar caches listed below. _bruttoLohn, _hasCantonChanged and the
        /// per-type and per-code dictionaries keep their values, and overrides of this method
        /// should call the base.
        /// </summary>
        public virtual void ResetCache()
        {
            _qstLohnPeriodisch = null;
            _qstLohnAperiodisch = null;
            _sbLohn = null;
            _qstLohn = null;

            QstBetrag = null;
            QstBetragNetto = null;
            _arbeitsTageEffektiv = null;
            _svTageKumuliert = null;
            _qstTageKumuliert = null;
            _qstCHTageKumuliert = null;
            _arbeitsTageEffKum = null;
            _qstSBAperiodischKum = null;
            _qstSBPeriodischKum = null;
            _qstLohnKum = null;
                
        }

        /// <summary>
        /// True only when the month's lines come from at least two distinct payroll runs and the
        /// current run is not the earliest. A null Berechnungen makes the lifted comparison false.
        /// </summary>
        public bool HasMultipleLLAndInFollowingLL => Berechnungen?.Select(x => x.FK_LohnLauf.key_Lohnlauf).Distinct().Count() > 1 && InFollowingLL;

        private bool InFollowingLL
        {
            get
            {
                // Runs are deduplicated by Id through LLEqualityComparer and then ordered by
                // abrechnungsdatum, so the index reflects the order in which the runs were
                // settled.
                var llList = Berechnungen?.Select(x => x.FK_LohnLauf).Distinct(new LLEqualityComparer()).OrderBy(x => x.abrechnungsdatum).ToList();
                if (llList == null)
                {
                    Logger.Debug("Keine LLs gefunden in den Berechnungen");
                    return false;
                }
                // IndexOf uses the list's default equality, not LLEqualityComparer. With runs
                // settled on the 5th and the 20th, and the current run being the second, pos is 1
                // and the result is true. A run that is not found gives -1, which means false.
                var pos = llList.IndexOf(Lohnlauf.AktuellerLL);
                Logger.Debug($"Current LL Position in this month:{pos}");
                return pos > 0;
            }
        }

        /// <summary>
        /// Gives 0 unless the entry has several runs and the current one follows an earlier run.
        /// </summary>
        public double MultipleLLKorrektur => HasMultipleLLAndInFollowingLL && InFollowingLL ? CalculateMultipleLLKorrektur() : 0;

        private double CalculateMultipleLLKorrektur()
        {
            Logger.Debug("Calculating MultipleLLKorrektur");
            // Collects the keys of all wage types whose TypJahresAuswertung is 24. A missing value
            // counts as 0 and never matches.
            var qstBeitragLohnarten = Model.Lohnarten.Values
                .Where(x => 24 == x.TypJahresAuswertung.GetValueOrDefault())
                .Select(x => x.key.Key_Lohnart)
                .ToList();

            var oldQst = Berechnungen
                .Where(x => qstBeitragLohnarten.Contains(x.FK_Lohnart))
                .Sum(x => x.Betrag);

            Logger.Debug($"Old QST-Betrag:{oldQst}");
            // The matching lines of every run in Berechnungen are summed and the sign is dropped,
            // so lines totalling -150 give 150.
            return Math.Abs(oldQst);
        }

        private double GetSumByTypeConsideringCHTageJahr(QSTTyp type)
        {
            IReadOnlyDictionary<int, sal_lohnarten> lohnarten = new Dictionary<int, sal_lohnarten>();
            // Any type other than PERIODISCH or APERIODISCH keeps the empty dictionary, so the sum
            // is 0. Unlike GetSumByType, this sum is not cached.
            switch (type)
            {
                case QSTTyp.PERIODISCH:
                    lohnarten = Model.PeriodischeLohnartenMitCHTgeJahrFlag;
                    break;
                case QSTTyp.APERIODISCH:
                    lohnarten = Model.AperiodischeLohnartenMitCHTgeJahrFlag;
                    break;
            }
            return Berechnungen?.Where(x => lohnarten.ContainsKey(x.FK_Lohnart)).ToList()?.Sum(x => x.Betrag) ?? 0;
        }

        private double GetSumByType(QSTTyp type)
        {
            if (_sumByType.TryGetValue(type, out var result))
            {
                return result;
            }
            // The wage-type set is chosen by LohnartenByType. The sum of matching Betrag values is
            // stored per type, and a null Berechnungen gives 0.
            var lohnartenByType = LohnartenByType(type);

            result = Berechnungen?.Where(x => lohnartenByType.ContainsKey(x.FK_Lohnart)).ToList()?.Sum(x => x.Betrag) ?? 0;
            _sumByType.Add(type, result);
            return result;
        }

        private IReadOnlyDictionary<int, sal_lohnarten> LohnartenByType(QSTTyp type)
        {
            switch (type)
            {
                case QSTTyp.PERIODISCH:
                    return Model.PeriodischeLohnarten;
                case QSTTyp.APERIODISCH:
                    return Model.AperiodischeLohnarten;
                default:
                    return new Dictionary<int, sal_lohnarten>();
            }
        }

        private double CalculateQstLohn()
        {
            Logger.Debug($"QSTLohnTotal..in {Month}");
            Logger.Debug($"QST Tage CH: {QstTageCH}");
            Logger.Debug($"Arbeitstage effektiv: {ArbeitsTageEffektiv}");

            // Periodic wages are scaled by QstTageCH / ArbeitsTageEffektiv, e.g. 20 / 10 doubles
            // the sum. A zero ArbeitsTageEffektiv gives a factor of 0.
            var faktor = ArbeitsTageEffektiv != 0 ? Convert.ToDouble(QstTageCH) / Convert.ToDouble(ArbeitsTageEffektiv) : 0;
            // The 100300 override is added before scaling, so it is multiplied by the same factor
            // as the periodic lines.
            var periodischeLohnart = GetSumByTypeConsideringCHTageJahr(QSTTyp.PERIODISCH);
            if (Overrides.TryGetValue(100300, out var result))
            {
                Logger.Debug($"QSTLohnlPeriodisch value override 100300:{result}");
                periodischeLohnart += result;
            }
            var periodisch = periodischeLohnart * faktor;
            Logger.Debug($"periodisch: {periodisch}");
            // Aperiodic lines are scaled by cumulative values instead: with QstCHTageKumuliert 60
            // and ArbeitsTageEffKum 30, a sum of 1000 becomes 2000. A zero divisor gives a factor
            // of 0, which removes the aperiodic part.
            var faktor2 = ArbeitsTageEffKum != 0 ? QstCHTageKumuliert / ArbeitsTageEffKum : 0;
            var aperiodischeLohnart = GetSumByTypeConsideringCHTageJahr(QSTTyp.APERIODISCH);
            // As with 100300, this override is added first and then scaled by faktor2.
            if (Overrides.TryGetValue(100400, out var result2))
            {
                Logger.Debug($"QSTLohnlPeriodisch value override 100400:{result2}");
                aperiodischeLohnart += result2;
            }
            var aperiodisch = aperiodischeLohnart * faktor2;
            Logger.Debug($"aperiodisch: {aperiodisch}");
            return periodisch + aperiodisch;
        }

        private double CalculateQstLohnPeriodisch()
        {
            Logger.Debug("QSTLohnlPeriodisch..");
            // This sum comes from the plain periodic wage types, not the CH-days set used by
            // CalculateQstLohn, and it is served from the per-type cache.
            var periodischeLohnart = GetSumByType(QSTTyp.PERIODISCH);
            if (Overrides.TryGetValue(100300, out var result))
            {
                Logger.Debug($"QSTLohnlPeriodisch value override 100300:{result}");
                periodischeLohnart += result;
            }
            Logger.Debug($"Sum periodisch: {periodischeLohnart}");
            if (Beschäftigungsgrad == 0)
                return 0;
            // The own wage is scaled up to the total degree across all employments. At 60 own and
            // 40 other, the factor is 100 / 60, so 3000 becomes 5000. With no other employment,
            // the factor is 1.
            var faktor = BeschäftigungsgradTotal / Beschäftigungsgrad;
            return periodischeLohnart * faktor;
        }

        private double CalculateQstLohnAPeriodisch()
        {
            Logger.Debug("QSTLohnAperiodisch..");
            var aperiodischeLohnart = GetSumByType(QSTTyp.APERIODISCH);
            if (Overrides.TryGetValue(100400, out var result))
            {
                Logger.Debug($"QSTLohnlAperiodisch value override 100400:{result}");
                aperiodischeLohnart += result;
            }
            // Aperiodic wages are not scaled by the employment degree.
            return aperiodischeLohnart;
        }

        private double CalculateBruttoLohn()
        {
            // Relies on Berechnungen never being null, which the base setter ensures. Without a
            // brutto line, the result is 0.
            return Berechnungen.Where(x => x.FK_Lohnart == _bruttoLohnLohnartId).Sum(x => x.Betrag);
        }

        protected bool HasCantonChangedInYearlyModel()
        {
            if (!_hasCantonChanged.HasValue)
            {
                _hasCantonChanged = CalculateHasCantonChanged();
            }
            return _hasCantonChanged.Value;
        }

        private bool CalculateHasCantonChanged()
        {
            // Compares against the node for the entry before this Date. A missing node, or a
            // missing previous node, means no change.
            var node = Model.FindNode(Date)?.Previous;
            if (node is null)
            {
                return false;
            }
            // Both this entry and the previous one must belong to the yearly model. For mixed or
            // non-yearly models, the result is always false.
            if (   ModelType == node.Value?.ModelType
                && ModelType == ModelType.Jahresmodell)
            {
                // String inequality here is ordinal and case-sensitive, so cantons differing only
                // in case count as a change.
                return Canton != node.Value?.Canton;
            }
            return false;
        }

        public override string ToString()
        {
            // The tariff fields use null-conditional access, so an entry without a tariff prints
            // empty tariff fields instead of throwing.
            return $"QstModelEntry[Date{Date:MM.yyyy},Type:{DataType},Code:{QstCode},Tarif[{QstTarif?.Year},{QstTarif?.Kanton},{QstTarif?.Steuerfr},{QstTarif?.Steuerpr}%]]";
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Makes Distinct in InFollowingLL treat payroll runs with the same Id as one run, even
        /// when they are separate objects.
        /// </summary>
        private class LLEqualityComparer : IEqualityComparer<sal_firmaLohnlaeufe>
        {
            public bool Equals(sal_firmaLohnlaeufe x, sal_firmaLohnlaeufe y)
            {
                // Two null runs compare as equal, because both ids are then null.
                var id1 = x?.Id;
                var id2 = y?.Id;
                return id1 == id2;
            }

            /// <summary>
            /// A null run hashes to 0, which matches Equals treating two nulls as equal.
            /// </summary>
            public int GetHashCode(sal_firmaLohnlaeufe obj) => obj?.Id.GetHashCode() ?? 0;
        }
    }
}

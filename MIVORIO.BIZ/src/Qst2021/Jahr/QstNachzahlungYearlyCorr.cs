/*
 * Models a year-model source-tax back-payment correction for an employee who leaves. The model
 * constructor copies codes, day counts and cumulative wages from the model entry at the leave
 * date, and reads a foreign-residence flag from the employee history. The QST amount taxes the
 * cumulative QST wage for the code up to Date, minus the exit entry's wage, at Ansatz. It then
 * subtracts the cumulative amount through the month before exit and adds any equalisations, and it
 * records a MinimumAustritt correction along the way. Amounts are cached until ResetCache, and
 * Ansatz is only derived when QstTarif is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Commons;
using Commons.Exceptions;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using MIVORIO.BIZ.ioc;
using QstTarifService.API.Model;

namespace MIVORIO.BIZ.Qst2021.Jahr
{
    /// <summary>
    /// A correction-type back-payment entry of the yearly model: DataType is Nachzahlung,
    /// NachzahlungDataType is Correction and ModelType is Jahresmodell.
    /// </summary>
    internal class QstNachzahlungYearlyCorr : IQstModelEntryYear
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region Fields
        private IQstTarif _qstTarif;
        private readonly IQstModel _model;

        /// <summary>
        /// Cached results of GetQSTBetrag and GetQstBetragNetto; null means not yet computed, and
        /// ResetCache sets both back to null.
        /// </summary>
        private double? _qstBetrag;
        private double? _qstBetragNetto;
        /// <summary>
        /// The correction most recently added by CalculateQSTBetrag, kept so a later recalculation
        /// can remove it from Corrections before adding a new one.
        /// </summary>
        private QstCorrection _austrittCorrection;

        /// <summary>
        /// Model entry found at the leave date; supplies the copied values, the earlier wage added
        /// in GetQSTLohn, and the cumulative figures used by GetQstSBLohn.
        /// </summary>
        private readonly IQstModelEntry _lastEntry;
        /// <summary>
        /// Equalisations keyed by QST code, so each code holds at most one.
        /// </summary>
        private readonly Dictionary<string, IQstAusgleich> _ausgleichMappings = new();

        /// <summary>
        /// Resolved from the container each time an instance is created, including through the
        /// single-argument constructor.
        /// </summary>
        private readonly MitarbeiterHistoryDao _mitarbeiterHistoryDao =
            Bootstrapper.GetInstance<MitarbeiterHistoryDao>();
        #endregion

        #region Public methods
        /// <summary>
        /// Throws ShouldNotHappenException when the model has no node for the leave month, so a
        /// constructed instance always has a last entry.
        /// </summary>
        internal QstNachzahlungYearlyCorr(IQstModel model, DateTime leaveDate)
        {
            _model = model;
            LeaveDate = leaveDate;
            
            var nachzahlungNode = _model.FindNode(leaveDate);
            _lastEntry = nachzahlungNode?.Value ?? throw new ShouldNotHappenException($"Keine QST Berechnung für Person {_model.Person}, Monat {leaveDate:MM.yyyy}");
            // History is looked up for the last entry's salary cycle; when no history is found the
            // entry is treated as not resident abroad.
            var personHist = _mitarbeiterHistoryDao.ByMitarbeiter(model.Person.Key_mitarbeiter,_lastEntry.SalaryCycleId, null);
            _wohnsitzAusland = personHist?.QSTWohnsitzAusland ?? false;
            AndereBeschäftigung = _lastEntry.AndereBeschäftigung;
            Canton = _lastEntry.Canton;
            QstCode = _lastEntry.QstCode;
            BeschäftigungsgradAndere = _lastEntry.BeschäftigungsgradAndere;
            Beschäftigungsgrad = _lastEntry.Beschäftigungsgrad;
            QstTage = _lastEntry.QstTage;
            SvTage = _lastEntry.SvTage;
            QstTageCH = _lastEntry.QstTageCH;
            ArbeitsTageEffektiv = _lastEntry.ArbeitsTageEffektiv;
            QstTageKumuliert = _lastEntry.QstTageKumuliert;
            QstCHTageKumuliert = _lastEntry.QstCHTageKumuliert;
            ArbeitsTageEffKum = _lastEntry.ArbeitsTageEffKum;
            SBPeriodischLohnKum = _lastEntry.SBPeriodischLohnKum;
            SBAperiodischLohnKum = _lastEntry.SBAperiodischLohnKum;
            QstCodeHist = _lastEntry.QstCodeHist;
        }

        /// <summary>
        /// Sets only the employment grade; the model and last entry stay null, so only members that
        /// do not read them can be used on such an instance.
        /// </summary>
        public QstNachzahlungYearlyCorr(double beschäftigungsgrad)
        {
            Beschäftigungsgrad = beschäftigungsgrad;
        }

        public int SalaryCycleId { get; set; }
        public int EmploymentId { get; set; }
        public Lohnstatus Lohnstatus { get; set; }
        public WorkingType WorkingType { get; set; }
        public DateTime? LeaveDate { get; set; }
        public bool Transient { get; set; }
        public SalaryPositionOverridesMappings Overrides { get; } = new();
        public List<IQstCorrection> Corrections { get; set; } = new();
        public sal_mitarbQstCodeHist QstCodeHist { get; set; }
        public double QstSBLohn { get; set; }
        public double SBPeriodischLohnKum { get; set; }
        public double SBAperiodischLohnKum { get; set; }

        private double? _bruttoLohn;
        /// <summary>
        /// Computed on first read from the brutto wage type in Berechnungen and then kept; neither
        /// ResetCache nor a later Berechnungen assignment refreshes it, only the setter does.
        /// </summary>
        public double BruttoLohn
        {
            get
            {
                if (_bruttoLohn == null)
                {
                    _bruttoLohn = CalculateBruttoLohn();
                }
                return _bruttoLohn.Value;
            }
            set
            {
                _bruttoLohn = value;
            }
        }

        /// <summary>
        /// Clears only the amount caches; BruttoLohn and the recorded corrections stay as they are.
        /// </summary>
        public void ResetCache()
        {
            _qstBetrag = null;
            _qstBetragNetto = null;
        }

        public DataType DataType => DataType.Nachzahlung;
        public NachzahlungDataType NachzahlungDataType => NachzahlungDataType.Correction;
        public DateTime Date { get; set; }

        private List<sal_jahr> _berechnungen = new();
        
        /// <summary>
        /// Die Lohnarten des Monats
        /// </summary>
        public List<sal_jahr> Berechnungen
        {
            get => _berechnungen;
            // A null or empty list is replaced by a new empty list, so Berechnungen is never null
            // after assignment.
            set => _berechnungen = value.IsNotNullOrEmpty() ? value : new List<sal_jahr>();
        }

        /// <summary>
        /// Set only by the model constructor; false for instances built from an employment grade.
        /// </summary>
        private readonly bool _wohnsitzAusland;

        public IQstTarif QstTarif
        {
            get => _qstTarif;
            set
            {
                _qstTarif = value;
                // Ansatz is derived at assignment time from QstCodeHist, EmploymentId and
                // SalaryCycleId, so those must already hold their final values when the tariff is
                // set.
                Ansatz = QstUtils.GetAnsatz(QstCodeHist, _model.Person, EmploymentId, _qstTarif, SalaryCycleId);
            }
        }

        /// <summary>
        /// Hat der Mitarbeiter einen anderen arbeitgebenden Betrieb?
        /// </summary>
        public bool AndereBeschäftigung { get; set; }
        /// <summary>
        /// Total SV-Tage im Kalendermonat
        /// </summary>
        public int SvTage { get; private set; }
        /// <summary>
        /// Total Quellensteuertage des Kalendermonats ( nur Urlaub-/Krankentage )
        /// </summary>
        public int QstTage { get; private set; }
        /// <summary>
        /// Kanton der Lohnabrechnung
        /// </summary>
        public string Canton { get; private set; }

        /// <summary>
        /// Stored CH days, used only for people resident abroad.
        /// </summary>
        private int _qstTageCH = QstModelBuilder.QST_TAGE_CH_DEFAULT;
        /// <summary>
        /// Anzahl Quellensteuertage CH im Kalendermonat
        /// </summary>
        public int? QstTageCH
        {
            // Residents always get the default CH days, whatever was assigned, so for them the
            // periodic factor in GetQSTLohn is the default over effective working days.
            get => _wohnsitzAusland ?  _qstTageCH : QstModelBuilder.QST_TAGE_CH_DEFAULT;
            set
            {
                // Assigning null keeps the previous value.
                if (value != null)
                    _qstTageCH = value.Value;
            }
        }
        /// <summary>
        /// Quellensteuercode des Monats
        /// </summary>
        public string QstCode { get; set; }
        /// <summary>
        /// Scundäres Beschäftigungsgrad
        /// </summary>
        public double BeschäftigungsgradAndere { get; set; }

        private double _beschäftigungsgrad;
        /// <summary>
        /// Primäres Beschäftigungsgrad
        /// </summary>
        public double Beschäftigungsgrad
        {
            get
            {
                // An hourly-wage employee with no grade recorded counts as fully employed (100).
                if (_beschäftigungsgrad == 0 && WorkingType == WorkingType.Stundenlohn)
                {
                    return 100;
                }
                return _beschäftigungsgrad;
            }
            set => _beschäftigungsgrad = value;
        }

        /// <summary>
        /// Summe der BeschäftigungsgradAndere und Beschäftigungsgrad
        /// </summary>
        public double BeschäftigungsgradTotal => BeschäftigungsgradAndere + Beschäftigungsgrad;

        public double ArbeitsTageEffektiv {get; private set; }

        /// <summary>
        /// Der aktuelle QST Ansatz im Monat
        /// </summary>
        public IQstAnsatz Ansatz { get; private set; }

        public int SvTageKumuliert { get; set; }

        public int QstTageKumuliert { get; private set; }

        public double QstCHTageKumuliert { get; set; }

        /// <summary>
        /// Kumulierter effektive Arbeitstage zum Zeitpunkt des QST Monats
        /// </summary>
        public double ArbeitsTageEffKum { get; private set; }

        public ModelType ModelType => ModelType.Jahresmodell;
        #endregion

        #region Berechnungen

        /// <summary>
        /// The QST wage is this entry's periodic sum scaled by the CH share of this month plus the
        /// aperiodic sum scaled by the cumulative CH share, added to the last entry's QST wage.
        /// </summary>
        public double GetQSTLohn()
        {
            Logger.Debug("QSTLohnTotal..");

            Logger.Debug($"QST Tage CH: {QstTageCH}");
            Logger.Debug($"Arbeitstage effektiv: {ArbeitsTageEffektiv}");

            // Share of periodic pay taxed in Switzerland, QstTageCH over effective working days.
            // Example: 15 of 20 days gives 0.75. Zero effective days give a factor of 0.
            double GetPeriodischFactor()
                => ArbeitsTageEffektiv == 0 ? 0 : Convert.ToDouble(QstTageCH)/Convert.ToDouble(ArbeitsTageEffektiv);

            var periodisch = GetSumByType(QSTTyp.Periodisch) * GetPeriodischFactor();
            
            Logger.Debug($"periodisch: {periodisch}");

            // Aperiodic pay uses cumulative counts instead: 180 cumulative CH days over 360
            // cumulative effective days gives 0.5, so 1000 of aperiodic pay counts as 500.
            double GetAperiodischFactor()
                => ArbeitsTageEffKum == 0 ? 0 : QstCHTageKumuliert / ArbeitsTageEffKum;

            var aperiodisch = GetSumByType(QSTTyp.Aperiodisch) * GetAperiodischFactor();
            Logger.Debug($"aperiodisch: {aperiodisch}");

            var currentLohn = periodisch + aperiodisch;
            // Adding the last entry's wage makes the correction's wage build on the leave-month
            // wage rather than replace it.
            var vormonat = _lastEntry?.GetQSTLohn();

            var total = currentLohn + vormonat;

            return total.Value;
        }

        public double GetQSTLohnKumByCode(string code)
        {
            return _model.GetQstLohnKumByCode(Date, code);
        }
        /// <summary>
        /// Gesamter Lohnstuerbetrag des Monats laut Formel: 
        /// QST-Betrag = QST-Betrag aus ( QST-Lohn Kum - QST-Lohn Austritt ) - QST-Betrag Kum Austritt Vormonat + Ausgleiche
        /// </summary>
        /// <returns></returns>
        public double GetQSTBetrag()
        {
            if (_qstBetrag == null)
            {
                _qstBetrag = CalculateQSTBetrag();
            }
            return _qstBetrag.Value;
        }

        private double CalculateQSTBetrag()
        {
            // Without a QST assignment the amount is 0, and no MinimumAustritt correction is
            // recorded.
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0.0;
            }

            var austrittNode = _model.FindAustrittsNode();
            var austrittEntry = austrittNode?.Value;

            Logger.Debug($"Austrittsnode:{austrittEntry}");

            // With no exit node the exit amount counts as 0.
            var qstBetragAustritt = austrittEntry?.GetQSTBetrag() ?? 0;
            Logger.Debug($"QST-Betrag Austritt:{qstBetragAustritt}");

            var austrittVormonatNode = austrittNode?.Previous?.Value;

            Logger.Debug($"Node Vormonat-Austrittsnode:{austrittVormonatNode}");

            var qstBetragKumAustrittVormonat = 0.0;
            if (austrittVormonatNode != null)
            {
                // Cumulative amount for this entry's QstCode up to the month before exit, which
                // has already been deducted and is subtracted below.
                qstBetragKumAustrittVormonat = _model.GetQstBetragSumByCode(austrittVormonatNode.Date, QstCode);
                Logger.Debug($"QST-Betrag Kum Austritt-Vormonat:{qstBetragKumAustrittVormonat}");
            }

            var lohnAustritt = austrittEntry.GetQSTLohn();

            // The exit entry's wage is removed from the cumulative wage; for example, 60000
            // cumulative with 5000 at exit leaves 55000 to be taxed.
            var lohnKum = _model.GetQstLohnKumByCode(Date, QstCode) - lohnAustritt;

            Logger.Debug($"QST-Lohn Kum:{lohnKum}");

            var qstBetrag = QstUtils.CalculateQstValue(Ansatz, lohnKum);

            Logger.Debug($"QST-Betrag:{qstBetrag}, Ansatz:{Ansatz}");

            var qstBetragNew = qstBetrag - qstBetragKumAustrittVormonat;

            Logger.Debug($"QST-Betrag NEW :{qstBetragNew}");

            // Records the exit amount as a new deduction against an old deduction of 0, so it
            // enters GetKorrektur and the NewAbzug sum of GetQstBetragNetto.
            var qstCorrection = new QstCorrection
            {
                MeldeDatum = Date,
                BetrifftDatum = _lastEntry.Date,
                Canton = _lastEntry.Canton,
                OldAbzug = 0,
                NewAbzug = qstBetragAustritt,
                Typ = QSTKorrekturTyp.MinimumAustritt,
                Betrag = qstBetragAustritt
            };
            // Runs inside the cached calculation; after ResetCache a further GetQSTBetrag call
            // replaces the correction added by the previous fill.
            Corrections.Remove(_austrittCorrection);
            _austrittCorrection = qstCorrection;
            Corrections.Add(qstCorrection);

            var qstNettoBetrag = qstBetragNew ;

            Logger.Debug($"QST-Betrag NETTO :{qstNettoBetrag}");

            // Equalisations are added on top of the net amount, one per QST code.
            var sumAusgleiche = AusgleichMappings.Values.Sum(item => item.Ausgleich);
            Logger.Debug($"QstBetrag aus Ausgleiche: {sumAusgleiche}");

            return qstNettoBetrag + sumAusgleiche;
        }

        /// <summary>
        /// Monthly amount for any code: tax on the code's cumulative wage up to Date minus the
        /// code's cumulative amount through the previous node, always using this entry's Ansatz.
        /// </summary>
        public double GetQSTBetragByCode(string code)
        {
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0.0;
            }

            // Betrag kumuliert, des monats
            var lohnKum = _model.GetQstLohnKumByCode(Date, code);
            var qstBetrag = QstUtils.CalculateQstValue(Ansatz, lohnKum);

            // Kumulierter Betrag des Vormonats, falls eines existiert
            var prevNode = _model.FindNode(Date)?.Previous;
            if (prevNode != null)
            {
                var qstBetragVormonat = _model.GetQstBetragSumByCode(prevNode.Value.Date, code);
                return (qstBetrag - qstBetragVormonat);
            }
            else
            {
                return qstBetrag;
            }
            
        }
        #region QST_Lohn logic
        /// <summary>
        /// Scales periodic pay from the primary grade to the total grade; for example, 60 primary
        /// plus 40 other and 3000 of pay gives 3000 × 100 / 60 = 5000.
        /// </summary>
        public double GetQSTLohnPeriodisch()
        {
            Logger.Debug("QSTLohnlPeriodisch..");

            var sum = GetSumByType(QSTTyp.Periodisch);
            Logger.Debug($"Sum periodisch: {sum}");

            var aktuellerBeschGrad = BeschäftigungsgradTotal;

            var factor = ( aktuellerBeschGrad / Beschäftigungsgrad);

            return sum * factor;
        }

        public double GetQSTLohnAperiodisch()
        {
            Logger.Debug("QSTLohnAperiodisch..");

            return GetSumByType(QSTTyp.Aperiodisch);
        }
        #endregion
       
        /// <summary>
        /// Rate-determining wage: periodic pay plus the last entry's cumulative periodic pay is
        /// projected to a year, then aperiodic pay and its cumulative total are added unscaled.
        /// </summary>
        public double GetQstSBLohn()
        {
            Logger.Debug("GetQstSBLohn()..");

            var thisPeriodisch = GetQSTLohnPeriodisch();
            Logger.Debug($"currentPeriodisch:{thisPeriodisch}");

            var thisAPeriodisch = GetQSTLohnAperiodisch();
            Logger.Debug($"currentAPeriodisch:{thisAPeriodisch}");

            // Aufgelaufene Periodische Bezüge aus dem Vormonat
            var lastPeriodischKum = _lastEntry.SBPeriodischLohnKum;
            Logger.Debug($"lastEntryPeriodischKum:{lastPeriodischKum}");

            // Aufgelaufene A-Periodische Bezüge aus dem Vormonat
            var lastAPeriodischKum = _lastEntry.SBAperiodischLohnKum;
            Logger.Debug($"lastEntryAperiodischKum:{lastAPeriodischKum}");

            // Yearly base of 360 days over the last month's cumulative SV days; SvTageKumuliert
            // of 0 produces infinity or NaN.
            var factor = 360d / Convert.ToDouble(_lastEntry.SvTageKumuliert);
            Logger.Debug($"factor:{factor}");

            // Example: 5000 + 25000 periodic with 150 cumulative SV days gives factor 2.4 and
            // 72000, to which the aperiodic amounts are added.
            var sbLohn = (thisPeriodisch + lastPeriodischKum) * factor + thisAPeriodisch + lastAPeriodischKum;
            Logger.Debug($"QstSBLohn:{sbLohn}");

            return sbLohn;
        }

        /// <summary>
        /// Only this entry's own code yields a rate; any other code returns null.
        /// </summary>
        public IQstAnsatz GetAnsatzByCode(string code)
        {
            if (code == QstCode)
            {
                // Recomputed from the current tariff on each call instead of returning the stored
                // Ansatz.
                return QstUtils.GetAnsatz(QstCodeHist, _model.Person, EmploymentId, QstTarif, SalaryCycleId);
            }
            return null;
        }

        /// <summary>
        /// Includes the MinimumAustritt correction once GetQSTBetrag has run.
        /// </summary>
        public double GetKorrektur()
        {
            var korrektur = Corrections.Sum(x => x.Betrag);
            return korrektur;
        }

        public double GetLohnKorrektur()
        {
            // Corrections without a new wage count as 0.
            var lohnKorrektur = Corrections.Sum(x => x.NewLohn ?? 0.0);
            return lohnKorrektur;
        }

        public double GetQstBetragNetto()
        {
            if (_qstBetragNetto == null)
            {
                // These sums are taken before GetQSTBetrag is called below, so a correction added
                // during that call is counted only when the amount was already cached.
                var oldAbzug = Corrections.Sum(x => x.OldAbzug) ?? 0.0;
                var newAbzug = Corrections.Sum(x => x.NewAbzug) ?? 0.0;
                _qstBetragNetto = GetQSTBetrag() - oldAbzug + newAbzug;
            }
            return _qstBetragNetto.Value;
        }
        #region Private methods
        
        /// <summary>
        /// Wage-type sets come from the model; any other type yields an empty set, so its sum is 0.
        /// </summary>
        private IReadOnlyDictionary<int, sal_lohnarten> LohnartenByType(QSTTyp type)
        {
            switch (type)
            {
                case QSTTyp.Periodisch: return _model.PeriodischeLohnarten;
                case QSTTyp.Aperiodisch: return _model.AperiodischeLohnarten;
                default: return new Dictionary<int, sal_lohnarten>();
            }
        }

        protected double GetSumByType(QSTTyp type)
        {
            var lohnartenByType = LohnartenByType(type);
            // Adds Betrag of every calculation line whose wage type is in the set; a null list
            // gives 0.
            return Berechnungen?.Where(x => lohnartenByType.ContainsKey(x.FK_Lohnart)).Sum(x => x.Betrag) ?? 0.0;
        }

        /// <summary>
        /// The brutto wage-type id is resolved once per instance when it is created.
        /// </summary>
        private readonly int _bruttoLohnLohnartId = SwissdecDef.GetLohnart(LohnartenDef.QSTBASIS, SwissdecDef.LohnartTyp.BRUTTO);

        private double CalculateBruttoLohn()
        {
            return Berechnungen.Where(x => x.FK_Lohnart == _bruttoLohnLohnartId).Sum(x => x.Betrag);
        }

        #endregion
        public override string ToString()
        {
            return $"QstNachzahlungYearlyCorr[Date: {Date:MM.yyyy}, Code:{QstCode}]";
        }
        #endregion

        /// <summary>
        /// Each read wraps a new read-only view over the live dictionary; assignment replaces all
        /// entries without resetting the amount caches.
        /// </summary>
        public IReadOnlyDictionary<string, IQstAusgleich> AusgleichMappings { get => new ReadOnlyDictionary<string, IQstAusgleich>(_ausgleichMappings);
            set
            {
                _ausgleichMappings.Clear();
                value.ForEach(x => _ausgleichMappings.Add(x.Key, x.Value));
            }
        }

        public bool TryGetAusgleich(string code, out IQstAusgleich ausgleich)
        {
            return AusgleichMappings.TryGetValue(code, out ausgleich);
        }

        /// <summary>
        /// A second equalisation for the same code is rejected with an error log and false; an
        /// accepted one appears in GetQSTBetrag only after the cache is reset.
        /// </summary>
        public bool AddAusgleich(IQstAusgleich qstAusgleich)
        {
            Logger.Debug($"Adding QstAusgleich {qstAusgleich}");

            if (AusgleichMappings.ContainsKey(qstAusgleich.QstCode))
            {
                Logger.Error($"QstAusgleich with code {qstAusgleich.QstCode} and month {qstAusgleich.Date:MM.yyyy} already exists");
                return false;
            }
            _ausgleichMappings.Add(qstAusgleich.QstCode, qstAusgleich);
            Logger.Debug($"QstAusgleich {qstAusgleich} added");
            return true;
        }

        /// <summary>
        /// An empty mapping gives 0, the same result as summing no equalisations.
        /// </summary>
        public double GetSumAusgleiche()
        {
            if (AusgleichMappings.IsNullOrEmpty())
            {
                return 0.0;
            }
            return AusgleichMappings.Sum(x => x.Value.Ausgleich);
        }

        /// <summary>
        /// This entry type never reports multiple payroll runs, so its multiple-run correction is
        /// always 0.
        /// </summary>
        public bool HasMultipleLLAndInFollowingLL => false;
        public double MultipleLLKorrektur => 0;
    }
}

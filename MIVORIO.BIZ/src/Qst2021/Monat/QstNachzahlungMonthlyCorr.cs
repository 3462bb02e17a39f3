/*
 * Represents a correction entry built from the model's entry for the leave date, copying its
 * employment data, day counts, cumulative totals and QstCodeHist; it throws
 * ShouldNotHappenException when no entry exists. Its Qst Lohn and SB Lohn add this entry's
 * prorated Berechnungen to the leave entry's own values. The Ansatz applied to that total is the
 * returned Nachzahlung. Each calculation also puts one QstCorrection carrying the leave entry's
 * Qst Betrag into Corrections, and GetKorrektur and GetQstBetragNetto then include it.
 * EmploymentId and SalaryCycleId must be set before QstTarif, because its setter derives the
 * Ansatz from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using JetBrains.Annotations;
using NLog;
using QstTarifService.API.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

namespace MIVORIO.BIZ.Qst2021.Monat
{
    internal class QstNachzahlungMonthlyCorr : IQstModelEntry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This is the backing field for QstTarif. Assigning through the property also recomputes
        /// Ansatz.
        /// </summary>
        private QstTarifService.API.Model.IQstTarif _qstTarif;

        public SalaryPositionOverridesMappings Overrides { get; } = new SalaryPositionOverridesMappings();

        public List<IQstCorrection> Corrections { get; set; } = new List<IQstCorrection>();

        private readonly IQstModel _model;

        private readonly DateTime _leaveDate;

        /// <summary>
        /// Field initialisers run before the constructor body, so the DAO and the Brutto Lohnart id
        /// are ready when the constructor queries the Mitarbeiter history.
        /// </summary>
        private readonly MitarbeiterHistoryDao _mitarbeiterHistoryDao = Bootstrapper.GetInstance<MitarbeiterHistoryDao>();
        
        private readonly int _bruttoLohnLohnartId = SwissdecDef.GetLohnart(LohnartenDef.Brutto, SwissdecDef.LohnartTyp.BRUTTO);
        
        internal QstNachzahlungMonthlyCorr([NotNull] IQstModel model, DateTime leaveDate)
        {
            _model = model;
            _leaveDate = leaveDate;
            _lastEntry = _model.FindNode(_leaveDate)?.Value;
            if (_lastEntry == null)
            {
                throw new ShouldNotHappenException($"Keine QST Berechnung für Person {_model.Person}, Monat {_leaveDate:MM.yyyy}");
            }

            // The lookup uses the leave entry's SalaryCycleId, since this entry's SalaryCycleId is
            // still 0 here. A missing history or a null flag leaves _wohnsitzAusland false, which
            // pins QstTageCH to the default.
            var  mitarbeiterH = _mitarbeiterHistoryDao.ByMitarbeiter(model.Person.Key_mitarbeiter, _lastEntry.SalaryCycleId);
            _wohnsitzAusland = (mitarbeiterH?.QSTWohnsitzAusland)??false;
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
            // QstCodeHist must be present for CalculateQSTBetrag and the QstTarif setter, which
            // both read it.
            QstCodeHist = _lastEntry.QstCodeHist;
        }

        /// <summary>
        /// Set by the caller after construction; used together with EmploymentId to compute the
        /// Ansatz.
        /// </summary>
        public int SalaryCycleId { get; set; }
        public int EmploymentId { get; set; }

        public Lohnstatus Lohnstatus { get; set; }

        public WorkingType WorkingType { get; set; }

        public DateTime? LeaveDate { get; set; }

        public sal_mitarbQstCodeHist QstCodeHist { get; set; }

        public double MultipleLLKorrektur => 0;

        /// <summary>
        /// Only the Betrag caches are cleared. A cached BruttoLohn stays until BruttoLohn is
        /// assigned.
        /// </summary>
        public void ResetCache()
        {
            _qstBetrag = null;
            _qstBetragNetto = null;
        }

        private double? _bruttoLohn = null;

        public double BruttoLohn
        {
            get
            {
                // Computed from Berechnungen on first read; later changes to Berechnungen are not
                // reflected unless BruttoLohn is assigned.
                if (!_bruttoLohn.HasValue)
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

        public NachzahlungDataType NachzahlungDataType => NachzahlungDataType.Correction;

        public DataType DataType => DataType.Nachzahlung;

        public DateTime Date { get; set; }

        private List<sal_jahr> _berechnungen = new List<sal_jahr>();
        public List<sal_jahr> Berechnungen
        {
            get { return _berechnungen; }
            // A value that fails IsNotNullOrEmpty is swapped for a new empty list, so the getter
            // never hands out null after an assignment.
            set { _berechnungen = value.IsNotNullOrEmpty() ? value : new List<sal_jahr>(); }
        }

        public double GetQSTLohnKumByCode(string code)
        {
            // Uses this entry's Date, not the leave date.
            return _model.GetQstLohnKumByCode(Date, code);
        }

        public QstTarifService.API.Model.IQstTarif QstTarif
        {
            get => _qstTarif;
            set
            {
                // Ansatz is derived when the tarif is assigned, from QstCodeHist, EmploymentId and
                // SalaryCycleId. If those change later, Ansatz stays stale until QstTarif is
                // assigned again.
                _qstTarif = value;
                // Wir bekommen in den Corrections die IMemberData nicht rein, deshalb EmploymentId und SalaryCycleId einsetzen
                Ansatz = QstUtils.GetAnsatz(QstCodeHist, _model.Person, EmploymentId, _qstTarif, SalaryCycleId);
            }
            
        }

        public bool Transient { get; set; }

        public bool AndereBeschäftigung { get; set; }

        public int SvTage { get; set; }
        public int QstTage { get; set; }

        public string Canton { get; set; }

        private readonly bool _wohnsitzAusland;
        private int _qstTageCH = QstModelBuilder.QST_TAGE_CH_DEFAULT;
        public int? QstTageCH
        {
            // The stored value is returned only when _wohnsitzAusland is true; otherwise the
            // default is reported, whatever was assigned. Assigning null keeps the current value.
            get { return _wohnsitzAusland ? _qstTageCH : QstModelBuilder.QST_TAGE_CH_DEFAULT; }
            set
            {
                if (value != null)
                {
                    _qstTageCH = value.Value;
                }
            }
        }

        public string QstCode { get; set; }

        public double BeschäftigungsgradAndere { get; set; }

        private double _beschäftigungsgrad = 100;
        public double Beschäftigungsgrad
        {
            get
            {
                // A zero grade reads as 100 for a monthly WorkingType. For other types zero is
                // returned, and GetQSTLohnPeriodisch divides by it.
                if (_beschäftigungsgrad == 0 && WorkingType == WorkingType.Monthly)
                {
                    return 100;
                }

                return _beschäftigungsgrad;
            }
            set { _beschäftigungsgrad = value; }
        }

        public double BeschäftigungsgradTotal
        {
            get { return BeschäftigungsgradAndere + Beschäftigungsgrad; }
        }

        private readonly IQstModelEntry _lastEntry;

        public double ArbeitsTageEffektiv { get; set; }

        public IQstAnsatz Ansatz { get; set; }

        /// <summary>
        /// SvTageKumuliert is not copied from the leave entry and stays 0 unless assigned.
        /// </summary>
        public int SvTageKumuliert { get; set; }

        public int QstTageKumuliert { get; set; }
        public double QstCHTageKumuliert { get; set; }
        public double ArbeitsTageEffKum { get; set; }
        public double SBPeriodischLohnKum { get; set; }
        public double SBAperiodischLohnKum { get; set; }

        /// <summary>
        /// Qst Lohn by Code
        /// </summary>
        /// <returns></returns>
        public double GetQSTLohn()
        {
            Logger.Debug("QSTLohnTotal..");
            Logger.Debug($"QST Tage CH: {QstTageCH}");
            Logger.Debug($"Arbeitstage effektiv: {ArbeitsTageEffektiv}");

            // The periodic part is prorated by Swiss days over effective working days, e.g. 10 /
            // 20 halves it. It is zero when the effective working days are zero.
            var qstPeriodischProzent = QstTageCH != 0 && ArbeitsTageEffektiv != 0
                ? Convert.ToDouble(QstTageCH) / Convert.ToDouble(ArbeitsTageEffektiv)
                : 0;

            var qstPeriodischSBLohn = GetSumByType(QSTTyp.Periodisch) * qstPeriodischProzent;
            Logger.Debug($"periodisch: {qstPeriodischSBLohn}");

            // The aperiodic part uses the leave entry's cumulative ratio, e.g. 120 CH days over
            // 240 effective days gives 0.5. A zero cumulative effective count gives 0.
            var qstAPeriodischProzent = _lastEntry.ArbeitsTageEffKum != 0
              ? _lastEntry.QstCHTageKumuliert / _lastEntry.ArbeitsTageEffKum
              : 0;

            var qstAPeriodischSBLohn = GetSumByType(QSTTyp.Aperiodisch) * qstAPeriodischProzent;
            Logger.Debug($"aperiodisch: {qstAPeriodischSBLohn}");
            
            // The leave entry's Qst Lohn is added in full, e.g. periodic 1000 × 0.5 = 500, plus
            // aperiodic 400 × 0.5 = 200, plus 5000 from the leave month, gives 5700.
            return (qstPeriodischSBLohn + qstAPeriodischSBLohn + _lastEntry?.GetQSTLohn()).Value;
        }
        
        /// <summary>
        /// only the periodisch Entries will be returned
        /// </summary>
        /// <returns>periodisch entries</returns>
        public double GetQSTLohnPeriodisch()
        {
            Logger.Debug("QSTLohnlPeriodisch..");
            var periodisch = GetSumByType(QSTTyp.Periodisch);
            Logger.Debug($"Sum periodisch: {periodisch}");
                        
            // Scales up to the total grade, e.g. 40 other plus 60 own gives 100 / 60, about 1.67.
            var multiplier = BeschäftigungsgradTotal / Beschäftigungsgrad;

            return periodisch * multiplier;
        }

        public double GetQSTLohnAperiodisch()
        {
            Logger.Debug("QSTLohnAperiodisch..");

            var aPeriodisch = GetSumByType(QSTTyp.Aperiodisch);
            return aPeriodisch;
        }

        public double GetQstSBLohn()
        {
            // The periodic Lohn, already scaled by grade, is prorated by QstTage over SvTage. It
            // is then added to the leave entry's SB Lohn and to this entry's unscaled aperiodic
            // Lohn. Zero SvTage gives infinity or NaN.
            double qstPeriodischProzent = System.Convert.ToDouble(QstTage) / System.Convert.ToDouble(SvTage);
            var qstPeriodischSBLohn = GetQSTLohnPeriodisch() * qstPeriodischProzent;
            var qstAPeriodischSBLohn = GetQSTLohnAperiodisch();

            return _lastEntry.GetQstSBLohn() + qstPeriodischSBLohn + qstAPeriodischSBLohn;
        }

        private double? _qstBetrag;

        private double? _qstBetragNetto;

        private IQstCorrection _leaveCorrection;

        public double GetQSTBetrag()
        {
            // Cached until ResetCache, so the leave correction is rebuilt only when the
            // calculation runs again.
            if (!_qstBetrag.HasValue)
            {
                _qstBetrag = CalculateQSTBetrag();
            }
            return _qstBetrag.Value;
        }

        private double CalculateQSTBetrag()
        {
            // The previous correction is removed before the early returns, so a zero result also
            // leaves no leave correction in Corrections.
            if (_leaveCorrection != null)
            {
                Corrections.Remove(_leaveCorrection);
                _leaveCorrection = null;
            }
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0;
            }
            var lohn = GetQSTLohn();
            // The Lohn is computed before this check but is discarded when there is no tarif or
            // when neither Steuerfr nor Steuerpr is positive.
            if (QstTarif == null || (QstTarif.Steuerfr <= 0 && QstTarif.Steuerpr <= 0))
            {
                Logger.Debug($"QSTAnsatz in Date {Date:MM.yyyy} für Person {_model.Person} => 0");
                return 0;
            }

            Logger.Debug($"QSTAnsatz in in Date {Date:MM.yyyy} für Person {_model.Person} =>{Ansatz}");
            var nachzahlung = QstUtils.CalculateQstValue(Ansatz, lohn);

            // The leave entry's Betrag is recorded as both NewAbzug and Betrag, with OldAbzug 0.
            // GetQstBetragNetto and GetKorrektur therefore add it back.
            var oldAbzug = _lastEntry.GetQSTBetrag();

            // A calculation after ResetCache replaces the correction added by the previous one.
            _leaveCorrection = new QstCorrection()
            { MeldeDatum = Date, BetrifftDatum = _lastEntry.Date, Canton = _lastEntry.Canton, OldAbzug = 0, NewAbzug = oldAbzug, Typ = QSTKorrekturTyp.Normal, Betrag = oldAbzug };
            Corrections.Add(_leaveCorrection);
            
            return nachzahlung;
        }
        
        public double GetQSTBetragByCode(string code)
        {
            // Only this entry's QstCode carries an amount; any other code yields 0.
            if (code != QstCode)
            {
                return 0;
            }

            return GetQSTBetrag();
        }

        public ModelType ModelType { get; set; }

        public IQstAnsatz GetAnsatzByCode(string code)
        {
            if (code != QstCode)
            {
                return null;
            }
            // The Ansatz is recomputed from the current tarif and ids instead of being read from
            // the Ansatz property.
            return QstUtils.GetAnsatz(QstCodeHist, _model.Person, EmploymentId, QstTarif, SalaryCycleId);
        }

        public double GetKorrektur()
        {
            return Corrections.Sum(x => x.Betrag);
        }

        public double GetLohnKorrektur()
        {
            // Corrections without NewLohn count as 0.
            return Corrections.Sum(x => x.NewLohn.GetValueOrDefault());
        }

        public double GetQstBetragNetto()
        {
            if (!_qstBetragNetto.HasValue)
            {
                // The correction sums are taken before GetQSTBetrag runs on the next line. The
                // leave correction is therefore counted only if GetQSTBetrag was already called;
                // e.g. Betrag 300 with a leave correction of 1200 gives 1500.
                var oldKorrektur = Corrections.Sum(x => x.OldAbzug.GetValueOrDefault());
                var newKorrektur = Corrections.Sum(x => x.NewAbzug.GetValueOrDefault());
                _qstBetragNetto = this.GetQSTBetrag() - oldKorrektur + newKorrektur;
            }
            return _qstBetragNetto.Value;
        }

        public bool HasMultipleLLAndInFollowingLL => false;

        private IReadOnlyDictionary<int,sal_lohnarten> LohnartenByType(QSTTyp type)
        {
            // Any type other than periodic or aperiodic maps to an empty dictionary and so sums to
            // 0.
            switch (type)
            {
                case QSTTyp.Periodisch:
                    return _model.PeriodischeLohnarten;
                case QSTTyp.Aperiodisch:
                    return _model.AperiodischeLohnarten;
                default:
                    return new Dictionary<int, sal_lohnarten>();
            }
        }

        protected double GetSumByType(QSTTyp type)
        {
            var lohnartenByType = LohnartenByType(type);
            
            // A Berechnungen row counts when its FK_Lohnart is a key in the model's Lohnarten
            // dictionary for the type.
            return Berechnungen?.Where(x => lohnartenByType.ContainsKey(x.FK_Lohnart)).Sum(x => x.Betrag) ?? 0;
        }

        private double CalculateBruttoLohn()
        {
            return Berechnungen.Where(x => x.FK_Lohnart == _bruttoLohnLohnartId).Sum(x => x.Betrag);
        }
        
        public override string ToString()
        {
            return $"QstNachzahlungMonthlyCorr[Date: {Date:MM.yyyy}, Code:{QstCode}]";
        }
    }
}

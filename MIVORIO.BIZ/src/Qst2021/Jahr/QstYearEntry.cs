/*
 * Yearly-model entry for one month. For the current code, the tax is the rate applied to the
 * cumulative income up to this month, minus the tax already summed up to the previous node, so
 * each month carries only the difference. Settlements stored by code are added on top of that
 * amount. The cached model-change check is cleared through ResetCache, and the effective working
 * days are cached until they are set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

namespace MIVORIO.BIZ.Qst2021.Jahr
{
    internal class QstYearEntry : QstModelEntryBase, IQstModelEntryYear
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Settlements keyed by tax code, with at most one per code.
        /// </summary>
        private readonly Dictionary<string, IQstAusgleich> _ausgleichMappings = new Dictionary<string, IQstAusgleich>();
        /// <summary>
        /// Null means the check has not been computed yet.
        /// </summary>
        private bool? _hasModelChanged;

        public QstYearEntry(IQstModel model) : base(model)
        {
            QstTage = QstModelBuilder.QST_TAGE_DEFAULT_YEARLY;
            ModelType = ModelType.Jahresmodell;
        }

        /// <summary>
        /// Scales the cumulated periodic wage by the ratio of default yearly days to cumulated SV
        /// days and adds the aperiodic wage unscaled. For example, 30000 periodic wage over SV days
        /// equal to half the default gives a factor of 2 and 60000, and adding 5000 aperiodic gives
        /// 65000.
        /// </summary>
        protected override double CalculateSatzbestimmendesEinkommen()
        {
            var svTage = Model.GetSVTageKumuliert(Date);
            // When the base reports a canton change in the yearly model, this entry's own SV days
            // replace the cumulated days.
            if (HasCantonChangedInYearlyModel())
            {
                svTage = SvTage;
            }

            // Returns 0 when there are no SV days, which also prevents a division by zero below.
            if (svTage <= 0)
                return 0;

            var qstAperiodischLohnKum = Model.GetQstAperiodischLohnKum(Date);
            var qstPeriodischLohnKum = Model.GetQstPeriodischLohnKum(Date);

            var qstFaktor = Convert.ToDouble(QstModelBuilder.QST_TAGE_DEFAULT_YEARLY) / Convert.ToDouble(svTage);

            return qstPeriodischLohnKum * qstFaktor + qstAperiodischLohnKum;
        }

        public override DataType DataType => DataType.MonthlyData;

        public override double ArbeitsTageEffektiv
        {
            get
            {
                if (!_arbeitsTageEffektiv.HasValue)
                {
                    // A QstTageCH that is null (which converts to 0), negative or equal to the
                    // default is used as it stands. Otherwise the value is the default divided by
                    // QstTage, times SvTage, times 12.
                    _arbeitsTageEffektiv = QstTageCH is null or < 0 or QstModelBuilder.QST_TAGE_CH_DEFAULT
                        ? Convert.ToDouble(QstTageCH)
                        : Convert.ToDouble(QstModelBuilder.QST_TAGE_CH_DEFAULT) / Convert.ToDouble(QstTage) *
                          Convert.ToDouble(SvTage) * 12;
                }

                return _arbeitsTageEffektiv.Value;
            }
            set => _arbeitsTageEffektiv = value;
        }

        public IReadOnlyDictionary<string, IQstAusgleich> AusgleichMappings
        {
            // Returns a read-only wrapper over the live dictionary, so later additions show
            // through it. The setter replaces the whole content.
            get => new ReadOnlyDictionary<string, IQstAusgleich>(_ausgleichMappings);
            set
            {
                _ausgleichMappings.Clear();
                value.ForEach(x => _ausgleichMappings.Add(x.Key, x.Value));
            }
        }

        public override double GetQSTLohn()
        {
            return base.GetQSTLohn();
        }

        public override void ResetCache()
        {
            base.ResetCache();
            _hasModelChanged = null;
        }

        public bool AddAusgleich(IQstAusgleich qstAusgleich)
        {
            Logger.Debug($"Adding QstAusgleich {qstAusgleich}");

            // A second settlement for the same code is logged and refused, and the first one stays
            // in place.
            if (AusgleichMappings.ContainsKey(qstAusgleich.QstCode))
            {
                Logger.Error($"QstAusgleich with code {qstAusgleich.QstCode} and month {qstAusgleich.Date:MM.yyyy} already exists");
                return false;
            }

            _ausgleichMappings.Add(qstAusgleich.QstCode, qstAusgleich);
            Logger.Debug($"QstAusgleich {qstAusgleich} added");
            return true;
        }

        public bool TryGetAusgleich(string code, out IQstAusgleich ausgleich)
        {
            return AusgleichMappings.TryGetValue(code, out ausgleich);
        }

        public double GetSumAusgleiche()
        {
            // Gives 0 when there are no settlements; otherwise it sums their amounts.
            if (AusgleichMappings.IsNullOrEmpty())
                return 0;

            return AusgleichMappings.Sum(x => x.Value.Ausgleich);
        }

        public override string ToString()
        {
            return $"QstYearEntry[Month {Month}, Code:{QstCode}]";
        }

        protected override double CalculateQSTBetrag()
        {
            // An unset FK_qst (0) produces no tax at all.
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0;
            }

            var qstBetrag = GetQSTBetragByCode(QstCode);
            Logger.Debug($"QstBetrag current code '{QstCode}': {qstBetrag}");

            // The same sum that GetSumAusgleiche returns, added to the amount for the current
            // code.
            var ausgleichBetrag = AusgleichMappings.Values.Sum(item => item.Ausgleich);
            Logger.Debug($"QstBetrag aus Ausgleiche: {ausgleichBetrag}");

            return qstBetrag + ausgleichBetrag;
        }

        protected override double CalculateBetragByCode(string code)
        {
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0;
            }

            // Only the current code produces an amount here; any other code returns 0.
            if (code != QstCode)
            {
                return 0;
            }

            var qstSatzbestimmendesEinkommen = Model.GetQstLohnKumByCode(Date, code);
            var qstSatzbestimmtSum = QstUtils.CalculateQstValue(Ansatz, qstSatzbestimmendesEinkommen);

            // After a switch between the monthly and yearly model, the full cumulative amount is
            // returned without subtracting the previous total.
            if (HasModelChanged())
            {
                return qstSatzbestimmtSum;
            }

            var previousNode = Model.FindNode(Date)?.Previous;
            // The same applies when the canton differs from the previous yearly entry.
            if (IsCantonChangedInYearlyModel(this, previousNode?.Value))
            {
                return qstSatzbestimmtSum;
            }

            if (previousNode != null)
            {
                // For example, a cumulative tax of 1200 minus 1000 already summed up to the
                // previous month yields 200 for this month.
                var previousQstBetrag = Model.GetQstBetragSumByCode(previousNode.Value.Date, code);
                return qstSatzbestimmtSum - previousQstBetrag;
            }

            return qstSatzbestimmtSum;
        }

        /// <summary>
        /// True only when both entries are yearly and their cantons differ. A missing previous
        /// entry counts as no change.
        /// </summary>
        private bool IsCantonChangedInYearlyModel(IQstModelEntry nodeValue, IQstModelEntry previousValue)
        {
            if (previousValue == null)
                return false;

            return nodeValue.ModelType == previousValue.ModelType && nodeValue.ModelType ==
                   API.ModelType.Jahresmodell
                                                                  && nodeValue.Canton != previousValue.Canton;
        }

        protected override IQstAnsatz CalculateAnsatzByCode(string code)
        {
            if (QstCode == code)
            {
                // The current code uses the rate from the code history and employment. Other codes
                // take the rate stored with their settlement, or null when there is none.
                return QstUtils.GetAnsatz(QstCodeHist, Model.Person, EmploymentId, QstTarif, SalaryCycleId);
            }

            return AusgleichMappings.TryGetValue(code, out var ausgleich) ? ausgleich.QstAnsatz : null;
        }

        private bool HasModelChanged()
        {
            _hasModelChanged ??= CalculateHasModelChanged();

            return _hasModelChanged.Value;
        }

        /// <summary>
        /// The first node, which has no predecessor, counts as unchanged. A predecessor with a null
        /// value counts as changed.
        /// </summary>
        private bool CalculateHasModelChanged()
        {
            var previousNode = Model.FindNode(Date)?.Previous;

            if (previousNode == null)
                return false;

            return ModelType != previousNode.Value?.ModelType;
        }
    }
}

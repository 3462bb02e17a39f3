/*
 * Extends the monthly database entry for the Jahresmodell. Init also reads the Betrag of the
 * satzbestimmende Einkommen Lohnart from Berechnungen. The entry holds at most one IQstAusgleich
 * per QstCode and sums their Ausgleich values on demand. ArbeitsTageEffektiv is derived from the
 * day counts and cached in the inherited field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Commons;
using JetBrains.Annotations;
using NLog;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using MIVORIO.BIZ.Qst2021.Monat;

namespace MIVORIO.BIZ.Qst2021.Jahr
{
    internal class QstDbYearlyEntry : QstDbMonthlyEntry, IQstModelEntryYear
    {
        [UsedImplicitly]
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly Dictionary<string, IQstAusgleich> _ausgleichMappings = new Dictionary<string, IQstAusgleich>();

        public override IQstModelEntry Init()
        {
            base.Init();
            Qst_SatzbestimmendesEinkommen = this.Extract(Berechnungen, QstLohnarten.Qst_satzbestimmendeseinkommen, s => s.Betrag);
            return this;
        }

        public override ModelType ModelType => ModelType.Jahresmodell;

        public IReadOnlyDictionary<string, IQstAusgleich> AusgleichMappings
        {
            // Returns a read-only wrapper over the live dictionary, so later AddAusgleich calls
            // are visible through an instance obtained earlier.
            get => new ReadOnlyDictionary<string, IQstAusgleich>(_ausgleichMappings);
            set
            {
                // Assigning replaces all mappings instead of merging into them.
                _ausgleichMappings.Clear();
                value.ForEach(x => _ausgleichMappings.Add(x.Key, x.Value));
            }
        }

        public bool TryGetAusgleich(string code, out IQstAusgleich ausgleich)
        {
            return AusgleichMappings.TryGetValue(code, out ausgleich);
        }
        
        public bool AddAusgleich(IQstAusgleich qstAusgleich)
        {
            Logger.Debug($"Adding QstAusgleich {qstAusgleich}");
            // One Ausgleich is kept per QstCode regardless of its month; a second one for the same
            // code is logged and rejected with false.
            if (AusgleichMappings.ContainsKey(qstAusgleich.QstCode))
            {
                Logger.Error($"QstAusgleich with code {qstAusgleich.QstCode} and month {qstAusgleich.Date:MM.yyyy} already exists");
                return false;
            }

            _ausgleichMappings.Add(qstAusgleich.QstCode, qstAusgleich);
            Logger.Debug($"QstAusgleich {qstAusgleich} added");
            return true;
        }

        public double GetSumAusgleiche()
        {
            // Reading each Ausgleich triggers its lazy calculation; an empty mapping sums to 0.
            return AusgleichMappings.IsNullOrEmpty() ? 0 : AusgleichMappings.Sum(x => x.Value.Ausgleich);
        }

        public double ArbeitsTageEffektiv
        {
            get
            {
                if (!_arbeitsTageEffektiv.HasValue)
                {
                    // When QstTageCH (null read as 0) differs from the default, QstTageCH is
                    // ignored and the value is default / QstTage × SvTage × 12, e.g. SvTage 15
                    // with QstTage 30 gives six times the default; otherwise the value is
                    // QstTageCH, which then equals the default. Zero QstTage gives infinity or
                    // NaN.
                    _arbeitsTageEffektiv = QstTageCH.GetValueOrDefault() != QstModelBuilder.QST_TAGE_CH_DEFAULT
                        ? Convert.ToDouble(QstModelBuilder.QST_TAGE_CH_DEFAULT) / Convert.ToDouble(QstTage) * Convert.ToDouble(SvTage) * 12
                        : Convert.ToDouble(QstTageCH);

                }
                return _arbeitsTageEffektiv.Value;
            }
        }

        public override string ToString()
        {
            return $@"QstDbYearlyEntry[Date:{Date:MM.yyyy}, QST-Code:{QstCode}, Ansatz:{Ansatz}]";
        }
    }
}

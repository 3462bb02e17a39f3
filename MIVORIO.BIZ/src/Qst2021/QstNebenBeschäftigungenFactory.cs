using System.Collections.Generic;
using System.Linq;

using NLog;
using Commons;

using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Qst2021
{
    /// <summary>
    /// This class is used to create a Qst-Nebenbeschäftigung from different inputs. Information about a Nebenbeschäftigung can
    /// originate from the Qst_Nebenbeschäftigungen tabel, e.g. description, pension-rate and QstLohn. For the normal Qst procedure 
    /// you wont get the pension rate, but you need the pensionen rate and the QstLohn to make a proper calculation. Incase you have
    /// a situation with more than 2 Liter C or 2 Liter C Parttime, you might be interested in the total pension grade
    /// and the total QstLohn.
    /// </summary>
    internal static class QstNebenBeschäftigungenFactory
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        public static QstNebenbeschäftigung Calculate(NebenbeschäftigungenFactoryInput input)
        {
            if (input.NebenBeschäftigungenDetails.IsNotNullOrEmpty())
            {
                Logger.Debug("Building QstNebenbeschäftigung from details");
                // Both queries are deferred, so they must stay ahead of the loop at 40: once a
                // Pensum is filled in, that item would move from the missing set into this one.
                var klFromDetails = input.NebenBeschäftigungenDetails.Where(x => x.Pensum.HasValue);
                var klMissingFromDetails = input.NebenBeschäftigungenDetails.Where(x => !x.Pensum.HasValue);

                klFromDetails.ForEach(x =>
                {
                    // With an employer Pensum of 0 the item keeps whatever QstLohn it already had
                    // and adds that to the total.
                    if (input.BeschäftigungsGradArbeitgeber != 0)
                        x.QstLohn = input.QSTLohnArbeitgeber * x.Pensum.GetValueOrDefault() / input.BeschäftigungsGradArbeitgeber;
                });

                // Runs after wages are derived from known Pensum values, so each item gets only
                // one figure derived. E.g. 1,000 QstLohn with an employer wage of 4,000 at 80
                // gives Pensum 20.
                klMissingFromDetails.ForEach(x =>
                {
                    if (input.QSTLohnArbeitgeber != 0)
                        x.Pensum = x.QstLohn * input.BeschäftigungsGradArbeitgeber / input.QSTLohnArbeitgeber;
                });

                // Items still without a Pensum (employer wage 0) count as 0 here, as do items
                // without a QstLohn at 48.
                var pensum = input.NebenBeschäftigungenDetails.Sum(x => x.Pensum.GetValueOrDefault()) + input.BeschäftigungsGradArbeitgeber;

                var qstLohn = input.NebenBeschäftigungenDetails.Sum(x => x.QstLohn.GetValueOrDefault()) + input.QSTLohnArbeitgeber;

                return new QstNebenbeschäftigung()
                {
                    Pensum = pensum,
                    QstLohn = qstLohn
                };
            }
            else if (!input.BeschäftigungsGradTotal.HasValue && !input.QSTLohnTotal.HasValue)
            {
                // No details and no totals: the employer's wage is scaled up to a full 100. E.g.
                // 3,000 at 60 gives 5,000.
                Logger.Debug($"Building QstNebenbeschäftigung mit Beschäftigungsgrad 100%");
                return new QstNebenbeschäftigung()
                {
                    Pensum = 100,
                    QstLohn = input.BeschäftigungsGradArbeitgeber != 0 ? input.QSTLohnArbeitgeber * 100 / input.BeschäftigungsGradArbeitgeber : 0
                };
            }
            else if (input.BeschäftigungsGradTotal.HasValue)
            {
                // The log multiplies by 100, while Pensum takes the value unchanged; which scale
                // BeschäftigungsGradTotal uses is not settled by this code.
                Logger.Debug($"Building QstNebenbeschäftigung mit Beschäftigungsgrad {input.BeschäftigungsGradTotal.Value * 100}%");
                return new QstNebenbeschäftigung()
                {
                    Pensum = input.BeschäftigungsGradTotal.Value,
                    QstLohn = input.BeschäftigungsGradArbeitgeber != 0 ? input.QSTLohnArbeitgeber * input.BeschäftigungsGradTotal.Value / input.BeschäftigungsGradArbeitgeber : 0
                };
            }
            else if (input.QSTLohnTotal.HasValue)
            {
                // Only reached when BeschäftigungsGradTotal is absent, so a given Pensum total
                // wins over a wage total.
                Logger.Debug($"Building QstNebenbeschäftigung mit QSTLohnTotal {input.QSTLohnTotal.Value}");
                return new QstNebenbeschäftigung()
                {
                    Pensum = input.QSTLohnArbeitgeber != 0 ? input.QSTLohnTotal.Value * input.BeschäftigungsGradArbeitgeber / input.QSTLohnArbeitgeber : 0,
                    QstLohn = input.QSTLohnTotal.Value
                };
            }

            // Never reached, since the branches above cover every combination of the two totals.
            Logger.Debug("Unable to determine QstNebenBeschäftigungen");
            return null;
        }
    }

    /// <summary>
    /// Represents the input used to calculate the Qst Nebenbeschäftigungen.
    /// </summary>
    internal class NebenbeschäftigungenFactoryInput
    {
        public List<QstNebenbeschäftigungsItem> NebenBeschäftigungenDetails { get; set; }
        public double? BeschäftigungsGradTotal { get; set; }
        public double? QSTLohnTotal { get; set; }
        public double BeschäftigungsGradArbeitgeber { get; set; }
        public double QSTLohnArbeitgeber { get; set; }

    }
}

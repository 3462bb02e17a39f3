using System;

namespace Commons.Service
{
    /// <summary>
    /// Rounds amounts to a step (aufabrundungsdelta). Mode 0 rounds up, mode 1 rounds down, any
    /// other mode (2 kaufmännisch, 3 runden) rounds to the nearest step with halves away from
    /// zero. A step of 0 rounds to whole numbers. Null stays null.
    /// </summary>
    public static class RoundingService
    {
        /// <summary>
        /// Rounds to 0.01 (Rappen).
        /// </summary>
        public static double? Round(double? value) => Round(value, 2, 0.01);

        public static double? Round(double? value, int? mode, double? step)
        {
            if (value == null)
                return null;
            var grid = step.GetValueOrDefault() == 0 ? 1 : Math.Abs(step.Value);
            // rounding the quotient first keeps 12.35 / 0.05 at 247 instead of 246.99999
            var steps = Math.Round(value.Value / grid, 9);
            switch (mode)
            {
                case 0:
                    steps = Math.Ceiling(steps);
                    break;
                case 1:
                    steps = Math.Floor(steps);
                    break;
                default:
                    steps = Math.Round(steps, MidpointRounding.AwayFromZero);
                    break;
            }
            return Math.Round(steps * grid, 10);
        }
    }
}

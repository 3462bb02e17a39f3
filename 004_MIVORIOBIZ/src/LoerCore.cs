using System;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        /// <summary>
        /// Months of employment from the entry month up to the exit month, or up to the month of
        /// date when there is no exit or it lies later; both end months count. No entry, or an
        /// entry after that end, gives 0.
        /// </summary>
        public static int GetMonthsBetween(DateTime? eintritt, DateTime? austritt, DateTime date)
        {
            if (!eintritt.HasValue) return 0;
            var ende = austritt.HasValue && austritt.Value < date ? austritt.Value : date;
            var months = (ende.Year - eintritt.Value.Year) * 12 + ende.Month - eintritt.Value.Month + 1;
            return Math.Max(months, 0);
        }
    }
}

/*
 * Holds an optional From and To date used to filter salaries; either bound may be null, and
 * ToString prints a null bound as empty text.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    /// <summary>
    /// class describes a period to filter the salaries by.
    /// </summary>
    public class AccountingPeriod
    {
        public AccountingPeriod(DateTime? from, DateTime? to)
        {
            this.From = from;
            this.To = to;
        }
        public AccountingPeriod()
        {
        }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }

        public override string ToString()
        {
            return $"AccountingPeriod[From:{From:dd-MM-yyyy}, To:{To:dd-MM-yyyy}]";
        }
    }
}

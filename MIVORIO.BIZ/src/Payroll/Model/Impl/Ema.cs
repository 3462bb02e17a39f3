/*
 * An employee entry/exit notice for one insurance (sal_ema), as EmaDao and EmaService read and write it.
 */
using System;
using Commons;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// Rows belong to an employee and optionally to an employment; CreatedBy is nullable here while
    /// CreatedOn is required.
    /// </summary>
    public class Ema : ModelBase<int>
    {
        public override int Id { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int FkEmployeeId { get; set; }
        public DateTime Date { get; set; }
        public bool Ersatzmeldung { get; set; }
        public bool Testdata { get; set; }
        /// <summary>
        /// Type and Subtype are plain numbers kept next to the InsuranceType enum; Subtype is null
        /// when not given.
        /// </summary>
        public int Type { get; set; }
        public EmaType InsuranceType { get; set; }
        public int? Subtype { get; set; }
        public bool Gemeldet { get; set; }
        public int? FkEmploymentId { get; set; }
        /// <summary>
        /// Leave and entry data come in pairs: canton as text, plus a from date and a valid-as-of
        /// date that are null when not given.
        /// </summary>
        public string LeaveCanton { get; set; }
        public string EntryCanton { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryValidAsOf { get; set; }
        public DateTime? LeaveFrom { get; set; }
        public DateTime? LeaveValidAsOf { get; set; }
        /// <summary>
        /// Salary and Workload are nullable doubles, unlike the decimal income of the AHV split
        /// records.
        /// </summary>
        public double? Salary { get; set; }
        public double? Workload { get; set; }
        public string Lppcode { get; set; }
        public string Address { get; set; }
        public int? FkPlzort { get; set; }
        public DateTime? ValidAsOf { get; set; }
    }
}

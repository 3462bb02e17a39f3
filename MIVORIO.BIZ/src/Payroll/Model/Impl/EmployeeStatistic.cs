/*
 * The wage statistics of a position (StelleStatisticModel), as ModelConverter builds them.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// A plain data holder for one position's wage statistics, keyed by EmploymentId; nothing here
    /// checks that the boolean salary flags agree with PayAgreementType or KindOfWagePayment.
    /// </summary>
    public class EmployeeStatistic : IEmployeeStatistic
    {
        public int Id { get; set; }
        public int EmploymentId { get; set; }
        public Lohnvereinbarung? PayAgreementType { get; set; }
        public LohnzahlungStatisticType? KindOfWagePayment { get; set; }
        public Ausbildung? Education { get; set; }
        public BeruflicheStellungType? PositionType { get; set; }
        /// <summary>
        /// ContractType is a bare nullable int rather than an enum, so no type here limits its
        /// values.
        /// </summary>
        public int? ContractType { get; set; }
        public bool MonthlySalary { get; set; }
        public bool _13MonthlySalary { get; set; }
        public bool _14MonthlySalary { get; set; }
        public bool HourlySalary { get; set; }
        public bool PublicHolidayCompensation { get; set; }
        public bool HolidayCompensation { get; set; }
        public bool OtherSalaryComponents { get; set; }
        public bool HiredPersonnel { get; set; }
        public bool PermanentStaff { get; set; }
        /// <summary>
        /// The numbered Description and Profiling members form two sets of four parallel strings,
        /// indexed 0 to 3, each assigned on its own.
        /// </summary>
        public string Description0 { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string Profiling0 { get; set; }
        public string Profiling1 { get; set; }
        public string Profiling2 { get; set; }
        public string Profiling3 { get; set; }
    }
}

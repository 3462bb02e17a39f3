/*
 * Describes one employment's wage statistics record: classifications held as nullable enums or a
 * nullable number, yes/no flags for the kinds of pay and staff, and four description texts, with
 * the I18nProfiling members from Commons.
 */
using Commons;
using Commons.API.i18n;

namespace Payroll.Model.API
{
    /// <summary>
    /// The wage statistics of one employment.
    /// </summary>
    public interface IEmployeeStatistic : I18nProfiling
    {
        int Id { get; set; }
        int EmploymentId { get; set; }
        /// <summary>
        /// The nullable members are null when no value is chosen.
        /// </summary>
        Lohnvereinbarung? PayAgreementType { get; set; }
        LohnzahlungStatisticType? KindOfWagePayment { get; set; }
        Ausbildung? Education { get; set; }
        BeruflicheStellungType? PositionType { get; set; }
        int? ContractType { get; set; }
        bool MonthlySalary { get; set; }
        /// <summary>
        /// C# identifiers cannot start with a digit, hence the leading underscore.
        /// </summary>
        bool _13MonthlySalary { get; set; }
        bool _14MonthlySalary { get; set; }
        bool HourlySalary { get; set; }
        bool PublicHolidayCompensation { get; set; }
        bool HolidayCompensation { get; set; }
        bool OtherSalaryComponents { get; set; }
        bool HiredPersonnel { get; set; }
        bool PermanentStaff { get; set; }
        string Description0 { get; set; }
        string Description1 { get; set; }
        string Description2 { get; set; }
        string Description3 { get; set; }
    }
}

/*
 * Describes a workplace record with id and number, name, street and locality, and hour and lesson
 * totals. It also holds contact data for the person responsible for salaries.
 */
namespace Payroll.Model.API
{
    public interface IBur
    {
        int Id { get; set; }
        string Nr { get; set; }
        string Name { get; set; }        
        string Street { get; set; }
        /// <summary>
        /// Hours and Lessons are doubles, so fractional amounts can be stored.
        /// </summary>
        double Hours { get; set; }
        double Lessons { get; set; }
        string SalaryResponsibleLastName { get; set; }
        string SalaryResponsibleFirstName { get; set; }
        string SalaryResponsiblePhoneNumber { get; set; }
        /// <summary>
        /// The salutation is a nullable int, while the other contact fields are strings.
        /// </summary>
        int? FK_SalaryResponsibleSalutation { get; set; }
        string SalaryResponsibleEmail { get; set; }

        ILocality Locality { get; set; }

    }
}

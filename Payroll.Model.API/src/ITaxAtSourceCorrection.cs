using Commons;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace Payroll.Model.API
{
    /// <summary>
    /// Tax-at-source correction recording old and new values for each changed field.
    /// </summary>
    public interface ITaxAtSourceCorrection
    {
        int EmployeeId { get; set; }

        int Id { get; set; }

        /// <summary>
        /// Each change holds a value pair of its own type.
        /// </summary>
        BaseValueChange<string> TaxAtSourceCode { get; set; }

        BaseValueChange<int> ChildrenCount { get; set; }

        BaseValueChange<decimal> Percentage { get; set; }

        BaseValueChange<decimal> Income { get; set; }
        BaseValueChange<decimal> Deduction { get; set; }

        // wenn die Korrektur von einem anderen Monat kommt z.b. Februar ist aber noch im Maerz korrigiert
        // damit man weiss in welcher Zahlperiode die Korrektur war
        ISalaryCycle ConcernsSalaryCycle { get; set; }

        // die Zahlperiode wo die Korrektur gemacht wird
        ISalaryCycle SalaryCycle { get; set; }

        Canton? Canton { get; set; }

        /// <summary>
        /// Marks corrections that come from the cantonal tax office.
        /// </summary>
        bool VonKSTV { get; set; }

        /// <summary>
        /// Set once the correction has been settled.
        /// </summary>
        bool Settled { get; set; }

    }
}

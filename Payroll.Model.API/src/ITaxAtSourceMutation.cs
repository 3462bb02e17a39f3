/*
 * Records a tax-at-source change for an employee in a salary cycle. It holds the locality, reason,
 * type, effective date, optional canton and a sent flag.
 */
using Commons;
using System;

namespace Payroll.Model.API
{
    public interface ITaxAtSourceMutation
    {
        int EmployeeId { get; set; }
        int Id { get; set; }

        ISalaryCycle SalaryCycle { get; set; }

        ILocality Locality { get; set; }

        QSTMutationsGrund Reason { get; set; }

        QSTMutationTyp Type { get; set; }

        /// <summary>
        /// ValidFrom is non-nullable, so every mutation carries an effective date.
        /// </summary>
        DateTime ValidFrom { get; set; }

        Canton? Canton { get; set; }

        bool Sent { get; set; }

    }
}

/*
 * A tax-at-source change of an employee to report (sal_mitarbQstELM), as ModelConverter builds it.
 */
using System;
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class TaxAtSourceMutation : ITaxAtSourceMutation
    {
        public int EmployeeId { get; set; }
        public int Id { get; set; }
        public ISalaryCycle SalaryCycle { get; set; }
        public ILocality Locality { get; set; }
        public QSTMutationsGrund Reason { get; set; }
        public QSTMutationTyp Type { get; set; }
        public DateTime ValidFrom { get; set; }
        public Canton? Canton { get; set; }
        public bool Sent { get; set; }
    }
}

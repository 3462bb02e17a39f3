/*
 * Holds an optional share value, its type and a canton approval.
 */
using Commons;
using System;

namespace Payroll.Model.API
{
    public interface IFieldServiceShare
    {
        double? Share { get; set; }
        AnteilAussenDienstTyp Type { get; set; }
        ICantonApproval CantonApproval { get; set; }
    }
}

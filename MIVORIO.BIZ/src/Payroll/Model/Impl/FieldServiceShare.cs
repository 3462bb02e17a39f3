/*
 * The field-service share of a salary statement, as ModelConverter builds it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class FieldServiceShare : IFieldServiceShare
    {
        public double? Share { get; set; }
        public AnteilAussenDienstTyp Type { get; set; }
        public ICantonApproval CantonApproval { get; set; }
    }
}

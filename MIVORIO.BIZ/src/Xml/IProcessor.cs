/*
 * Marks an object with a single parameterless Process step.
 */
namespace Payroll.Serializers.API
{
    public interface IProcessor
    {
        void Process();
    }
}

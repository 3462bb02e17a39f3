/*
 * What an XMLSection is built with: the settings of the model whose entries it holds (IIsoModelConfig adds its own).
 */
namespace Payroll.Serializers.API
{
    public interface IModelConfig
    {
    }
}

/*
 * Returns the ITemplatesService for a given TemplateType value.
 */
namespace Payroll.EmailService.API
{
    public interface ITemplateServiceProvider
    {
        ITemplatesService Get(Enums.TemplateType type);
    }
}

/*
 * Names the three template kinds that ITemplateServiceProvider.Get accepts.
 */
namespace Payroll.EmailService.Enums
{
    public enum TemplateType
    {
        Simple,
        TemplateRaw, 
        TemplateHtml
    }
}

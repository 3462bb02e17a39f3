/*
 * Pairs a placeholder token with a display label; both are read-only.
 */
namespace Payroll.EmailService.Models
{
    public interface ILocalizedPlaceHolderItem
    {
        string Token { get; }
        string Label { get; }
    }
}

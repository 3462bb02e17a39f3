/*
 * Pairs body and subject keys with a covariant model of type T.
 */
namespace Payroll.EmailService.Models
{
    public interface IEMailDefinition<out T>
    {
        string BodyKey { get; }
        string SubjectKey { get; }
        T Model { get; }
    }
}

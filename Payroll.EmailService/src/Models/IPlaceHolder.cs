/*
 * Gives a token and its Bezeichnung, looked up by either a Language or a CultureInfo.
 */
using System.Globalization;
using System.Resources;
using Commons;

namespace Payroll.EmailService.Models
{
    public interface IPlaceHolder
    {
        string Token { get; }
        string Bezeichnung(Language language);

        string Bezeichnung(CultureInfo index);
    }
}

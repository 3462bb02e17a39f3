/*
 * Exposes read-only text values for a payroll mail. Replacements returns a dictionary that maps
 * strings to strings.
 */
using System.Collections.Generic;

namespace Payroll.EmailService.Models
{
    public interface IPayrollMailModel
    {
        string JahrMonat { get; }
        string Jahr { get; }
        string Monat { get; }
        string Name { get; }
        string Vorname { get; }
        string AnredeFormell { get; }
        string Anrede { get; }
        string Absender { get; }
        string Firma { get; }
        Dictionary<string, string> Replacements();
    }
}

/*
 * Defines contracts for mail text: placeholder tokens whose label is looked up by Language or by
 * CultureInfo, and a payroll mail model exposing Jahr, Monat, name, sender and company strings
 * plus a string-to-string Replacements dictionary.
 */
using System.Collections.Generic;
using System.Globalization;
using Commons;

namespace MIVORIO.BIZ.Mail.Models
{
    public interface ILocalizedPlaceHolderItem
    {
        string Token { get; }
        string Label { get; }
    }

    public interface IPlaceHolder
    {
        string Token { get; }
        string Bezeichnung(Language language);
        string Bezeichnung(CultureInfo index);
    }

    public interface IPayrollMailModel
    {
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

/*
 * Mutable fiscal-year record with two date ranges, one for the period and one for document dates,
 * plus a Closed flag.
 */
namespace MIVORIO.BIZ.Fibu.API
{
    using System;

    public interface IFiscalYear
    {
        int Id { get; set; }
        string Name { get; set; }
        DateTime DateFrom { get; set; }
        DateTime DateUntil { get; set; }
        DateTime DocDateFrom { get; set; }
        DateTime DocDateUntil { get; set; }
        bool Closed { get; set; }
    }
}

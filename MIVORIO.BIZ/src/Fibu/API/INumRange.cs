/*
 * Read-only number range, linked to a fiscal year through FiscalYearFID, with a start number, a
 * current number and a default flag.
 */
namespace MIVORIO.BIZ.Fibu.API
{
    public interface INumRange
    {
        int ID { get; }
        string Code { get; }
        int CurrNum { get; }
        int FiscalYearFID { get; }
        bool IsDefault { get; }
        string Name { get; }
        int StartNum { get; }
    }
}

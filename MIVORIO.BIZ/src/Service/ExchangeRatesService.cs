namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Only BizRegistry names it; no caller reads a member (the rates are imported by Waehrung.Import).
    /// </summary>
    public class ExchangeRatesService
    {
    }
}

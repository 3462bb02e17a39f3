/*
 * Pairs one exchange rate with its currency, giving the rate, the currency id, the currency name
 * in DE, FR, IT and EN, and three currency strings in one flat object with no logic.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// reduced version of sal_wechselkurse and sal_waehrung, . No Mdo because there are no changes
    /// </summary>
    public class ExchangeRate
    {
        public int Id { get; set; }
        public double Rate { get; set; }
        public int CurrencyId { get; set; }
        public string CurrencyNameDE { get; set; }
        public string CurrencyNameFR { get; set; }
        public string CurrencyNameIT { get; set; }
        public string CurrencyNameEN { get; set; }
        public string Currency { get; set; } //identifier of currency (innerformincoding)
    public string CurrencyCode { get; set; }
        public string CurrencyValue { get; set; }

    }
}

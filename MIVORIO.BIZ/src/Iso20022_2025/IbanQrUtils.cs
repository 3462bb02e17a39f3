/*
 * IBAN checks of the payment code: IsIban tells whether an account number is a valid IBAN in its
 * electronic form (country, length, structure and check digits), through the IBAN library.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using SinKien.IBAN4Net;

    public static class IbanQrUtils
    {
        public static bool IsIban(string accountNr)
        {
            return IbanUtils.IsValid(accountNr, out _);
        }
    }
}

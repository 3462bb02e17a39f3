/*
 * The state of a prepared payout (sal_jahrauszahlung.zahlungs_status, stored). PREPARED is 1, the
 * number Jahrauszahlung.ZAHLUNGAUFBEREITET gives; the code gives none for MANUALLYPAID (a cash
 * payout, paid by hand), so it follows the highest known state (ZAHLUNGFIXIERT = 4).
 */
namespace Commons
{
    public static class PaymentStatus
    {
        public const int PREPARED = 1;
        public const int MANUALLYPAID = 5;
    }
}

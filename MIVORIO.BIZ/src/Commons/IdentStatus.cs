/*
 * Whether a payout is fixed (sal_jahrauszahlung.fixier_status, stored): Jahrauszahlung writes 1
 * (ZAHLUNGFIXIERSTATUS_FIXIERT) when it fixes one, so a payout not yet fixed holds 0.
 */
namespace Commons
{
    public enum IdentStatus
    {
        NougthFixed = 0
    }
}

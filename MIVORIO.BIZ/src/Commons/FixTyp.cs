/*
 * How a payout split (sal_mitarbeiterauszahlung.auszahlungsart, stored) reads its fixbetrag: a fixed
 * amount, a percentage of the amount still open, or a wage-type number whose amount is paid. The
 * numbers are those of the earlier payment builder (ISO20022/PaymentsBuilder: null or 0 fixed,
 * 1 percentage, 2 wage type).
 */
namespace Commons
{
    public static class FixTyp
    {
        public const int FIX = 0;
        public const int PERCENT = 1;
        public const int LOHNART = 2;
    }
}

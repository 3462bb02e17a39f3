/*
 * Who a payout split pays (sal_mitarbeiterauszahlung.Beguenstigter, stored): null or 0 is the
 * employee (ISO20022/PaymentsBuilder), any other number another payee. The code names one kind of
 * other payee and gives no number for it, so it takes the first after 0.
 */
namespace Commons
{
    public enum Beguenstigter
    {
        EMPFANGSSCHEIN = 1
    }
}

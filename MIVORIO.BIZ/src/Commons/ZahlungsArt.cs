namespace Commons
{
    /// <summary>
    /// How a payout split takes its share (sal_mitarbeiterauszahlung.auszahlungsart, stored as a number), as an enum for
    /// the report texts: the numbers of FixTyp, which the payouts read (a fixed amount, a percentage, the amount of the
    /// wage type that the split's amount field names).
    /// </summary>
    public enum ZahlungsArt
    {
        Fix,
        Percent,
        Rest
    }
}

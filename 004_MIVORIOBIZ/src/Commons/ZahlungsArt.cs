namespace Commons
{
    /// <summary>
    /// How a payout split takes its share (sal_mitarbeiterauszahlung.auszahlungsart, stored as a number): a fixed amount,
    /// a percentage, or the rest as given by the split's amount field. The code gives no numbers: they are numbered from 0
    /// in the order PersonalstammDevExpressModelBuilder names them.
    /// </summary>
    public enum ZahlungsArt
    {
        Fix,
        Percent,
        Rest
    }
}

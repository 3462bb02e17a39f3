namespace Commons
{
    /// <summary>
    /// Kind of a family-allowance (FAK) entry/exit notice. Stored as a number in sal_ema.Type; the code gives no
    /// numbers, so the members are numbered in the order EmaService reports them (entry, exit, then a canton change).
    /// </summary>
    public enum FakChangeType
    {
        Eintritt,
        Austritt,
        Canton
    }
}

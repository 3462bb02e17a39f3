namespace Commons
{
    /// <summary>
    /// Kind of an AHV entry/exit notice. Stored as a number in sal_ema.Type; the code gives no numbers, so the members
    /// are numbered in the order EmaService reports them.
    /// </summary>
    public enum AhvChangeType
    {
        Eintritt,
        Austritt
    }
}

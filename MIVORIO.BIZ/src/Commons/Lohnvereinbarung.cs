namespace Commons
{
    /// <summary>
    /// Kind of wage agreement of a position (sal_stellestat.Lohnvereinbarung, stored as a number).
    /// No code names a member.
    /// </summary>
    public enum Lohnvereinbarung
    {
    }
}

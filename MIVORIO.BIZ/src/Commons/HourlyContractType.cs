namespace Commons
{
    /// <summary>
    /// Kind of contract of a position paid by hourly wage (Lohnart Stundenlohn), for the wage statistics
    /// (sal_stellestat.Vertragsart, stored as a number). No code names a member.
    /// </summary>
    public enum HourlyContractType
    {
    }
}

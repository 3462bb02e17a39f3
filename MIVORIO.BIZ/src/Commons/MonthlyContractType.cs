namespace Commons
{
    /// <summary>
    /// Kind of contract of a position paid by monthly wage (Lohnart Monatslohn), for the wage statistics
    /// (sal_stellestat.Vertragsart, stored as a number). No code names a member.
    /// </summary>
    public enum MonthlyContractType
    {
    }
}

namespace Commons
{
    /// <summary>
    /// How a position's wage is paid, for the wage statistics (sal_stellestat.Lohnart, stored as a
    /// number). The code gives no numbers, so the members are numbered in the order the code first
    /// names them.
    /// </summary>
    public enum LohnzahlungStatisticType
    {
        Monatslohn,
        Stundenlohn,
        OhneZeitkoordination,
        Tageslohn
    }
}

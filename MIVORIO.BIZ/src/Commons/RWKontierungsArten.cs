namespace Commons
{
    /// <summary>
    /// The kinds of accounting assignment configuration that RWManager checks for data.
    /// </summary>
    public enum RWKontierungsArten
    {
        lohnarten,
        buchungskreiseloa,
        buchungskreisestelle,
        kostenstelle,
        fibukonto,
        fibukontoSicht3,
        fibukontoSicht4,
        buchungskreisBasis,
        kostenstellenverteilung,
        buchungskreise
    }
}

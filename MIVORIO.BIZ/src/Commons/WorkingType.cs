namespace Commons
{
    /// <summary>
    /// Working type of a position (sal_xxmitarbeiterstelle.WorkingType, stored as a number). The code reads a
    /// stored 0 as hourly (time-based, where an unset level of employment counts as 100 %) and every other value
    /// as monthly. The other names are those of other generations of the code for the same two numbers.
    /// </summary>
    public enum WorkingType
    {
        Hourly = 0,
        Monthly = 1,
        Normal = Hourly,
        Aushilfe = Monthly,
        Initial = Hourly,
        TIME_BASIS = Hourly,
        Stundenlohn = Hourly
    }
}

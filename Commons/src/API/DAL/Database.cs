namespace Commons.API.DAL
{
    /// <summary>
    /// The databases a connection provider holds one data layer for.
    /// </summary>
    public enum Database
    {
        Payroll,
        ADM,
        Afp,
        STAFF
    }
}

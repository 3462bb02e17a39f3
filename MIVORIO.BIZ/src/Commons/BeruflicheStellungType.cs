namespace Commons
{
    /// <summary>
    /// Professional position of the employee (sal_stellestat.Beruflichestellung, stored as a
    /// number). No code names a member.
    /// </summary>
    public enum BeruflicheStellungType
    {
    }
}

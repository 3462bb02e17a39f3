namespace Commons
{
    /// <summary>
    /// The DTA setting for salary payments (option dtasalaerzahlung); 0 pays DTA payouts as salary.
    /// </summary>
    public enum DtaArt
    {
        // constants are stored in db (do NOT CHANGE)
        SAL = 0
    }
}

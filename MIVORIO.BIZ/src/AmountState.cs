namespace MIVORIO.BIZ
{
    /// <summary>
    /// State of a sal_jahr row, stored as the char in Fixiert.
    /// </summary>
    public enum AmountState
    {
        /// <summary>Calculated and not yet fixed by the run's posting ('0').</summary>
        Released = '0'
    }
}

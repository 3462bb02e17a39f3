namespace MIVORIO.BIZ.Fibu
{
    /// <summary>
    /// Level (endstufe) of an imported cost centre; 0 marks a group and 1 a leaf.
    /// </summary>
    public enum KostenstelleEnd
    {
        Kosttraeger = 9
    }
}

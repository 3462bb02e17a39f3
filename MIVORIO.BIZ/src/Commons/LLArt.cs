namespace Commons
{
    /// <summary>
    /// Kind of a payroll run as stored in sal_firmaLohnlaeufe.lohnlauftyp. A normal run is 0, the
    /// number Lohnlauf.LohnlaufTyp gives its DEFAULT run.
    /// </summary>
    public enum LLArt
    {
        NormalerLohnlauf = 0
    }
}

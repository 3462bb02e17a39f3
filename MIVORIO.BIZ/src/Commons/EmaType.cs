namespace Commons
{
    /// <summary>
    /// Insurance an entry/exit notice (EMA) is for. Stored as a number in sal_ema.InsuranceType; the code gives no
    /// numbers, so the members are numbered in the order the code first names them.
    /// </summary>
    public enum EmaType
    {
        Ahv,
        Fak,
        Bvg
    }
}

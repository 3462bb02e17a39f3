namespace Commons
{
    /// <summary>
    /// Kind of a pension fund (BVG) change. Stored as a number in sal_ema.Type; the code gives no
    /// numbers, so the members are numbered in the order the code first names them.
    /// </summary>
    public enum BVGChangeType
    {
        Entry,
        Leave,
        Mutation,
        ChangeOfPensum,
        Adress,
        Withdrawal,
        Salary,
        AustrittAnstellung,
        Modified,
        New,
        Deleted
    }
}

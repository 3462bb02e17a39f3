namespace Commons
{
    /// <summary>
    /// Kind of a pension fund (BVG) change. Stored as a number in sal_ema.Type; the code gives no
    /// numbers, so the members are numbered in the order the code first names them. A position's exit is one
    /// kind under two names: the tracker reports it as Withdrawal, the EMA notice reads it as Leave.
    /// </summary>
    public enum BVGChangeType
    {
        Entry,
        Leave,
        Mutation,
        ChangeOfPensum,
        Adress,
        Salary,
        AustrittAnstellung,
        Modified,
        New,
        Deleted,
        Withdrawal = Leave
    }
}

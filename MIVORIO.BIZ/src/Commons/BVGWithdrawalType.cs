namespace Commons
{
    /// <summary>
    /// Sub type of a BVG withdrawal change (BvgChangeItem.SubType, stored with the change); the code
    /// gives no numbers, so the members are numbered in the order the code first names them.
    /// </summary>
    public enum BVGWithdrawalType
    {
        EndOfEmploymentRelationship,
        Normal
    }
}

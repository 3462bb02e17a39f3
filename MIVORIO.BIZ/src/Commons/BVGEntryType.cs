namespace Commons
{
    /// <summary>
    /// Sub type of a BVG entry change (BvgChangeItem.SubType, stored with the change); the code gives
    /// no numbers, so the members are numbered in the order the code first names them.
    /// </summary>
    public enum BVGEntryType
    {
        NormalEntry,
        Additional
    }
}

namespace Commons
{
    /// <summary>
    /// Subtype of a BVG change to an item. LohncodeChanged is 3: LohncodeMAHistMappingDao writes
    /// the subtype of a deleted code as the literal 3.
    /// </summary>
    public enum BVGChangedItemType
    {
        LohncodeChanged = 3
    }
}

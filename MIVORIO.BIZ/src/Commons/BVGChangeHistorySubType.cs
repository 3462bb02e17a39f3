namespace Commons
{
    /// <summary>
    /// Sub types of a BVG change taken from the history; the code assigns them to the int
    /// BvgChangeItem.SubType without a cast, so they are int constants.
    /// </summary>
    public static class BVGChangeHistorySubType
    {
        public const int Now = 0;
    }
}

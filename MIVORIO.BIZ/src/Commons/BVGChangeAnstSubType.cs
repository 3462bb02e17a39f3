namespace Commons
{
    /// <summary>
    /// Sub type of a BVG change of type AustrittAnstellung (BvgChangeItem.SubType); the code names
    /// one member and gives no number.
    /// </summary>
    public enum BVGChangeAnstSubType
    {
        Pensionierung
    }
}

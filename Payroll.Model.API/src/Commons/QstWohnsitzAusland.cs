namespace Commons
{
    /// <summary>
    /// Kind of residence abroad of a tax-at-source employee; its number is the stored key.
    /// </summary>
    public enum QstWohnsitzAusland
    {
    }
}

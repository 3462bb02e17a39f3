namespace Commons
{
    /// <summary>
    /// A cost-centre view, stored as its number (sal_kstsichtweisen.sichtweise); the code names no member.
    /// </summary>
    public enum Sichten
    {
    }
}

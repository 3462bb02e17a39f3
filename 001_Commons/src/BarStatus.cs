using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// Unlike the other enums, these members have no LocalizedDescription attribute.
    /// </summary>
    public enum BarStatus
    {
        Ready = 0,
        Berechnet = 1,
        NachfolgendeBerechnung = 2,
    }
}

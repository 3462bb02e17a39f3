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

        // the names BerechnungsDatenService gives the states of a run for a person: without a
        // calculation, calculated, closed by a later calculation
        Disabled = Ready,
        Active = Berechnet,
        Closed = NachfolgendeBerechnung,
    }
}

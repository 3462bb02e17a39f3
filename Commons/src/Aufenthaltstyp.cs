using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// Tagesaufenthalter is 0, so it is also the value of an uninitialised field.
    /// </summary>
    public enum Aufenthaltstyp
    {
        [LocalizedDescription("Aufenthaltstyp_Tagesaufenthalter", typeof(Resources))]
        Tagesaufenthalter = 0,
        [LocalizedDescription("Aufenthaltstyp_Wochenaufenthalter", typeof(Resources))]
        Wochenaufenthalter = 1,
        // the cross-border commuter who returns daily, as the tax-at-source code proposer reads it
        [LocalizedDescription("Aufenthaltstyp_Tagesaufenthalter", typeof(Resources))]
        Grenzgaenger = Tagesaufenthalter,
    }
}

using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// There is no member with value 0, so a default(AdressTyp) is not a named value.
    /// </summary>
    public enum AdressTyp
    {
        [LocalizedDescription("AdressTyp_Heimadresse", typeof(Resources))]
        Heimadresse = 1,
        [LocalizedDescription("AdressTyp_Arbeitswohnsitz", typeof(Resources))]
        Arbeitswohnsitz = 2,
    }
}

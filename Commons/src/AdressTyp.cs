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
        // Other names the parts use: the main (primary) address and the place of residence; the
        // secondary address (the converter expects 1 or 2).
        [LocalizedDescription("AdressTyp_Heimadresse", typeof(Resources))]
        Haupt = Heimadresse,
        [LocalizedDescription("AdressTyp_Heimadresse", typeof(Resources))]
        Primary = Heimadresse,
        [LocalizedDescription("AdressTyp_Heimadresse", typeof(Resources))]
        Wohnort = Heimadresse,
        [LocalizedDescription("AdressTyp_Arbeitswohnsitz", typeof(Resources))]
        Secondary = Arbeitswohnsitz,
        // The withholding-tax export reads these two; the code gives them no number, so they follow 2.
        Wohnsitz_Ausland = 3,
        Partner = 4,
    }
}

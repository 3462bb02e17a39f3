namespace Commons
{
    /// <summary>
    /// Defines the supported languages
    /// </summary>
    public enum Language
    {
        // constants are stored in db (do NOT CHANGE)
        DE = 1,		// German
        /// <summary>
        /// The values start at 1, so default(Language) is 0 and matches no language.
        /// </summary>
        FR = 2,		// French
        IT = 3,		// Italian
        EN = 4,		// English

        // the same four languages under the names the other parts use
        German = DE, French = FR, Italian = IT, English = EN,
        Deutsch = DE, DEUTSCH = DE, Französisch = FR, Franzoesisch = FR, Italienisch = IT, Englisch = EN,
        GermanSwiss = DE, FrenchSwiss = FR, ItalianSwiss = IT, EnglishSwiss = EN,
        De = DE, Fr = FR, It = IT, En = EN, I = IT,
        de = DE, fr = FR, it = IT, en = EN,
    }
}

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
    }
}

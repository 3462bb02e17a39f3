namespace Commons.API.i18n
{
    /// <summary>
    /// Profiling text kept in four language slots, indexed 0 to 3.
    /// </summary>
    public interface I18nProfiling
    {
        string Profiling0 { get; set; }

        string Profiling1 { get; set; }

        string Profiling2 { get; set; }

        string Profiling3 { get; set; }
    }
}

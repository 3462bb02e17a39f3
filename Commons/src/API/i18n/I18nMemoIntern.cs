namespace Commons.API.i18n
{
    /// <summary>
    /// memoIntern text kept in four language slots, indexed 0 to 3.
    /// </summary>
    public interface I18nMemoIntern
    {
        string memoIntern0 { get; set; }

        string memoIntern1 { get; set; }

        string memoIntern2 { get; set; }

        string memoIntern3 { get; set; }
    }
}

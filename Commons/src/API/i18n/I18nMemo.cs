namespace Commons.API.i18n
{
    /// <summary>
    /// memo text kept in four language slots, indexed 0 to 3.
    /// </summary>
    public interface I18nMemo
    {
        string memo0 { get; set; }

        string memo1 { get; set; }

        string memo2 { get; set; }

        string memo3 { get; set; }
    }
}

namespace MIVORIO.BIZ.TemplateEngine
{
    /// <summary>
    /// Diese für Type-Safety beim Templaten
    /// </summary>
    public enum Type
    {
        Simple,
        TemplateRaw,
        TemplateHtml
    }
}

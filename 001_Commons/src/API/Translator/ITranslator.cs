namespace Commons.API.Translator
{
    /// <summary>
    /// A text translation service.
    /// </summary>
    public interface ITranslator
    {
    }
}

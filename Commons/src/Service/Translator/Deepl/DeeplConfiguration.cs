namespace Commons.Service.Translator.Deepl
{
    /// <summary>
    /// Address and key of the DeepL service.
    /// </summary>
    public class DeeplConfiguration
    {
        public string URL { get; set; }
        public string APIKey { get; set; }
    }
}

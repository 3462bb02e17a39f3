/*
 * Immutable pair of a placeholder token and its label in one language, as built by
 * PayrollModelData.PlaceholdersByLanguage.
 */
namespace MIVORIO.BIZ.Mail.Models
{
    public class LocalizedPlaceHolderItem : ILocalizedPlaceHolderItem
    {

        public LocalizedPlaceHolderItem(string token, string label)
        {
            Token = token;
            Label = label;
        }

        public string Token { get; }

        public string Label { get; }
    }
}

namespace MailClientOauth2.Common.Enums
{
    /// <summary>
    /// Which registered Microsoft Entra (Azure AD) application signs in; stored as its number.
    /// </summary>
    public enum MicrosoftActiveDirectoryApplicationType
    {
        Droplet
    }
}

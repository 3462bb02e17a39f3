namespace MailClientOauth2.Common
{
    /// <summary>
    /// Tokens and the signed-in address returned by a login or refresh.
    /// </summary>
    public class AuthData
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string UserEmailAddress { get; set; }
    }
}

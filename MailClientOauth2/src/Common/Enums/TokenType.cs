/*
 * The two OAuth token kinds FormatTokenKey turns into store keys.
 */
namespace MailClientOauth2.Common.Enums
{
    public enum TokenType
    {
        access_token,
        refresh_token
    }
}

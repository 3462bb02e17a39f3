using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common.Enums;
using OperationResult;

namespace MailClientOauth2.Common.API
{
    /// <summary>
    /// Sign-in with an OAuth2/OIDC provider: interactive login, refresh, and the token-store key per token type.
    /// </summary>
    public interface IOidcClient
    {
        string FormatTokenKey(TokenType tokenType);

        Task<Result<AuthData, string>> LoginAsync(CancellationToken cancellationToken = default);

        Task<Result<AuthData, string>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken = default);
    }
}

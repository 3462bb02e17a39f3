// Stand-in for the Google sign-in client of the mail OAuth2 library: a sign-in service is not rebuilt,
// so the interactive login and the token refresh are reported as not available.
using System;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
using OperationResult;

namespace MailClientOauth2.Windows.Oidc
{
    public class WindowsBrowserGoogleOidcClient : IOidcClient
    {
        private readonly string _clientId;
        private readonly string _clientSecret;

        public WindowsBrowserGoogleOidcClient(string clientId, string clientSecret, TimeSpan browserTimeout)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public string FormatTokenKey(TokenType tokenType) => $"google_{_clientId}_{tokenType}";

        public Task<Result<AuthData, string>> LoginAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<Result<AuthData, string>>(Helpers.Error("Interactive Google sign-in is not available in this build"));

        public Task<Result<AuthData, string>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken = default)
            => Task.FromResult<Result<AuthData, string>>(Helpers.Error("Google token refresh is not available in this build"));
    }
}

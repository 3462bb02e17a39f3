// Stand-in for the Google sign-in client of the mail OAuth2 library: refreshes tokens at Google's token
// endpoint; the interactive browser login is not available and is reported as an error.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
using MailClientOauth2.Oidc;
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
            => OidcTokenExchange.RefreshAsync("https://oauth2.googleapis.com/token", new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = refreshToken,
                ["client_id"] = _clientId,
                ["client_secret"] = _clientSecret
            }, cancellationToken);
    }
}

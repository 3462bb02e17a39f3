// Stand-in for the Microsoft sign-in client of the mail OAuth2 library: refreshes tokens at the tenant's
// token endpoint; the interactive WebView login is not available and is reported as an error.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
using MailClientOauth2.Oidc;
using OperationResult;

namespace MailClientOauth2.WinForms.Oidc
{
    public class WinFormsWebViewMicrosoftOidcClient : IOidcClient
    {
        private readonly string _clientId;
        private readonly string _tenantId;
        private readonly MicrosoftActiveDirectoryApplicationType _applicationType;

        public WinFormsWebViewMicrosoftOidcClient(string clientId, string tenantId, MicrosoftActiveDirectoryApplicationType applicationType)
        {
            _clientId = clientId;
            _tenantId = tenantId;
            _applicationType = applicationType;
        }

        public string FormatTokenKey(TokenType tokenType) => $"microsoft_{_applicationType}_{_tenantId}_{_clientId}_{tokenType}";

        public Task<Result<AuthData, string>> LoginAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<Result<AuthData, string>>(Helpers.Error("Interactive Microsoft sign-in is not available in this build"));

        public Task<Result<AuthData, string>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken = default)
            => OidcTokenExchange.RefreshAsync($"https://login.microsoftonline.com/{_tenantId}/oauth2/v2.0/token", new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = refreshToken,
                ["client_id"] = _clientId,
                ["scope"] = "https://outlook.office.com/SMTP.Send offline_access"
            }, cancellationToken);
    }
}

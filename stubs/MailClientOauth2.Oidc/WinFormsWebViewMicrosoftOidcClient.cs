// Stand-in for the Microsoft sign-in client of the mail OAuth2 library: a sign-in service is not rebuilt,
// so the interactive login and the token refresh are reported as not available.
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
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
            => Task.FromResult<Result<AuthData, string>>(Helpers.Error("Microsoft token refresh is not available in this build"));
    }
}

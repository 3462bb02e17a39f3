// Stand-in for the token exchange of the mail OAuth2 sign-in clients: posts a refresh-token grant to the
// provider's token endpoint and reads the tokens from its JSON answer.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common;
using Newtonsoft.Json.Linq;
using OperationResult;

namespace MailClientOauth2.Oidc
{
    internal static class OidcTokenExchange
    {
        private static readonly HttpClient Http = new HttpClient();

        public static async Task<Result<AuthData, string>> RefreshAsync(string tokenEndpoint, Dictionary<string, string> form, CancellationToken cancellationToken)
        {
            using (var response = await Http.PostAsync(tokenEndpoint, new FormUrlEncodedContent(form), cancellationToken))
            {
                var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                if (!response.IsSuccessStatusCode || json["access_token"] == null)
                {
                    return Helpers.Error($"{json["error"]}: {json["error_description"]}");
                }
                return Helpers.Ok(new AuthData
                {
                    AccessToken = (string)json["access_token"],
                    RefreshToken = (string)json["refresh_token"]
                });
            }
        }
    }
}

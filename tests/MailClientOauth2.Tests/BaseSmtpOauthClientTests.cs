/*
 * Tests BaseSmtpOauthClient against the local SmtpListener, using in-memory fakes for sign-in and
 * token storage. SignIn counts its logins and refreshes and hands out fixed tokens. TokenStore
 * keeps tokens in a dictionary under the keys that FormatTokenKey builds. The first test starts
 * with an empty store and expects an XOAUTH2 send that uses the login token. The second seeds a
 * cached access token that the server rejects, and expects one refresh and no login before the
 * message goes through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2;
using MailClientOauth2.API;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
using MailKit.Security;
using MimeKit;
using OperationResult;
using Xunit;

public class BaseSmtpOauthClientTests
{
    private class SignIn : IOidcClient
    {
        public int Logins, Refreshes;
        /// <summary>
        /// The second test seeds the store under test_access_token and test_refresh_token, so it
        /// relies on the token types formatting to exactly those names.
        /// </summary>
        public string FormatTokenKey(TokenType tokenType) => "test_" + tokenType;
        public Task<Result<AuthData, string>> LoginAsync(CancellationToken cancellationToken = default)
        {
            Logins++;
            return Task.FromResult<Result<AuthData, string>>(Helpers.Ok(new AuthData { AccessToken = "login-token", RefreshToken = "refresh-token", UserEmailAddress = "payroll@example.org" }));
        }
        public Task<Result<AuthData, string>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken = default)
        {
            Refreshes++;
            // The refreshed access token embeds the refresh token it came from, so the test can
            // tell that r1 was the one used.
            return Task.FromResult<Result<AuthData, string>>(Helpers.Ok(new AuthData { AccessToken = "refreshed-by-" + refreshToken }));
        }
    }

    private class TokenStore : ITokenStore
    {
        public readonly Dictionary<string, (string token, string userEmail)> Tokens = new Dictionary<string, (string, string)>();
        public Task SaveTokenDataAsync(string tokenKey, string token, string userEmail, CancellationToken cancellationToken = default)
        {
            Tokens[tokenKey] = (token, userEmail);
            return Task.CompletedTask;
        }
        public Task<(bool isFetched, string token, string userEmail)> GetTokenDataAsync(string tokenKey, CancellationToken cancellationToken = default)
            => Task.FromResult(Tokens.TryGetValue(tokenKey, out var t) ? (true, t.token, t.userEmail) : (false, null, null));
    }

    private static string Bearer(string authLine) => Encoding.ASCII.GetString(Convert.FromBase64String(authLine.Split(' ')[2]));

    [Fact]
    public async Task Sends_mail_with_the_token_of_the_login()
    {
        using (var server = new SmtpListener())
        {
            var signIn = new SignIn();
            var client = new BaseSmtpOauthClient("127.0.0.1", server.Port, SecureSocketOptions.None, signIn, new TokenStore(), new SmtpEmailSender());

            var status = await client.SendEmailAsync(new EmailData { Subject = "Lohnlauf", Body = "<p>Fertig</p>", ToAddress = "hr@example.org" });

            Assert.True(status.IsSuccess, status.Error);
            Assert.Equal("user=payroll@example.org\u0001auth=Bearer login-token\u0001\u0001", Bearer(Assert.Single(server.AuthLines)));
            var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Assert.Single(server.Messages))));
            Assert.Equal(("Lohnlauf", "<p>Fertig</p>", "payroll@example.org", "hr@example.org"),
                (mail.Subject, mail.HtmlBody.Trim(), mail.From.ToString(), mail.To.ToString()));
        }
    }

    [Fact]
    public async Task Rejected_cached_token_is_refreshed_before_a_new_login()
    {
        // The server rejects any AUTH whose decoded string contains old-token, so the send
        // succeeds only after a fresh token is obtained.
        using (var server = new SmtpListener { AcceptAuth = line => !Bearer(line).Contains("old-token") })
        {
            var signIn = new SignIn();
            var store = new TokenStore();
            store.Tokens["test_access_token"] = ("old-token", "payroll@example.org");
            store.Tokens["test_refresh_token"] = ("r1", "payroll@example.org");
            var client = new BaseSmtpOauthClient("127.0.0.1", server.Port, SecureSocketOptions.None, signIn, store, new SmtpEmailSender());

            var status = await client.SendEmailAsync(new EmailData { Subject = "S", Body = "B", ToAddress = "hr@example.org" });

            Assert.True(status.IsSuccess, status.Error);
            // Zero logins and one refresh show that the rejected cached token was replaced by
            // refreshing with r1, and that the refreshed token was accepted.
            Assert.Equal((0, 1), (signIn.Logins, signIn.Refreshes));
            Assert.Equal("refreshed-by-r1", store.Tokens["test_access_token"].token);
            Assert.Single(server.Messages);
        }
    }
}

/*
 * Keeps OAuth token data in a process-local dictionary keyed by the token key, so the OAuth SMTP
 * clients built in MailServiceV2 can read and write tokens through ITokenStore. Nothing is
 * persisted, so every entry is lost when the process ends.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.API;
using NLog;

namespace Payroll.EmailService
{
    internal class InMemoryTokenStore : ITokenStore
    {
        private class TokenData
        {
            public string UserEmail { get; set; }

            public string Token { get; set; }
        }

        /// <summary>
        /// Holds one entry per key. Saving again under an existing key replaces both the token and
        /// the email.
        /// </summary>
        private Dictionary<string, TokenData> _tokens = new Dictionary<string, TokenData>();

        /// <summary>
        /// Completes synchronously and never looks at the cancellation token. A null key throws
        /// ArgumentNullException from the dictionary.
        /// </summary>
        public Task<(bool isFetched, string token, string userEmail)> GetTokenDataAsync(string tokenKey, CancellationToken cancellationToken = default)
        {
            var found = _tokens.TryGetValue(tokenKey, out var result);

            if (found is false)
            {
                // A missing key yields empty strings, not nulls, so callers must check isFetched.
                return Task.FromResult((found, string.Empty, string.Empty));
            }

            return Task.FromResult((found, result.Token, result.UserEmail));
        }

        public Task SaveTokenDataAsync(string tokenKey, string token, string userEmail, CancellationToken cancellationToken = default)
        {
            // Removing the entry first lets the following Add succeed, because Dictionary.Add
            // throws ArgumentException on a duplicate key.
            if (_tokens.ContainsKey(tokenKey))
            {
                _tokens.Remove(tokenKey);
            }

            _tokens.Add(tokenKey, new TokenData { Token = token, UserEmail = userEmail });

            return Task.CompletedTask;
        }
    }
}

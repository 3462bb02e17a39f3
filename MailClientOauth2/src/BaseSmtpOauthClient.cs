/*
 * Sends an HTML email over SMTP with OAuth2, moving through three credential sources until one
 * works: a cached access token, a token obtained from the stored refresh token, and then a fresh
 * login through the OIDC client. The token store is the shared state. Login and refresh write
 * access and refresh tokens under keys built by the OIDC client's FormatTokenKey, and later calls
 * read them back. Each step returns a Result or Status rather than throwing, so failures reach the
 * caller as error strings; only cancellation propagates as an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OperationResult;
using MailClientOauth2.Common;
using MailClientOauth2.Common.API;
using MailClientOauth2.Common.Enums;
using MailClientOauth2.API;
using MailKit.Net.Smtp;
using MailKit.Security;
using MailClientOauth2.Mappers;
using MimeKit;
using NLog;

namespace MailClientOauth2
{
    /// <summary>
    /// Holds server settings and collaborators for one mail provider; subclasses fix the host, port
    /// and security options.
    /// </summary>
    public class BaseSmtpOauthClient
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly string _host;
        private readonly int _port;
        private readonly SecureSocketOptions _secureSocketOptions;
        private readonly IOidcClient _oidcClient;
        private readonly ITokenStore _tokenStore;
        private readonly ISmtpEmailSender _smtpEmailSender;
        private readonly EmailDataToMimeMessageMapper _emailDataToMimeMessageMapper;

        public BaseSmtpOauthClient(string host,
            int port,
            SecureSocketOptions secureSocketOptions,
            IOidcClient oidcClient,
            ITokenStore tokenStore,
            ISmtpEmailSender smtpEmailSender)

        {
            _host = host;
            _port = port;
            _secureSocketOptions = secureSocketOptions;
            _oidcClient = oidcClient;
            _tokenStore = tokenStore;
            _smtpEmailSender = smtpEmailSender;
            _emailDataToMimeMessageMapper = new EmailDataToMimeMessageMapper();
        }

        /// <summary>
        /// Makes at most three send attempts. The first uses cached or newly logged-in credentials;
        /// the second follows a successful refresh, or a fresh login if the refresh fails. Only an
        /// authentication failure moves on to the next stage. Example: the cached token is
        /// rejected, the refresh succeeds and the second send works, so the result is Ok.
        /// </summary>
        public async Task<Status<string>> SendEmailAsync(EmailData emailData, CancellationToken cancellationToken = default)
        {
            _logger.Info("test");

            MimeMessage email;
            try
            {
                // Mapping sits inside the try so that an unparsable recipient address becomes an
                // error result instead of an exception.
                email = _emailDataToMimeMessageMapper.Map(emailData);
                var attemptGetCredentialsResult = await TryGetCredentialsAsync(cancellationToken);
                if (attemptGetCredentialsResult.IsError)
                {
                    return Helpers.Error(attemptGetCredentialsResult.Error);
                }

                var sendEmailStatus = await _smtpEmailSender.SendEmailAsync(email,
                    attemptGetCredentialsResult.Value.userEmail,
                    attemptGetCredentialsResult.Value.accessToken,
                    _host,
                    _port,
                    _secureSocketOptions,
                    cancellationToken);

                if (sendEmailStatus.IsSuccess)
                {
                    return Helpers.Ok();
                }

                // Non-authentication failures end the call here; new credentials are fetched only
                // after authentication errors.
                if (!sendEmailStatus.Error.isAuthenticationException)
                {
                    return Helpers.Error(sendEmailStatus.Error.error);
                }

                // A failed refresh, including a missing stored refresh token, falls through to the
                // login below.
                var attemptRefreshCredentialsResult = await TryRefreshCredentialsAsync(cancellationToken);
                if (attemptRefreshCredentialsResult.IsSuccess)
                {
                    sendEmailStatus = await _smtpEmailSender.SendEmailAsync(email,
                        attemptRefreshCredentialsResult.Value.userEmail,
                        attemptRefreshCredentialsResult.Value.accessToken,
                        _host,
                        _port,
                        _secureSocketOptions,
                        cancellationToken);

                    if (sendEmailStatus.IsSuccess)
                    {
                        return Helpers.Ok();
                    }

                    // A second authentication error after a successful refresh is logged but not
                    // followed by a login; its message is returned like any other error.
                    if (sendEmailStatus.Error.isAuthenticationException)
                    {
                        _logger.Error(
                            $"Refresh token was succes but sending email throws authentication error once again: '{sendEmailStatus.Error}'");
                    }

                    return Helpers.Error(sendEmailStatus.Error.error);
                }

                // A full login, whose tokens are saved before this third send.
                var loginResult = await LoginAsync(cancellationToken);
                if (loginResult.IsError)
                {
                    return Helpers.Error(loginResult.Error);
                }

                sendEmailStatus = await _smtpEmailSender.SendEmailAsync(email,
                    loginResult.Value.userEmail,
                    loginResult.Value.accessToken,
                    _host,
                    _port,
                    _secureSocketOptions,
                    cancellationToken);

                if (sendEmailStatus.IsSuccess)
                {
                    return Helpers.Ok();
                }

                return Helpers.Error(sendEmailStatus.Error.error);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so callers see it as cancellation rather than as an
                // error result.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, from mapping, the token store or the OIDC client, is logged
                // and returned as an error carrying its message.
                _logger.Error(e, "Error while sending email");
                return Helpers.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns the cached access token with the email stored beside it. On a cache miss it
        /// falls back to LoginAsync, so the first send with an empty store triggers a login.
        /// </summary>
        private async Task<Result<(string userEmail, string accessToken), string>> TryGetCredentialsAsync(
            CancellationToken cancellationToken)
        {
            var tokenKey = _oidcClient.FormatTokenKey(TokenType.access_token);
            (bool getTokenFromCacheSuccess, string token, string userEmail) = await _tokenStore.GetTokenDataAsync(tokenKey, cancellationToken);

            if (getTokenFromCacheSuccess)
            {
                return Helpers.Ok((userEmail, token));
            }

            return await LoginAsync(cancellationToken);
        }

        private async Task<Result<(string userEmail, string accessToken), string>> LoginAsync(
            CancellationToken cancellationToken)
        {
            var maybeAuthData = await _oidcClient.LoginAsync(cancellationToken);
            if (maybeAuthData.IsError)
            {
                return Helpers.Error(maybeAuthData.Error);
            }

            // Tokens are stored before returning so later sends find them in the cache.
            await SaveTokensAsync(maybeAuthData.Value, cancellationToken);

            return Helpers.Ok((maybeAuthData.Value.UserEmailAddress, maybeAuthData.Value.AccessToken));
        }

        private async Task<Result<(string userEmail, string accessToken), string>> TryRefreshCredentialsAsync(
            CancellationToken cancellationToken)
        {
            var tokenKey = _oidcClient.FormatTokenKey(TokenType.refresh_token);
            (bool getTokenFromCacheSuccess, string token, string userEmail) = await _tokenStore.GetTokenDataAsync(tokenKey, cancellationToken);

            if (!getTokenFromCacheSuccess)
            {
                return Helpers.Error("Missing refresh token, can't refresh");
            }

            var maybeAuthData = await _oidcClient.RefreshTokenAsync(token, cancellationToken);
            if (maybeAuthData.IsError)
            {
                return Helpers.Error(maybeAuthData.Error);
            }

            // A refresh response may omit the user email, and in that case the address stored with
            // the old refresh token is kept. For example, an empty UserEmailAddress saves the new
            // tokens under the previously stored address.
            var savedEmail = string.IsNullOrEmpty(maybeAuthData.Value.UserEmailAddress)
                ? userEmail
                : maybeAuthData.Value.UserEmailAddress;
            await SaveTokensAsync(maybeAuthData.Value, savedEmail, cancellationToken);

            return Helpers.Ok((userEmail, maybeAuthData.Value.AccessToken));
        }

        private Task SaveTokensAsync(AuthData authResult, CancellationToken cancellationToken)
        {
            return SaveTokensAsync(authResult, authResult.UserEmailAddress, cancellationToken);
        }

        /// <summary>
        /// Writes each non-empty token under its own key with the given email. A null or empty
        /// refresh token leaves any previously stored refresh token in place.
        /// </summary>
        private async Task SaveTokensAsync(AuthData authResult, string userEmail, CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(authResult.AccessToken))
            {
                var accessTokenKey = _oidcClient.FormatTokenKey(TokenType.access_token);

                await _tokenStore.SaveTokenDataAsync(accessTokenKey, authResult.AccessToken,
                    userEmail, cancellationToken);
            }

            if (!string.IsNullOrEmpty(authResult.RefreshToken))
            {
                var refreshTokenKey = _oidcClient.FormatTokenKey(TokenType.refresh_token);
                await _tokenStore.SaveTokenDataAsync(refreshTokenKey, authResult.RefreshToken,
                    userEmail, cancellationToken);
            }
        }
    }
}

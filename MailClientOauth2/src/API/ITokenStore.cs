using System.Threading;
using System.Threading.Tasks;

namespace MailClientOauth2.API
{
    /// <summary>
    /// Defines the interface for managing token data storage and retrieval.
    /// </summary>
    public interface ITokenStore
    {
        /// <summary>
        /// Save token data (e.g., access token) for a specific key.
        /// </summary>
        /// <param name="tokenKey">The key for identifying the token.</param>
        /// <param name="token">The token data to be saved.</param>
        /// <param name="userEmail">The associated user email.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SaveTokenDataAsync(string tokenKey, string token, string userEmail, CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves token data for a specific key.
        /// </summary>
        /// <param name="tokenKey">The key for identifying the token.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A tuple containing a boolean indicating whether the data was successfully fetched, as well as token-data and associated user email.
        /// </returns>
        Task<(bool isFetched, string token, string userEmail)> GetTokenDataAsync(string tokenKey, CancellationToken cancellationToken = default);
    }
}

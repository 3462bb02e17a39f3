/*
 * Wraps one HttpClient for a REST API that needs a bearer token. Connect builds the client from
 * the configured host and API version, posts the configured form parameters to "Token", and adds
 * the returned access_token as a default Authorization header. Save, Delete and Get each call
 * ReconnectIfNeeded first, which logs in lazily while no client exists. Every call blocks on its
 * async result, and a failed request throws a ManagedException with the status code.
 */
#region usings

using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Commons.Exceptions;
using Newtonsoft.Json;
using NLog;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Fibu.REST
{
    public class RestConnectionProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Stays in use until UseConfiguration replaces it. Connect reads Host, ApiVersion and
        /// Parameters on each call.
        /// </summary>
        private RestConfiguration _configuration = new RestConfiguration();
        private FormUrlEncodedContent _loginContent;
        /// <summary>
        /// Null means not connected, and IsConnected relies on this.
        /// </summary>
        private HttpClient _httpClient;

        public RestConnectionProvider()
        {
        }

        /// <summary>
        /// Does not reconnect, so an existing client keeps its old base address and token until
        /// Connect or Disconnect runs.
        /// </summary>
        public void UseConfiguration(RestConfiguration configuration)
        {
            _configuration = configuration;
        }

        public bool Connect(out string error)
        {
            Logger.Debug("Connecting to FIBU REST API");
            error = string.Empty;
            try
            {

                // Releases any earlier client first, so a repeated Connect starts from a client
                // with no Authorization header.
                Disconnect();
                _httpClient = new HttpClient
                {
                    BaseAddress = new Uri(_configuration.Host + _configuration.ApiVersion)
                };
                Logger.Debug($"Server:{_httpClient.BaseAddress}");
                _loginContent = new FormUrlEncodedContent(_configuration.Parameters);
                Logger.Debug("Getting token");
                HttpResponseMessage response = _httpClient.PostAsync("Token", _loginContent).Result;
                if (response.IsSuccessStatusCode)
                {
                    Logger.Debug("Token got");

                    // A null body or a missing access_token gives an empty token. The header then
                    // becomes "Bearer " and the login still counts as successful.
                    dynamic token = ((dynamic)JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result))?.access_token ?? string.Empty;

                    _httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                    Logger.Debug("Connection successful");
                    return true;
                }

                // A failed login releases the client, so IsConnected is false and later
                // calls retry the login.
                error = string.Format(Resources.RestConnectionProvider_Connect_Verbindungsfehler___0_, $"{response.Content.ReadAsStringAsync().Result} ({response.StatusCode})");
                Disconnect();
                return false;
            }
            catch (Exception ex)
            {
                var message = "REST API Verbindungsfehler:" + ex.Message;
                Logger.Error(ex, message);
                error = message;
                Disconnect();
                return false;
            }
        }

        public void Disconnect()
        {
            _httpClient?.Dispose();
            _httpClient = null;
            _loginContent = null;
        }

        public void Save<T>(string request, T toSave)
        {
            ReconnectIfNeeded();
            // The connection is checked before the null test, so a null object can still trigger a
            // login but sends nothing.
            if (toSave == null)
                return;
            var jsonElements = new StringContent(JsonConvert.SerializeObject(toSave), Encoding.UTF8, "application/json");
            HttpResponseMessage response = _httpClient.PostAsync(request, jsonElements).Result;
            if (response.IsSuccessStatusCode)
            {
                Logger.Debug(" REST POST response successful");
            }
            else
            {
                Logger.Error($"Error REST POST request {request}:{response.StatusCode},{Environment.NewLine}{response.ReasonPhrase}{Environment.NewLine}{response.Content.ReadAsStringAsync().Result}");
                // The exception carries only the reason phrase and status, while the full response
                // body goes to the log.
                throw new ManagedException($"Fehler beim speichern: {response.ReasonPhrase} ({response.StatusCode})");
            }
        }

        public void Delete(string request)
        {
            Logger.Debug(" Calling REST DELETE request " + request);
            ReconnectIfNeeded();
            // If the server rejects the request, the client is kept, so the next call does not log
            // in again.
            HttpResponseMessage response = _httpClient.DeleteAsync(request).Result;

            if (response.IsSuccessStatusCode)
            {
                Logger.Debug(" REST DELETE response successful");
            }
            else
            {
                Logger.Error($"Error REST DELETE request {request}:{response.StatusCode}->{response.Content.ReadAsStringAsync().Result}");
                throw new ManagedException(string.Format(Resources.RestConnectionProvider_Delete_Fehler_beim_löschen___0___1__, response.Content.ReadAsStringAsync().Result, response.StatusCode));
            }
        }

        public T Get<T>(string request)
        {
            Logger.Debug(" Calling REST GET request " + request);
            ReconnectIfNeeded();
            HttpResponseMessage response = _httpClient.GetAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                Logger.Debug(" REST GET response successful");
                var responseContent = response.Content.ReadAsStringAsync().Result;
                // Deserializes the response body into T with Newtonsoft's default settings.
                T objects = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
                Logger.Debug($" Objects of Type {typeof(T)} deserialized");
                return objects;
            }

            // The message holds the response body followed by the status code in brackets.
            throw new ManagedException(string.Format(string.Format(Resources.RestConnectionProvider_TryGet_Response_unsuccessful__0_, $"{response.Content.ReadAsStringAsync().Result}({response.StatusCode})")));
        }

        private bool IsConnected()
        {
            // Only checks that a client exists. An expired token is not detected here and shows up
            // as a failed request.
            return _httpClient != null;
        }

        private void ReconnectIfNeeded()
        {
            if (!IsConnected())
            {
                Logger.Debug(" Not connected, trying to connect");
                string error;
                if (!Connect(out error))
                {
                    Logger.Error(" Unable to connect to REST API:" + error);
                    // Connect has already released the client on failure, so the next call tries
                    // to log in again.
                    throw new ManagedException(string.Format(Resources.RestFibuService_ExecuteFibuAction_Fibu_Verbindungsfehler__0___1_, "REST API:", error));
                }

                Logger.Debug("Connected to REST API");
            }
        }
    }
}

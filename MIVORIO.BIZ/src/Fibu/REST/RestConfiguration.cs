/*
 * Holds the settings for the REST accounting connection. It turns the credentials and flags into
 * the form parameters of an OAuth password grant. Server defaults to empty, Localization to "de",
 * and Host and ApiVersion to a local endpoint and a version path.
 */
using System.Collections.Generic;

namespace MIVORIO.BIZ.Fibu.REST
{
  public class RestConfiguration
  {
    public bool UseSSL { get; set; }
    public bool KeepAlive { get; set; }
    public string Server { get; set; } = string.Empty;
    public string Localization { get; set; } = "de";
    public string Username { get; set; }
    public string Password { get; set; }

    internal List<KeyValuePair<string, string>> Parameters
    {
      get
      {
        // A fresh list is built on each read, so it always reflects the current property values.
        // The booleans are sent as "True" or "False" by bool.ToString.
        return new List<KeyValuePair<string, string>>
               {
                 new KeyValuePair<string, string>("grant_type", "password"),
                 new KeyValuePair<string, string>("username", Username),
                 new KeyValuePair<string, string>("password", Password),
                 new KeyValuePair<string, string>("useSSL", UseSSL.ToString()),
                 new KeyValuePair<string, string>("localization", Localization),
                 new KeyValuePair<string, string>("keep_alive", KeepAlive.ToString()),
               };
      }
    }

    /// <summary>
    /// Host and ApiVersion are kept separately from Server and are only defaults here.
    /// </summary>
    public string Host { get; set; } = "http://localhost:9001";
    public string ApiVersion { get; set; } = "/api/v1/";
  }
}

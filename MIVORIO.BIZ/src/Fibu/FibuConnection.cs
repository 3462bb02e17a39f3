/*
 * Carries a connection handle and its error state. HasError looks only at Error, so a message set
 * without an Error still reads as no error.
 */
using MIVORIO.BIZ.Fibu.REST;

namespace MIVORIO.BIZ.Fibu
{
  public class FibuConnection
  {
    public string ErrorMessage { get; set; }
    public ConnectionError? Error { get; set; }
    public object Handle { get; set; }
    public bool HasError => Error != null;
  }
}

/*
 * Status enum with UNKNOWN at -1, below OK, WARN and ERROR numbered 0 to 2.
 */
namespace MIVORIO.BIZ.Service
{
  public enum BerechungsStatus
  {
    UNKNOWN = -1,
    OK = 0,
    WARN = 1,
    ERROR = 2,
  }
}

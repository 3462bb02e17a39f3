/*
 * Picks the accounting service implementation for a connection type and resolves it through
 * Bootstrapper. The options overload converts the stored connection type and hands it to the enum
 * overload, so both paths share one switch.
 */
using Commons;
using MIVORIO.BIZ.Fibu.API;
using MIVORIO.BIZ.Fibu.Com;
using MIVORIO.BIZ.Fibu.REST;
using MIVORIO.BIZ.ioc;
using System;
using static MIVORIO.BIZ.Optionen;

namespace MIVORIO.BIZ.Fibu
{
  public static class FibuServiceProvider
  {
    public static IFibuService GetFibuService(FibuVerbindungTyp verbindungTyp)
    {
      switch (verbindungTyp)
      {
        case FibuVerbindungTyp.COM:
          return Bootstrapper.GetInstance<DllFibuService>();
        case FibuVerbindungTyp.REST:
          return Bootstrapper.GetInstance<RestFibuService>();
        default:
          throw new ArgumentOutOfRangeException(nameof(verbindungTyp), verbindungTyp, null);
      }
    }

    public static IFibuService GetFibuService(Model.OptionenStru optionen)
    {
      // TopalConnType is cast without a check. A number outside the enum falls through to the
      // default branch and throws ArgumentOutOfRangeException.
      return GetFibuService((FibuVerbindungTyp)optionen.TopalConnType);
    }
  }
}

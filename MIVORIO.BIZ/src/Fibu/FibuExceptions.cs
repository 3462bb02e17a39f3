/*
 * Groups three exception types for the accounting interface under one outer class. Each one builds
 * its message from a resource string and fills in the constructor argument where there is one.
 */
using Commons.Exceptions;
using DevExpress.Xpo;
using MIVORIO.BIZ.Properties;
using System;

namespace MIVORIO.BIZ.Fibu
{
  public class FibuExceptions
  {
    public class FiscalYearNotFoundException : ManagedException
    {
      public FiscalYearNotFoundException(string date) : base(string.Format(Resources.DllFibuService_ExecuteFibuAction_Jahr__0__nicht_gefunden_in_Fibu, date))
      { }
    }

    public class ClientNotFoundException : ManagedException
    {
      /// <summary>
      /// A null clientId shows up as an empty string in the formatted message.
      /// </summary>
      public ClientNotFoundException(Guid? clientId) : base(string.Format(Resources.RestConnectionProvider_Connect_Fibu_Client__0__nicht_gefunden, clientId))
      { }
    }

    public class FibuInterfaceInactiveException : ManagedException
    {
      public FibuInterfaceInactiveException() : base(Resources.DllFibuService_ExecuteFibuAction_Fibu_interface_inactive)
      { }
    }
  }
}

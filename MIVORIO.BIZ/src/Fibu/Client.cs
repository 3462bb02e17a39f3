/*
 * Plain data object for one accounting client. FiscalYears starts as an empty list rather than
 * null, and ToString shows only the name.
 */
using MIVORIO.BIZ.Fibu.API;
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Fibu
{
  public class Client : API.IClient
  {
    public int ID { get; set; }
    public Guid? GUID { get; set; }
    public string Name { get; set; }
    public List<IFiscalYear> FiscalYears { get; set; } = new List<IFiscalYear>();

    public override string ToString()
    {
      return Name;
    }
  }
}

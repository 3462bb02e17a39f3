/*
 * Read-only view of an accounting client: its ID, an optional GUID, a name and its fiscal years;
 * only ID is settable.
 */
namespace MIVORIO.BIZ.Fibu.API
{
    using System;
    using System.Collections.Generic;

    public interface IClient
    {
        int ID { get; set; }
        Guid? GUID { get; }
        string Name { get; }
        List<IFiscalYear> FiscalYears { get; }
    }
}

/*
 * AHV table rows, plus fetching the rows that belong to one insurance history.
 */
using System.Collections.Generic;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IDynAhvService : IModelService<IDynAhv>
    {
        List<IDynAhv> GetByHistory(IVersicherungHistory history);
    }
}

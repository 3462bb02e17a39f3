/*
 * Coded values of insurance histories: either all values of one history, or the single value with
 * a given code number.
 */
using System.Collections.Generic;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IVersDataService : IModelService<IVersicherungData>
    {
        List<IVersicherungData> GetByHistory(IVersicherungHistory history);
        IVersicherungData Get(IVersicherungHistory history, int codeNr);
    }
}

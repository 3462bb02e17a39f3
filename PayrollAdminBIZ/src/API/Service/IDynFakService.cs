/*
 * FAK table rows of an insurance history. It also gives the tariff for an allowance type, child
 * number and age, and that tariff may be null.
 */
using System.Collections.Generic;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IDynFakService : IModelService<IDynFak>
    {
        List<IDynFak> GetByHistory(IVersicherungHistory history);
        double? GetFakTarif(IVersicherungHistory history, int zulagenArt, int kinderNr, int age);
    }
}

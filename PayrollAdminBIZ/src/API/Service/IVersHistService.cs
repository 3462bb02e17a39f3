/*
 * Insurance histories, plus finding the history of a type and canton that is in force on a date.
 */
using System;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service.Enums;

namespace PayrollAdminBIZ.API.Service
{
    public interface IVersHistService : IModelService<IVersicherungHistory>
    {
        IVersicherungHistory GetHistory(VersicherungTyp typ, string canton, DateTime date);
    }
}

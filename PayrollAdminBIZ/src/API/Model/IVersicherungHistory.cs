using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Service.Enums;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// A dated history of an insurance.
    /// </summary>
    public interface IVersicherungHistory : IModel
    {
        VersicherungTyp Typ { get; set; }
        string Canton { get; set; }
        DateTime Von { get; set; }
    }
}

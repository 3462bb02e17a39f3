using System;
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// A dated history of an insurance.
    /// </summary>
    public interface IVersicherungHistory : IModel
    {

    }
}

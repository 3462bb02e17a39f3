/*
 * Contract for one value of an insurance history, identified within that history by CodeNr.
 * IVersDataService.Get takes a history and a code number to find one.
 */
using System;
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// One coded value of an insurance history.
    /// </summary>
    public interface IVersicherungData : IModel
    {
        /// <summary>
        /// Nullable, so a code can exist without a value.
        /// </summary>
        double? Value { get; set; }
        /// <summary>
        /// From and To are both nullable, so either end of the range may be open.
        /// </summary>
        DateTime? From { get; set; }
        DateTime? To { get; set; }
        bool Archived { get; set; }
        string Pg { get; set; }
        /// <summary>
        /// Id of the owning history, kept as a plain int.
        /// </summary>
        int VersicherungHistory { get; set; }
        int CodeNr { get; set; }
        string Comment0 { get; set; }
        string Comment1 { get; set; }
        string Comment2 { get; set; }
        string Comment3 { get; set; }
        string Description0 { get; set; }
        string Description1 { get; set; }
        string Description2 { get; set; }
        string Description3 { get; set; }
    }
}

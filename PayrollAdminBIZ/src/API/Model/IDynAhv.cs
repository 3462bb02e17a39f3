/*
 * Contract for one numbered row (Zeile) of an AHV contribution table. Each row has a code, four
 * description texts, the LohnAb and LohnBis values, four rate values, four remarks and an archive
 * flag.
 */
using System;
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// One row of the AHV contribution table of an insurance history.
    /// </summary>
    public interface IDynAhv : IModel
    {
        /// <summary>
        /// Id of the insurance history the row belongs to, kept as a plain int.
        /// </summary>
        int VersicherungHistory { get; set; }
        int Zeile { get; set; }
        string Code { get; set; }
        string Bezeichnung0 { get; set; }
        string Bezeichnung1 { get; set; }
        string Bezeichnung2 { get; set; }
        string Bezeichnung3 { get; set; }
        double LohnAb { get; set; }
        double LohnBis { get; set; }
        double AnM { get; set; }
        double AnW { get; set; }
        double AgM { get; set; }
        double AgW { get; set; }
        string Bemerkung0 { get; set; }
        string Bemerkung1 { get; set; }
        string Bemerkung2 { get; set; }
        string Bemerkung3 { get; set; }
        bool Archived { get; set; }
    }
}

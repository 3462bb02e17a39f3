using System;
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// One row of the family allowance (FAK) table of an insurance history.
    /// </summary>
    public interface IDynFak : IModel
    {
        int VersicherungHistory { get; set; }
        int? Zeile { get; set; }
        int ZulagenArt { get; set; }
        int? OperatorVon { get; set; }
        int? OperatorBis { get; set; }
        int? VonAlter { get; set; }
        int? BisAlter { get; set; }
        int? VonKinder { get; set; }
        int? BisKinder { get; set; }
        double? MonatsAnsatz { get; set; }
        double? StundenAnsatz { get; set; }
        double? TagesAnsatz { get; set; }
    }
}

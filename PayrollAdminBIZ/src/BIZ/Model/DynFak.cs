/*
 * One row under a VersicherungHistory entry for a given ZulagenArt. It holds optional Von and Bis
 * bounds for Alter and Kinder, two optional operator codes, and optional MonatsAnsatz,
 * StundenAnsatz and TagesAnsatz values.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class DynFak : IDynFak
    {

        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public int VersicherungHistory { get; set; }
        public int? Zeile { get; set; }
        public int ZulagenArt { get; set; }

        public int? OperatorVon { get; set; }
        public int? OperatorBis { get; set; }

        public int? VonAlter { get; set; }
        public int? BisAlter { get; set; }

        public int? VonKinder { get; set; }
        public int? BisKinder { get; set; }

        public double? MonatsAnsatz { get; set; }
        public double? StundenAnsatz { get; set; }
        public double? TagesAnsatz { get; set; }

        /// <summary>
        /// Zeile is nullable and prints as empty text when null, so Id 4, a null Zeile and
        /// ZulagenArt 2 give DynFak[Id:4, Zeile:, ZulagenArt:2].
        /// </summary>
        public override string ToString()
        {
            return String.Format("DynFak[Id:{0}, Zeile:{1}, ZulagenArt:{2}]", Id, Zeile, ZulagenArt);
        }
    }
}

/*
 * What one salary declaration reports: the period (Date; VorJahrDate is the same period one year earlier), the
 * request's id, language and test flag, the predecessor declaration it replaces (ErsatzMeldung), the sections
 * chosen (Is…Selected) and the filters on department, place, wage status and canton that narrow the salaries.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.SwissDecXml
{
    public class SwissdecXmlInputParams
    {
        public IRange<DateTime> Date { get; set; }

        public IRange<DateTime> VorJahrDate => Date.PrevYear();

        public string RequestID { get; set; }

        public Language Language { get; set; }

        public bool Is4Test { get; set; }

        /// <summary>
        /// The declaration id of the accepted declaration that this one replaces; empty for none.
        /// </summary>
        public string ErsatzMeldung { get; set; }

        public bool IsAHVSelected { get; set; }

        public bool IsAHVEintrittAustrittSelected { get; set; }

        public bool IsFAKSelected { get; set; }

        public bool IsKTGSelected { get; set; }

        public bool IsQSTSelected { get; set; }

        public bool IsUVGSelected { get; set; }

        public bool IsUVGZSelected { get; set; }

        public bool IsStatisticSelected { get; set; }

        public bool IsSteuerSelected { get; set; }

        /// <summary>
        /// Short name of the canton whose FAK salaries alone are reported; empty for all cantons.
        /// </summary>
        public string Kanton { get; set; }

        public int? AbteilungKey { get; set; }

        public int? PlzOrtKey { get; set; }

        public int? LohnstatusNr { get; set; }

        public bool StellenpensumUnterdrücken { get; set; }

        public bool KeineQuellensteuerQuittung { get; set; }
    }
}

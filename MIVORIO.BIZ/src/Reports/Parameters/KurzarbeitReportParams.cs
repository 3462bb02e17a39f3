/*
 * Carries report filter values behind IReportParams: Lohnlauf starts at 0, the nullable keys and
 * the MitarbeiterSelection list start as null, and Language keeps its type's default, so any field
 * a caller leaves unset keeps these values.
 */
using Commons;
using Commons.API;
using System.Collections.Generic;

namespace MIVORIO.Biz.Reports.Parameters
{
    public class KurzarbeitReportParams : IReportParams
    {
        public int Lohnlauf
        {
            get; set;
        } = 0;
        public int? LohnstatusNr
        {
            get; set;
        } = null;
        public int? PlzOrtKey
        {
            get; set;
        } = null;
        public int? AbteilungKey
        {
            get; set;
        } = null;
        public List<int> MitarbeiterSelection
        {
            get; set;
        } = null;

        public Language Language { get; set; }
    }
}

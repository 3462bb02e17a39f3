/*
 * Mutable ELM status record holding declaration, request, response and status-exchange IDs, a
 * status, and transmission and validity dates. It also keeps the request and response objects and
 * the original XML as strings, plus MAKeys, test and ErsatzMeldung flags, FKLohnLauf, version and
 * period.
 */
using System;

namespace MIVORIO.BIZ.Model.API
{
    public interface IElmStatusModel {
        int Id { get; set; }
        string Name { get; set; }
        string DeclarationsId { get; set; }
        string RequestId { get; set; }
        string ResponseId { get; set; }
        string StatusReqId { get; set; }
        string StatusResId { get; set; }
        string Status { get; set; }
        DateTime TransmissionDate { get; set; }
        DateTime GueltigBis { get; set; }
        string SalaryResponseObj { get; set; }
        string SalaryRequestObj { get; set; }
        string MAKeys { get; set; }
        bool TestCase { get; set; }
        bool ErsatzMeldung { get; set; }
        string OrgXML { get; set; }
        int FKLohnLauf { get; set; }
        string ElmVersion { get; set; }
        string Period { get; set; }
        /// <summary>
        /// BVGDate is the only nullable date; TransmissionDate and GueltigBis must always carry a
        /// value.
        /// </summary>
        DateTime? BVGDate { get; set; }
    }
}

/*
 * Holds the state of one ELM transmission as read from a sal_ELMStatus row: identifiers of the
 * request and response, status text, dates, the stored request and response objects, and flags.
 * Most text fields are trimmed on the way in. Results is a separate list that the row constructor
 * leaves empty. ElmResultModel reads BVGDate and Period from this model to work out its year.
 */
using System;
using System.Collections.Generic;
using Commons.API.i18n;
using Payroll.Model;
using Commons;
using Commons.API;
using MIVORIO.BIZ.Model.API;
using MIVORIO.BIZ.Dao;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class ElmStatusModel : ModelBase<Int32>, IElmStatusModel
    {
        /// <summary>
        /// Overrides the base Id with a plain settable value that the row constructor fills with
        /// Key_ELMStatus.
        /// </summary>
        public override Int32 Id { get; set; }
        public String Name { get; set; }
        public String DeclarationsId { get; set; }
        public String RequestId { get; set; }
        public String ResponseId { get; set; }
        public String StatusReqId { get; set; }
        public String StatusResId { get; set; }
        public String Status { get; set; }
        public DateTime TransmissionDate { get; set; }
        public DateTime GueltigBis { get; set; }
        public String SalaryResponseObj { get; set; }
        public String SalaryRequestObj { get; set; }
        public String MAKeys { get; set; }
        public Boolean TestCase { get; set; }
        public Boolean ErsatzMeldung { get; set; }
        public String OrgXML { get; set; }
        public Int32 FKLohnLauf { get; set; }
        public String ElmVersion { get; set; }
        public DateTime? BVGDate { get; set; }
        public String Period { get; set; }
        public Boolean JobFinished { get; set; }
        public Int32 VersicherungsTyp { get; set; }

        /// <summary>
        /// A public field, not a property, initialised to an empty list so that results can be
        /// added at once.
        /// </summary>
        public IList<ElmResultModel> Results = [];

        public ElmStatusModel() { }

        public ElmStatusModel(sal_ELMStatus source)
        {
            // A null row leaves every property at its default, such as null strings and
            // DateTime.MinValue.
            if (source is null)
            {
                return;
            }

            Id = source.Key_ELMStatus;
            Name = source.Name.SecureTrim();
            DeclarationsId = source.Declarations_ID.SecureTrim();
            RequestId = source.Request_ID.SecureTrim();
            ResponseId = source.Response_ID.SecureTrim();
            StatusReqId = source.StatusReq_ID.SecureTrim();
            StatusResId = source.StatusRes_ID.SecureTrim();
            Status = source.Status.SecureTrim();
            TransmissionDate = source.TransmissionDate;
            GueltigBis = source.Gueltig_bis;
            SalaryRequestObj = source.SalaryRequestObj.SecureTrim();
            SalaryResponseObj = source.SalaryResponseObj.SecureTrim();
            MAKeys = source.MAKeys.SecureTrim();
            TestCase = source.TestCase;
            ErsatzMeldung = source.ErsatzMeldung;
            OrgXML = source.OrgXML.SecureTrim();
            FKLohnLauf = source.FK_LohnLauf;
            ElmVersion = source.ElmVersion.SecureTrim();
            BVGDate = source.BVGDate;
            // Period is the only text copied without trimming. Year in ElmResultModel strips
            // spaces itself before it parses.
            Period = source.Period;
            JobFinished = source.JobFinished;
            VersicherungsTyp = source.VersicherungsTyp;
        }
    }
}

/*
 * One employee's entry of a publishing (sal_publishing_data), as PublishingDataDao reads and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// One entry of a publishing: the Publishing header is held as an object reference, while
    /// FkMitarbeiter and FkPublishedReportId are bare int keys.
    /// </summary>
    public class PublishingData : ModelBase<int>, IPublishingData
    {
        public override int Id { get; set; }
        public int FkMitarbeiter { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// HasReportData and Errors are set independently; nothing here clears one when the other
        /// is set.
        /// </summary>
        public bool HasReportData { get; set; }
        public string Errors { get; set; }
        public Publishing Publishing { get; set; }
        public int FkPublishedReportId { get; set; }
    }
}

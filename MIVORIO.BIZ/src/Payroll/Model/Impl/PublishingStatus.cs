/*
 * The delivery state of one publishing entry on one channel (sal_publishing_status), as PublishingStatusDao
 * reads and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class PublishingStatus : ModelBase<int>, IPublishingStatus
    {
        public override int Id { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string Errors { get; set; }
        public string EPostId { get; set; }
        public bool Published { get; set; }
        public int PublishingType { get; set; }
        public IPublishingData PublishingData { get; set; }
    }
}

/*
 * The output settings of one report type on one channel (sal_publishing_profile), as PublishingProfileDao
 * reads and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class PublishingProfile : ModelBase<int>, IPublishingProfile
    {
        public override int Id { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string FileName { get; set; }
        public int ReportType { get; set; }
        public string Printer { get; set; }
        public string Dir { get; set; }
        public int PublishingType { get; set; }
        public string RootDir { get; set; }
    }
}

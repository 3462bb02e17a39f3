/*
 * The delivery state of one publishing entry on one channel (sal_publishing_status).
 */
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IPublishingStatus : IModel<int>
    {
        int PublishingType { get; set; }
    }
}

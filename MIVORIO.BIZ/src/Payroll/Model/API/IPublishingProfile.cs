/*
 * The output settings of one report type on one channel (sal_publishing_profile).
 */
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IPublishingProfile : IModel<int>
    {
    }
}

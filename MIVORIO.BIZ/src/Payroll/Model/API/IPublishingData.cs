/*
 * One employee's entry of a publishing (sal_publishing_data), as the publishing DAOs hand it out.
 */
using MIVORIO.BIZ.Dao;
using Payroll.Model.Impl;

namespace Payroll.Model.API
{
    public interface IPublishingData : IModel<int>
    {
        int FkMitarbeiter { get; set; }
        string Errors { get; set; }
        Publishing Publishing { get; set; }
    }
}

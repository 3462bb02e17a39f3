/*
 * The trust company or branch that acts for the company (sal_firma.treuhand*), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class CompanyDelegate : ICompanyDelegate
    {
        public string Name { get; set; }
        public string AdditionaInfo { get; set; }
        public IAddress Address { get; set; }
        public string UID { get; set; }
        public string TrustOrFilial { get; set; }
    }
}

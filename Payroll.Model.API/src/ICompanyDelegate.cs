/*
 * Describes a company delegate with name, extra info, address, UID and a trust-or-filial text.
 */
namespace Payroll.Model.API
{
    public interface ICompanyDelegate
    {       
        string Name { get; set; }
        string AdditionaInfo { get; set; }
        IAddress Address { get; set; }
        string UID { get; set; }
        string TrustOrFilial { get; set; }
    }
}

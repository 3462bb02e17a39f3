/*
 * Describes a postal address: a typed kind, street lines and a shared locality object.
 */
using Commons;

namespace Payroll.Model.API
{
    public interface IAddress
    {
        AdressTyp AdressType { get; set; }
        string Street { get; set; }
        string AdditionalText { get; set; }        
        ILocality Locality { get; set; }
    }
}

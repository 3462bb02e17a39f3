/*
 * An address with its locality, as the model converters and QstFilialeDao build it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class Address : IAddress
    {
        public AdressTyp AdressType { get; set; }
        public string Street { get; set; }
        public string AdditionalText { get; set; }
        public ILocality Locality { get; set; }
    }
}

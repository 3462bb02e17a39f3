/*
 * The party a transfer is paid to: its name and structured postal address.
 */
namespace Payroll.Iso20022Service.Model
{
    public class Receiver
    {
        public string Name { get; set; }
        public string StreetName { get; set; }
        public string StreetNumber { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }

        /// <summary>
        /// ISO 3166 alpha-2 code, e.g. "CH".
        /// </summary>
        public string CountryCode { get; set; }
    }
}

using MIVORIO.BIZ.Iso20022_2025;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>Country codes of a payment: those .NET knows, then the ISO 3166 list with Kosovo added.</summary>
    public class CountryCodeTests
    {
        [Fact]
        public void AcceptsKnownAndListedCodesAndRefusesOthers()
        {
            Assert.True(CultureInfoValidator.ValidateIsoCountryCode2("CH"));
            Assert.True(CultureInfoValidator.ValidateIsoCountryCode2("XK"));
            Assert.False(CultureInfoValidator.ValidateIsoCountryCode2("ch"));
            Assert.False(CultureInfoValidator.ValidateIsoCountryCode2("QQ"));
        }
    }
}

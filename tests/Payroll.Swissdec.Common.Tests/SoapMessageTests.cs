/*
 * Checks SoapMessage reading. An envelope built in code, with a namespaced payload in its body,
 * keeps its header, body and payload when serialised and read back. An envelope without a header
 * reads back with a null SoapHead but still has a body.
 */
using Payroll.Swissdec.Common;
using Xunit;

namespace Payroll.Swissdec.Common.Tests
{
    public class SoapMessageTests
    {
        [Fact]
        public void EnvelopeRoundTripKeepsHeaderAndBody()
        {
            var message = new SoapMessage();
            // The payload has its own prefix and namespace, so the checks below compare LocalName
            // rather than the prefixed name.
            var payload = message.CreateElement("ns", "DeclareSalary", "http://www.swissdec.ch/schema/sd/20200220/SalaryDeclarationServiceTypes");
            payload.InnerText = "42";
            message.SoapBody.AppendChild(payload);

            var read = SoapMessage.CreateFromString(message.OuterXml);

            Assert.NotNull(read.SoapHead);
            Assert.Equal("Body", read.SoapBody.LocalName);
            Assert.Equal("42", read.SoapBody.FirstChild.InnerText);
            Assert.Equal("DeclareSalary", read.SoapBody.FirstChild.LocalName);
        }

        [Fact]
        public void EnvelopeWithoutHeaderHasNoHead()
        {
            var read = SoapMessage.CreateFromString(
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body/></soap:Envelope>");

            Assert.Null(read.SoapHead);
            Assert.NotNull(read.SoapBody);
        }
    }
}

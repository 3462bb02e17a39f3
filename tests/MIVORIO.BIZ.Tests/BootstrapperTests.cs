using System;
using MIVORIO.BIZ.ioc;
using Payroll.EmailService.API;
using Payroll.EmailService.TemplateEngine;
using Payroll.LicenseService.API;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    public interface INothingRegistersThis { }

    /// <summary>
    /// The BIZ container as the code hands it out: the registries of the other parts are joined, and a type that
    /// nothing registers is refused rather than returned as null.
    /// </summary>
    public class BootstrapperTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void HandsOutTheServicesOfThePartRegistriesAndRefusesAnUnregisteredType()
        {
            Assert.IsType<TemplateServiceProvider>(Bootstrapper.GetInstance<ITemplateServiceProvider>());
            Assert.IsType<LicenseManagerV2>(Bootstrapper.GetInstance<ILicenseManagerV2>());

            var error = Assert.Throws<Exception>(() => Bootstrapper.GetInstance<INothingRegistersThis>());
            Assert.Contains(nameof(INothingRegistersThis), error.Message);
        }
    }
}

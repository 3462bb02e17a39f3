/*
 * Saves a company with only a name and expects no client licence, zero licensed persons and no
 * expiry date. The assembly attribute turns off parallel runs for every test class in this
 * assembly.
 */
using System.Linq;
using Payroll.LicenseService.Enums;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Xunit;

// The test classes share the bootstrapper's one connection provider, so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PayrollAdminBIZ.Tests
{
    public class CompanyLicenseTests : IClassFixture<MasterDbFixture>
    {
        public CompanyLicenseTests(MasterDbFixture fixture) { }

        [Fact]
        public void CompanyWithoutVerifiableLicenceIsRefused()
        {
            var companies = Bootstrapper.GetInstance<ICompanyService>();
            var company = companies.New();
            company.Name = "Muster AG";
            companies.Save(company);

            // Picked by id, so other companies in the shared database do not matter.
            var read = companies.GetAll().Single(c => c.Id == company.Id);
            Assert.Equal(LicenseStatus.NoClientLicense, read.LicenseStatus);
            Assert.Equal(0, read.LicensePersonNumber);
            Assert.Null(read.LicenseValidUntil);
        }
    }
}

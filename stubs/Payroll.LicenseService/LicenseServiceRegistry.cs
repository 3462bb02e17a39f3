// Stand-in for the registry of the licence library (Payroll.LicenseService.IOC.LicenseServiceRegistry), which 004's
// container adds: it hands out the library's licence manager, which refuses every licence (see LicenseManagerV2.cs).
using Payroll.LicenseService.API;
using StructureMap;

namespace Payroll.LicenseService.IOC
{
    public class LicenseServiceRegistry : Registry
    {
        public LicenseServiceRegistry()
        {
            For<ILicenseManagerV2>().Use<LicenseManagerV2>();
        }
    }
}

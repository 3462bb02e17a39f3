// Stand-in for the licence manager of the licence library (Payroll.LicenseService.API.ILicenseManagerV2). The licence
// format and its keys are not in the repository, so no stored licence can be verified: without one the answer is
// NoClientLicense, with one ServiceUnreachable (the library that could check it is not here). It never returns a model.
using Payroll.LicenseService.Enums;
using Payroll.LicenseService.Model;

namespace Payroll.LicenseService.API
{
    public interface ILicenseManagerV2
    {
        (LicenseModel, LicenseStatus) ReadLicense(byte[] license);
    }

    public class LicenseManagerV2 : ILicenseManagerV2
    {
        public (LicenseModel, LicenseStatus) ReadLicense(byte[] license) =>
            (null, license == null || license.Length == 0 ? LicenseStatus.NoClientLicense : LicenseStatus.ServiceUnreachable);
    }
}

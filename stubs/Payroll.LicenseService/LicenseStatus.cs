// Stand-in for Payroll.LicenseService.Enums.LicenseStatus of the licence library: the states 004 (Mitarbeiter.2.cs,
// Service/LicenseService.cs) names, in the order they appear there; no number is given anywhere and none is stored.
namespace Payroll.LicenseService.Enums
{
    public enum LicenseStatus
    {
        LicenseOk,
        TestExtended,
        ServiceUnreachable,
        NoClientLicense,
        TestExpired,
        INVALID
    }
}

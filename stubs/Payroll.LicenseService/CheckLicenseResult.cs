// Stand-in for CheckLicenseResult of the licence library (Payroll.LicenseService): the outcome of a licence check that
// 004's Service/LicenseService builds. This stand-in verifies no licence, so even the success result refuses with
// ServiceUnreachable (the library that could check a licence is not here).
using System;
using Payroll.LicenseService.Enums;

namespace Payroll.LicenseService
{
    public class CheckLicenseResult
    {
        private const string NotVerifiable = "Die Lizenz kann nicht geprüft werden: der Lizenzdienst ist nicht vorhanden.";

        public LicenseStatus Status { get; private set; }
        public string Error { get; private set; }
        public Exception Exception { get; private set; }

        public static CheckLicenseResult CreateErrorResult(LicenseStatus status, string error, Exception exception) =>
            new CheckLicenseResult { Status = status, Error = error, Exception = exception };

        public static CheckLicenseResult CreateSuccessResult() =>
            CreateErrorResult(LicenseStatus.ServiceUnreachable, NotVerifiable, null);
    }
}

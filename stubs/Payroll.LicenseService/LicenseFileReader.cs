// Stand-in for the licence file reader and converter of the licence library (Payroll.LicenseService.LicenseConverter,
// Payroll.LicenseService.Readers.LicenseFileReader). The file's name, format and keys are not in the repository, so the
// reader reads no licence and always answers with an error; the converter has no format to write.
using System;
using Commons.API.Service;
using Payroll.LicenseService.Model;

namespace Payroll.LicenseService
{
    public class LicenseConverter
    {
        public byte[] WriteLicenseBytes(LicenseModel license) =>
            throw new NotSupportedException("The licence format of Payroll.LicenseService is not in the repository.");
    }
}

namespace Payroll.LicenseService.Readers
{
    public class LicenseReadError
    {
        public string ErrorType { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class LicenseReadResult
    {
        public bool IsSuccess => Error == null;
        public LicenseModel Result { get; set; }
        public LicenseReadError Error { get; set; }
    }

    public class LicenseFileReader
    {
        private readonly IAppInfoService _appInfo;

        public LicenseFileReader(LicenseConverter converter, IAppInfoService appInfo)
        {
            _appInfo = appInfo;
        }

        public LicenseReadResult ReadLicense() => new LicenseReadResult
        {
            Error = new LicenseReadError
            {
                ErrorType = "NotVerifiable",
                ErrorMessage = "No licence file under " + _appInfo.AppDataDir + " can be read: its format and keys are not in the repository."
            }
        };
    }
}

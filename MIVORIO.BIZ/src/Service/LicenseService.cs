/*
 * Resolves the license for a client database catalog in two lookups: first the client by catalog
 * name, then the company whose Id equals the client's CompanyId. The result is a tuple of that
 * company and a CheckLicenseResult. If either lookup finds nothing, the company slot is null and
 * the result is an INVALID error carrying a localized message with the catalog name; otherwise the
 * result is a success.
 */
using System.Linq;
using Commons.API.Model;
using DevExpress.Xpo;
using MunicipalityService;
using NLog;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Exceptions;
using MIVORIO.BIZ.Properties;
using Payroll.LicenseService;
using Payroll.LicenseService.Enums;
using PayrollAdminBIZ.API.Model;

namespace MIVORIO.BIZ.Service
{
    public class LicenseService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both services are resolved from the Bootstrapper container when the object is built, not
        /// injected, so the container must be set up before the first LicenseService is created.
        /// </summary>
        private readonly ICompanyService _companyService = Bootstrapper.GetInstance<ICompanyService>();
        private readonly IClientService _clientService = Bootstrapper.GetInstance<IClientService>();

        public (ICompany, CheckLicenseResult) GetLicense(string clientCatalog)
        {
            Logger.Debug("Getting client for catalog '" + clientCatalog + "')");
            var client = _clientService.ByCatalogName(clientCatalog);

            // An unknown catalog ends the lookup here with an INVALID result, so the company
            // lookup is never reached.
            if (client == null)
            {
                Logger.Warn("No client found with catalog '" + clientCatalog + "')");

                return (
                    null,
                    CheckLicenseResult.CreateErrorResult(
                        LicenseStatus.INVALID,
                        string.Format(Resources.LicenseService_GetLicense_Mandant___0___nicht_gefunden, clientCatalog),
                        null
                    )
                );
            }


            Logger.Debug("Getting license for catalog '" + clientCatalog + "')");

            // Every company is fetched and then searched in memory for the first one whose Id
            // matches the client's CompanyId.
            var license = _companyService.GetAll().FirstOrDefault(x => x.Id == client.CompanyId);

            if (license == null)
            {
                Logger.Warn("No license found for catalog '" + clientCatalog + "')");

                return (
                    null,
                    CheckLicenseResult.CreateErrorResult(
                        LicenseStatus.INVALID,
                        string.Format(Resources.LicenseService_GetLicense_Mandant___0___ist_keiner_Lizenz_zugeordnet,
                            clientCatalog),
                        null
                    )
                );
            }

            // The success result carries no message, and the caller reads the license data from
            // the company in the tuple.
            return (
                license,
                CheckLicenseResult.CreateSuccessResult()
            );
        }
    }
}

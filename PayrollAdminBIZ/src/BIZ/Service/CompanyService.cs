/*
 * Maps company records from the Afp database to ICompany models and back, adding license data
 * decoded by the injected license manager. Read methods get a session from the connection provider
 * and go through the base service's GetModel/GetModels helpers. Save and Delete use the provider's
 * current session instead. When a stored company has no license bytes, MdoToModel falls back to
 * reading a license file before decoding.
 */
using ADM.DAL.Mdo;
using Commons;
using Commons.API.DAL;
using Commons.API.Service;
using Commons.Service;
using NLog;
using Payroll.LicenseService;
using Payroll.LicenseService.API;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class CompanyService : BaseModelService<AdmCompany, ICompany>, ICompanyService
    {
        private readonly ILicenseManagerV2 _licenseManager;
        public CompanyService(IConnectionProvider provider, ICompanyDao dao, ILicenseManagerV2 licenseManager) : base(provider, dao)
        {
            _licenseManager = licenseManager;
        }

        /// <summary>
        /// A null mdo leaves the model untouched. Besides the base mapping, only Name and the three
        /// license fields are set.
        /// </summary>
        public override void MdoToModel(AdmCompany mdo, ICompany model)
        {
            if (mdo == null)
            {
                return;
            }
            base.MdoToModel(mdo, model);
            model.Name = mdo.Name;
            if (mdo.License == null)
            {
                // The fallback bytes are assigned to mdo.License itself, so they stay on the
                // record object. They are null when the file read fails.
                mdo.License = ReadOldLicense();

            }
            // Without a decoded license the person count becomes 0 and valid-until becomes null,
            // while the status still comes from the manager.
            var (licenseModel, licenseStatus) = _licenseManager.ReadLicense(mdo.License);
            model.LicenseStatus = licenseStatus; 
            model.LicensePersonNumber = licenseModel?.AnzahlPersonen ?? 0;
            model.LicenseValidUntil = licenseModel?.GueltigBis;

        }

        /// <summary>
        /// Reads the license through LicenseFileReader and re-encodes it with the same
        /// LicenseConverter into the byte form stored on the record. On failure it logs the error
        /// type and message and returns null.
        /// </summary>
        private static byte[] ReadOldLicense()
        {
            Logger.Error($"Reading old license");
            var licenseConverter = new LicenseConverter();
            var bmgr = new Payroll.LicenseService.Readers.LicenseFileReader(licenseConverter, new AppInfoService());
            var res = bmgr.ReadLicense();
            if (res.IsSuccess)
            {
                return licenseConverter.WriteLicenseBytes(res.Result);
            }
            Logger.Error($"Error reading old license:{res.Error.ErrorType}:{res.Error.ErrorMessage}");
            return null;
        }

        /// <summary>
        /// Beyond the base mapping, only Name is written back, and license data is never copied
        /// from the model.
        /// </summary>
        public override void ModelToMdo(ICompany model, AdmCompany mdo)
        {
            if (model == null)
            {
                return;
            }
            base.ModelToMdo(model, mdo);
            mdo.Name = model.Name;
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Rows without an Id are skipped and the rest are ordered ascending, so the lowest Id
        /// wins. Returns null when none exist.
        /// </summary>
        public ICompany GetDefault()
        {
            return GetModels(ConnectionProvider.GetSession(Database.Afp))
                .Where(x => x.Id.HasValue)
                .OrderBy(x => x.Id)
                .FirstOrDefault();
        }

        public ICompany Get(int key)
        {
            return GetModel(ConnectionProvider.GetSession(Database.Afp), key);
        }


        public List<ICompany> GetAll()
        {
            return GetModels(ConnectionProvider.GetSession(Database.Afp));
        }

        public Task<ICompany> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(Database.Afp), key, cancellationToken);
        }

        public Task<List<ICompany>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(Database.Afp), cancellationToken);
        }

        public void Save(ICompany t)
        {
            // Unlike the read methods, which call GetSession, Save and Delete pass the provider's
            // current session.
            Logger.Debug($"Saving  {typeof(ICompany)} {t}");

            Save(ConnectionProvider.GetCurrentSession(Database.Afp), t);
        }

        public void Delete(ICompany t)
        {
            Logger.Debug($"Deleting  {typeof(ICompany)} {t}");

            Delete(ConnectionProvider.GetCurrentSession(Database.Afp), t);
        }

        public override ICompany New()
        {
            return new Company();
        }
    }
}

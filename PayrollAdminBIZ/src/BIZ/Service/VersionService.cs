/*
 * Loads and stores version records and converts the version text stored in the record to and from
 * System.Version in the model. Reads take a session from GetSession and Save and Delete use
 * GetCurrentSession, with each call delegated to the shared base service. New returns
 * MasterVersion as the concrete model type for IVersion.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.Service;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class VersionService : BaseModelService<AdmVersion, IVersion>, IVersionService
    {
        public VersionService(IConnectionProvider provider, IVersionDao dao):base(provider,dao)
        {   
        }

        public override void MdoToModel(AdmVersion mdo, IVersion model)
        {
            // A null record leaves the model unchanged.
            if (mdo == null)
            {
                return;
            }

            base.MdoToModel(mdo, model);
            // Version.Parse needs two to four numeric parts, so "3.5.2" becomes 3.5.2. Null text
            // throws ArgumentNullException and malformed text throws as well.
            model.Version = System.Version.Parse(mdo.Version);
            model.Description = mdo.Description;
        }

        public override void ModelToMdo(IVersion model, AdmVersion mdo)
        {
            // A null model leaves the record unchanged.
            if (model == null)
            {
                return;
            }

            base.ModelToMdo(model, mdo);
            // ToString writes only the parts that are set, so 3.5.2 round-trips as "3.5.2". A null
            // model.Version throws here.
            mdo.Version = model.Version.ToString();
            mdo.Description = model.Description;
        }

        public override IVersion New()
        {
            return new MasterVersion();
        }

        protected IVersionDao GetDao()
        {
            // The constructor passes an IVersionDao to the base constructor, which is what this
            // cast relies on.
            return (IVersionDao)Dao;
        }


        public IVersion Get(int key)
        {
            Logger.Debug(string.Format("Get {0} by Id:{1}", typeof(IVersion), key));
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IVersion> GetAll()
        {
            Logger.Debug(string.Format("Get all  {0}", typeof(IVersion)));
            return GetModels(ConnectionProvider.GetSession());
        }

        public Task<IVersion> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);
        }

        public Task<List<IVersion>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        public void Save(IVersion version)
        {
            Logger.Debug(string.Format("Saving  {0} {1}", typeof(IVersion), version));
            Save(ConnectionProvider.GetCurrentSession(), version);
        }

        public void Delete(IVersion version)
        {
            Logger.Debug(string.Format("Deleting  {0} {1}", typeof(IVersion), version));
            Delete(ConnectionProvider.GetCurrentSession(), version);
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}

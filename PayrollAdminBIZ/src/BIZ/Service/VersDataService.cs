/*
 * Maps AdmVersData records to IVersicherungData models: code-numbered values with a date range,
 * comments and descriptions that belong to an insurance history. It extends BaseModelService with
 * lookup, list, save and delete, an archive toggle, and in-memory queries by history. On reading,
 * string fields are trimmed with Utils.SecureTrim. On writing, they are stored as the model holds
 * them. Get(history, codeNr) matches the IVersDataService signature that DynFakService.GetRowData
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Service;
using Commons.Service;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;

namespace PayrollAdminBIZ.BIZ.Service {
    internal class VersDataService : BaseModelService<AdmVersData, IVersicherungData>, IVersDataService {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public VersDataService(IConnectionProvider provider, IDao<AdmVersData> dao) : base(provider, dao) {
        }

        public IVersicherungData Get(Int32 key) {
            Logger.Debug($"Get {typeof(IVersicherungData)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IVersicherungData> GetAll() {
            Logger.Debug($"Get all  {typeof(IVersicherungData)}");
            return GetModels(ConnectionProvider.GetSession());
        }

        public System.Threading.Tasks.Task<IVersicherungData> GetAsync(Int32 key, System.Threading.CancellationToken cancellationToken) =>
            GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);

        public System.Threading.Tasks.Task<List<IVersicherungData>> GetAllAsync(System.Threading.CancellationToken cancellationToken) =>
            GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);

        public void Save(IVersicherungData t) {
            Logger.Debug($"Saving  {typeof(IVersicherungData)} {t}");
            Save(ConnectionProvider.GetCurrentSession(), t);
        }

        public void Delete(IVersicherungData t) {
            Logger.Debug($"Deleting  {typeof(IVersicherungData)} {t}");
            Delete(ConnectionProvider.GetCurrentSession(), t);
        }

        public override IVersicherungData New() => new VersicherungData();

        /// <summary>
        /// A null mdo leaves the model unchanged. Pg and all comment and description texts pass
        /// through Utils.SecureTrim. Wert becomes Value, and Codenummer becomes CodeNr.
        /// </summary>
        public override void MdoToModel(AdmVersData mdo, IVersicherungData model) {
            if (mdo == null) return;
            base.MdoToModel(mdo, model);
            model.Value = mdo.Wert;
            model.From = mdo.Fromdate;
            model.To = mdo.Todate;
            model.Archived = Convert.ToBoolean(mdo.Archived);
            model.Pg = Utils.SecureTrim(mdo.Pg);
            model.VersicherungHistory = mdo.FkVersichhist;
            model.CodeNr = mdo.Codenummer;
            model.Comment0 = Utils.SecureTrim(mdo.Kommentar0);
            model.Comment1 = Utils.SecureTrim(mdo.Kommentar1);
            model.Comment2 = Utils.SecureTrim(mdo.Kommentar2);
            model.Comment3 = Utils.SecureTrim(mdo.Kommentar3);
            model.Description0 = Utils.SecureTrim(mdo.Bezeichnung0);
            model.Description1 = Utils.SecureTrim(mdo.Bezeichnung1);
            model.Description2 = Utils.SecureTrim(mdo.Bezeichnung2);
            model.Description3 = Utils.SecureTrim(mdo.Bezeichnung3);
        }

        /// <summary>
        /// The reverse copy applies no trimming, so any trimming happens only when a record is
        /// read. A null model writes nothing.
        /// </summary>
        public override void ModelToMdo(IVersicherungData model, AdmVersData mdo) {
            if (model == null) return;
            base.ModelToMdo(model, mdo);
            mdo.Wert = model.Value;
            mdo.Fromdate = model.From;
            mdo.Todate = model.To;
            mdo.Archived = Convert.ToBoolean(model.Archived);
            mdo.Pg = model.Pg;
            mdo.FkVersichhist = model.VersicherungHistory;
            mdo.Codenummer = model.CodeNr;
            mdo.Kommentar0 = model.Comment0;
            mdo.Kommentar1 = model.Comment1;
            mdo.Kommentar2 = model.Comment2;
            mdo.Kommentar3 = model.Comment3;
            mdo.Bezeichnung0 = model.Description0;
            mdo.Bezeichnung1 = model.Description1;
            mdo.Bezeichnung2 = model.Description2;
            mdo.Bezeichnung3 = model.Description3;
        }

        /// <summary>
        /// Changes the flag on the given model and persists it at once through Save, which works on
        /// the current session.
        /// </summary>
        public void SetArchived(IVersicherungData v, Boolean archived) {
            v.Archived = archived;
            Save(v);
        }

        /// <summary>
        /// All records are loaded, then those of the history are kept and sorted by CodeNr. history
        /// must be non-null if any record exists.
        /// </summary>
        public List<IVersicherungData> GetByHistory(IVersicherungHistory history) =>
            GetAll().Where(x => x.VersicherungHistory == history.Id).OrderBy(x => x.CodeNr).ToList();

        /// <summary>
        /// Gives the first record with this history id and code number, or null if there is none.
        /// When several records match, the order returned by GetAll decides which one wins.
        /// </summary>
        public IVersicherungData Get(IVersicherungHistory history, Int32 codeNr) =>
            GetAll().FirstOrDefault(x => x.VersicherungHistory == history.Id && x.CodeNr == codeNr);
    }
}

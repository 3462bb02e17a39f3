/*
 * Converts between the stored AdmDynAhv records and IDynAhv models, and offers lookup, list, save
 * and delete for them on top of BaseModelService. The read methods open a session through
 * GetSession, while Save and Delete use GetCurrentSession. MdoToModel and ModelToMdo copy the same
 * fields in opposite directions, so a column added to one must also be added to the other.
 * GetByHistory loads every record and then filters and sorts the rows of one insurance history in
 * memory.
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
    internal class DynAhvService : BaseModelService<AdmDynAhv, IDynAhv>, IDynAhvService {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public DynAhvService(IConnectionProvider provider, IDao<AdmDynAhv> dao) : base(provider, dao) {
        }

        public IDynAhv Get(Int32 key) {
            Logger.Debug($"Get {typeof(AdmDynAhv)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IDynAhv> GetAll() {
            Logger.Debug($"Get all  {typeof(AdmDynAhv)}");
            return GetModels(ConnectionProvider.GetSession());
        }

        public System.Threading.Tasks.Task<IDynAhv> GetAsync(Int32 key, System.Threading.CancellationToken cancellationToken) =>
            GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);

        public System.Threading.Tasks.Task<List<IDynAhv>> GetAllAsync(System.Threading.CancellationToken cancellationToken) =>
            GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);

        public void Save(IDynAhv t) {
            Logger.Debug($"Saving  {typeof(AdmDynAhv)} {t}");
            Save(ConnectionProvider.GetCurrentSession(), t);
        }

        public void Delete(IDynAhv t) {
            Logger.Debug($"Deleting  {typeof(AdmDynAhv)} {t}");
            Delete(ConnectionProvider.GetCurrentSession(), t);
        }

        public override IDynAhv New() => new DynAhv();

        /// <summary>
        /// Leaves the model untouched when mdo is null. The base mapping runs first, then the AHV
        /// fields are copied. The foreign key FkVersichhist becomes the model's VersicherungHistory
        /// id.
        /// </summary>
        public override void MdoToModel(AdmDynAhv mdo, IDynAhv model) {
            if (mdo == null) return;
            base.MdoToModel(mdo, model);
            model.Zeile = mdo.Zeile;
            model.Bezeichnung0 = mdo.Bezeichnung0;
            model.Bezeichnung1 = mdo.Bezeichnung1;
            model.Bezeichnung2 = mdo.Bezeichnung2;
            model.Bezeichnung3 = mdo.Bezeichnung3;
            model.LohnBis = mdo.LohnBis;
            model.LohnAb = mdo.LohnAb;
            model.AnM = mdo.AnM;
            model.AnW = mdo.AnW;
            model.AgM = mdo.AgM;
            model.AgW = mdo.AgW;
            model.Code = mdo.Code;
            model.Archived = mdo.Archived;
            model.Bemerkung0 = mdo.Bemerkung0;
            model.Bemerkung1 = mdo.Bemerkung1;
            model.Bemerkung2 = mdo.Bemerkung2;
            model.Bemerkung3 = mdo.Bemerkung3;
            model.VersicherungHistory = mdo.FkVersichhist;
        }

        /// <summary>
        /// Mirror of MdoToModel. A null model writes nothing, and VersicherungHistory goes back
        /// into FkVersichhist.
        /// </summary>
        public override void ModelToMdo(IDynAhv model, AdmDynAhv mdo) {
            if (model == null) return;
            base.ModelToMdo(model, mdo);
            mdo.Zeile = model.Zeile;
            mdo.Bezeichnung0 = model.Bezeichnung0;
            mdo.Bezeichnung1 = model.Bezeichnung1;
            mdo.Bezeichnung2 = model.Bezeichnung2;
            mdo.Bezeichnung3 = model.Bezeichnung3;
            mdo.LohnBis = model.LohnBis;
            mdo.LohnAb = model.LohnAb;
            mdo.AnM = model.AnM;
            mdo.AnW = model.AnW;
            mdo.AgM = model.AgM;
            mdo.AgW = model.AgW;
            mdo.Code = model.Code;
            mdo.Archived = model.Archived;
            mdo.Bemerkung0 = model.Bemerkung0;
            mdo.Bemerkung1 = model.Bemerkung1;
            mdo.Bemerkung2 = model.Bemerkung2;
            mdo.Bemerkung3 = model.Bemerkung3;
            mdo.FkVersichhist = model.VersicherungHistory;
        }

        /// <summary>
        /// Fetches all records through GetAll and keeps those whose VersicherungHistory equals
        /// history.Id, sorted by Zeile. For example, rows with Zeile 3, 1 and 2 under history 7
        /// come back as 1, 2, 3. history is dereferenced inside the filter, so it must not be null
        /// whenever any record exists.
        /// </summary>
        public List<IDynAhv> GetByHistory(IVersicherungHistory history) =>
            GetAll().Where(x => x.VersicherungHistory == history.Id).OrderBy(x => x.Zeile).ToList();
    }
}

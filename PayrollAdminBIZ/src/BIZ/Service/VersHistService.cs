/*
 * Maps insurance histories between AdmVersichHist data objects and IVersicherungHistory models
 * through BaseModelService, using the ADM session extensions. Reads use GetSession, while Save and
 * Delete use GetCurrentSession. GetHistory loads every history, keeps those whose type, trimmed
 * canton and start Von match on or before the date, and returns the newest one. For example, if
 * one history started before the date and a newer one starts after it, the earlier one is
 * returned; if none started by the date, the result is null.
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
using PayrollAdminBIZ.API.Service.Enums;
using PayrollAdminBIZ.BIZ.Model;

namespace PayrollAdminBIZ.BIZ.Service {
    /// <summary>
    /// Service for the dated histories of the insurances; finds the history in force on a date.
    /// </summary>
    internal class VersHistService : BaseModelService<AdmVersichHist, IVersicherungHistory>, IVersHistService {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public VersHistService(IConnectionProvider provider, IDao<AdmVersichHist> dao) : base(provider, dao) {
        }

        /// <summary>
        /// Logs the key, then returns whatever GetModel yields for it.
        /// </summary>
        public IVersicherungHistory Get(Int32 key) {
            Logger.Debug($"Get {typeof(IVersicherungHistory)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        /// <summary>
        /// Loads every history; GetHistory builds on this call and filters the list in memory.
        /// </summary>
        public List<IVersicherungHistory> GetAll() {
            Logger.Debug($"Get all  {typeof(IVersicherungHistory)}");
            return GetModels(ConnectionProvider.GetSession());
        }

        /// <summary>
        /// The async variants log nothing, unlike the synchronous ones.
        /// </summary>
        public System.Threading.Tasks.Task<IVersicherungHistory> GetAsync(Int32 key, System.Threading.CancellationToken cancellationToken) =>
            GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);

        public System.Threading.Tasks.Task<List<IVersicherungHistory>> GetAllAsync(System.Threading.CancellationToken cancellationToken) =>
            GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);

        /// <summary>
        /// Writes use the current session rather than the one the reads use, so they share the
        /// session the provider currently holds.
        /// </summary>
        public void Save(IVersicherungHistory t) {
            Logger.Debug($"Saving  {typeof(IVersicherungHistory)} {t}");
            Save(ConnectionProvider.GetCurrentSession(), t);
        }

        public void Delete(IVersicherungHistory t) {
            Logger.Debug($"Deleting  {typeof(IVersicherungHistory)} {t}");
            Delete(ConnectionProvider.GetCurrentSession(), t);
        }

        /// <summary>
        /// Creates the concrete VersicherungHistory that the base class fills.
        /// </summary>
        public override IVersicherungHistory New() => new VersicherungHistory();

        public override void MdoToModel(AdmVersichHist mdo, IVersicherungHistory model) {
            // A null data object leaves the model untouched.
            if (mdo == null) return;
            base.MdoToModel(mdo, model);
            // Cast directly, so a stored int that matches neither Ahv nor Fak still converts, to
            // an unnamed enum value.
            model.Typ = (VersicherungTyp)mdo.Typ;
            // Trimmed on the way in, which GetHistory relies on when it compares against the
            // trimmed canton argument.
            model.Canton = Utils.SecureTrim(mdo.Kanton);
            model.Von = mdo.Von;
        }

        public override void ModelToMdo(IVersicherungHistory model, AdmVersichHist mdo) {
            // A null model leaves the data object untouched.
            if (model == null) return;
            base.ModelToMdo(model, mdo);
            mdo.Typ = (int)model.Typ;
            // Written back as is, without trimming.
            mdo.Kanton = model.Canton;
            mdo.Von = model.Von;
        }

        /// <summary>
        /// The newest history of the type (and canton; null for a federal insurance) that starts on or
        /// before the date; null when none does.
        /// </summary>
        public IVersicherungHistory GetHistory(VersicherungTyp typ, String canton, DateTime date) =>
            GetAll().Where(x => x.Typ == typ && x.Canton == Utils.SecureTrim(canton) && x.Von <= date)
                .OrderByDescending(x => x.Von).FirstOrDefault();
    }
}

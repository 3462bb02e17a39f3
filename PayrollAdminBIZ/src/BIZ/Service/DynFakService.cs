/*
 * Maps AdmDynFak records to IDynFak models for family-allowance tariffs and looks up the monthly
 * rate (monatsansatz) for a given history, allowance type, child number and age. The canton/date
 * entry points first resolve the FAK insurance history in force through the history service. They
 * then either read a single value through the data service or run a generated SQL query against
 * adm_dyn_fak. Age 15 takes its own query, in which only the upper age bound is checked. Every
 * other age must fall between vonalter and bisalter minus one.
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
    /// Also implements IFakService. The two injected services are used only by the canton/date
    /// lookups GetRowData and GetFakTarif.
    /// </summary>
    internal class DynFakService : BaseModelService<AdmDynFak, IDynFak>, IDynFakService, IFakService {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IVersHistService _versHistService;
        private readonly IVersDataService _versDataService;

        public DynFakService(IConnectionProvider provider, IDao<AdmDynFak> dao, IVersHistService versHistService, IVersDataService versDataService) : base(provider, dao) {
            _versHistService = versHistService;
            _versDataService = versDataService;
        }

        public IDynFak Get(Int32 key) {
            Logger.Debug($"Get {typeof(IDynFak)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IDynFak> GetAll() {
            Logger.Debug($"Get all  {typeof(IDynFak)}");
            return GetModels(ConnectionProvider.GetSession());
        }

        public System.Threading.Tasks.Task<IDynFak> GetAsync(Int32 key, System.Threading.CancellationToken cancellationToken) =>
            GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);

        public System.Threading.Tasks.Task<List<IDynFak>> GetAllAsync(System.Threading.CancellationToken cancellationToken) =>
            GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);

        public void Save(IDynFak t) {
            Logger.Debug($"Saving  {typeof(IDynFak)} {t}");
            Save(ConnectionProvider.GetCurrentSession(), t);
        }

        public void Delete(IDynFak t) {
            Logger.Debug($"Deleting  {typeof(IDynFak)} {t}");
            Delete(ConnectionProvider.GetCurrentSession(), t);
        }

        public override IDynFak New() => new DynFak();

        /// <summary>
        /// Property names differ only in capitalisation between the record and the model
        /// (Bisalter/BisAlter, Vonkinder/VonKinder). A null mdo leaves the model unchanged.
        /// </summary>
        public override void MdoToModel(AdmDynFak mdo, IDynFak model) {
            if (mdo == null) return;
            base.MdoToModel(mdo, model);
            model.Zeile = mdo.Zeile;
            model.BisAlter = mdo.Bisalter;
            model.BisKinder = mdo.Biskinder;
            model.MonatsAnsatz = mdo.Monatsansatz;
            model.OperatorBis = mdo.Operatorbis;
            model.OperatorVon = mdo.Operatorvon;
            model.StundenAnsatz = mdo.Stundenansatz;
            model.TagesAnsatz = mdo.Tagesansatz;
            model.VonAlter = mdo.Vonalter;
            model.VonKinder = mdo.Vonkinder;
            model.VersicherungHistory = mdo.FkVersichhist;
            model.ZulagenArt = mdo.Zulagenart;
        }

        /// <summary>
        /// Copies the same fields back. A null model writes nothing.
        /// </summary>
        public override void ModelToMdo(IDynFak model, AdmDynFak mdo) {
            if (model == null) return;
            base.ModelToMdo(model, mdo);
            mdo.Zeile = model.Zeile;
            mdo.Bisalter = model.BisAlter;
            mdo.Biskinder = model.BisKinder;
            mdo.Monatsansatz = model.MonatsAnsatz;
            mdo.Operatorbis = model.OperatorBis;
            mdo.Operatorvon = model.OperatorVon;
            mdo.Stundenansatz = model.StundenAnsatz;
            mdo.Tagesansatz = model.TagesAnsatz;
            mdo.Vonalter = model.VonAlter;
            mdo.Vonkinder = model.VonKinder;
            mdo.FkVersichhist = model.VersicherungHistory;
            mdo.Zulagenart = model.ZulagenArt;
        }

        /// <summary>
        /// Filters all loaded records in memory by history id and orders them by Zeile. history
        /// must be non-null if any record exists.
        /// </summary>
        public List<IDynFak> GetByHistory(IVersicherungHistory history) =>
            GetAll().Where(x => x.VersicherungHistory == history.Id).OrderBy(x => x.Zeile).ToList();

        /// <summary>
        /// The age decides which query is built. With age 15, a row matches when bisalter is at
        /// least 15, whatever its vonalter. Otherwise, vonalter ≤ age ≤ bisalter − 1 must hold. For
        /// example, a row with vonalter 16 and bisalter 25 covers ages 16 to 24 but not 25.
        /// </summary>
        public Double? GetFakTarif(IVersicherungHistory history, Int32 zulagenArt, Int32 kinderNr, Int32 age) {
            var query = age == 15 ? GetFakBeitragQuery15(history, kinderNr, zulagenArt) :
                GetFakBeitragQuery(history, kinderNr, zulagenArt, age);
            // The unit of work is disposed as soon as the scalar has been read. A null or DBNull
            // result, meaning no matching row or an empty rate, gives null. Any other result is
            // converted to Double.
            using (var uow = ConnectionProvider.GetCurrentSession()) {
                var result = uow.Session.ExecuteScalar(query);
                return result == null || result is DBNull ? null : Convert.ToDouble(result);
            }
        }

        /// <summary>
        /// The canton's FAK history in force on the date picks the rows; no history gives null (0 for the tariff).
        /// </summary>
        public Double? GetRowData(String canton, DateTime date, Int32 codenummer) {
            var history = _versHistService.GetHistory(VersicherungTyp.Fak, canton, date);
            // Returns null when no history is in force, and also, through ?., when the history has
            // no data row with that code number.
            return history == null ? null : _versDataService.Get(history, codenummer)?.Value;
        }

        /// <summary>
        /// Returns 0 both when no history is in force and when GetValueOrDefault turns a missing
        /// rate into 0. Callers therefore cannot tell a missing tariff from a real zero rate.
        /// </summary>
        public Double GetFakTarif(String canton, DateTime date, Int32 zulagenArt, Int32 kinderNr, Int32 age) {
            var history = _versHistService.GetHistory(VersicherungTyp.Fak, canton, date);
            return history == null ? 0 : GetFakTarif(history, zulagenArt, kinderNr, age).GetValueOrDefault();
        }

        /// <summary>
        /// The values are formatted straight into the SQL text. kinderNummer is converted with
        /// Convert.ToInt32, which rounds to the nearest integer. For example, history 12, type 1
        /// and child 2 produce "select monatsansatz from adm_dyn_fak where fk_versichhist = 12 and
        /// Zulagenart = 1 and 2 between vonkinder and biskinder and 15 between 15 and bisalter".
        /// </summary>
        private String GetFakBeitragQuery15(IVersicherungHistory hist, Double kinderNummer, Int32 art) =>
            $"select monatsansatz from adm_dyn_fak {string.Format("where fk_versichhist = {0}", hist.Id)} and " +
            $"{string.Format("Zulagenart = {0}", art)}" +
            $"{string.Format(" and {0} between vonkinder and biskinder", Convert.ToInt32(kinderNummer))}" +
            " and 15 between 15 and bisalter";

        /// <summary>
        /// Same as the age-15 query, except that the age must lie between vonalter and bisalter −
        /// 1. bisalter is therefore an exclusive upper bound here. For example, age 24 matches a
        /// row with bisalter 25, while age 25 does not.
        /// </summary>
        private String GetFakBeitragQuery(IVersicherungHistory hist, Double kinderNummer, Int32 art, Int32 age) =>
            $"select monatsansatz from adm_dyn_fak {string.Format("where fk_versichhist = {0}", hist.Id)} and " +
            $"{string.Format("Zulagenart = {0}", art)}" +
            $"{string.Format(" and {0} between vonkinder and biskinder", Convert.ToInt32(kinderNummer))}" +
            $"{string.Format(" and {0} between vonalter and (bisalter - 1)", age)}";
    }
}

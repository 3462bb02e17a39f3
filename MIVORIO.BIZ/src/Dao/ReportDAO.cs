using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class ReportDao {
        /// <summary>
        /// The v2 reports threshold for the enumeration
        /// </summary>
        public static int V2Reports_Threshold = 100000;

        /// <summary>
        /// The List and Label reports threshold for the enumeration
        /// </summary>
        public static int ListAndLabelsReports_Threshold = 200000;
        
        readonly SubReportDao _subReportDao = Bootstrapper.GetInstance<SubReportDao>();
        readonly ReportFavoritesDao _reportFavoritesDao = Bootstrapper.GetInstance<ReportFavoritesDao>();

        /// <summary>
        /// Return all available original models because reports can be cut in parts and therefore are not a 1:1 mapping between model and pdf
        /// </summary>
        /// <returns></returns>
        public List<ReportModel> GetV2ReportsToExport()
        {
            using (var session = new Session())
            {
                var reports =
                    new XPCollection<sal_report>(session, CriteriaOperator.Parse(string.Format("reportDataSource >= {0} && originalreport = 1 && Enabled == true", ListAndLabelsReports_Threshold)));
                return ToModels(reports.ToList());
            }
        }
       
        public List<ReportModel> GetV2Reports(List<ReportDataType> reportTypes)
        {
            using (var session = new Session())
            {
                var reports = new XPCollection<sal_report>(session);

                // The collection is only read and then converted to models, so removing items from
                // it would delete them from the database.
                reports.DeleteObjectOnRemove = true;
                // Both conditions must hold: the threshold limits the result to v2 and List and
                // Label report data sources, and the InOperator narrows it further to the
                // requested types. An empty reportTypes list yields an empty InOperator.
                reports.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("reportDataSource >= {0} && Enabled == true", V2Reports_Threshold)),
                    new InOperator("reportDataSource", reportTypes.ConvertAll(x => Convert.ToInt32(x))));
                reports.Sorting.Add(new SortProperty("sortorder", DevExpress.Xpo.DB.SortingDirection.Ascending));
                return ToModels(reports.ToList());
            }
        }

        private List<ReportModel> ToModels(ICollection<sal_report> source)
        {
            var result = new List<ReportModel>(source.Count);
            result.AddRange(source.Select(ToModel));
            return result;
        }


        private List<ReportModel> GetAllV2Reports()
        {
            using (var session = new Session())
            {
                var reports =
                    new XPCollection<sal_report>(session, CriteriaOperator.Parse(string.Format("reportDataSource >= {0} && Enabled == true", V2Reports_Threshold)));
                return ToModels(reports);
            }
        }

        /// <summary>
        /// With deprecated reports included, reports at or above V2Reports_Threshold are returned
        /// in every language, while legacy reports below it are returned only for the given
        /// language.
        /// </summary>
        private List<ReportModel> GetAllReports(Language language)
        {
            using (var session = new Session()) {
                var reports = new XPCollection<sal_report>(session, 
                    CriteriaOperator.And(
                        CriteriaOperator.Parse("Enabled == true"), 
                        CriteriaOperator.Or(
                            CriteriaOperator.Parse(string.Format("reportDataSource >= {0}", V2Reports_Threshold)),
                            CriteriaOperator.And(
                                CriteriaOperator.Parse(string.Format("reportDataSource < {0}", V2Reports_Threshold)),
                                CriteriaOperator.Parse(string.Format("fk_sprache == {0}",
                                    Convert.ToInt32(language)))))));
                var result = reports.ToList();
                return ToModels(result);
            }
        }

        /// <summary>
        /// Every report in the caller's session, as persistent objects.
        /// </summary>
        public List<sal_report> GetAllReports(Session session)
        {
            return new XPCollection<sal_report>(session).ToList();
        }

        /// <summary>
        /// When showDeprecated is false the language is ignored and only enabled v2 reports are
        /// returned.
        /// </summary>
        public List<ReportModel> GetReports(ISupportedIndexedCulture language, bool showDeprecated) {
            if (!showDeprecated) {
                return GetAllV2Reports();
            }
            return GetAllReports(language.Language); 
        }

        /// <summary>
        /// Convert a MIVORIO.BIZ.Mdo.Report object into a MIVORIO.BIZ.Model.ReportModel object
        /// </summary>
        /// <param name="mdo">XPObject sal_report</param>
        /// <returns>ReportModel</returns>
        private  ReportModel ToModel(sal_report mdo)
        {
            ReportModel model= (ReportModel) Activator.CreateInstance(typeof(ReportModel));
            MdoToModel(mdo, model);
            return model;
        }
        
        /// <summary>
        /// Convert a MIVORIO.BIZ.Model.ReportModel object into a MIVORIO.BIZ.Mdo.Report object
        /// </summary>
        /// <param name="model">ReportModel</param>
        /// <returns>XPObject sal_report</returns>
        private  sal_report FromModel(ReportModel model)
        {
            var mdo = ((sal_report) Activator.CreateInstance(typeof (sal_report)));
            ModelToMdo(model, mdo);
            return mdo;

        }
        /// <summary>
        /// Copy all Attributes from a MIVORIO.BIZ.Model.ReportModel object to a MIVORIO.BIZ.Mdo.Report object
        /// </summary>
        /// <param name="model">ReportModel Source</param>
        /// <param name="mdo">XPObject sal_report Target</param>
        private  void ModelToMdo(ReportModel model, sal_report mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // A key of zero or less means the row has not been inserted yet. In that case the key
            // is left for the database to assign.
            if (model.KeyReport > 0)
            {
                mdo.key_report = model.KeyReport;
            }
            mdo.FK_sal_repcategory_id = model.FkReportCategory;
            mdo.FK_sal_repsubcategory_id = model.FkReportSubCategory;
            mdo.fk_sprache = model.FkSprache;
            mdo.file_name =model.FileName;
            mdo.modified = model.Modified;
            mdo.report_fileMIVORIO = model.ReportFileMIVORIO;
            mdo.reportDataSource = (int) model.ReportDataSource;
            mdo.modified_from = model.ModifiedFrom;
            mdo.Reportname0 = model.Reportname0;
            mdo.Reportname1 = model.Reportname1;
            mdo.Reportname2 = model.Reportname2;
            mdo.Reportname3 = model.Reportname3;
            mdo.Comment0 = model.Comment0;
            mdo.Comment1 = model.Comment1;
            mdo.Comment2 = model.Comment2;
            mdo.Comment3 = model.Comment3;
            mdo.sortorder = model.Sortorder;
            mdo.originalreport = model.Orginalreport;
            mdo.name = model.Id;
            mdo.Enabled = model.Enabled;
            mdo.FavoritId = model.FavoritId;
        }

        /// <summary>
        /// Copy all Attributes from a MIVORIO.BIZ.Mdo.Report object to a MIVORIO.BIZ.Model.ReportModel object
        /// </summary>
        /// <param name="mdo">XPObject sal_report Source</param>
        /// <param name="model">ReportModel Target</param>
        private  void MdoToModel(sal_report mdo, ReportModel model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            model.KeyReport = mdo.key_report;
            model.FkReportCategory = mdo.FK_sal_repcategory_id;
            model.FkReportSubCategory = mdo.FK_sal_repsubcategory_id;
            model.FkSprache = mdo.fk_sprache;
            model.FileName = mdo.file_name;
            model.Modified = mdo.modified;
            model.ReportFileMIVORIO = mdo.report_fileMIVORIO;
            model.ReportDataSource = (ReportDataType) mdo.reportDataSource;
            model.ModifiedFrom = mdo.modified_from;
            model.Reportname0 = mdo.Reportname0;
            model.Reportname1 = mdo.Reportname1;
            model.Reportname2 = mdo.Reportname2;
            model.Reportname3 = mdo.Reportname3;
            model.Comment0 = mdo.Comment0;
            model.Comment1 = mdo.Comment1;
            model.Comment2 = mdo.Comment2;
            model.Comment3 = mdo.Comment3;
            model.Sortorder = mdo.sortorder;
            model.Orginalreport = mdo.originalreport;
            // Id is read from the name column, which is where ModelToMdo writes it back.
            model.Id = mdo.name;
            model.Enabled = mdo.Enabled;
            model.FavoritId = mdo.FavoritId;
            // GetSubReports already receives the master key. The extra filter keeps only
            // subreports whose KeyMasterReport matches it. Subreports are appended to
            // model.SubReports, so calling this twice on the same model adds them twice.
            foreach (var subReport in _subReportDao.GetSubReports(model.KeyReport).Where(r => r.KeyMasterReport == model.KeyReport))
            {
                model.SubReports.Add(subReport);
            }
        }

        /// <summary>
        /// No Persisted Changes in  MIVORIO.BIZ.Model.ReportModel object after execution
        /// </summary>
        /// <param name="model">ReportModel</param>
        /// <param name="args">Optional argument needed for ReloadModel</param>
        public void Save(ReportModel model, object args = null)
        {
            Logger.Debug(string.Format("Saving model {0} with id:'{1}'", model.GetType(), model.KeyReport));
            Logger.Debug("Check for insert/update");
            var mdo = GetOrCreate(model, args);
            Save(mdo);
            Logger.Debug(string.Format("Model {0} successfully saved, mdo id:'{1}'", model.GetType(), mdo.key_report));
            // Copying back refreshes KeyReport with the key assigned on insert, so subreports
            // below get the new master key.
            model.KeyReport = mdo.key_report;
            
            if (model.SubReports.Count > 0)
            {
                foreach (var subReport in model.SubReports)
                {
                    // New subreports have no master key yet, and existing ones are pointed at the
                    // master key after the save.
                    subReport.KeyMasterReport = model.KeyReport;
                }
                _subReportDao.Save(model.SubReports, mdo);
            }

            Logger.Debug(string.Format("Copied back attributes into Model {0}, model id:'{1}'", model.GetType(), model.KeyReport));
        }

        public void Save(List<ReportModel> models, object args = null)
        {
            foreach (var model in models)
            {
                Save(model, args);
            }
        }

        /// <summary>
        /// Prepare to save MIVORIO.BIZ.Mdo.Report  Object
        /// </summary>
        /// <param name="mdo">XPObject to save</param>
        /// <param name="args">Optional arguments</param>
        private void Save(sal_report mdo, object args = null)
        {
            // This saves through the default session. GetMDO and ByPk without a session also load
            // through that session, so an updated object stays in the session it was loaded from.
            XpoDefault.Session.Save(mdo);
        }

        /// <summary>
        /// Read MIVORIO.BIZ.Mdo.Report Object  from DB
        /// </summary>
        /// <param name="key">PrimaryKey</param>
        public ReportModel GetReport(int key)
        {
            using (var session = ConnectionFactory.GetSession()) {
                var report = ByPk(key, session);
                return report != null ? ToModel(report) : null;
            }
        }

        /// <summary>
        /// Return a List of MIVORIO.BIZ.Mdo.Report by a List of PrimaryKeys
        /// </summary>
        /// <param name="keys">List of Ids</param>
        /// <returns>List of MIVORIO.BIZ.Mdo.Report</returns>
        private  List<sal_report> ByPks(ICollection keys)
        {
            var xpCollection = new XPCollection<sal_report>(XpoDefault.Session) {Criteria = new InOperator("key_report", keys)};
            return xpCollection.ToList();
        }
        /// <summary>
        /// Return single MIVORIO.BIZ.Mdo.Report by PrimaryKey
        /// </summary>
        /// <param name="key">PrimaryKey</param>
        /// <returns>MIVORIO.BIZ.Mdo.Report</returns>
        private sal_report ByPk(int key, Session session = null)
        {
            if (session == null) {
                session = XpoDefault.Session;
            }
            // This returns the first match. A missing key yields null rather than throwing.
            return new XPQuery<sal_report>(session)
                .FirstOrDefault(r => r != null && r.key_report == key);
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        public void ImportOriginalModels(List<ReportModel> models)
        {
            // Only original reports whose data source is at or above
            // ListAndLabelsReports_Threshold are imported. All other models in the list are
            // skipped without notice.
            var originModels = models.Where(x => Convert.ToInt32(x.ReportDataSource)>= ListAndLabelsReports_Threshold && x.Orginalreport == 1).ToList();
            Logger.Debug(string.Format("Importing {0} models of type {1}", originModels.Count, typeof(ReportModel)));

            // All imported reports share one session, so each lookup sees the objects already
            // saved earlier in this loop.
            using (var session = ConnectionFactory.GetSession()) {
                foreach (var originModel in originModels)
                {
                    ImportOriginalModel(session, originModel);
                }
            }
            Logger.Debug("Import finished");
        }

        public void ImportModel(ReportModel model)
        {
            using (var session = ConnectionFactory.GetSession()) {
                Logger.Debug(string.Format("Importing model {0}", model));
                // Every sal_report row is loaded and then filtered in memory. SingleOrDefault
                // throws if more than one row has the same file_name. When nothing matches, a new
                // row is created.
                var importModel = new XPQuery<sal_report>(session).ToList().SingleOrDefault(x => x.file_name == model.FileName) ??
                                  new sal_report(session);
                importModel.FK_sal_repcategory_id = model.FkReportCategory;
                importModel.FK_sal_repsubcategory_id = model.FkReportSubCategory;
                importModel.fk_sprache = model.FkSprache;
                importModel.file_name = model.FileName;
                importModel.modified = model.Modified;
                importModel.report_fileMIVORIO = model.ReportFileMIVORIO;
                importModel.reportDataSource = (int)model.ReportDataSource;
                importModel.modified_from = model.ModifiedFrom;
                importModel.Reportname0 = model.Reportname0;
                importModel.Reportname1 = model.Reportname1;
                importModel.Reportname2 = model.Reportname2;
                importModel.Reportname3 = model.Reportname3;
                importModel.Comment0 = model.Comment0;
                importModel.Comment1 = model.Comment1;
                importModel.Comment2 = model.Comment2;
                importModel.Comment3 = model.Comment3;
                importModel.originalreport = model.Orginalreport;
                importModel.name = model.Id;
                importModel.Enabled = true; // always active
                // An existing favorite id is kept, so favorites that point to this report stay
                // valid after a re-import. Only rows that have no favorite id get a new one.
                if (importModel.FavoritId.Equals(Guid.Empty))
                {
                    importModel.FavoritId = Guid.NewGuid();
                }
                importModel.Save();
            }
        }

        void ImportOriginalModel(Session session, ReportModel model)
        {
            
            Logger.Debug(string.Format("Importing model {0}", model));
            // Matches only an original List and Label report with the same file name, so a user
            // copy with that file name is never overwritten. Two original rows with the same file
            // name make SingleOrDefault throw.
            var importModel = new XPQuery<sal_report>(session).ToList().SingleOrDefault(x => x.file_name == model.FileName && x.reportDataSource >= ListAndLabelsReports_Threshold && x.originalreport == 1) ??
                              new sal_report(session);
            importModel.FK_sal_repcategory_id = model.FkReportCategory;
            importModel.FK_sal_repsubcategory_id = model.FkReportSubCategory;
            importModel.fk_sprache = model.FkSprache;
            importModel.file_name = model.FileName;
            importModel.modified = model.Modified;
            importModel.reportDataSource = (int) model.ReportDataSource;
            importModel.report_fileMIVORIO = model.ReportFileMIVORIO;
            importModel.modified_from = model.ModifiedFrom;
            importModel.Reportname0 = model.Reportname0;
            importModel.Reportname1 = model.Reportname1;
            importModel.Reportname2 = model.Reportname2;
            importModel.Reportname3 = model.Reportname3;
            importModel.Comment0 = model.Comment0;
            importModel.Comment1 = model.Comment1;
            importModel.Comment2 = model.Comment2;
            importModel.Comment3 = model.Comment3;
            importModel.originalreport = model.Orginalreport;
            importModel.name = model.Id;
            importModel.Enabled = true; // always active
            if (importModel.FavoritId.Equals(Guid.Empty))
            {
                importModel.FavoritId = Guid.NewGuid();
            }
            importModel.Save();
        }

        /// <summary>
        /// Get existing mdo object from DB. Targeting to update
        /// </summary>
        /// <param name="model">RepoModel</param>
        /// <returns>Report Mdo Object. Null if not found</returns>
        private sal_report GetMDO(ReportModel model)
        {
            sal_report mdo = null;
            // With no key, the lookup falls back to the name column and the language. The first
            // row with that name in the same language is updated.
            if (model.KeyReport > 0)
            {
                mdo = ByPk(model.KeyReport);
            }
            else
            {
                mdo = new XPQuery<sal_report>(XpoDefault.Session).FirstOrDefault(r => r.name == model.Id && r.fk_sprache == model.FkSprache);
            }

            return mdo;
        }

        /// <summary>
        /// Create new mdo object from DB or try to load existing object
        /// </summary>
        /// <param name="model">RepoModel</param>
        /// <param name="args">Optional Parameters</param>
        /// <returns>Report Mdo Object</returns>
        private sal_report GetOrCreate(ReportModel model, object args = null)
        {
            var mdo = GetMDO(model);
            sal_report retVal;
            if (mdo != null)
            {
                Logger.Debug(string.Format("Model {0} and id:{1} was found in DB => Update", model.GetType(), model.KeyReport));
                // MDO exists inside DB , changes must be updated
                retVal = mdo;
                ModelToMdo(model, retVal);
            }
            else
            {
                Logger.Debug(string.Format("Model {0} and id:{1} was NOT found in DB => Insert", model.GetType(), model.KeyReport));
                // creating MDO shell for new added models
                retVal= FromModel(model);
                
            }
            return retVal;
        }


        /// <summary>
        /// Get Model by Reportname in the current language.
        /// </summary>
        /// <param name="filename">inputvalue</param>
        /// <returns>matching model</returns>
        public ReportModel GetReportFromFilename(string filename) {
            // Each language reads its own Reportname column and requires fk_sprache to match. For
            // example, GermanSwiss compares against Reportname3 and only rows with fk_sprache
            // equal to (int)Language.GermanSwiss.
            Func<sal_report, bool> action; 
            var lang = CultureInfoProvider.GetCurrent().Language;
            switch (lang) {
                case Language.FrenchSwiss:
                    action = r => r.Reportname0 != null && r.Reportname0.Equals(filename) && r.fk_sprache == (int)Language.FrenchSwiss&& r.Enabled;
                    break;
                case Language.ItalianSwiss:
                    action = r => r.Reportname1 != null && r.Reportname1.Equals(filename) && r.fk_sprache == (int)Language.ItalianSwiss && r.Enabled;
                    break;
                case Language.EnglishSwiss:
                    action = r => r.Reportname2 != null && r.Reportname2.Equals(filename) && r.fk_sprache == (int)Language.EnglishSwiss && r.Enabled;
                    break;
                case Language.GermanSwiss:
                    action = r => r.Reportname3 != null && r.Reportname3.Equals(filename) && r.fk_sprache == (int)Language.GermanSwiss && r.Enabled;
                    break;
                // Languages without a Reportname column are rejected before any query runs.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            using (var session = new Session()) {
                // The filter runs in memory over all rows. More than one match throws. With no
                // match, null is returned.
                var report = new XPQuery<sal_report>(session).ToList().SingleOrDefault(action);
                return report != null ? ToModel(report) : null;
            }
        }

        /// <summary>
        /// Delete the report together with its subreports and the favorite entry.
        /// </summary>
        /// <param name="model">model to delete</param>
        public void Delete(ReportModel model) {
            // Criteria matches by name, so this collects the report in every language. Only the
            // subreports and the row with model.KeyReport are deleted below.
            var toDelete = new XPCollection<sal_report>(XpoDefault.Session)
            {
                Criteria =
                    CriteriaOperator.Parse("name == ?",
                        model.Id)
            };

            // Subreports, the favorite and the report are removed together. Errors are only logged
            // through the callback, so the caller gets no exception.
            BizHelper.ExecuteInOneTransaction(() =>
            {
                _subReportDao.DeleteSubReports(toDelete.Where(r => r.key_report == model.KeyReport).Select(r => r.key_report).ToList());
                // Only the logged-in user's favorite entry is removed. Favorites of other users
                // stay in place.
                _reportFavoritesDao.Delete(XpoDefault.Session, SessionManager.Current.LoggedInUser.Id, model.FavoritId);
                XpoDefault.Session.Delete(ByPk(model.KeyReport));
            }, exp => Logger.Error("Error deleting reports:" + exp.Message), false);
        }

        /// <summary>
        ///     Reloads the report.
        /// </summary>
        /// <param name="reportKey">The report key.</param>
        /// <returns></returns>
        public ReportModel ReloadReport(int reportKey)
        {
            var mdo = ByPk(reportKey);
            // Reload discards cached values in the default session so the model reflects the
            // database. An unknown key gives a null object here.
            XpoDefault.Session.Reload(mdo);
            return ToModel(mdo);
        }

        /// <summary>
        /// Get All Reports with the same Name. Filename must be unique per Client. So all the translated reports should have the same name Column.
        /// </summary>
        /// <param name="model">Report Model</param>
        public List<ReportModel> GetModelsInAllLanguages(ReportModel model) {
            // Returns every translation that shares the name column, for example one row per
            // language for the same report.
            var reports = new XPCollection<sal_report>(XpoDefault.Session, CriteriaOperator.Parse("name == ?", model.Id));
            return ToModels(reports.ToList());
        }

        /// <summary>
        /// Saves the report file.
        /// </summary>
        /// <param name="rkey">The rkey.</param>
        /// <param name="content">The content.</param>
        public void SaveReportFile(int? rkey, byte[] content)
        {
            using (var session = ConnectionFactory.GetSession()) {
                try {
                    sal_report model = null;
                    // A null key, or a key with no stored row, creates a new report that holds
                    // only the file content.
                    if (rkey != null) {
                        model = ByPk(rkey.Value, session);
                    }
                    if (model == null) {
                        model = new sal_report(session);
                    }
                    model.report_fileMIVORIO = content;
                    model.Save();
                } catch (Exception e) {
                    Logger.Warn(e, string.Format("Cannot save report {0} because of: {1}", rkey, e.Message));
                    // The error is logged with the key and then rethrown, so the caller still sees
                    // the failure.
                    throw;
                }
            }
        }
    }
}

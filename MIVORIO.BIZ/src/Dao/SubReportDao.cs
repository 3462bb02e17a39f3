/*
 * Loads, saves and deletes sub reports (sal_subreport) that belong to a master report, and
 * converts them to and from SubReportModel. Every query and delete here runs on
 * XpoDefault.Session. Saving a model goes through GetOrCreate, which finds an existing row by key
 * or by master key and name and then updates it or creates a new one. The row is then written, and
 * its stored values are copied back into the model. DeleteSubReports gathers the children of
 * several master reports and removes them in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Model;
using Commons;

namespace MIVORIO.BIZ.Dao
{
    public class SubReportDao
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public sal_subreport GetBy(int masterKey, string name)
        {
        // The criteria parameters are bound through the ? placeholders; only the first match is
        // returned, or null when there is none.
        var report = new XPCollection<sal_subreport>(DevExpress.Xpo.XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse("fk_masterreport == ? && [name] == ?", masterKey, name)
            };

            return report.FirstOrDefault();
        }

        public void DeleteSubReports(List<int> masterKeys)
        {
            // XPO kann die Subreports beim Löschen der Reports nicht gleich mitlöschen.

            var subreports = new List<sal_subreport>();
            // An empty key list leads to deleting an empty list.
            foreach (var masterkey in masterKeys)
            {
                subreports.AddRange(GetMDOSubReports(masterkey));
            }

            DevExpress.Xpo.XpoDefault.Session.Delete(subreports);
               
        }

        public List<SubReportModel> GetSubReports(int masterKey)
        {
            return ToModels(GetMDOSubReports(masterKey));
        }

        public List<sal_subreport> GetMDOSubReports(int masterKey)
        {
            var report = new XPCollection<sal_subreport>(DevExpress.Xpo.XpoDefault.Session);
            report.Criteria = CriteriaOperator.Parse(string.Format("fk_masterreport == {0}", masterKey));

            // ToList copies the matches into a plain list, so callers get a fixed snapshot.
            return report.ToList<sal_subreport>();
        }

        private List<SubReportModel> ToModels(ICollection<sal_subreport> source)
        {
        var result = new List<SubReportModel>(source.Count);
            result.AddRange(source.Select(ToModel));
            return result;
        }

        public SubReportModel ToModel(sal_subreport mdo)
        {
            var target = (SubReportModel)Activator.CreateInstance(typeof(SubReportModel));            
            MdoToModel(mdo, target);
            
            return target;
        }

        public sal_subreport FromModel(SubReportModel model)
        {
            var target = (sal_subreport)Activator.CreateInstance(typeof(sal_subreport));
            ModelToMdo(model, target);

            return target;
        }

        public void ModelToMdo(SubReportModel model, sal_subreport mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // Only positive keys are copied, so a model without a key (0 or below) leaves the
            // row's own key untouched.
            if (model.KeyReport > 0)
            {
                mdo.key_subreport = model.KeyReport;
            }

            mdo.report_file = model.ReportFile;
            mdo.name = model.ReportName;
            mdo.fk_masterreport = model.KeyMasterReport;
        }

        public void MdoToModel(sal_subreport mdo, SubReportModel model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // The key is copied back as well, which is how Save hands the stored key to a new
            // model.
            model.KeyReport = mdo.key_subreport;
            model.ReportFile = mdo.report_file;
            model.ReportName = mdo.name;
            model.KeyMasterReport = mdo.fk_masterreport;
            
            
        }

        public void Save(SubReportModel model, object args = null)
        {
            Logger.Debug(string.Format("Saving model {0} with id:'{1}'", model.GetType(), model.KeyReport));
            Logger.Debug("Check for insert/update");
        // GetOrCreate only prepares the row and the next call writes it; MdoToModel afterwards
        // overwrites the model's fields, key included, with the row's values.
        var mdo = GetOrCreate(model, args);

            Save(mdo, null);

            Logger.Debug(string.Format("Model {0} successfully saved, mdo id:'{1}'", model.GetType(), mdo.key_subreport));

            MdoToModel(mdo, model);

            Logger.Debug(string.Format("Copied back attributes into Model {0}, model id:'{1}'", model.GetType(), model.KeyReport));
        }

        public void Save(sal_subreport mdo, object args = null)
        {
            mdo.Save();
        }

        public sal_subreport ByPk(int key)
        {
            // Returns null when no sub report has this key.
            return new XPQuery<sal_subreport>(DevExpress.Xpo.XpoDefault.Session).FirstOrDefault(a => a != null && a.key_subreport == key);
        }

        public void Save(List<SubReportModel> models, object args = null)
        {
            Logger.Debug(string.Format("Saving {0} models of type {1}", models.Count, typeof(SubReportModel)));
            // Models are saved one by one in list order with the same args; an exception from one
            // model leaves the later ones unsaved.
            foreach (var model in models)
            {
                Save(model, args);
            }
            Logger.Debug(string.Format("All {0} models of type {1} successfully saved", models.Count, typeof(SubReportModel)));
        }

        protected sal_subreport GetMDO(SubReportModel model)
        {
            // A positive key takes priority; otherwise the row is matched by master key and name.
            // For example, KeyReport 0, KeyMasterReport 5 and the name Detail look up the sub
            // report Detail under master 5.
            if (model.KeyReport > 0)
            {
                return ByPk(model.KeyReport);
            } 
            
            return GetBy(model.KeyMasterReport, model.ReportName.SecureTrim());
        }

        protected sal_subreport GetOrCreate(SubReportModel model, object args = null)
        {
        var mdo = GetMDO(model);

            sal_subreport result;
            // args must be null or a sal_report, otherwise the cast throws InvalidCastException.
            var masterReport = (sal_report) args;
            if (mdo != null)
            {
                Logger.Debug(string.Format("Model {0} and id:{1} was found in DB => Update", model.GetType(), model.KeyReport));
                result = mdo;
                ModelToMdo(model,result);
            }
            else
            {
                Logger.Debug(string.Format("Model {0} and id:{1} was NOT found in DB => Insert", model.GetType(), model.KeyReport));
                result = FromModel(model);
            }

            // A given master report overrides fk_masterreport after the lookup, which still used
            // the model's KeyMasterReport.
            if (masterReport != null)
            {
                result.fk_masterreport = masterReport.key_report;
            }
            return result;
        }
    }
}

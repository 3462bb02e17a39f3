/*
 * Converts report labels between stored sal_report_label rows and ReportLabel models, and imports,
 * saves, deletes, checks and lists them. Every call uses one Payroll session taken at
 * construction, so the methods share it. ImportAll looks each label up by Key, then updates or
 * creates its row, or returns it in skipped when it is a protected standard label.
 */
using Commons;
using Commons.API.DAL;
using Commons.API.Service;
using Commons.Service;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Service
{
    public class ReportLabelsService : BaseModelService<sal_report_label, ReportLabel>
    {
        private readonly ReportLabelDao _dao;
        /// <summary>
        /// The current session is fetched once at construction and used for all later calls.
        /// </summary>
        private readonly ISession _session;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ReportLabelsService(IConnectionProvider connectionProvider, ReportLabelDao dao) : base(connectionProvider, dao)
        {
            _dao = dao;
            // The provider is cast to IConnectionProviderDevExpress, so a provider of any other
            // type makes construction throw InvalidCastException.
            _session = ((IConnectionProviderDevExpress)connectionProvider).GetCurrentSession(Commons.API.Service.Database.Payroll);
        }

        /// <summary>
        /// A label made here starts non-standard, and once stored that way ImportAll will not
        /// shield it from being overwritten.
        /// </summary>
        public override ReportLabel New()
        {
            return new ReportLabel
            {
                Standard = false
            };
        }
      
        public override void MdoToModel(sal_report_label mdo, ReportLabel model)
        {
            // A null source leaves the model untouched and skips the base mapping as well;
            // ModelToMdo below follows the same rule.
            if(mdo == null)
                return;

            base.MdoToModel(mdo, model);
            model.Key = mdo.Key;
            model.Standard = mdo.Standard;
            model.Bezeichnung0 = mdo.Bezeichnung0;
            model.Bezeichnung1 = mdo.Bezeichnung1;
            model.Bezeichnung2 = mdo.Bezeichnung2;
            model.Bezeichnung3 = mdo.Bezeichnung3;
        }

        public override void ModelToMdo(ReportLabel model, sal_report_label mdo)
        {
            if (model == null)
                return;

            base.ModelToMdo(model, mdo);
            mdo.Key = model.Key;
            mdo.Standard = model.Standard;
            mdo.Bezeichnung0 = model.Bezeichnung0;
            mdo.Bezeichnung1 = model.Bezeichnung1;
            mdo.Bezeichnung2 = model.Bezeichnung2;
            mdo.Bezeichnung3 = model.Bezeichnung3;
        }

        /// <summary>
        /// When protection is on, labels whose stored copy is marked standard are added to skipped
        /// and left unchanged. Other labels are inserted or updated by Key.
        /// </summary>
        public void ImportAll(List<ReportLabel> models, bool protectStandardLabelsFromOverwrite, out List<ReportLabel> skipped)
        {
            skipped = new List<ReportLabel>();
            // A null or empty list returns before the commit, so nothing is committed.
            if(models.IsNullOrEmpty())
                return;
            foreach (var model in models)
            {
                Logger.Debug($"Importing  {typeof(ReportLabel)} {model}");

                // The lookup by Key runs in the shared session; a null result means no stored
                // label has this key, so a new row is created below.
                var found = _dao.GetByKey(_session.Session, model.Key);
                // With the flag false, even stored standard labels are overwritten, and Standard
                // itself is copied from the incoming label. Example: with two labels, one of them
                // matching a stored standard label, and the flag true, one is saved and one goes
                // into skipped.
                if (found != null && found.Standard && protectStandardLabelsFromOverwrite)
                {
                    Logger.Debug($"ReportLabel {model} is already in DB and standard, the protect flag is set hence the item will not be saved");
                    skipped.Add(model);
                    continue;
                }

                Logger.Debug($"Saving  {typeof(ReportLabel)} {model}");

                // An existing row is updated in place; otherwise a new row is bound to the same
                // session, so the commit after the loop covers it.
                var mdo = found ?? new sal_report_label(_session.Session);
                ModelToMdo(model, mdo);
                mdo.Save();
            }

            // One commit at the end covers every label saved in the loop.
            _session.Session.CommitTransaction();
        }

        public void Save(ReportLabel model)
        {
            Logger.Debug($"Saving  {typeof(ReportLabel)} {model}");
            // This delegates to the base class with the shared session; Delete below does the
            // same.
            base.Save(_session, model);
        }

        public void Delete(ReportLabel model)
        {
            Logger.Debug($"Deleting  {typeof(ReportLabel)} {model}");
            base.Delete(_session, model);
        }

        public bool CheckIfExists(string key)
        {
            // The result is true when a stored label has this key, found in the same session the
            // imports write to.
            return _dao.GetByKey(_session.Session, key) != null;
        }

        public List<ReportLabel> GetAll()
        {
            return GetModels(_session.Session);
        }
    }
}

/*
 * Maps report labels between their stored form and the model, and imports, saves, deletes and
 * lists them. All of this runs on one Payroll session, taken from the connection provider at
 * construction. The main rule is in ImportAll: labels marked standard in the database can be
 * shielded from being overwritten, and such labels are handed back to the caller instead of being
 * saved.
 */
using System.Collections.Generic;
using Commons;
using Commons.API.DAL;
using Commons.API.Service;
using Commons.Service;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service;

public class ReportLabelsService : BaseModelService<sal_report_label, ReportLabel>
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly ReportLabelDao _dao;
    private readonly ISession _session;

    public ReportLabelsService(IConnectionProvider connectionProvider, ReportLabelDao dao)
        : base(connectionProvider, dao)
    {
        _dao = dao;
        _session = connectionProvider.GetCurrentSession(Database.Payroll);
    }

    public override ReportLabel New()
    {
        return new ReportLabel { Standard = false };
    }

    public override void MdoToModel(sal_report_label? mdo, ReportLabel model)
    {
        // A null source leaves the target untouched and skips the base mapping too; ModelToMdo
        // follows the same rule.
        if (mdo is null) return;

        base.MdoToModel(mdo, model);

        model.Key = mdo.Key;
        model.Standard = mdo.Standard;
        model.Bezeichnung0 = mdo.Bezeichnung0;
        model.Bezeichnung1 = mdo.Bezeichnung1;
        model.Bezeichnung2 = mdo.Bezeichnung2;
        model.Bezeichnung3 = mdo.Bezeichnung3;
    }

    public override void ModelToMdo(ReportLabel? model, sal_report_label mdo)
    {
        if (model is null) return;

        base.ModelToMdo(model, mdo);

        mdo.Key = model.Key;
        mdo.Standard = model.Standard;
        mdo.Bezeichnung0 = model.Bezeichnung0;
        mdo.Bezeichnung1 = model.Bezeichnung1;
        mdo.Bezeichnung2 = model.Bezeichnung2;
        mdo.Bezeichnung3 = model.Bezeichnung3;
    }

    public void ImportAll(List<ReportLabel>? models, bool protectStandardLabelsFromOverwrite, out List<ReportLabel> skipped)
    {
        skipped = new List<ReportLabel>();

        if (models.IsNullOrEmpty())
        {
            return;
        }

        foreach (var label in models)
        {
            Logger.Debug($"Importing  {typeof(ReportLabel)} {label}");

            var existedReportLabel = _dao.GetByKey(_session.Session, label.Key);

            // Protection needs all three conditions: the key exists, the stored label is standard,
            // and the flag is set. With two incoming labels, one matching a stored standard label
            // and the flag true, one is saved and one goes into skipped.
            if (existedReportLabel is not null && existedReportLabel.Standard && protectStandardLabelsFromOverwrite)
            {
                Logger.Debug($"ReportLabel {label} is already in DB and standard, the protect flag is set hence the item will not be saved");
                skipped.Add(label);
                continue;
            }

            Logger.Debug($"Saving  {typeof(ReportLabel)} {label}");
            // A label with a known key updates the stored row; any other label creates a new row
            // in the shared session.
            var reportLabel = existedReportLabel ?? new sal_report_label(_session.Session);
            ModelToMdo(label, reportLabel);

            reportLabel.Save();
        }

        // A single commit covers all saved labels; with a null or empty list the method returns
        // earlier and nothing is committed.
        _session.Session.CommitTransaction();
    }

    public void Save(ReportLabel model)
    {
        Logger.Debug($"Saving  {typeof(ReportLabel)} {model}");
        base.Save(_session, model);
    }

    public void Delete(ReportLabel model)
    {
        Logger.Debug($"Deleting  {typeof(ReportLabel)} {model}");
        base.Delete(_session, model);
    }

    public bool CheckIfExists(string? key)
    {
        var result = _dao.GetByKey(_session.Session, key);

        return result is not null;
    }
    
    public List<ReportLabel> GetAll()
    {
        return GetModels(_session.Session);
    }
}

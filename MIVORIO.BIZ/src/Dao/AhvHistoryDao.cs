/*
 * Stores, per salary cycle, a snapshot of insurance policy fields in the sal_ahv_h table and reads
 * it back as AhvHistory models. AddHistory finds the row for a cycle or creates one, then
 * overwrites its policy fields from a VersicherungModel. GetBySalaryCycle reads that row back, and
 * Get first resolves a date to the newest salary cycle on or before it. DeleteHistory removes
 * every row for one or several cycles, either inside a caller's Session or in a session it opens
 * itself. MdoToModel and ModelToMdo map between the persistent object and the model for the base
 * DAO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using Commons.Properties;
using Commons.Service;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using NLog;
using Payroll.DataAccess.Extensions;
using Payroll.Model;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using DevExpress.Data.Filtering;
using DevExpress.Utils;

namespace MIVORIO.BIZ.Dao;

public class AhvHistoryDao : BaseModelDao<sal_ahv_h, AhvHistory, int>
{
    /// <summary>
    /// Always throws ShouldNotHappenException, so this DAO never hands out keys itself.
    /// </summary>
    public override int GetNextKey(object arg = null)
    {
        throw new ShouldNotHappenException("Seed set");
    }

    public AhvHistory Get(DateTime date)
    {
        // Picks the run with the latest billing date on or before the given date. SET DATEFORMAT
        // ymd makes the server read the formatted date literal as year-month-day. If two runs
        // share that date, the first history row returned for those runs is used.
        var query =
            $"SET DATEFORMAT ymd select key_sal_ahv_h from sal_ahv_h where fk_lohnlauf in (   select key_Lohnlauf from sal_firmaLohnlaeufe   where abrechnungsdatum =    (        select max(abrechnungsdatum)        from sal_firmaLohnlaeufe      where abrechnungsdatum <= {SQLDateHelper.MsSqlDate(date)}   ))";
        using (var session = new Session())
        {
            // The first result set describes the columns and the second holds the data rows, so
            // the key's position is looked up by name in the first and read from the first row of
            // the second.
            var result = session.ExecuteQueryWithMetadata(query);
            var columns = result.ResultSet[0].ColumnNames();
            var row = result.ResultSet[1].Rows.FirstOrDefault();
            // Null comes back when no run lies on or before the date, or when that run has no
            // history row.
            if (row == null)
                return null;
            var ahvId = (int)row.Values[columns["key_sal_ahv_h"]];
            return GetModel(ahvId);
        }
    }

    /// <summary>
    /// Loads every history row of the cycle into memory and deletes them through the caller's
    /// session, so the deletion takes part in whatever else that session is doing.
    /// </summary>
    public void DeleteHistory(Session session, int salaryCycleId)
    {
        var collection = new XPCollection<sal_ahv_h>(session);
        collection.Criteria = CriteriaOperator.Parse($"FkLohnlauf == {salaryCycleId}");
        var all = collection.ToList();
        session.Delete(all);
    }

    /// <summary>
    /// Convenience overload that opens and disposes its own Session.
    /// </summary>
    public void DeleteHistory(int salaryCycleId)
    {
        using (var session = new Session())
        {
            DeleteHistory(session, salaryCycleId);
        }
    }

    /// <summary>
    /// Works like the single-cycle overload but matches any cycle id in the list through an IN
    /// criterion.
    /// </summary>
    public void DeleteHistory(Session session, List<int> salaryCycleIds)
    {
        var collection = new XPCollection<sal_ahv_h>(session);
        collection.Criteria = new InOperator("FkLohnlauf", salaryCycleIds);
        var all = collection.ToList();
        session.Delete(all);
    }

    public void DeleteHistory(List<int> salaryCycleIds)
    {
        using (var session = new Session())
        {
            DeleteHistory(session, salaryCycleIds);
        }
    }

    /// <summary>
    /// Reuses the first row already linked to the cycle, or creates one. Only a new row gets the
    /// insert stamp, so repeated calls keep the original creator and time.
    /// </summary>
    public void AddHistory(int salaryCycleId,VersicherungModel insurance)
    {
        using (var session = new Session())
        {
            var mdo = BySalaryCycle(session, salaryCycleId);
            if (mdo==null)
            {
                mdo = new sal_ahv_h(session);
                mdo.IsNew = true;
                mdo.FkLohnlauf = salaryCycleId;
                mdo.Inserted = DateTime.Now;
                // Requires a logged-in user in SessionManager.Current, because the id is read
                // without null checks.
                mdo.InsertedBy = SessionManager.Current.LoggedInUser.Id;
            }
             
            // Policy fields are overwritten on both new and existing rows.
            CopyFromInsurance(mdo, insurance);
            session.Save(mdo);
        }
    }

    /// <summary>
    /// Reads through the same lookup that AddHistory uses, then maps the row with ToModel.
    /// </summary>
    public AhvHistory GetBySalaryCycle(int llKey)
    {
        using (var session = new Session())
        {
            var mdo = BySalaryCycle(session, llKey);
            return ToModel(mdo);
        }
    }

    /// <summary>
    /// The integer key is formatted into the criterion string. If several rows share the cycle, the
    /// first one the collection yields is returned.
    /// </summary>
    private sal_ahv_h BySalaryCycle(Session session,int llKey)
    {
        var collection = new XPCollection<sal_ahv_h>(session);
        collection.Criteria = CriteriaOperator.Parse($"FkLohnlauf == {llKey}");
        return collection.FirstOrDefault();
    }

    /// <summary>
    /// Copies only the nine policy fields; the key, the cycle link and the audit stamps on the row
    /// keep their values.
    /// </summary>
    private void CopyFromInsurance(sal_ahv_h mdo, VersicherungModel model)
    {
        mdo.Gesellschaft = model.gesellschaft;
        mdo.Policeabrnr = model.policeabrnr;
        mdo.Policename = model.policename;
        mdo.Policenr = model.policenr;
        mdo.Versnr1 = model.versNr1;
        mdo.Versnr2 = model.versNr2;
        mdo.Versnr3 = model.versNr3;
        mdo.Versnr4 = model.versNr4;
        mdo.Uid = model.UID;
    }

    /// <summary>
    /// Audit values fill both the generic CreatedBy/UpdatedBy/CreatedOn/UpdatedOn properties and
    /// the table-named ones. Every text field except Gesellschaft passes through SecureTrim.
    /// </summary>
    public override void MdoToModel(sal_ahv_h mdo, AhvHistory model)
    {
        Guard.ArgumentNotNull(model, nameof(model));
        Guard.ArgumentNotNull(mdo, nameof(mdo));
        model.Id = mdo.Id;
        model.CreatedBy = mdo.InsertedBy;
        model.UpdatedBy = mdo.ModifiedFrom;
        model.CreatedOn = mdo.Inserted;
        model.UpdatedOn = mdo.Modified;
        model.FkLohnlauf = mdo.FkLohnlauf;
        model.Inserted = mdo.Inserted;
        model.InsertedBy = mdo.InsertedBy;
        model.Modified = mdo.Modified;
        model.ModifiedFrom = mdo.ModifiedFrom;
        model.Gesellschaft = mdo.Gesellschaft;
        model.Policeabrnr = mdo.Policeabrnr.SecureTrim();
        model.Policename = mdo.Policename.SecureTrim();
        model.Policenr = mdo.Policenr.SecureTrim();
        model.Versnr1 = mdo.Versnr1.SecureTrim();
        model.Versnr2 = mdo.Versnr2.SecureTrim();
        model.Versnr3 = mdo.Versnr3.SecureTrim();
        model.Versnr4 = mdo.Versnr4.SecureTrim();
        model.Uid = mdo.Uid.SecureTrim();
    }

    public override void ModelToMdo(Session session, AhvHistory model, sal_ahv_h mdo)
    {
        mdo.Id = model.Id;
        mdo.FkLohnlauf = model.FkLohnlauf;
        mdo.Inserted = model.Inserted;
        mdo.InsertedBy = model.InsertedBy;
        mdo.Modified = model.Modified;
        mdo.ModifiedFrom = model.ModifiedFrom;
        mdo.Gesellschaft = model.Gesellschaft;
        mdo.Policeabrnr = model.Policeabrnr;
        mdo.Policename = model.Policename;
        mdo.Policenr = model.Policenr;
        mdo.Versnr1 = model.Versnr1;
        mdo.Versnr2 = model.Versnr2;
        mdo.Versnr3 = model.Versnr3;
        mdo.Versnr4 = model.Versnr4;
        mdo.Uid = model.Uid;
        // Overwrites the Modified and ModifiedFrom values copied just above, so every save through
        // this mapping stamps the current time and the logged-in user.
        mdo.Modified = DateTime.Now;
        mdo.ModifiedFrom = SessionManager.Current.LoggedInUser.Id;
    }
}

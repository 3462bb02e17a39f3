/*
 * Stores and reads sal_rectificate records, each tying an employee and a year to a freshly
 * generated document Guid and an insert time. Several records may exist for one employee and year.
 * The newest by Inserted counts as the latest, and the second newest as the one it replaced. Every
 * public method opens and disposes its own Session, and new records are persisted at once by
 * calling Save on the object.
 */
namespace MIVORIO.BIZ.Dao;

using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Utils;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;
using System.Collections.Generic;
using System.Linq;
using System;

[Singleton]
public class RectificateDao : BaseModelDao<sal_rectificate, Rectificate, int>
{
    /// <summary>
    /// Each call creates another record with a new Guid, even if one already exists for the pair,
    /// so the previous latest becomes the replaced one.
    /// </summary>
    public Rectificate Add(int employeeId, int year)
    {
        using (var session = new Session())
        {
            var mdo = new sal_rectificate(session)
            {
                Inserted = DateTime.Now,
                FkMitarbeiter = employeeId,
                Year = year,
                Docid = Guid.NewGuid()
            };

            mdo.Save();

            return ToModel(mdo);
        }
    }

    public Guid GetDocId(int employeeId, int year)
    {
        using (var session = new Session())
        {
            var latest = LatestByEmployeeAndYear(session, employeeId, year);

            // When the pair has no record, the first one is created and saved so the caller still
            // gets a doc id. Later calls return that same Guid until Add inserts a newer record.
            if (latest is null)
            {
                latest = new sal_rectificate(session)
                {
                    Inserted = DateTime.Now,
                    FkMitarbeiter = employeeId,
                    Year = year,
                    Docid = System.Guid.NewGuid()
                };
                latest.Save();
            }

            return latest.Docid;
        }
    }

    public List<Rectificate> ByYear(int year)
    {
        using (var session = new Session())
        {
            var coll = new XPCollection<sal_rectificate>(session);
            coll.Criteria = CriteriaOperator.Parse($"[Year] == {year}");
            return coll.ToList().ConvertAll(ToModel);
        }
    }

    public List<Rectificate> ByEmployee(int employeeId)
    {
        using (var session = new Session())
        {
            var coll = new XPCollection<sal_rectificate>(session);
            coll.Criteria = CriteriaOperator.Parse($"FkMitarbeiter == {employeeId}");
            return coll.ToList().ConvertAll(ToModel);
        }
    }

    public Rectificate LatestReplacedByEmployeeAndYear(int employeeId, int year)
    {
        using (var session = new Session())
        {
            var latest = LatestReplacedByEmployeeAndYear(session, employeeId, year);
            // The result is null when the pair has fewer than two records.
            return latest != null ? ToModel(latest) : null;
        }
    }

    public Rectificate LatestByEmployeeAndYear(int employeeId, int year)
    {
        using (var session = new Session())
        {
            var latest = LatestByEmployeeAndYear(session, employeeId, year);
            return latest != null ? ToModel(latest) : null;
        }
    }

    private sal_rectificate LatestByEmployeeAndYear(Session session, int employeeId, int year)
    {
        var coll = new XPCollection<sal_rectificate>(session);
        coll.Criteria = CriteriaOperator.Parse($"FkMitarbeiter == {employeeId} && [Year] == {year} ");
        var list = coll.ToList();

        if (list.IsNullOrEmpty())
        {
            return null;
        }

        // Sorting happens in memory, after all rows of the pair have been loaded.
        return list.OrderByDescending(x => x.Inserted).First();
    }

    private sal_rectificate LatestReplacedByEmployeeAndYear(Session session, int employeeId, int year)
    {
        var coll = new XPCollection<sal_rectificate>(session);
        coll.Criteria = CriteriaOperator.Parse($"FkMitarbeiter == {employeeId} && [Year] == {year} ");
        var list = coll.ToList();

        if (list.IsNullOrEmpty())
        {
            return null;
        }

        var ordered = list.OrderByDescending(x => x.Inserted).ToList();

        // For example, records inserted at 09:00, 10:00 and 11:00 give the 10:00 one; a single
        // record gives null, since it has replaced nothing.
        if (ordered.Count > 1)
        {
            return ordered.Skip(1).FirstOrDefault();
        }

        return null;
    }

    public override int GetNextKey(object arg = null)
    {
        // Keys are not produced by this DAO; any call throws NotSupportedException.
        throw new NotSupportedException();
    }

    public override void MdoToModel(sal_rectificate mdo, Rectificate model)
    {
        Guard.ArgumentNotNull(model, "model");
        Guard.ArgumentNotNull(mdo, "mdo");

        model.Id = mdo.Id;
        model.FkEmployeeId = mdo.FkMitarbeiter;
        model.Year = mdo.Year;
        model.Inserted = mdo.Inserted;
        model.DocId = mdo.Docid;
    }

    /// <summary>
    /// Inserted is copied from the model rather than stamped from the clock, so the record keeps
    /// whatever insert time the model carries.
    /// </summary>
    public override void ModelToMdo(Session session, Rectificate model, sal_rectificate mdo)
    {
        mdo.Id = model.Id;
        mdo.FkMitarbeiter = model.FkEmployeeId;
        mdo.FkMitarbeiter = model.FkEmployeeId;
        mdo.Year = model.Year;
        mdo.Inserted = model.Inserted;
        mdo.Docid = model.DocId;
    }
}

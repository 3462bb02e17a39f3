/*
 * Reads and writes sal_qstfiliale rows as TaxAtSourceBranch models, turning the flat address
 * columns into a nested Address with Locality, canton and country, and flattening them again on
 * write. Lookups go by canton code, by insurance id or by a list of keys, each in a session the
 * method opens itself. The injected CantonService converts the stored canton code to a canton when
 * reading and converts the canton back to a short name when writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using Commons.Properties;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao;

[Singleton]
public class QstFilialeDao : BaseModelDao<sal_qstfiliale, TaxAtSourceBranch, int>
{
    private readonly CantonService _cantonService;

    public QstFilialeDao(CantonService cantonService)
    {
        _cantonService = cantonService;
    }

    /// <summary>
    /// A null or empty code returns an empty list without touching the database.
    /// </summary>
    public List<TaxAtSourceBranch> ByKanton(string kanton)
    {
        if (string.IsNullOrEmpty(kanton))
            return new List<TaxAtSourceBranch>();
        using (var session = new Session())
        {
            var collection = new XPCollection<sal_qstfiliale>(session);
            // Kt holds the canton code as text and is matched by an exact, parameterised
            // comparison.
            collection.Criteria = CriteriaOperator.Parse("Kt = ?", kanton);
            return collection.ToList().ConvertAll(ToModel);
        }
    }

    public List<TaxAtSourceBranch> ByVersicherungId(int versId)
    {
        using (var session = new Session())
        {
            var collection = new XPCollection<sal_qstfiliale>(session);
            // The integer id is formatted directly into the criterion string.
            collection.Criteria = CriteriaOperator.Parse($"FkVersicherung = {versId}");
            return collection.ToList().ConvertAll(ToModel);
        }
    }

    /// <summary>
    /// Delegates to the base class's ByPKs inside a session that it opens and disposes.
    /// </summary>
    public List<TaxAtSourceBranch> ByPks(List<int> pks)
    {
        using (var session = new Session())
        {
            return ByPKs(session, pks).ConvertAll(ToModel);
        }
    }

    public override int GetNextKey(object arg = null)
    {
        throw new ShouldNotHappenException("Automatic seed");
    }

    public override void MdoToModel(sal_qstfiliale mdo, TaxAtSourceBranch model)
    {
        Guard.ArgumentNotNull(model, nameof(model));
        Guard.ArgumentNotNull(mdo, nameof(mdo));

        model.Id = mdo.Id;
        model.CreatedBy = mdo.Insertuser;
        model.UpdatedBy = mdo.Updateuser;
        model.CreatedOn = mdo.Insertdate;
        model.UpdatedOn = mdo.Updatedate;
        model.FkInsuranceId = mdo.FkVersicherung;
        // Text columns are trimmed with SecureTrim, while Gdenr and FkVersicherung are copied as
        // they are.
        model.SslNr = mdo.Ssl.SecureTrim();
        model.CompanyCode = mdo.Buchungskreis.SecureTrim();
        model.Company = mdo.Gesellschaft.SecureTrim();
        model.Address = new Address
        {
            AdditionalText = mdo.Adresszusatz.SecureTrim(),
            Street = mdo.Strasse.SecureTrim(),
            Locality = new Locality
            {
                Location = mdo.Ort.SecureTrim(),
                Zip = mdo.Plz.SecureTrim(),
                MunicipalityNr = mdo.Gdenr,
                Canton = _cantonService.GetCanton(mdo.Kt),
                Country = new Nationality
                {
                    IsoCode = mdo.Land.SecureTrim()
                }
            }
        };
    }

    public override void ModelToMdo(Session session, TaxAtSourceBranch model, sal_qstfiliale mdo)
    {
        mdo.Id = model.Id;
        mdo.Ssl = model.SslNr;
        mdo.Buchungskreis = model.CompanyCode;
        mdo.FkVersicherung = model.FkInsuranceId;
        mdo.Adresszusatz = model.Address?.AdditionalText;
        mdo.Strasse = model.Address?.Street;
        // Location and Zip stay null when the model has no Address or Locality, like the
        // neighbouring lines that tolerate a null Address.
        mdo.Ort = model.Address?.Locality?.Location;
        mdo.Plz = model.Address?.Locality?.Zip;
        mdo.Gdenr = model.Address?.Locality.MunicipalityNr;
        // The canton is cast to a nullable int before CantonService turns it into the short code
        // stored in Kt.
        mdo.Kt = _cantonService.GetCantonShortName((int?)model.Address?.Locality.Canton);
        mdo.Land = model.Address?.Locality.Country?.IsoCode;
        mdo.Gesellschaft = model.Company;

        // An existing row (Id > 0) gets a new update stamp and keeps its insert stamp from the
        // model, while a new row gets only an insert stamp. A missing session or user becomes 0.
        if (model.Id > 0)
        {
            mdo.Updatedate = DateTime.Now;
            mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
            mdo.Insertuser = model.CreatedBy ?? 0;
            mdo.Insertdate = model.CreatedOn;
        }
        else
        {
            mdo.Insertdate = DateTime.Now;
            mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
        }
    }
}

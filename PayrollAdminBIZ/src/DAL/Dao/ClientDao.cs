/*
 * Loads AdmClient records filtered by company, with an async variant through BaseDao and a
 * synchronous one through an XPCollection.
 */
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class ClientDao : BaseDao<AdmClient>, IClientDao

    {
        async Task<List<AdmClient>> IClientDao.GetAllForCompanyAsync(Session session, int companyId, CancellationToken cancellationToken)
        {
            Logger.Debug($"Async getting all models of type {typeof(AdmClient)} for companyId {companyId}");
            // The criteria is built from the typed field with an overloaded comparison, so the id
            // is not parsed from text. A company with no clients yields an empty list.
            CriteriaOperator criteria = AdmClient.Fields.FKCompany == companyId;
            return await GetAllAsync(session, criteria, cancellationToken);
        }

        List<AdmClient> IClientDao.GetAllForCompany(Session session, int companyId)
        {
            Logger.Debug($"Async getting all models of type {typeof(AdmClient)} for companyId {companyId}");
            CriteriaOperator criteria = AdmClient.Fields.FKCompany == companyId;
            // Assigning Criteria before ToList means only matching rows are loaded.
            var xpCollection = new XPCollection<AdmClient>(session) { Criteria = criteria };
            return xpCollection.ToList();
        }
    }
}

/*
 * Tariff dao contract adding per-year, per-Kanton queries that QstTarifService wraps in its own
 * sessions.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using ADM.DAL.Mdo;
using System.Collections.Generic;

namespace QstTarifService.DAL.API
{
    interface IQstTarifDao : IDao<AdmQstTarif>
    {
        List<string> GetTarifCodesByKanton(Session session, int year, string kanton);
        List<AdmQstTarif> GetTarifeByKanton(Session session, int year, string kanton);
    }
}

/*
 * Public contract of the tariff service. It imports one year's tariffs from a URL and looks up one
 * tariff by income. It also lists codes and tariffs per Kanton, and lists or deletes import
 * records.
 */
using System;
using System.Collections.Generic;
using Commons.API.Model;
using QstTarifService.API.Model;

namespace QstTarifService.API.Service
{
    public interface IQstTarifService
    {
        bool ImportQstTarife(string url, int year, Action<string, int, int> progressAction, IUser user, out List<string> errors);
       
        bool TryGetQstTarif(int year, string code, string kanton, double einkommen,  out IQstTarif tarif);
        List<string> GetTarifCodesByKanton(int year, string kanton);
        List<IQstTarif> GetTarifeByKanton(int year, string kanton);

        List<IQstTarifImport> GetLastUpdates();
        void Delete(int importId);
    }
}

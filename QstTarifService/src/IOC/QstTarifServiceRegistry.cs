using ADM.DAL.Mdo;
using Commons.API.DAL;
using QstTarifService.API.Service;
using QstTarifService.DAL.API;
using QstTarifService.DAL.Dao;
using StructureMap;

namespace QstTarifService.IOC
{
    /// <summary>
    /// StructureMap registry of the withholding-tax tariff service and its DAOs; the IConnectionProvider
    /// comes from the registry of the host.
    /// </summary>
    public class QstTarifServiceRegistry : Registry
    {
        public QstTarifServiceRegistry()
        {
            For<IQstTarifService>().Use<BIZ.Service.QstTarifService>();
            For<IDao<AdmQstTarif>>().Use<QstTarifDao>();
            For<IQstTarifImportDao>().Use<QstTarifImportDao>();
        }
    }
}

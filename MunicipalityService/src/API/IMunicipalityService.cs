/*
 * Contract for loading the locality list and clearing its cache.
 */
namespace MunicipalityService.API
{
    using System.Collections.Generic;

    public interface IMunicipalityService
    {
        List<IMunicipality> Get();
        void                Reset();
    }
}

/*
 * Holds one settable company license object in a class marked Singleton.
 */
using StructureMap;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class LicenseCache
    {
        public PayrollAdminBIZ.API.Model.ICompany License { get; set; }
    }
}

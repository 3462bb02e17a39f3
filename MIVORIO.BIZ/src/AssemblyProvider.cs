/*
 * Lists the assemblies that hold the data classes for the salary, document and admin areas, each
 * found through one type it contains.
 */
using System.Reflection;
using ADM.DAL.Mdo;
using DocumentService.DAL.Mdo;
using Payroll.DataAccess;


namespace MIVORIO.BIZ
{
  public class AssemblyProvider
  {
    public static System.Collections.Generic.List<Assembly> Assemblies =
      new System.Collections.Generic.List<Assembly>()
        {
          typeof (sal_version).Assembly,
          typeof (sal_document).Assembly,
          typeof (AdmQstTarif).Assembly,
        };
    
  }
}

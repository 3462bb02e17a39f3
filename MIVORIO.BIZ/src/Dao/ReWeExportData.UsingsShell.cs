using StructureMap;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model;
using NLog;
using Payroll.DataAccess;
using SpecialFieldService;
using PayrollLicenseService;
using PayrollAdmin;
using PayrollLink;
using PayrollLink.SparkasseHG;
using Payroll.Common;
using PayrollLicenseService.Base;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Verbuchung;
using Payroll.Translation;
using Payroll.ClientSendService;
using Payroll.ClientSendService.Impl;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public partial class ReWeExportData
    {

    }
}

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.XtraReports.Wizard;
using MIVORIO.Model.DTO;
using StructureMap;
using Payroll.Model;
using Payroll.Model.DTO;

namespace MIVORIO.BIZ.Dao
{
	public partial class PersonalExportData
	{

	}
}

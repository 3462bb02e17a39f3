/*
 * Reads the sal_lauweis_loa rows of one employee and returns them as LohnausweisStruct values
 * sorted by fk_loa.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using DataAccess = Payroll.DataAccess;
using Lib = Payroll.Lib;

using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.Apis;
using Payroll.Commons;
using Payroll.Functions;
using Payroll.Model;
using Payroll.Sal;
using Payroll.Saxon.Adapter.Xml.Saxon;
using Payroll.Saxon.Model;
using Payroll.Serializers;
using Payroll.Serializers.Taxes;
using Payroll.Swissdec;
using Payroll.Topal.Shared.Model.V2.Reporting;
using MIVORIO.BIZ.Model;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.Common;
using Payroll.Helpers;
using Payroll.Extensions.Validation;

namespace MIVORIO.BIZ
{
	public partial class LA_Loa : LauweisLoaDaoBase
	{
		public List<LohnausweisStruct> ReadByFK(int employeeId)
		{
			// Matches only rows whose fk_employee column equals the given id.
			FilterCondition filter = new FilterCondition("fk_employee", OperatorType.Equal, employeeId);
			ICollection lauweisLoaList = ReadByFilterConditions(filter, null);

			// OfType skips any element that is not a sal_lauweis_loa, including nulls. OrderBy is
			// stable, so rows with equal fk_loa keep their read order. No matching rows yields an
			// empty list, not null.
			return lauweisLoaList.OfType<sal_lauweis_loa>().OrderBy(x => x.fk_loa).Select(y => new LohnausweisStruct(y)).ToList();
		}
	}
}

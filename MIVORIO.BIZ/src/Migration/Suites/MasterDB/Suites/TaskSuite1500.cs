#region

using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using NLog;
using Payroll.LicenseService.API;
using Payroll.LicenseService.Model;
using Payroll.LicenseService.Readers;
using Commons.API.Service;
using Commons.Service;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
	public class TaskSuite1500 : TaskSuiteBaseVersion
	{
		public TaskSuite1500() : base(new Version(1, 5, 0, 0), new Version(3, 0, 0, 1025))
		{
			// The message text includes the version as rendered by VersionRenderer.
			Tasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Update_1500, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}

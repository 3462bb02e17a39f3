#region

using System;
using System.Collections.Generic;
using MigrationService.Impl;
using NLog;
using Payroll.LicenseService.Readers;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
	public class TaskSuite1800 : TaskSuiteBaseVersion
	{
		public TaskSuite1800() : base(new Version(1, 8, 0, 0), new Version(3, 3, 0, 1000))
		{
			// The schema script sits in its own list, apart from the data script below.
			SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Schema_1800, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
			Tasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Update_1800, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
